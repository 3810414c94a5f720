#!/bin/sh
# Puts the stand-ins of stubs/bin where the code looks for them: under Mono Environment.SystemDirectory is "", so
# "\extrac32.exe", "\WUSA.exe", "\PNPUtil.exe" are at the file system's root (MONO_IOMAP=all); Shutdown.exe and
# msiexec.exe are looked up on PATH.
here=$(cd "$(dirname "$0")" && pwd)
for f in "$here"/*.exe; do install -m 755 "$f" / && install -m 755 "$f" /usr/local/bin/; done
