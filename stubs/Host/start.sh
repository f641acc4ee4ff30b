#!/bin/bash
# Stands in for the ERP client plus the main add-on (the start): builds the host, makes sure a
# PostgreSQL answers at the settings' db.host/db.port (when none does and the host is this machine,
# it starts a cluster of its own under $INTRASTAT_PG_DIR, default /tmp/intrastat-pg, created once with
# initdb, run as the postgres user when root, left running: it is the program's database) and runs
# the host with standard input and output (commands: see CALLAZA_Host.cs; type quit to end).
# Settings: stubs/Host/host.settings, or the file given as the first argument; the INTRASTAT_...
# environment variables override them (INTRASTAT_DB_HOST, INTRASTAT_DB_PORT ...).
set -eu
here=$(cd "$(dirname "$0")" && pwd)
root=$(cd "$here/../.." && pwd)
settings=${1:-$here/host.settings}
[ -f "$settings" ] || { echo "start.sh: no settings file $settings" >&2; exit 1; }
settings=$(cd "$(dirname "$settings")" && pwd)/$(basename "$settings")

setting() { # key, environment variable, default
  local v
  v=$(sed -n "s/^[[:space:]]*$1[[:space:]]*=[[:space:]]*\(.*\)$/\1/p" "$settings" | tail -1 | sed 's/[[:space:]]*$//')
  v=${!2:-$v}
  echo "${v:-$3}"
}
db_host=$(setting db.host INTRASTAT_DB_HOST 127.0.0.1)
db_port=$(setting db.port INTRASTAT_DB_PORT 5432)

echo "start.sh: building the host ..." >&2
dotnet build "$here/Host.csproj" -nologo -v:q -clp:ErrorsOnly >&2
exe="$here/bin/Debug/net48/CALLAZA.Host.exe"

pgbin=$(ls -d /usr/lib/postgresql/*/bin 2>/dev/null | sort -V | tail -1 || true)
answers() {
  if [ -n "$pgbin" ] && [ -x "$pgbin/pg_isready" ]; then
    "$pgbin/pg_isready" -q -h "$db_host" -p "$db_port" -t 3
  else
    timeout 3 bash -c "echo > /dev/tcp/$db_host/$db_port" 2>/dev/null
  fi
}
if ! answers; then
  case "$db_host" in
    127.0.0.1|localhost|::1) ;;
    *) echo "start.sh: no PostgreSQL answers at $db_host:$db_port" >&2; exit 1 ;;
  esac
  [ -n "$pgbin" ] || { echo "start.sh: PostgreSQL is not installed (apt-get install postgresql)" >&2; exit 1; }
  work=${INTRASTAT_PG_DIR:-/tmp/intrastat-pg}
  mkdir -p "$work"
  chmod 755 "$work"
  as_pg() { if [ "$(id -u)" = 0 ]; then chown -R postgres "$work"; su postgres -s /bin/sh -c "$1"; else sh -c "$1"; fi; }
  if [ ! -f "$work/db/PG_VERSION" ]; then
    echo "start.sh: creating a PostgreSQL cluster in $work/db ..." >&2
    as_pg "'$pgbin/initdb' -D '$work/db' -A trust -U postgres >/dev/null"
  fi
  listen=$db_host; [ "$listen" = localhost ] && listen=127.0.0.1
  echo "start.sh: starting PostgreSQL on $listen:$db_port (log $work/log) ..." >&2
  as_pg "'$pgbin/pg_ctl' -D '$work/db' -o \"-p $db_port -k '$work' -c listen_addresses=$listen\" -l '$work/log' -w start >/dev/null"
  echo "start.sh: stop it with: $pgbin/pg_ctl -D $work/db stop$( [ "$(id -u)" = 0 ] && echo ' (as the postgres user)')" >&2
fi

export MONO_IOMAP=all
run=(mono "$exe" "$settings")
# The report viewer opens windows: without a display, run inside a virtual one.
if [ -z "${DISPLAY:-}" ] && command -v xvfb-run >/dev/null; then
  run=(xvfb-run -a "${run[@]}")
fi
cd "$root"
exec "${run[@]}"
