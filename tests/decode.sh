#!/bin/bash
# Builds FileDecoder, runs it under Xvfb, answers its dialogs as a user would and checks the table it writes.
set -u
cd "$(dirname "$0")/.."
app=src/ralviza/Engineering-Software/lab2/FileDecoder/FileDecoder
if [ "${1-}" != drive ]; then
  dotnet build -nologo -v q "$app/FileDecoder.csproj" || exit 1
  tmp=$(mktemp -d); trap 'rm -rf "$tmp"' EXIT
  mkdir "$tmp/home"; passed=0; failed=0
  run() { HOME=$tmp/home LC_ALL=C timeout 120 xvfb-run -a bash tests/decode.sh drive "$@"; }
  result() { if [ "$1" = 0 ]; then passed=$((passed + 1)); else echo "failed: $2"; failed=$((failed + 1)); fi; }
  # two records (negative values, an MTS position with its top bit set), then three stray bytes
  printf '\000\144\377\234\200\000\000\004\377\374\177\377\200\000\001' > "$tmp/in.bin"
  printf '\000\001\000\000\377\377\000\001\200\000\000\000\377\377\377\001\002\003' >> "$tmp/in.bin"
  cp "$tmp/in.bin" "$tmp/log.bin"
  # "-" cancels a dialog: the program ends cleanly and the log stays as it was
  run - && run "$tmp/in.bin" - && cmp "$tmp/log.bin" "$tmp/in.bin" && [ ! -e "$tmp/out.txt" ]
  result $? "cancel at either dialog"
  # the output file is a new one
  run "$tmp/in.bin" "$tmp/out.txt"
  printf 'X Gyro(deg/s) \t Y Gyro \t Z Gyro \t X Accel(mg) \t Y Accel \t Z Accel \t MTSposition\n%s\n%s\n' \
    $'0.5\t-0.5\t-163.84\t1\t-1\t8191.75\t0.001\t' $'0.005\t0\t-0.005\t0.25\t-8192\t0\t8388.607\t' > "$tmp/expected.txt"
  diff "$tmp/expected.txt" "$tmp/out.txt"
  result $? "decode to a new file"
  echo "$passed passed, $failed failed"; [ $failed = 0 ]; exit
fi
window() { timeout 30 xdotool search --sync --onlyvisible --name "$1" | head -n 1; }
timeout 60 mono "$app/bin/Debug/net48/FileDecoder.exe" & pid=$!
for file in "${@:2}"; do
  xdotool mousemove --window "$(window '^OK$')" 5 5 click 1
  xdotool windowfocus --sync "$(window '^Open$')"
  if [ "$file" = - ]; then xdotool key Escape; else xdotool type "$file"; xdotool key Return; fi
done
wait $pid
