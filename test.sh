#!/bin/sh
# Builds both programs, the stand-ins and the tests, then runs the tests under mono.
# Needs PostgreSQL, the TDS stand-in, the local KDC and the FTP server of README.md ("Stand-ins").
set -e
cd "$(dirname "$0")"
dotnet build PelleTro.slnx -v q -nologo
export MONO_IOMAP=all
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
if [ -z "$DISPLAY" ]; then exec xvfb-run -a mono "$runner" tests/bin/Debug/net48/Tests.dll "$@"; fi
exec mono "$runner" tests/bin/Debug/net48/Tests.dll "$@"
