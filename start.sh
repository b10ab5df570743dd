#!/usr/bin/env bash
# Starts NorbeNor on http://127.0.0.1:5000: PostgreSQL and the database first (made only when
# missing), then the server.
set -euo pipefail
cd "$(dirname "$0")"
source .ci/setup
ensure_database
exec dotnet run --project 004_NorbeNorServer/NorbeNor.Server.csproj
