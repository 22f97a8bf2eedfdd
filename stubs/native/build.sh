#!/usr/bin/env bash
# Builds the native stand-ins: every stubs/native/<name>/*.cpp into stubs/native/out/lib<name>.so.
# A copy named lib<name>.dll.so is made too: .NET on Linux probes lib<name>.so for DllImport("<name>"),
# but lib<name>.dll.so for DllImport("<name>.dll").
set -euo pipefail
cd "$(dirname "$0")"
mkdir -p out
for dir in */; do
  name=${dir%/}
  sources=("$name"/*.cpp)
  [ "$name" != out ] && [ -e "${sources[0]}" ] || continue
  g++ -shared -fPIC -O2 -std=c++17 -pthread -o "out/lib$name.so" "${sources[@]}"
  cp "out/lib$name.so" "out/lib$name.dll.so"
done
