#!/usr/bin/env bash
# Starts it: the database up and loaded, the example's main window on the current DISPLAY with a
# window for each sensor code given (mine M01, group G01), and the stand-in data server in the
# foreground, taking readings typed on the terminal: SensorCode Value [State]
#     bash scripts/start.sh M01S001 M01S002
set -euo pipefail
cd "$(dirname "$0")/.."
bash scripts/prepare.sh
export DISPLAY="${DISPLAY:-:99}" MONO_IOMAP=all
dotnet build example -v q -nologo
dotnet build stubs/KJADataServer -v q -nologo
(sleep 3; mono example/bin/Debug/net48/KJAExample.exe M01 G01 "$@") &
exec mono stubs/KJADataServer/bin/Debug/net48/KJADataServer.exe M01 G01
