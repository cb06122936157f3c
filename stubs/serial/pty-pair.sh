#!/bin/sh
# Stand-in for a serial cable: a socat pty pair, linked at the two names given (by default
# /tmp/lorledor-port and /tmp/lorledor-device), printed once both are ready. The program opens the
# first (type it into a port box; Mono needs libmodemshim.so preloaded for that); the second plays
# the scale, the customer display or the cash drawer. Runs until stopped.
port=${1:-/tmp/lorledor-port}
device=${2:-/tmp/lorledor-device}
socat pty,raw,echo=0,link="$port" pty,raw,echo=0,link="$device" &
pid=$!
trap 'kill $pid' INT TERM
while [ ! -e "$port" ] || [ ! -e "$device" ]; do sleep 0.05; done
echo "$port"
echo "$device"
wait $pid
