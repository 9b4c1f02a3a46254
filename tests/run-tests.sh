#!/usr/bin/env bash
# Builds the program and its tests, then runs the tests one at a time under Mono inside a virtual display.
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build tests/ScanStation.Tests.csproj -c Release -nologo -v q
packages=$(dotnet nuget locals global-packages -l | sed "s/^global-packages: //")
runner="$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
xvfb-run -a mono "$runner" tests/bin/Release/net48/ScanStation.Tests.dll -parallel none -noshadow -noappdomain
