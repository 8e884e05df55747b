#!/usr/bin/env bash
# Starts the program: the stand-in logbook server, then the device host (the app on a stand-in
# phone). Arguments go to the device host, e.g. ./start.sh --data devicedata2
set -e
cd "$(dirname "$0")"
dotnet build Logbook.MAUI.slnx -v q -nologo
dotnet stubs/LogbookServer/bin/Debug/net10.0/LogbookServer.dll > logbookserver.log 2>&1 < /dev/null &
server=$!
trap 'kill $server' EXIT
sleep 2
dotnet stubs/DeviceHost/bin/Debug/net10.0/DeviceHost.dll "$@"
