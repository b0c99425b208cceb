#!/bin/bash
# 启动命令: 构建客户端与替身服务器, 在本机起替身 ETS 服务器, 让本地设置(SaveState)的 Address 指向它, 再启动 Client.exe
set -euo pipefail
cd "$(dirname "$0")"
port=${ETS_PORT:-8881}
dotnet build stubs/EtsServer -nologo -v:q -clp:NoSummary
dotnet build src/Client.csproj -nologo -v:q -clp:NoSummary
# 替身插件 Plugins.dll (功能设置指向的页面), 生成后复制到 Client.exe 旁边
dotnet build stubs/Plugins -nologo -v:q -clp:NoSummary
mkdir -p "$HOME/.ets"
dotnet stubs/EtsServer/bin/Debug/net10.0/EtsServer.dll --port "$port" --db "$HOME/.ets/ets.db" &
server=$!
trap 'kill $server' EXIT
state="${XDG_CONFIG_HOME:-$HOME/.config}/Quavevo/SaveState.txt"
mkdir -p "$(dirname "$state")"
touch "$state"
sed -i '/^Protocol=/d; /^Address=/d' "$state"
printf 'Protocol=http\nAddress=127.0.0.1:%s\n' "$port" >> "$state"
# 本机没有 regsvr32 与 dsoframer.ocx: 在 Mono 的注册表里记下控件无需注册, 登录窗口不在后台线程弹出错误
csharp -e 'Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\Quavevo").SetValue("WebOffice", "1");'
mono src/bin/Debug/net48/Client.exe "$@"
