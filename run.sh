#!/usr/bin/env bash
# bash run.sh test   installs what is missing, starts MariaDB with a fresh test database, builds, runs the tests
# bash run.sh start  the same with the database "isor" (kept between starts), then serves the web service
#                    under fastcgi-mono-server4 behind nginx on 127.0.0.1:${PORT:-8080} until stopped
set -euo pipefail
ROOT=$(cd "$(dirname "$0")" && pwd)
MODE=${1:-}
SITE=$ROOT/NORSATIX.Isor.Application.WebService
DBDIR=${DBDIR:-$ROOT/.db}
PORT=${PORT:-8080}

need() { # command package
    command -v "$1" >/dev/null && return
    [ -n "${APT_UPDATED:-}" ] || { apt-get update -q; APT_UPDATED=1; }
    DEBIAN_FRONTEND=noninteractive apt-get install -y -q "$2"
}
need mono mono-complete
need mariadbd mariadb-server
if [ "$MODE" = start ]; then need nginx nginx; need fastcgi-mono-server4 mono-fastcgi-server4; fi

# MariaDB on 127.0.0.1:3306 in sql_mode ORACLE; a private server in $DBDIR when none runs.
if ! (exec 3<>/dev/tcp/127.0.0.1/3306) 2>/dev/null; then
    [ -d "$DBDIR/mysql" ] || mariadb-install-db --user=root --datadir="$DBDIR" >/dev/null
    mariadbd --user=root --datadir="$DBDIR" --socket="$DBDIR/sock" --port=3306 --bind-address=127.0.0.1 \
        --sql-mode=ORACLE >"$DBDIR/server.log" 2>&1 &
    for _ in $(seq 60); do (exec 3<>/dev/tcp/127.0.0.1/3306) 2>/dev/null && break; sleep 1; done
fi
SQL=(mariadb -uroot)
[ -S "$DBDIR/sock" ] && SQL+=(--socket="$DBDIR/sock")
DB=isor; [ "$MODE" = test ] && DB=isor_test
"${SQL[@]}" -e "SET GLOBAL sql_mode='ORACLE';
    $([ "$MODE" = test ] && echo "DROP DATABASE IF EXISTS $DB;") CREATE DATABASE IF NOT EXISTS $DB;
    CREATE USER IF NOT EXISTS isor@localhost IDENTIFIED BY 'isor'; GRANT ALL ON $DB.* TO isor@localhost;"
"${SQL[@]}" "$DB" -e "SELECT 1 FROM AP_APPLICATION LIMIT 1" >/dev/null 2>&1 ||
    "${SQL[@]}" "$DB" <"$ROOT/NORSATIX.Isor.Application.Bll/sql/schema.sql"

cd "$ROOT"
case "$MODE" in
test)
    dotnet test ;;
start)
    dotnet build
    RUN=$ROOT/.run; mkdir -p "$RUN" "$SITE/App_Data/dms"
    cat >"$RUN/nginx.conf" <<CONF
pid $RUN/nginx.pid;
error_log $RUN/nginx.log;
events {}
http {
    access_log $RUN/access.log;
    client_body_temp_path $RUN; proxy_temp_path $RUN; fastcgi_temp_path $RUN; uwsgi_temp_path $RUN; scgi_temp_path $RUN;
    server {
        listen 127.0.0.1:$PORT;
        root $SITE;
        location / {
            fastcgi_pass 127.0.0.1:9000;
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
        }
    }
}
CONF
    fastcgi-mono-server4 /applications=/:"$SITE" /socket=tcp:127.0.0.1:9000 &
    trap 'kill $! 2>/dev/null' EXIT
    echo "ApplicationService: http://127.0.0.1:$PORT/ApplicationService.asmx (document store: $SITE/App_Data/dms)"
    nginx -c "$RUN/nginx.conf" -g 'daemon off;' ;;
*)
    echo "usage: bash run.sh test|start" >&2; exit 2 ;;
esac
