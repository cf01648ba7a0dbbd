#!/usr/bin/env bash
# The test command: prepares the machine (prepare.sh), builds the example and runs the tests under Xvfb.
set -euo pipefail
cd "$(dirname "$0")/.."
bash scripts/prepare.sh
export DISPLAY="${DISPLAY:-:99}" MONO_IOMAP=all
dotnet build example
dotnet test tests
