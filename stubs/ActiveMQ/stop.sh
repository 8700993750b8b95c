#!/usr/bin/env bash
# Stops the broker that start.sh started (by the pid it kept) and waits until it has ended.
set -uo pipefail
RUN="${ACTIVEMQ_RUN:-/tmp/courtclient-activemq}"
[ -f "$RUN/broker.pid" ] || exit 0
pid="$(cat "$RUN/broker.pid")"
kill "$pid" 2>/dev/null
for _ in $(seq 1 60); do kill -0 "$pid" 2>/dev/null || break; sleep 0.5; done
kill -9 "$pid" 2>/dev/null
rm -f "$RUN/broker.pid"
exit 0
