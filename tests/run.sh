#!/bin/bash
# The test command: builds everything, starts a throwaway PostgreSQL cluster on 127.0.0.1 at a free
# port (as the postgres user when run as root, since initdb refuses root), runs the xunit tests under
# Mono (inside Xvfb, for the report viewer windows) and stops the cluster again.
set -eu
root=$(cd "$(dirname "$0")/.." && pwd)
cd "$root"
dotnet build tests/CALLAZA.INTRASTAT.Tests.csproj -nologo -v:q -clp:ErrorsOnly
pgbin=$(ls -d /usr/lib/postgresql/*/bin | sort -V | tail -1)
work=$(mktemp -d /tmp/intrastat-pg.XXXXXX)
chmod 755 "$work"
as_pg() { if [ "$(id -u)" = 0 ]; then chown -R postgres "$work"; su postgres -s /bin/sh -c "$1"; else sh -c "$1"; fi; }
port=$(python3 -c 'import socket; s = socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])')
as_pg "'$pgbin/initdb' -D '$work/db' -A trust -U postgres >/dev/null"
as_pg "'$pgbin/pg_ctl' -D '$work/db' -o \"-p $port -k '$work' -c listen_addresses=127.0.0.1\" -l '$work/log' -w start >/dev/null"
trap 'as_pg "\"$pgbin/pg_ctl\" -D \"$work/db\" -m fast stop >/dev/null" || true; rm -rf "$work"' EXIT
export INTRASTAT_DB_HOST=127.0.0.1 INTRASTAT_DB_PORT=$port INTRASTAT_DB_USER=postgres
export MONO_IOMAP=all
runner=$(ls ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe)
set +e
xvfb-run -a mono "$runner" tests/bin/Debug/net48/CALLAZA.INTRASTAT.Tests.dll -noshadow -noappdomain "$@" | tee "$work/out.txt"
rc=${PIPESTATUS[0]}
set -e
# The plain closing line: N passed, N failed.
sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/\1 \2 \3 \4/p' "$work/out.txt" | tail -1 |
  while read total errors failed skipped; do echo "$((total - failed - skipped)) passed, $((failed + errors)) failed, $skipped skipped"; done
exit $rc
