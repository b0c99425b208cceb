#!/bin/bash
# 测试命令: 构建全部, 在本机起替身 ETS 服务器, 在 Xvfb 下用 mono 运行 NUnit 测试, 结束后停掉服务器
set -euo pipefail
cd "$(dirname "$0")/.."
root=$PWD
nunit="${NUGET_PACKAGES:-$HOME/.nuget/packages}/nunit.consolerunner/3.16.3/tools/nunit3-console.exe"
dotnet build stubs/EtsServer -nologo -v:q -clp:NoSummary
dotnet build tests/Client.Tests -nologo -v:q -clp:NoSummary
work=$(mktemp -d)
port=${ETS_TEST_PORT:-18881}
dotnet stubs/EtsServer/bin/Debug/net10.0/EtsServer.dll --port "$port" --db "$work/ets.db" > "$work/server.log" 2>&1 &
server=$!
trap 'kill $server 2>/dev/null; rm -rf "$work"' EXIT
for i in $(seq 50); do
    curl -s -o /dev/null -X POST "http://127.0.0.1:$port/_Ping" && break
    sleep 0.2
done
# 测试用的本地设置与缓存都放在临时目录里
export HOME="$work" ETS_TEST_ADDRESS="127.0.0.1:$port"
set +e
timeout 1500 xvfb-run -a mono "$nunit" "$root/tests/Client.Tests/bin/Debug/net48/Client.Tests.dll" --result="$work/TestResult.xml" --noheader
rc=$?
set -e
python3 - "$work/TestResult.xml" <<'PY'
import sys, xml.etree.ElementTree as ET
r = ET.parse(sys.argv[1]).getroot()
print(f"{r.get('passed')} passed, {r.get('failed')} failed")
PY
exit $rc
