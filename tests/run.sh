#!/usr/bin/env bash
# Builds src and the tests, runs the unit tests under Mono, then the smoke test of the example
# site. Installs the Debian packages it needs on a clean machine.
set -u
top=$(cd "$(dirname "$0")/.." && pwd)
cd "$top"

need=()
for package in mono-complete libgdiplus mono-fastcgi-server4 nginx-light zbar-tools curl; do
  dpkg -s "$package" >/dev/null 2>&1 || need+=("$package")
done
if [ ${#need[@]} -gt 0 ]; then
  apt-get update && DEBIAN_FRONTEND=noninteractive apt-get install -y "${need[@]}" || exit 1
fi

dotnet build tests/RenlaLia.Tests/RenlaLia.Tests.csproj -c Release -nologo -v:q || exit 1
logs=$(mktemp -d)
packages=$(dotnet nuget locals global-packages --list | sed 's/^global-packages: //')
# One test class at a time: libgdiplus measuring text on two threads at once can crash Mono.
mono "$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
  tests/RenlaLia.Tests/bin/Release/net48/RenlaLia.Tests.dll -noshadow -parallel none | tee "$logs/unit.log"
unit=${PIPESTATUS[0]}
bash tests/smoke.sh | tee "$logs/smoke.log"
smoke=${PIPESTATUS[0]}

# One closing line for both: xunit's "Total: N, Errors: E, Failed: F, Skipped: S" and the smoke
# test's "N passed, N failed".
read -r total errors failures skipped < <(grep -o 'Total: [0-9]*, Errors: [0-9]*, Failed: [0-9]*, Skipped: [0-9]*' "$logs/unit.log" | tail -n 1 | tr -dc '0-9 ' | xargs)
read -r smoke_passed smoke_failed < <(grep -E '^[0-9]+ passed, [0-9]+ failed$' "$logs/smoke.log" | tail -n 1 | tr -dc '0-9 ' | xargs)
failed=$(( ${errors:-1} + ${failures:-0} + ${smoke_failed:-1} ))
passed=$(( ${total:-0} - ${errors:-0} - ${failures:-0} - ${skipped:-0} + ${smoke_passed:-0} ))
rm -rf "$logs"
echo "$passed passed, $failed failed"
[ "$unit" -eq 0 ] && [ "$smoke" -eq 0 ] && [ "$failed" -eq 0 ]
