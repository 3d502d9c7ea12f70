#!/bin/sh
# Builds libOpenCvWrapper64.so (stand-in for the native OpenCvWrapper64.dll) into
# the folder given (default: this folder), e.g. beside LanreNia.exe:
#   sh stubs/OpenCvWrapper64/build.sh src/LanreNia/bin/Debug/net48
# Needs g++, libopencv-dev (or the -core/-imgproc/-videoio/-objdetect -dev packages)
# and libzbar-dev.
set -e
here=$(dirname "$0")
out=${1:-$here}
mkdir -p "$out"
# Include folder from pkg-config when opencv4.pc is there; the libraries are named
# explicitly (opencv4.pc lists every module, and the narrower -dev packages have no .pc).
cflags=$(pkg-config --cflags opencv4 2>/dev/null || echo -I/usr/include/opencv4)
g++ -std=c++17 -O2 -fPIC -shared -fvisibility=hidden -Wall \
    $cflags \
    -o "$out/libOpenCvWrapper64.so" "$here/OpenCvWrapper64.cpp" \
    -Wl,--as-needed -Wl,--no-undefined \
    -lopencv_objdetect -lopencv_videoio -lopencv_imgproc -lopencv_core -lzbar
