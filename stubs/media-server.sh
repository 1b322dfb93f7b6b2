#!/usr/bin/env bash
# Stand-in for the web sites that yt-dlp reads (they can't be reached here): makes a short song
# and a short video from ffmpeg's test sources and serves them on this machine only, so
# http://127.0.0.1:PORT/song.mp3 and /clip.mp4 are direct media URLs for yt-dlp's generic extractor.
# Usage: stubs/media-server.sh [PORT]   (default 8765)
set -e
port="${1:-8765}"
dir="$(mktemp -d)"
ffmpeg -loglevel error -y -f lavfi -i "sine=frequency=440:duration=5" -metadata title="Test Song" "$dir/song.mp3"
ffmpeg -loglevel error -y -f lavfi -i "testsrc=size=320x240:rate=25:duration=3" -f lavfi -i "sine=duration=3" \
    -c:v libx264 -pix_fmt yuv420p -c:a aac -shortest "$dir/clip.mp4"
exec python3 -m http.server "$port" --bind 127.0.0.1 --directory "$dir"
