#!/usr/bin/env bash
# Stand-in for the download server: builds the stand-in PeltaRen app, zips it with a small install_prerequisites.ps1
# into PeltaRen_v<version>.zip, writes manifest.json beside it and serves that folder on 127.0.0.1:8080.
set -euo pipefail
version="${1:?usage: stubs/download-server.sh VERSION}"
build="$(mktemp -d)"
site="$(mktemp -d)"
dotnet build "$(dirname "$0")/PeltaRen" -nologo -v q -o "$build"
echo 'Write-Output "install_prerequisites.ps1: prerequisites of PeltaRen are in place"' > "$build/install_prerequisites.ps1"
(cd "$build" && python3 -m zipfile -c "$site/PeltaRen_v$version.zip" PeltaRen.exe install_prerequisites.ps1)
echo "{ \"version\": \"$version\" }" > "$site/manifest.json"
exec python3 -m http.server --bind 127.0.0.1 8080 --directory "$site"
