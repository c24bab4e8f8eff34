#!/bin/bash
# Starts the example site that does DNN's part: builds the solution, lays out the site (bin/,
# DesktopModules/LanraVexGallery/, Portals/0/, App_Data/), applies the gallery's schema to the
# site's database and serves it with fastcgi-mono-server4 behind nginx on 127.0.0.1. It also starts the stand-in for
# the outside services (stubs/Services) on SERVICES_PORT and points the site's settings at it.
# Usage: host/start.sh [PORT]   (default 8080; SITE_DIR sets the site's folder, NO_BUILD=1 skips the build,
#                                SERVICES_PORT the stand-in services' port, default PORT+2)
set -e
ROOT="$(cd "$(dirname "$0")/.." && pwd)"
PORT="${1:-${PORT:-8080}}"
FCGI_PORT="${FCGI_PORT:-$((PORT + 1))}"
SERVICES_PORT="${SERVICES_PORT:-$((PORT + 2))}"
SITE="${SITE_DIR:-$ROOT/host/site}"
RUN="$SITE/.run"
MODULE="$SITE/DesktopModules/LanraVexGallery"
export MONO_IOMAP=all

[ -n "$NO_BUILD" ] || dotnet build "$ROOT/LanraVexGallery.slnx" -nologo -v q
"$ROOT/host/stop.sh" "$SITE"

mkdir -p "$SITE/bin" "$MODULE" "$SITE/Portals/0" "$SITE/App_Data" "$RUN/tmp"
cp "$ROOT"/src/bin/Debug/net48/*.dll "$SITE/bin/"
cp "$ROOT/host/Default.aspx" "$ROOT/host/web.config" "$SITE/"
cp "$ROOT/host/App_Data/site.xml" "$SITE/App_Data/"
sed -i "s#{SERVICES}#http://127.0.0.1:$SERVICES_PORT#g" "$SITE/App_Data/site.xml" "$SITE/web.config"
(cd "$ROOT/src" && find . -type f ! -name '*.cs' ! -name '*.csproj' ! -path './bin/*' ! -path './obj/*' \
    ! -path './Schema/*' -exec cp --parents {} "$MODULE/" \;)
sqlite3 "$SITE/App_Data/LanraVexGallery.db" < "$ROOT/src/Schema/LanraVexGallery.sql"

cat > "$RUN/nginx.conf" <<CONF
$( [ "$(id -u)" = 0 ] && echo "user root;" )
worker_processes 1;
pid $RUN/nginx.pid;
error_log $RUN/nginx-error.log;
events { worker_connections 64; }
http {
    access_log off;
    client_max_body_size 100m;
    client_body_temp_path $RUN/tmp/body;
    fastcgi_temp_path $RUN/tmp/fastcgi;
    proxy_temp_path $RUN/tmp/proxy;
    uwsgi_temp_path $RUN/tmp/uwsgi;
    scgi_temp_path $RUN/tmp/scgi;
    server {
        listen 127.0.0.1:$PORT;
        root $SITE;
        index Default.aspx;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_index Default.aspx;
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_param PATH_INFO "";
            fastcgi_pass 127.0.0.1:$FCGI_PORT;
        }
    }
}
CONF

nohup mono "$ROOT/stubs/Services/bin/Debug/net48/Services.exe" "$SERVICES_PORT" "$ROOT/stubs/Services/services.xml" \
    "$RUN/services" > "$RUN/services.log" 2>&1 &
echo $! > "$RUN/services.pid"

nohup fastcgi-mono-server4 --applications=/:"$SITE" --socket=tcp:127.0.0.1:$FCGI_PORT \
    --logfile="$RUN/fastcgi.log" --loglevels=Error > "$RUN/fastcgi.out" 2>&1 &
echo $! > "$RUN/fastcgi.pid"
nginx -p "$RUN" -c "$RUN/nginx.conf"

for i in $(seq 1 120); do
    case "$(curl -s -o /dev/null -w '%{http_code}' "http://127.0.0.1:$PORT/Default.aspx")" in
        000|502|503|504) sleep 1 ;;
        *) break ;;
    esac
done
echo "http://127.0.0.1:$PORT/Default.aspx"
