#!/usr/bin/env bash
# Starts, stops and tests the site: MariaDB (standing in for SQL Server), the mail catcher,
# fastcgi-mono-server4 on src/ and nginx on http://127.0.0.1/.
#   bash site.sh start | stop | test
set -eu
ROOT=$(cd "$(dirname "$0")" && pwd)
RUN=$ROOT/.run
SA_PASSWORD=sapass
cd "$ROOT"

install_packages() {
  local need=()
  command -v mono >/dev/null || need+=(mono-complete)
  command -v fastcgi-mono-server4 >/dev/null || need+=(mono-fastcgi-server4)
  command -v mariadbd >/dev/null || need+=(mariadb-server)
  command -v nginx >/dev/null || need+=(nginx)
  /usr/bin/python3 -c 'import aiosmtpd' 2>/dev/null || need+=(python3-aiosmtpd)
  if ((${#need[@]})); then
    apt-get update -q
    DEBIAN_FRONTEND=noninteractive apt-get install -y -q "${need[@]}"
  fi
}

wait_port() {
  for _ in $(seq 1 60); do
    (echo > /dev/tcp/127.0.0.1/"$1") 2>/dev/null && return 0
    sleep 1
  done
  echo "nothing listens on port $1" >&2; return 1
}

start() {
  install_packages
  (cd src && dotnet build -nologo -v q)
  mkdir -p "$RUN/logs" "$RUN/mail"/{tmp,new,cur} "$RUN/nginx"
  if [ ! -d "$RUN/db/mysql" ]; then
    mariadb-install-db --datadir="$RUN/db" --user=root --auth-root-authentication-method=normal > "$RUN/logs/mariadb-install.log"
  fi
  if ! (echo > /dev/tcp/127.0.0.1/3306) 2>/dev/null; then
    mariadbd --datadir="$RUN/db" --user=root --bind-address=127.0.0.1 --port=3306 \
      --socket="$RUN/mysqld.sock" --pid-file="$RUN/mysqld.pid" > "$RUN/logs/mariadb.log" 2>&1 &
    wait_port 3306
    mariadb --socket="$RUN/mysqld.sock" -uroot -e \
      "DROP USER IF EXISTS ''@'localhost', ''@'$(hostname)'; CREATE USER IF NOT EXISTS 'sa'@'%' IDENTIFIED BY '$SA_PASSWORD'; GRANT ALL ON *.* TO 'sa'@'%' WITH GRANT OPTION;"
  fi
  if ! (echo > /dev/tcp/127.0.0.1/25) 2>/dev/null; then
    /usr/bin/python3 -m aiosmtpd -n -l 127.0.0.1:25 -c aiosmtpd.handlers.Mailbox "$RUN/mail" > "$RUN/logs/mail.log" 2>&1 &
    echo $! > "$RUN/mail.pid"
    wait_port 25
  fi
  if ! (echo > /dev/tcp/127.0.0.1/9000) 2>/dev/null; then
    MONO_IOMAP=all fastcgi-mono-server4 /applications=/:"$ROOT/src" /socket=tcp:127.0.0.1:9000 \
      > "$RUN/logs/fastcgi.log" 2>&1 &
    echo $! > "$RUN/fastcgi.pid"
    wait_port 9000
  fi
  if ! (echo > /dev/tcp/127.0.0.1/80) 2>/dev/null; then
    nginx -p "$ROOT/" -c nginx.conf
    wait_port 80
  fi
  echo "site: http://127.0.0.1/"
}

stop() {
  [ -f "$RUN/nginx.pid" ] && nginx -p "$ROOT/" -c nginx.conf -s quit 2>/dev/null || true
  for p in fastcgi mail mysqld; do
    [ -f "$RUN/$p.pid" ] && kill "$(cat "$RUN/$p.pid")" 2>/dev/null || true
    rm -f "$RUN/$p.pid"
  done
  echo "site stopped"
}

case "${1:-}" in
  start) start ;;
  stop) stop ;;
  test)
    running=0; (echo > /dev/tcp/127.0.0.1/80) 2>/dev/null && running=1
    start
    [ "$running" = 1 ] || trap stop EXIT
    (cd tests && dotnet test -nologo) ;;
  *) echo "usage: bash site.sh start|stop|test" >&2; exit 2 ;;
esac
