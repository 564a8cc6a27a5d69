#!/bin/bash
# Builds FileDecoder, runs it under Xvfb, answers its dialogs as a user would and checks the table it writes.
set -u
cd "$(dirname "$0")/.."
app=src/ralviza/Engineering-Software/lab2/FileDecoder/FileDecoder
if [ "${1-}" != drive ]; then
  dotnet build -nologo -v q "$app/FileDecoder.csproj" || exit 1
  tmp=$(mktemp -d); trap 'rm -rf "$tmp"' EXIT
  mkdir "$tmp/home"; : > "$tmp/out.txt"
  # two records (negative values, an MTS position with its top bit set), then three stray bytes
  printf '\000\144\377\234\200\000\000\004\377\374\177\377\200\000\001' > "$tmp/in.bin"
  printf '\000\001\000\000\377\377\000\001\200\000\000\000\377\377\377\001\002\003' >> "$tmp/in.bin"
  HOME=$tmp/home LC_ALL=C timeout 120 xvfb-run -a bash tests/decode.sh drive "$tmp"
  printf 'X Gyro(deg/s) \t Y Gyro \t Z Gyro \t X Accel(mg) \t Y Accel \t Z Accel \t MTSposition\n%s\n%s\n' \
    $'0.5\t-0.5\t-163.84\t1\t-1\t8191.75\t0.001\t' $'0.005\t0\t-0.005\t0.25\t-8192\t0\t8388.607\t' > "$tmp/expected.txt"
  if cmp "$tmp/expected.txt" "$tmp/out.txt"; then echo "1 passed, 0 failed"; exit 0; fi
  diff "$tmp/expected.txt" "$tmp/out.txt"; echo "0 passed, 1 failed"; exit 1
fi
window() { timeout 30 xdotool search --sync --onlyvisible --name "$1" | head -n 1; }
timeout 60 mono "$app/bin/Debug/net48/FileDecoder.exe" & pid=$!
for file in "$2/in.bin" "$2/out.txt"; do
  xdotool mousemove --window "$(window '^OK$')" 5 5 click 1
  xdotool windowfocus --sync "$(window '^Open$')" type "$file"
  xdotool key Return
done
wait $pid
