#!/bin/sh
# Starts the program under Mono in a run folder (default ./run): the database is made from
# src/schema.sql when missing, and the INI goes under the path that MainForm names.
set -e
top=$(cd "$(dirname "$0")" && pwd)
run=${1:-$top/run}
dotnet build -v q "$top/src/obveza.csproj"
mkdir -p "$run"
cd "$run"
[ -f obveza.db ] || sqlite3 obveza.db < "$top/src/schema.sql"
cp "$top/src/norvedex.ini" 'C:\norvedex\norvedex.ini'
exec mono "$top/src/bin/Debug/net48/obveza.exe"
