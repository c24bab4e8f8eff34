#!/bin/bash
# Stops the example site started by host/start.sh. Usage: host/stop.sh [SITE_DIR]
SITE="${1:-${SITE_DIR:-$(cd "$(dirname "$0")" && pwd)/site}}"
RUN="$SITE/.run"
[ -f "$RUN/nginx.pid" ] && kill "$(cat "$RUN/nginx.pid")" 2>/dev/null
[ -f "$RUN/fastcgi.pid" ] && kill "$(cat "$RUN/fastcgi.pid")" 2>/dev/null
[ -f "$RUN/services.pid" ] && kill "$(cat "$RUN/services.pid")" 2>/dev/null
rm -f "$RUN/nginx.pid" "$RUN/fastcgi.pid" "$RUN/services.pid"
exit 0
