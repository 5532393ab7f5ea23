#!/usr/bin/env bash
# Starts the program: the analytics stand-in on a loopback port first, the analytics URL pointed at
# it, then the program with the options given (see README). The stand-in stops with the program.
set -euo pipefail
cd "$(dirname "$0")/.."
port=${ANALYTICS_PORT:-8787}
dotnet build Game.slnx -v q -nologo >/dev/null
dotnet stubs/AnalyticsServer/bin/Debug/net10.0/AnalyticsServer.dll "$port" &
server=$!
trap 'kill $server 2>/dev/null' EXIT
sleep 1
UNITY_STUB_URL_MAP="https://api.amplitude.com=http://127.0.0.1:$port" dotnet example/bin/Debug/net10.0/Example.dll "$@"
sleep 1
