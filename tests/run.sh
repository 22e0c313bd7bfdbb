#!/usr/bin/env bash
# Builds the program and its tests, then runs every test under Mono in Xvfb.
set -eo pipefail
cd "$(dirname "$0")"
dotnet build Tests.csproj -nologo -v q
gcc -shared -fPIC -o bin/ptyshim.so ../stubs/ptyshim.c -ldl
export LD_PRELOAD="$PWD/bin/ptyshim.so"
cd bin/Debug/net48
export MONO_IOMAP=all
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
set +e
xvfb-run -a mono "$runner" 3DTelsavan.Tests.dll -parallel none > xunit.log 2>&1
rc=$?
set -e
cat xunit.log
# The plain closing line: N passed, N failed
sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\).*/\1 \2 \3/p' xunit.log | tail -1 | {
    read -r total errors failed && echo "$((total - errors - failed)) passed, $((errors + failed)) failed"; }
exit $rc
