#!/usr/bin/env bash
# Starts MariaDB on 127.0.0.1 (if it is not running) and creates the test user. Idempotent.
set -euo pipefail
DB_USER="${SOLROTIA_DB_USER:-solrotia}"
DB_PASSWORD="${SOLROTIA_DB_PASSWORD:-solrotia}"

up() { mariadb -uroot -e 'select 1' >/dev/null 2>&1; }

if ! up; then
  mkdir -p /run/mysqld && chown mysql:mysql /run/mysqld
  [ -d /var/lib/mysql/mysql ] || mariadb-install-db --user=mysql --datadir=/var/lib/mysql >/dev/null
  service mariadb start >/dev/null 2>&1 || true
  if ! up; then
    (setsid mysqld_safe --user=mysql --bind-address=127.0.0.1 >/dev/null 2>&1 &)
  fi
  for _ in $(seq 1 60); do up && break; sleep 1; done
  up || { echo "db.sh: MariaDB did not start" >&2; exit 1; }
fi

for host in '%' 'localhost' '127.0.0.1'; do
  mariadb -uroot -e "CREATE USER IF NOT EXISTS '$DB_USER'@'$host' IDENTIFIED BY '$DB_PASSWORD';
    ALTER USER '$DB_USER'@'$host' IDENTIFIED BY '$DB_PASSWORD';
    GRANT ALL PRIVILEGES ON *.* TO '$DB_USER'@'$host' WITH GRANT OPTION;"
done
mariadb -uroot -e 'FLUSH PRIVILEGES'
mariadb -h127.0.0.1 -u"$DB_USER" -p"$DB_PASSWORD" -e 'select 1' >/dev/null
echo "db.sh: MariaDB ready on 127.0.0.1:3306 (user $DB_USER)"
