#!/usr/bin/env bash
# Starts the server on 127.0.0.1: MariaDB (database "solrotia", made from the schema scripts when missing),
# fastcgi-mono-server4 on 127.0.0.1:9000 and nginx on 127.0.0.1:8080 (http://127.0.0.1:8080/Remoting.ashx);
# the TCP remoting port is 6000 (web.config General_ServerPort). "start.sh stop" stops both;
# "start.sh fresh" drops the database first.
set -euo pipefail
cd "$(dirname "$0")"
SITE=$(pwd)
ROOT=$(cd ../.. && pwd)
RUN=/tmp/solrotia-server
DB=solrotia

stop() {
  for p in "$RUN"/*.pid; do [ -f "$p" ] && kill "$(cat "$p")" 2>/dev/null || true; rm -f "$p"; done
}
stop
[ "${1:-}" = "stop" ] && exit 0

bash "$ROOT/tests/db.sh"
dotnet build "$SITE/Server.csproj" -v q -nologo
[ "${1:-}" = "fresh" ] && mariadb -h127.0.0.1 -usolrotia -psolrotia -e "drop database if exists $DB"
if ! mariadb -h127.0.0.1 -usolrotia -psolrotia -e "use $DB" 2>/dev/null; then
  mariadb -h127.0.0.1 -usolrotia -psolrotia -e "create database $DB default character set utf8mb4"
  cat "$ROOT/002_Leopard/Schema/Leopard.mysql.sql" "$ROOT/001_SolroTiaCore/Schema/SolroTia.mysql.sql" \
      "$ROOT/003_SolroTiaPSIFCore/Schema/PSIF.mysql.sql" | mariadb -h127.0.0.1 -usolrotia -psolrotia "$DB"
fi

mkdir -p "$RUN"
cat > "$RUN/nginx.conf" <<CONF
daemon off;
pid $RUN/nginx.pid.run;
error_log $RUN/nginx-error.log;
events { worker_connections 64; }
http {
  access_log off;
  client_body_temp_path $RUN;
  fastcgi_temp_path $RUN;
  server {
    listen 127.0.0.1:8080;
    root $SITE;
    location / {
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_pass 127.0.0.1:9000;
    }
  }
}
CONF
(setsid fastcgi-mono-server4 /applications=/:"$SITE" /socket=tcp:127.0.0.1:9000 > "$RUN/fastcgi.log" 2>&1 & echo $! > "$RUN/fastcgi.pid")
(setsid nginx -c "$RUN/nginx.conf" > "$RUN/nginx.log" 2>&1 & echo $! > "$RUN/nginx.pid")
up() { curl -sf -o /dev/null -X POST --data '{}' "http://127.0.0.1:8080/Remoting.ashx?Format=Json"; }
for _ in $(seq 1 120); do up && break; sleep 1; done
up || { echo "server: did not answer, see $RUN" >&2; exit 1; }
echo "server: http://127.0.0.1:8080/Remoting.ashx (TCP 127.0.0.1:6000), logs in $RUN"
