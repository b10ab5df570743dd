#!/usr/bin/env bash
# Starts NorbeNor on http://127.0.0.1:5000: PostgreSQL and the database first (made only when
# missing), then the System Management stand-in on 127.0.0.1:5001 in the background, then the server,
# all built in Release.
set -euo pipefail
cd "$(dirname "$0")"
source .ci/setup
ensure_database
dotnet build NorbeNor.sln -c Release
start_stand_in Release
dotnet run -c Release --no-build --project NorbeNor.Server/NorbeNor.Server.csproj
