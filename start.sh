#!/usr/bin/env bash
# Builds the game with its content and starts it as a player runs it: in its output folder, the
# working directory it reads Content/ from, silencing OpenAL where there is no sound card and
# using a virtual display (Xvfb) only where there is no display.
set -euo pipefail
cd "$(dirname "$0")"
bash tools/setup.sh
dotnet build BrickBreaker/BrickBreaker.csproj -c Release -v quiet -nologo

[ -e /dev/snd ] || export ALSOFT_DRIVERS="${ALSOFT_DRIVERS:-null}"
cd BrickBreaker/bin/Release/net10.0
if [ -z "${DISPLAY:-}" ]; then
  exec xvfb-run -a -s "-screen 0 1280x720x24" dotnet BrickBreaker.dll
fi
exec dotnet BrickBreaker.dll
