#!/usr/bin/env bash
# Installs the Debian packages the project needs when they are missing, and registers the ODBC
# driver stand-ins: Debian's SQLite ODBC driver under the MYOB and payroll driver names, so a
# company file is an SQLite database. Mono emulates the Windows registry in files, so the drivers
# are also listed where the program reads them on Windows: as values of
# HKLM\SOFTWARE\ODBC\ODBCINST.INI\ODBC Drivers (LocalMachine needs root, as odbcinst does).
set -euo pipefail
SUDO=; [ "$(id -u)" = 0 ] || SUDO=sudo
missing=()
for p in mono-complete unixodbc odbcinst libsqliteodbc xvfb xauth; do
    dpkg -s "$p" >/dev/null 2>&1 || missing+=("$p")
done
if [ ${#missing[@]} -gt 0 ]; then
    $SUDO apt-get update
    DEBIAN_FRONTEND=noninteractive $SUDO apt-get install -y "${missing[@]}"
fi
drivers='SOFTWARE\ODBC\ODBCINST.INI\ODBC Drivers'
for name in MYOAU1001 "Microsoft Visual FoxPro Driver"; do
    csharp -e "var k = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@\"$drivers\"); System.Environment.Exit(k != null && k.GetValue(\"$name\") != null ? 0 : 1);" ||
        $SUDO csharp -e "Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@\"$drivers\").SetValue(\"$name\", \"Installed\");"
    odbcinst -q -d -n "$name" >/dev/null 2>&1 && continue
    ini=$(mktemp)
    printf '[%s]\nDescription=Stand-in: SQLite ODBC driver\nDriver=libsqlite3odbc.so\nSetup=libsqlite3odbc.so\n' "$name" > "$ini"
    $SUDO odbcinst -i -d -f "$ini"
    rm -f "$ini"
done
