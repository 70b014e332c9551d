#!/usr/bin/env bash
# Builds Enterprise.sln and runs every test project under Mono with Xvfb, one project and one test
# collection at a time (Mono's class loader crashed now and then when test classes started together).
set -euo pipefail
cd "$(dirname "$0")"
# Mono 6.8's minor collections lose references held in large objects made of many structs (the
# report engine's CSSDeclaration, about 9 KB): the test host crashed in the GC now and then.
# disable-minor makes every collection a full one, which scans those objects whole.
export MONO_IOMAP=all MONO_GC_DEBUG=disable-minor MSBUILDDISABLENODEREUSE=1 DOTNET_CLI_TELEMETRY_OPTOUT=1
dotnet build Enterprise.sln -nologo -v q -clp:ErrorsOnly
xvfb-run -a -n $((100 + RANDOM % 800)) dotnet test Enterprise.sln --no-build -nologo -m:1 -- xUnit.ParallelizeTestCollections=false
