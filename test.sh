#!/usr/bin/env bash
# Builds both parts, the stand-in, the example and the tests, then runs the tests against a fresh,
# seeded stand-in AWS (stubs/moto_server.py on 127.0.0.1:${MOTO_PORT:-5123}), stopped afterwards.
set -euo pipefail
cd "$(dirname "$0")"
port=${MOTO_PORT:-5123}

dotnet build WsAws.slnx

python3 stubs/moto_server.py "$port" > moto.log 2>&1 &
server=$!
trap 'kill $server' EXIT
export AWS_ENDPOINT_URL=http://127.0.0.1:$port AWS_ACCESS_KEY_ID=testing AWS_SECRET_ACCESS_KEY=testing
for _ in $(seq 100); do
	python3 -c "import urllib.request; urllib.request.urlopen('$AWS_ENDPOINT_URL')" 2>/dev/null && break
	sleep 0.2
done

python3 stubs/seed.py
dotnet test WsAws.slnx --no-build
