#!/usr/bin/env bash
# Starts the stand-in server with a ready state, then the service under Mono (mono-service, in the
# foreground). Each start lays the state afresh in bin/run/: the server's state file and what it
# received (received.json), the AccountRight Live data, the uploads, the sample company files and
# the ODBC DSN file. The service's INI (CloudConnector.ini) and its folders (ir_*) are in bin/,
# beside the service. Stop the service with: kill $(cat bin/run/service.lock)
set -euo pipefail
cd "$(dirname "$0")"
[ -f bin/BIForCloudConnectorService.exe ] && [ -f bin/StandInServer.exe ] || { ./setup.sh; dotnet build IXLAVO.slnx; }
bin=$PWD/bin
run=$bin/run
arl=11111111-2222-3333-4444-555555555555
rm -rf "$run"
mkdir -p "$run/arl/$arl/Contact" "$run/uploads"

# Sample company file (an SQLite database, opened through the MYOB driver stand-in), and a copy
# of it as the database of the ODBC DSN CloudConnectorSample.
python3 - "$run/Sample.myo" <<'PY'
import sqlite3, sys
db = sqlite3.connect(sys.argv[1])
db.executescript("""
CREATE TABLE DataFileInformation(CompanyName TEXT);
INSERT INTO DataFileInformation VALUES ('Sample Company');
CREATE TABLE Accounts(AccountID INTEGER, AccountNumber TEXT, AccountName TEXT, AccountType TEXT, CurrentBalance REAL);
INSERT INTO Accounts VALUES (1, '1-1000', 'Cheque Account', 'Bank', 1250.5), (2, '4-1000', 'Sales', 'Income', -8000);
CREATE TABLE Customers(CardRecordID INTEGER, CardIdentification TEXT, Name TEXT, Email TEXT, CurrentBalance REAL);
INSERT INTO Customers VALUES (1, 'CUS001', 'Acme Pty Ltd', 'accounts@acme.example', 420);
""")
db.commit()
PY
cp "$run/Sample.myo" "$run/Sales.db"
printf '[CloudConnectorSample]\nDriver=MYOAU1001\nDatabase=%s\n' "$run/Sales.db" > "$run/odbc.ini"
export ODBCINI=$run/odbc.ini
# The program lists the DSN where Windows keeps user DSNs (Mono's registry, in files).
csharp -e 'Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"SOFTWARE\ODBC\ODBC.INI\ODBC Data Sources").SetValue("CloudConnectorSample", "MYOAU1001");'

# AccountRight Live company file and its data.
cat > "$run/arl/companyfiles.json" <<JSON
[{"Id":"$arl","Name":"Sample Live Company","LibraryPath":"Sample Live Company","Country":"AU","ProductVersion":"2019.1","UserName":"Administrator","Password":"secret"}]
JSON
echo '{"CompanyName":"Sample Live Company"}' > "$run/arl/$arl/Company.json"
echo '[{"UID":"6f1c2a4e-8b3d-4c5e-9a7f-0d2b4c6e8a10","CompanyName":"Acme Pty Ltd","IsIndividual":false,"IsActive":true,"CurrentBalance":420}]' > "$run/arl/$arl/Contact/Customer.json"

# The cloud service's state: organisation, products, three used company slots (company file,
# AccountRight Live, ODBC DSN), one pending extract job for each, the poll interval.
company() # slot id name dbtype path extra
{
    printf '{"Slot":%s,"Used":true,"DesktopFile":true,"Company":{"CompanyID":%s,"CompanyCode":%s,"OrganisationSerialKey":"ORG1","CompanyName":"%s","CompanyCountry":"AU","DBType":"%s","AccountingPath":"%s","CloudSync":true,%s}}' "$1" "$2" "$1" "$3" "$4" "$5" "$6"
}
job() # id companyid
{
    printf '{"OperationID":%s,"OrganisationID":1,"CompanyID":%s,"OperationType":"EXTRACT","LoginID":"service@example.com"}' "$1" "$2"
}
cat > "$run/state.json" <<JSON
{
  "Organisation": {"OrganisationID":"ORG1","IROrganisationID":1,"OrganisationName":"Sample Organisation","OrganisationCountryCode":"AU","NumberCompanies":3,"AdvancedDB":false},
  "Collections": [{"CollectionID":"1","Description":"MYOB AccountRight","Vendor":"MYOB","Product":"AccountRight","Version":"2019","CountryCode":"AU","Locale":"MYOB_STD"}],
  "CompanySlots": [
    $(company 1 101 "Sample Company" MYOB_STD "$run/Sample.myo" '"AccountingType":"MYOAU1001","AccountingUserName":"Administrator","AccountingPassword":""'),
    $(company 2 102 "Sample Live Company" MYOB_AR2012 "$arl" '"AR2012Mode":"L","SchemaType":"ARL","AccountingUserName":"Administrator","AccountingPassword":"secret"'),
    $(company 3 103 "Sample ODBC Company" ODBC "ODBC|DSN=CloudConnectorSample" '"SchemaType":"ODBC"')
  ],
  "PendingJobs": [$(job 1 101), $(job 2 102), $(job 3 103)],
  "ExtractTables": [{"ExtractionID":1,"SchemaType":"ARL","CountryCode":"AU","Table":"/Contact/Customer"}],
  "PollInterval": 1
}
JSON

# The service's INI: service mode, and the login as the app writes it (FingerPrint =
# Base64(GZip(JSON SyncParameters))).
fingerprint=$(printf '{"LoginID":"service@example.com","OrgSerialKey":"ORG1","APIKey":"sample-api-key"}' | gzip -c | base64 -w0)
printf '[Cloud Connector]\r\nRuntimeMode=S\r\nSync=N\r\nFingerPrint=%s\r\n' "$fingerprint" > "$bin/CloudConnector.ini"

mono "$bin/StandInServer.exe" --prefix http://127.0.0.1:8701/ --state "$run/state.json" --arl "$run/arl" --uploads "$run/uploads" > "$run/server.log" 2>&1 &
server=$!
trap 'kill $server 2>/dev/null' EXIT
mono-service --debug -d:"$bin" -l:"$run/service.lock" "$bin/BIForCloudConnectorService.exe"
