#!/bin/bash
# Starts the stand-ins for this program's hosts, after installing the Debian packages that are
# missing: PostgreSQL with a fresh stand-in of the ERP's database (erp.sql, then the program's own
# schema sent through the stand-in), SqlSunucu, the SQL Server stand-in, at the port that
# src/App.config names, and CUPS with cups-pdf as the default printer (a printed page becomes a PDF
# in ~/PDF).
set -e
cd "$(dirname "$0")/.."
PAKETLER="mono-complete xvfb xauth xdotool postgresql postgresql-contrib cups printer-driver-cups-pdf poppler-utils"
if ! dpkg -s $PAKETLER > /dev/null 2>&1; then
    apt-get update -q && DEBIAN_FRONTEND=noninteractive apt-get install -y -q $PAKETLER
fi

pkill -f SqlSunucu.dll || true
pg_ctlcluster $(pg_lsclusters -h | awk 'NR==1 {print $1, $2}') start 2> /dev/null || true
runuser -u postgres -- psql -qc "DO \$\$BEGIN CREATE ROLE $(whoami) SUPERUSER LOGIN; EXCEPTION WHEN duplicate_object THEN END\$\$"
dropdb --if-exists --force -h /var/run/postgresql vallaro
createdb -h /var/run/postgresql vallaro
psql -q -v ON_ERROR_STOP=1 -h /var/run/postgresql -d vallaro -f stubs/erp.sql

BAGLANTI=$(sed -n 's/.*key="connString" value="\([^"]*\)".*/\1/p' src/App.config)
PORT=$(echo "$BAGLANTI" | sed 's/.*Data Source=[^,;]*,\([0-9]*\).*/\1/')
dotnet build stubs/SqlSunucu -o stubs/SqlSunucu/bin/calisan -v q -nologo
nohup dotnet stubs/SqlSunucu/bin/calisan/SqlSunucu.dll "$PORT" "Host=/var/run/postgresql;Database=vallaro;Username=$(whoami)" > /tmp/SqlSunucu.log 2>&1 &
until (echo > /dev/tcp/127.0.0.1/$PORT) 2> /dev/null; do sleep 0.5; done
csharp -r:System.Data -e "var c = new System.Data.SqlClient.SqlConnection(\"$BAGLANTI\"); c.Open(); new System.Data.SqlClient.SqlCommand(System.IO.File.ReadAllText(\"src/ZZZ_MBTETIKETLERIMIZ.sql\"), c).ExecuteNonQuery();" > /dev/null

pgrep -x cupsd > /dev/null || cupsd
until lpstat -r > /dev/null 2>&1; do sleep 0.5; done
lpadmin -p PDF -E -v cups-pdf:/ -P /usr/share/ppd/cups-pdf/CUPS-PDF_opt.ppd
lpadmin -d PDF
