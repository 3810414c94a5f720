#!/bin/sh
# Starts or stops the update-server stand-in (nginx from Debian) serving a folder on 127.0.0.1.
#   serve.sh start FOLDER PORT    serve.sh stop PORT
set -e
here=$(cd "$(dirname "$0")" && pwd)
case "$1" in
  start)
    root=$(cd "$2" && pwd); port=$3; run=/tmp/uc-server-$port
    mkdir -p "$run"
    sed -e "s|ROOT|$root|" -e "s|PORT|$port|" -e "s|RUN|$run|g" "$here/nginx.conf" > "$run/nginx.conf"
    nginx -q -p "$run" -c "$run/nginx.conf" -g "error_log $run/error.log;" ;;
  stop)
    run=/tmp/uc-server-$2
    [ -f "$run/nginx.pid" ] && nginx -q -p "$run" -c "$run/nginx.conf" -s stop || true ;;
  *) echo "usage: serve.sh start FOLDER PORT | stop PORT" >&2; exit 2 ;;
esac
