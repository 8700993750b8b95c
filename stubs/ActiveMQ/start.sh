#!/usr/bin/env bash
# Starts the Debian ActiveMQ broker (package activemq) with conf/activemq.xml: OpenWire on
# 127.0.0.1:61616 and STOMP on 127.0.0.1:61613 (the client's MQHost is tcp://127.0.0.1:61613).
# Runs in the background, keeps its pid and data under $ACTIVEMQ_RUN (default /tmp/courtclient-activemq)
# and returns once port 61613 answers. Does nothing when the port already answers.
set -euo pipefail
HERE="$(cd "$(dirname "$0")" && pwd)"
RUN="${ACTIVEMQ_RUN:-/tmp/courtclient-activemq}"
up() { (exec 3<>/dev/tcp/127.0.0.1/61613) 2>/dev/null; }
up && exit 0
mkdir -p "$RUN/data" "$RUN/tmp"
nohup java -Xms64M -Xmx256M -Djava.io.tmpdir="$RUN/tmp" \
  -Dactivemq.home=/usr/share/activemq -Dactivemq.base="$RUN" -Dactivemq.conf="$HERE/conf" -Dactivemq.data="$RUN/data" \
  -jar /usr/share/activemq/bin/activemq.jar start "xbean:file:$HERE/conf/activemq.xml" >"$RUN/console.log" 2>&1 </dev/null &
echo $! >"$RUN/broker.pid"
for _ in $(seq 1 120); do
  up && exit 0
  kill -0 "$(cat "$RUN/broker.pid")" 2>/dev/null || { cat "$RUN/console.log" >&2; exit 1; }
  sleep 0.5
done
echo "ActiveMQ did not open port 61613 within 60 s" >&2; exit 1
