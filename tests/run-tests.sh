#!/bin/bash
# Builds HOAutoUpdate2 and its tests, starts the stand-ins (see README) and runs the tests under Mono,
# the window under Xvfb. Ends with a line "N passed, N failed".
set -uo pipefail
root="$(cd "$(dirname "${BASH_SOURCE[0]}")/.." && pwd)"
shared="$root/tests/HOAutoUpdate2.Tests/bin/TORDARIX/Shared"
state="$root/tests/HOAutoUpdate2.Tests/bin/state"

dotnet build "$root/tests/HOAutoUpdate2.Tests/HOAutoUpdate2.Tests.csproj" -nologo -v q || { echo "0 passed, 1 failed"; exit 1; }
cp "$root/src/HOAutoUpdate2/VeldeBex.Config" "$shared/VeldeBex.Config.original"
runner="$(dirname "$(find "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console" -path '*/tools/net48/xunit.console.exe' | head -1)")"
cp "$runner"/* "$shared/"
bash "$root/stubs/stand-ins.sh" "$shared" "$state" || { echo "0 passed, 1 failed"; exit 1; }

export TORDARIX_STUBS="$root/stubs"
export TORDARIX_UPDATE_SERVER="$state/UpdateServer"
export MONO_REGISTRY_PATH="$state/registry"
export NET_SHARES_FILE="$state/shares"
export TZDIR="$root/stubs/zoneinfo"
export PATH="$root/stubs:$PATH"

cd "$shared"
xvfb-run -a -s "-screen 0 1280x800x24" mono xunit.console.exe HOAutoUpdate2.Tests.dll -noshadow -appdomains denied -parallel none -xml "$state/results.xml" "$@" < /dev/null
status=$?

for pidfile in "$state"/*.pid; do
    [ -f "$pidfile" ] && kill "$(cat "$pidfile")" 2>/dev/null
done

if [ -f "$state/results.xml" ]; then
    total=$(grep -o 'total="[0-9]*"' "$state/results.xml" | head -1 | grep -o '[0-9]*')
    failed=$(grep -o 'failed="[0-9]*"' "$state/results.xml" | head -1 | grep -o '[0-9]*')
    skipped=$(grep -o 'skipped="[0-9]*"' "$state/results.xml" | head -1 | grep -o '[0-9]*')
    echo "$((total - failed - skipped)) passed, $failed failed"
else
    echo "0 passed, 1 failed"
    status=1
fi
exit $status
