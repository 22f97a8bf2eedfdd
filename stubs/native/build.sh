#!/usr/bin/env bash
# Builds each native stand-in stubs/native/<name>/*.cpp into stubs/native/out/lib<name>.so and
# a copy out/<name>.dll: the files .NET probes for DllImport("<name>") and ("<name>.dll") on Linux.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
mkdir -p "$here/out"
for dir in "$here"/*/; do
    name=$(basename "$dir")
    [ "$name" = out ] && continue
    ls "$dir"*.cpp >/dev/null 2>&1 || continue
    g++ -shared -fPIC -O2 -std=c++17 -pthread -o "$here/out/lib$name.so" "$dir"*.cpp
    cp "$here/out/lib$name.so" "$here/out/$name.dll"
done
