#!/usr/bin/env bash
# Starts GridApplication at http://127.0.0.1:8080/: builds it, then runs the SQL Server stand-in on
# the schema (127.0.0.1:14330, as Web.config says), fastcgi-mono-server4 on the web root
# (127.0.0.1:9000) and nginx. When one of them ends, or on Ctrl-C, all three are stopped.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build GridApplication.slnx
trap 'kill $(jobs -p) 2>/dev/null' EXIT
mono stubs/SqlServer/bin/Debug/net48/SqlServer.exe 14330 GridApplication.Data/sql/GridApplication.sql &
fastcgi-mono-server4 /applications=/:"$PWD/GridApplication/src" /socket=tcp:127.0.0.1:9000 &
nginx -p "$PWD/" -c nginx.conf -e stderr &
echo "GridApplication: http://127.0.0.1:8080/"
wait -n
