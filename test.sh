#!/usr/bin/env bash
# Installs what is missing (Debian's Mono, Xvfb), builds the plug-in, the 3ds Max stand-in and the
# tests, runs the tests under Xvfb and prints "N passed, N failed".
set -euo pipefail
cd "$(dirname "$0")"

packages="mono-devel libmono-system-windows-forms4.0-cil xvfb xauth"
if ! dpkg -s $packages > /dev/null 2>&1; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $packages > /dev/null
fi

export DOTNET_NOLOGO=1
dotnet build tests/Tests.csproj -nologo -v q

runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
log=$(mktemp)
status=0
(cd tests/bin/Debug/net48 && MONO_IOMAP=all xvfb-run -a mono "$runner" Tests.dll) > "$log" 2>&1 || status=$?
cat "$log"

summary=$(sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/\1 \2 \3 \4/p' "$log")
read -r total errors failed skipped <<< "${summary:-0 1 0 0}"
echo "$((total - errors - failed - skipped)) passed, $((errors + failed)) failed, $skipped skipped"
exit "$status"
