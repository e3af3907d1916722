#!/usr/bin/env bash
# ./build.sh        builds every project (programs and examples into bin/app)
# ./build.sh test   builds, then runs every test project under Mono inside xvfb-run
set -eu
cd "$(dirname "$0")"
dotnet build BRITEZA.slnx -nologo -v q
[ "${1:-}" = test ] || exit 0
export MONO_IOMAP=all
status=0 passed=0 failed=0
for proj in $(grep -o 'tests/[^"]*\.Tests\.csproj' BRITEZA.slnx); do
    name=$(basename "$proj" .csproj)
    log="$(pwd)/bin/$name.log"
    (cd "$(dirname "$proj")/bin/Debug" && xvfb-run -a mono xunit.console.exe "$name.dll" -noappdomain -nologo) | tee "$log" || status=1
    line=$(grep -E "^ +$name +Total:" "$log") || line="Total: 0, Errors: 1, Failed: 1, Skipped: 0"
    set -- $(echo "${line#*Total:}" | tr -cs '0-9' ' ')
    passed=$((passed + $1 - $3 - $4))
    failed=$((failed + $2 + $3))
done
[ "$failed" -eq 0 ] || status=1
echo "tests: $passed passed, $failed failed"
exit $status
