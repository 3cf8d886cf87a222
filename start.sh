#!/bin/sh
# Builds the game, starts the server stand-in on 127.0.0.1:8080, runs the game against it, then stops the server.
set -e
cd "$(dirname "$0")"
PORT=${PORT:-8080}
dotnet build stubs/GameServer/GameServer.csproj -v q --artifacts-path ./.build
dotnet build start/Start.csproj -v q --artifacts-path ./.build
dotnet ./.build/bin/GameServer/debug/GameServer.dll "$PORT" &
SERVER_PID=$!
trap 'kill $SERVER_PID 2>/dev/null' EXIT INT TERM
for i in $(seq 1 50); do
	curl -s -o /dev/null "http://127.0.0.1:$PORT/" && break
	sleep 0.2
done
GAME_SERVER_URL="http://127.0.0.1:$PORT" dotnet ./.build/bin/Start/debug/Start.dll
