#!/usr/bin/env bash
# Starts NorbeNor on http://127.0.0.1:5000: PostgreSQL and the database first (made only when
# missing), then the System Management stand-in on 127.0.0.1:5001 in the background, then the server.
set -euo pipefail
cd "$(dirname "$0")"
source .ci/setup
ensure_database
dotnet build NorbeNor.sln
start_stand_in
dotnet run --no-build --project 004_NorbeNorServer/NorbeNor.Server.csproj
