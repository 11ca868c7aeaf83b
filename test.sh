#!/usr/bin/env bash
# Installs what is missing, builds every project and runs the tests under a virtual display, with
# OpenAL silenced; fails when the build or a test fails.
set -euo pipefail
cd "$(dirname "$0")"
bash tools/setup.sh
dotnet build BrickBreaker.slnx -v quiet -nologo
ALSOFT_DRIVERS=null xvfb-run -a -s "-screen 0 1280x720x24" \
  dotnet test tests/BrickBreaker.Tests/BrickBreaker.Tests.csproj --no-build -nologo
