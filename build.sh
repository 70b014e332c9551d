#!/usr/bin/env bash
# Builds Enterprise.sln and runs every test project under Mono with Xvfb.
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all MSBUILDDISABLENODEREUSE=1 DOTNET_CLI_TELEMETRY_OPTOUT=1
dotnet build Enterprise.sln -nologo -v q -clp:ErrorsOnly
xvfb-run -a -n $((100 + RANDOM % 800)) dotnet test Enterprise.sln --no-build -nologo -m:1
