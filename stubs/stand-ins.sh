#!/bin/bash
# Starts what HOAutoUpdate2 runs against on this machine (each stand-in is named in the README):
# the TORDARIX database on PostgreSQL (setup-db.sh), the SQL*Plus stand-in built into SHARED/SQLPlus,
# a copy of the update server tree (UpdateServer/, plus the program's own build as the new AutoUpdate)
# served over FTP (ftp-server.py, port 2121, for HOFTP.ini) and over S3 (s3/s3-server.js, port 4568,
# for Mirror 3). Stand-ins left running by an earlier run are stopped first.
# Usage: stubs/stand-ins.sh SHARED_FOLDER STATE_FOLDER
set -euo pipefail
stubs="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
shared="$1"
state="$2"
mkdir -p "$state"

for pidfile in "$state"/*.pid; do
    [ -f "$pidfile" ] || continue
    kill "$(cat "$pidfile")" 2>/dev/null || true
    rm -f "$pidfile"
done
# the ports are fixed: stop stand-ins that another run (run.sh or the tests) left running
pkill -f "ftp-server.py .* 2121" || true
pkill -f "s3-server.js --port 4568" || true
sleep 1

bash "$stubs/setup-db.sh"
dotnet build "$stubs/SQLPlus/SQLPlus.csproj" -c Release -o "$shared/SQLPlus" -nologo -v q
# RunSQLScript starts SQLPlus.exe without the shell, which Mono does only by its full path: point OracleUtilityPath there
sed -i "s#key=\"OracleUtilityPath\" value=\"[^\"]*\"#key=\"OracleUtilityPath\" value=\"$shared/SQLPlus\"#" "$shared"/VeldeBex.Config*

rm -rf "$state/UpdateServer"
cp -r "$stubs/UpdateServer" "$state/UpdateServer"
cp "$shared/HOAutoUpdate2.exe" "$state/UpdateServer/HOUpdates/AutoUpdate/HOAutoUpdate2.exe"

/usr/bin/python3 "$stubs/ftp-server.py" "$state/UpdateServer" 2121 > "$state/ftp.log" 2>&1 &
echo $! > "$state/ftp.pid"

[ -d "$stubs/s3/node_modules" ] || (cd "$stubs/s3" && npm ci --silent --no-audit --no-fund)
node "$stubs/s3/s3-server.js" --port 4568 --source "$state/UpdateServer" > "$state/s3.log" 2>&1 &
echo $! > "$state/s3.pid"

for i in $(seq 1 60); do
    if grep -q "ready" "$state/ftp.log" && grep -q "ready" "$state/s3.log"; then
        echo "Update server ready: ftp://localhost:2121 and http://localhost:4568/update-files"
        exit 0
    fi
    sleep 1
done
echo "Update server stand-ins did not start:" >&2
cat "$state/ftp.log" "$state/s3.log" >&2
exit 1
