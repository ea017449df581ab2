#!/usr/bin/env bash
# Starts the program against the timer stand-in: builds the serial-line shim if it is missing, builds
# the program and the stand-in, runs the stand-in on a link path, runs the program with R3_PORT and
# LD_PRELOAD set, and ends the stand-in when the program exits.
set -euo pipefail
cd "$(dirname "$0")/.."
[ -f stubs/ttyshim.so ] || gcc -shared -fPIC -o stubs/ttyshim.so stubs/ttyshim.c -ldl
dotnet build -v q -nologo src/syvidor.csproj
dotnet build -v q -nologo stubs/R3Device/R3Device.csproj
link=$(mktemp -u /tmp/r3timer.XXXXXX)
mono stubs/R3Device/bin/Debug/net48/R3Device.exe "$link" &
device=$!
trap 'kill $device 2>/dev/null; rm -f "$link"' EXIT
for i in $(seq 100); do [ -e "$link" ] && break; sleep 0.1; done
R3_PORT="$link" LD_PRELOAD="$PWD/stubs/ttyshim.so" mono src/bin/Debug/net48/syvidor.exe
