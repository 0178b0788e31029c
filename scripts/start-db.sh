#!/bin/bash
# Start a private MariaDB for the NDO tests on 127.0.0.1:33306 (user ndo / password ndo, db northwind).
# Safe to run more than once; leaves any other MariaDB/MySQL alone.
set -e

PORT=33306
ROOT="$(cd "$(dirname "${BASH_SOURCE[0]}")/.." && pwd)"
DIR="${TMPDIR:-/tmp}/ndo-mariadb"
SOCK="$DIR/mariadb.sock"
LOG="$DIR/mariadb.log"

ping_db() { mariadb-admin --protocol=tcp -h127.0.0.1 -P$PORT -undo -pndo --connect-timeout=2 ping >/dev/null 2>&1; }
wait_db() {
  for _ in $(seq 60); do ping_db && return 0; sleep 1; done
  return 1
}

# Already running: just wait until it answers.
if command -v mariadb-admin >/dev/null && ping_db; then
  wait_db; echo "MariaDB already running on 127.0.0.1:$PORT"; exit 0
fi

# Install missing packages (without starting Debian's own service).
missing=""
for p in mariadb-server mariadb-client unixodbc odbc-mariadb; do
  dpkg -s "$p" >/dev/null 2>&1 || missing="$missing $p"
done
if [ -n "$missing" ]; then
  export DEBIAN_FRONTEND=noninteractive
  # A temporary policy-rc.d stops the package from starting Debian's mariadb service.
  rc=/usr/sbin/policy-rc.d; own_rc=""
  if [ ! -e $rc ]; then printf '#!/bin/sh\nexit 101\n' > $rc; chmod +x $rc; own_rc=1; fi
  apt-get update -q
  ok=1; apt-get install -y -q $missing || ok=""
  if [ -n "$own_rc" ]; then rm -f $rc; fi
  [ -n "$ok" ] || exit 1
fi

# Initialise the data dir once.
mkdir -p "$DIR"
if [ ! -d "$DIR/data/mysql" ]; then
  mariadb-install-db --no-defaults --user=root --datadir="$DIR/data" --auth-root-authentication-method=socket >"$DIR/install.log" 2>&1
fi

# Start the server in the background if nothing answers yet.
if ! ping_db; then
  setsid nohup mariadbd --no-defaults --user=root --datadir="$DIR/data" --socket="$SOCK" \
    --pid-file="$DIR/mariadb.pid" --port=$PORT --bind-address=127.0.0.1 --skip-networking=0 \
    --log-error="$LOG" </dev/null >/dev/null 2>&1 &
fi

# Wait until the server accepts connections on the socket.
for i in $(seq 60); do
  mariadb-admin --no-defaults -uroot --socket="$SOCK" ping >/dev/null 2>&1 && break
  [ "$i" = 60 ] && { echo "MariaDB did not start:"; tail -n 30 "$LOG"; exit 1; }
  sleep 1
done

# Database, user and schema.
mariadb --no-defaults -uroot --socket="$SOCK" <<SQL
CREATE DATABASE IF NOT EXISTS northwind CHARACTER SET utf8mb4;
CREATE USER IF NOT EXISTS 'ndo'@'127.0.0.1' IDENTIFIED BY 'ndo';
CREATE USER IF NOT EXISTS 'ndo'@'localhost' IDENTIFIED BY 'ndo';
GRANT ALL PRIVILEGES ON northwind.* TO 'ndo'@'127.0.0.1';
GRANT ALL PRIVILEGES ON northwind.* TO 'ndo'@'localhost';
FLUSH PRIVILEGES;
SQL
mariadb --no-defaults -uroot --socket="$SOCK" northwind < "$ROOT/NDOTest/northwind.sql"

if ! wait_db; then echo "MariaDB not reachable on 127.0.0.1:$PORT:"; tail -n 30 "$LOG"; exit 1; fi

# Register the ODBC driver "MariaDB Unicode" if needed.
if ! odbcinst -q -d | grep -qx '\[MariaDB Unicode\]'; then
  LIB="$(dpkg -L odbc-mariadb | grep '/libmaodbc\.so$' | head -n1)"
  [ -n "$LIB" ] || LIB="$(find /usr/lib -name libmaodbc.so | head -n1)"
  printf '[MariaDB Unicode]\nDescription=MariaDB Connector/ODBC (Unicode)\nDriver=%s\n' "$LIB" > "$DIR/odbcinst.ini"
  odbcinst -i -d -f "$DIR/odbcinst.ini"
fi

echo "MariaDB ready on 127.0.0.1:$PORT (db northwind, user ndo / password ndo)"
