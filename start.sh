#!/usr/bin/env bash
# Starts the game's server stand-in on a local port (PORT, default 8765) with the settings file
# stubs/server/settings.xml, then the game with HTTP_PROXY pointing at it. Arguments go to the
# game (the scene to start in); commands are read from standard input.
set -euo pipefail
cd "$(dirname "$0")"
port=${PORT:-8765}
dotnet build -v q -nologo stubs/server >/dev/null
dotnet build -v q -nologo example >/dev/null
dotnet stubs/server/bin/Debug/net10.0/Server.dll stubs/server/settings.xml "$port" &
server=$!
trap 'kill $server' EXIT
until (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null; do sleep 0.1; done
HTTP_PROXY="http://127.0.0.1:$port" dotnet example/bin/Debug/net10.0/Example.dll "$@"
