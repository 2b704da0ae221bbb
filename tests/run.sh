#!/usr/bin/env bash
# The README's test command: builds the solution, then runs the xunit tests under Mono.
set -u
cd "$(dirname "$0")/.."
dotnet build RenraVia.sln -nologo -v q || exit 1
run() {
  rm -f TestResults.xml
  mono "$HOME/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
    tests/bin/Debug/net48/RenraVia.Tests.dll -nologo -xml TestResults.xml
}
run; rc=$?
# Mono 6.8's Windows Forms now and then dies natively (SIGSEGV, exit 134/139) before writing any
# result; such a run says nothing about the tests, so it is run again, twice at most. Failures are
# not retried.
for again in 1 2; do
  if [ $rc -ge 128 ] && [ ! -f TestResults.xml ]; then
    echo "test runner crashed natively (exit $rc); running again"
    run; rc=$?
  fi
done
exit $rc
