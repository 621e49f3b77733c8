#!/bin/bash
# Starts what the programs and the tests talk to: PostgreSQL (role sa), the local KDC, the FTP server,
# and the TDS stand-in on 127.0.0.1:1433 (log in stubs/TdsServer/tds.log), which makes the database PelleTro
# from the schema when it does not exist yet.
set -e
cd "$(dirname "$0")"
PASS=${SA_PASSWORD:-Pelle#Tro1}
pg_ctlcluster "$(ls /etc/postgresql | head -1)" main start 2>/dev/null || true
until su postgres -c "pg_isready -q"; do sleep 1; done
su postgres -c "psql -tAc \"select 1 from pg_roles where rolname='sa'\"" | grep -q 1 ||
	su postgres -c "psql -qc \"create role sa login superuser password '$PASS'\""
./kdc.sh
./ftp.sh
if ! pgrep -f TdsServer.dll >/dev/null; then
	dotnet build TdsServer -v q -nologo
	nohup dotnet TdsServer/bin/Debug/net10.0/TdsServer.dll --pg "Host=127.0.0.1;Username=sa;Password=$PASS" --data "$PWD/TdsServer/data" --create PelleTro=../PelleTro/Data/PelleTro.sql >TdsServer/tds.log 2>&1 &
fi
until (echo >/dev/tcp/127.0.0.1/1433) 2>/dev/null; do sleep 1; done
