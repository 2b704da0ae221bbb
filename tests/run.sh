#!/usr/bin/env bash
# The README's test command: builds the solution, then runs the xunit tests under Mono.
set -u
cd "$(dirname "$0")/.."
dotnet build RenraVia.sln -nologo -v q || exit 1
mono "$HOME/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
  tests/bin/Debug/net48/RenraVia.Tests.dll -nologo -xml TestResults.xml
