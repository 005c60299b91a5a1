#!/usr/bin/env bash
# Starts the example site: builds RenlaLia.dll into example/bin/ and serves example/ with
# fastcgi-mono-server4 behind nginx on 127.0.0.1:$PORT (8080 unless set). Runs in the foreground
# and stops both servers when it ends.
set -euo pipefail
site=$(cd "$(dirname "$0")" && pwd)
PORT=${PORT:-8080}
FASTCGI_PORT=${FASTCGI_PORT:-9000}

need=()
for package in mono-complete libgdiplus mono-fastcgi-server4 nginx-light; do
  dpkg -s "$package" >/dev/null 2>&1 || need+=("$package")
done
if [ ${#need[@]} -gt 0 ]; then
  apt-get update
  DEBIAN_FRONTEND=noninteractive apt-get install -y "${need[@]}"
fi

dotnet build "$site/../src/RenlaLia.csproj" -c Release -nologo -v:q
mkdir -p "$site/bin"
cp "$site/../src/bin/Release/net48/RenlaLia.dll" "$site/bin/"

run=$(mktemp -d)
chmod 755 "$run"
sed -e "s|@RUN@|$run|g" -e "s|@PORT@|$PORT|g" -e "s|@SITE@|$site|g" -e "s|@FASTCGI_PORT@|$FASTCGI_PORT|g" \
  "$site/nginx.conf" > "$run/nginx.conf"

pids=()
stop() {
  kill "${pids[@]}" 2>/dev/null || true
  wait "${pids[@]}" 2>/dev/null || true
  rm -rf "$run"
}
trap stop EXIT
trap 'exit 0' INT TERM

fastcgi-mono-server4 /applications=/:"$site" /socket=tcp:127.0.0.1:"$FASTCGI_PORT" &
pids+=($!)
nginx -c "$run/nginx.conf" -p "$run" -g 'daemon off;' &
pids+=($!)
echo "Serving http://127.0.0.1:$PORT/Default.aspx (Ctrl-C stops)"
wait -n "${pids[@]}"
