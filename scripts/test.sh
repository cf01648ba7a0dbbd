#!/usr/bin/env bash
# The test command: prepares the machine (prepare.sh), builds the example and runs the tests under its own Xvfb :99.
set -euo pipefail
cd "$(dirname "$0")/.."
export DISPLAY=:99 MONO_IOMAP=all
bash scripts/prepare.sh
dotnet build example
dotnet test tests
