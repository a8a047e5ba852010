#!/bin/bash
# Builds HOAutoUpdate2 and starts it on this machine against the stand-ins (see README).
# The program is laid out as an installation: run/TORDARIX/Shared holds the program, run/TORDARIX is the
# TORDARIX install folder; run/state holds the stand-ins' state (registry, shares, update server copy).
set -euo pipefail
root="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
install="$root/run/TORDARIX"
shared="$install/Shared"
state="$root/run/state"

dotnet build "$root/HOAutoUpdate2.csproj" -c Release -o "$shared" -nologo -v q
bash "$root/stubs/stand-ins.sh" "$shared" "$state"

export MONO_REGISTRY_PATH="$state/registry"
export NET_SHARES_FILE="$state/shares"
export TZDIR="$root/stubs/zoneinfo"
export PATH="$root/stubs:$PATH"

# Windows services of this installation, as the Service Control Manager stand-in keeps them
register_service() {
    local key="$MONO_REGISTRY_PATH/LocalMachine/system/currentcontrolset/services/${1,,}"
    mkdir -p "$key"
    printf '<values>\n<value name="DisplayName" type="string">%s</value>\n<value name="ImagePath" type="string">%s</value>\n<value name="Status" type="int">%s</value>\n</values>\n' "$2" "$3" "$4" > "$key/values.xml"
}
register_service TORDARIXScheduler "TORDARIX Scheduler" "$shared/TORDARIXScheduler.exe" 4
register_service TORDARIXSyncService "TORDARIX Sync Service" "$shared/TORDARIXSyncService.exe" 1
register_service W3SVC "World Wide Web Publishing Service" "/usr/sbin/w3svc" 4

# The install folder is shared with the TORDARIX workstations
net share | grep -q "$install\$" || net share "TORDARIX=$install" /GRANT:Everyone,FULL

# A TORDARIX program running from the install folder
[ -f "$state/agent.pid" ] && kill "$(cat "$state/agent.pid")" 2>/dev/null || true
cp /bin/sleep "$install/TordarixAgent"
"$install/TordarixAgent" 86400 &
echo $! > "$state/agent.pid"

cd "$shared"
if [ -n "${DISPLAY:-}" ]; then
    mono HOAutoUpdate2.exe
else
    xvfb-run -a -s "-screen 0 1280x800x24" mono HOAutoUpdate2.exe
fi
