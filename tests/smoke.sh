#!/usr/bin/env bash
# Smoke test of the three render methods through the example site as users run it: ASP.NET under
# fastcgi-mono-server4 behind nginx on 127.0.0.1. Decodes the images with zbarimg.
set -u
top=$(cd "$(dirname "$0")/.." && pwd)
port=${SMOKE_PORT:-18080}
base="http://127.0.0.1:$port"
work=$(mktemp -d)
passed=0
failed=0

check() {
  if [ "$2" = "$3" ]; then
    passed=$((passed + 1)); echo "ok: $1"
  else
    failed=$((failed + 1)); echo "FAILED: $1: expected [$3], got [$2]"
  fi
}

# Prints the content type of URL $1 and saves the body as $2.
fetch() {
  curl -s -m 60 -o "$2" -w '%{content_type}' "$1"
}

decode() {
  zbarimg -q --raw "$1" 2>/dev/null
}

# Prints the source of the $2-th image on the page whose source starts with $1.
image_source() {
  printf '%s' "$page" | grep -o "src='$1[^']*'" | sed -n "$2p" | sed "s/^src='//; s/'$//"
}

PORT=$port FASTCGI_PORT=${SMOKE_FASTCGI_PORT:-19000} bash "$top/example/start.sh" > "$work/site.log" 2>&1 &
site=$!
for _ in $(seq 1 180); do
  curl -sf -m 60 -o "$work/page.html" "$base/Default.aspx" && grep -q '</html>' "$work/page.html" && break
  sleep 1
done

page=$(cat "$work/page.html" 2>/dev/null)
inline=$(image_source 'data:image/gif;base64,' 1)
printf '%s' "${inline#data:image/gif;base64,}" | base64 -d > "$work/inline.gif" 2>/dev/null
check "InlineImage gives a data:image/gif image of its Barcode" "$(decode "$work/inline.gif")" "INLINE-128"

handler=$(image_source 'RenlaLia.axd?' 1)
check "HttpHandler answers with image/png" "$(fetch "$base/$handler" "$work/handler.png")" "image/png"
check "HttpHandler image carries Barcode and its Code39 check character" "$(decode "$work/handler.png")" "HANDLER-391"

handler=$(image_source 'RenlaLia.axd?' 2)
fetch "$base/$handler" "$work/options.gif" > /dev/null
check "HttpHandler image keeps Margin, Padding, QuietZone and Interleaved2Of5Options" "$(decode "$work/options.gif")" "123457"

self=$(image_source '/Default.aspx?' 1)
check "LinkToSelf answers with image/gif" "$(fetch "$base$self" "$work/self.gif")" "image/gif"
check "LinkToSelf image carries its Barcode" "$(decode "$work/self.gif")" "12345678"

check "invalid data answers with the placeholder image" \
  "$(fetch "$base/RenlaLia.axd?Barcode=abc&Symbology=Interleaved2Of5" "$work/bad.gif") $(od -An -tu2 -j6 -N4 "$work/bad.gif" | xargs)" \
  "image/gif 192 96"

# 20 rounds of 24 handler requests at once (nginx has 64 connections, two a request): each image
# must carry its own Barcode.
for round in $(seq 1 20); do
  racing=()
  for i in $(seq 1 24); do
    curl -s -m 60 -o "$work/race-$round-$i.png" "$base/RenlaLia.axd?Barcode=RACE-$i&Symbology=Code39&ImageFileFormat=Png" &
    racing+=($!)
  done
  wait "${racing[@]}"
done
mixed=0
for image in "$work"/race-*.png; do
  i=${image##*-}
  [ "$(decode "$image")" = "RACE-${i%.png}" ] || mixed=$((mixed + 1))
done
check "concurrent HttpHandler requests each get their own Barcode" "$mixed" "0"

kill "$site"
wait "$site"
if [ "$failed" -gt 0 ]; then
  cat "$work/site.log"
fi
rm -rf "$work"
echo "$passed passed, $failed failed"
[ "$failed" -eq 0 ]
