#!/usr/bin/env bash
# Installs what the build, the tests and the game need on a Debian machine, where missing:
# SDL2 and OpenAL for MonoGame, FreeImage and FFmpeg for the content build, a font for the sprite
# fonts, and Xvfb with xdotool for running without a display.
set -euo pipefail

packages=(libsdl2-2.0-0 libopenal-dev libgl1-mesa-dri libfreeimage-dev ffmpeg fonts-dejavu-core xvfb xauth xdotool)
missing=()
for package in "${packages[@]}"; do
  dpkg -s "$package" >/dev/null 2>&1 || missing+=("$package")
done
if [ ${#missing[@]} -gt 0 ]; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq "${missing[@]}" >/dev/null
fi

# The content builder runs FFmpeg under these names for the sounds and music.
for tool in ffmpeg ffprobe; do
  command -v "mgcb-$tool" >/dev/null || ln -sf "$(command -v "$tool")" "/usr/local/bin/mgcb-$tool"
done
