#!/usr/bin/env bash
# Starts the program against the stand-ins: builds if needed, creates and seeds the stand-in
# database run/BACKOFF.db if missing, starts the stand-in services (stubs/Services) on
# 127.0.0.1:8765 in the background, and runs Reports.exe SCREEN from the run folder, whose
# Reports.exe.config (made from stubs/Reports.exe.config once) points at the stand-ins.
# Usage: stubs/start.sh [UPLOAD|ALLOCATION|GST|FTP|CLIENTHELP]
set -euo pipefail
root="$(cd "$(dirname "$0")/.." && pwd)"
run="$root/run"
bin="$root/bin/Debug/net48"
services="$root/stubs/Services/bin/Debug/net48/Services.exe"
seed="$root/stubs/SeedDb/bin/Debug/net48/SeedDb.exe"
export MONO_IOMAP=all ORACLE_STUB_DIR="$run"
if [ ! -f "$bin/Reports.exe" ] || [ ! -f "$services" ] || [ ! -f "$seed" ]; then
  dotnet build "$root/Reports.csproj" -v q
  dotnet build "$root/stubs/Services/Services.csproj" -v q
  dotnet build "$root/stubs/SeedDb/SeedDb.csproj" -v q
fi
mkdir -p "$run"
cp -u "$bin"/*.dll "$bin/Reports.exe" "$run/"
[ -f "$bin/WEBGSTTemplate.xlsx" ] && cp -u "$bin/WEBGSTTemplate.xlsx" "$run/"
[ -f "$run/Reports.exe.config" ] || cp "$root/stubs/Reports.exe.config" "$run/Reports.exe.config"
if [ ! -f "$run/BACKOFF.db" ]; then
  mono "$seed" "$run" BACKOFF "$root/db/schema.sql" "$root"/stubs/demo*.sql
fi
if ! (exec 3<>/dev/tcp/127.0.0.1/8765) 2>/dev/null; then
  (cd "$run" && nohup mono "$services" 8765 > "$run/services.log" 2>&1 &)
  sleep 2
fi
cd "$run"
exec mono "$run/Reports.exe" "${1:-UPLOAD}" "BACKOFF^backoff"
