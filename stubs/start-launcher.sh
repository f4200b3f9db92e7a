#!/usr/bin/env bash
# Stand-in for the update server, and the launcher's start. It builds the tree, puts the
# application stand-in (1.0.0.0) beside the launcher, builds a newer one (2.0.0.0) as the update's
# file, writes the update list with its MD5, serves both with python3's http.server on
# 127.0.0.1:8765 (the URL in SyvoTor.exe.config), and starts the launcher with this script's
# arguments. VERSION (default 1.0.0.0) and PATCH_VERSION (default 2.0.0.0) set the list's versions.
set -e
cd "$(dirname "$0")/.."
dotnet build All.slnx -v q -nologo
app=001_SyvoTor/src/SyvoTor/bin/Debug/net48
srv=$(mktemp -d)
cp stubs/RaportProcess/bin/Debug/net48/RaportProcess.exe "$app/"
dotnet build stubs/RaportProcess/RaportProcess.csproj -v q -nologo -p:FileVersion=2.0.0.0 -o "$srv"
md5=$(md5sum "$srv/RaportProcess.exe" | cut -d' ' -f1)
url=http://127.0.0.1:8765/RaportProcess.exe
printf '%s\n' "version=${VERSION:-1.0.0.0}" "install_installer_x64=$url" "install_files_x64=$md5" \
	"install_installer_x64_new_ver=${PATCH_VERSION:-2.0.0.0}" "install_installer_x64_new=$url" \
	"install_files_x64_new=$md5" > "$srv/list.txt"
python3 -m http.server 8765 --bind 127.0.0.1 --directory "$srv" > "$srv/server.log" 2>&1 &
trap 'kill $!' EXIT
sleep 1
if [ -n "$DISPLAY" ]; then mono "$app/SyvoTor.exe" "$@"; else xvfb-run -a mono "$app/SyvoTor.exe" "$@"; fi
