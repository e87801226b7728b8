#!/bin/sh
# Builds the native stand-ins into stubs/Devices/bin: libptyshim.so (LD_PRELOAD shim for Mono's
# SerialPort on ptys) and libftd2xx.so (stand-in FTDI D2XX library). Needs a C compiler (cc).
set -e
cd "$(dirname "$0")"
mkdir -p bin
cc -shared -fPIC -O2 -o bin/libptyshim.so ptyshim.c -ldl
cc -shared -fPIC -O2 -o bin/libftd2xx.so ftd2xx.c
echo "built $(pwd)/bin/libptyshim.so $(pwd)/bin/libftd2xx.so"
