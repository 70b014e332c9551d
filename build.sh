#!/usr/bin/env bash
# Builds Enterprise.sln and runs every test project under Mono with Xvfb, one project and one test
# collection at a time (Mono's class loader crashed now and then when test classes started together).
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all MSBUILDDISABLENODEREUSE=1 DOTNET_CLI_TELEMETRY_OPTOUT=1
dotnet build Enterprise.sln -nologo -v q -clp:ErrorsOnly
xvfb-run -a -n $((100 + RANDOM % 800)) dotnet test Enterprise.sln --no-build -nologo -m:1 -- xUnit.ParallelizeTestCollections=false
