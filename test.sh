#!/usr/bin/env bash
# On a clean checkout: installs what is missing, builds everything and runs all tests.
set -euo pipefail
cd "$(dirname "$0")"
./setup.sh
export MONO_IOMAP=all
dotnet build IXLAVO.slnx
xvfb-run -a dotnet test tests/IXLAVO.Tests.csproj --no-build "$@"
