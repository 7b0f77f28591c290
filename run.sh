#!/usr/bin/env bash
# Builds the page and serves it at http://127.0.0.1:8080/ManageEmployee.aspx until Ctrl+C:
# the SQL Server stand-in on 127.0.0.1:1433, fastcgi-mono-server4 on 127.0.0.1:9000 and nginx on 127.0.0.1:8080.
# `./run.sh test` starts the same, runs the tests against it and stops.
set -eu
cd "$(dirname "$0")"
dotnet build src/jQueryPopUp.csproj
dotnet build stubs/SqlServer/SqlServer.csproj
(cd src && npm install --no-package-lock --no-audit --no-fund)
pids=()
trap 'kill "${pids[@]}" 2>/dev/null; wait' EXIT
trap 'exit 130' INT TERM
dotnet stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll src/App_Data/EmployeeDB.sql & pids+=($!)
fastcgi-mono-server4 /applications=/:"$PWD/src" /socket=tcp:127.0.0.1:9000 & pids+=($!)
nginx -p "$PWD" -c nginx.conf & pids+=($!)
for i in $(seq 120); do
    curl -sf -o /dev/null http://127.0.0.1:8080/ManageEmployee.aspx && (exec 3<>/dev/tcp/127.0.0.1/1433) 2>/dev/null && break
    [ "$i" = 120 ] && { echo "The page did not answer." >&2; exit 1; }
    sleep 1
done
if [ "${1:-}" = test ]; then
    dotnet test tests
    exit
fi
echo "Serving http://127.0.0.1:8080/ManageEmployee.aspx (Ctrl+C stops)"
wait
