#!/bin/bash
# Builds everything and runs the tests under Mono and Xvfb.
set -e
cd "$(dirname "$0")"
dotnet build tests/CalriTix.Tests.csproj -c Release
export MONO_IOMAP=all
RUNNER="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
xvfb-run -a -s "-screen 0 1280x1024x24" mono "$RUNNER" tests/bin/Release/net48/CalriTix.Tests.dll -parallel none "$@"
