#!/usr/bin/env bash
# The web host: fastcgi-mono-server4 runs the ASP.NET sites, nginx serves them on 127.0.0.1:8080.
#   web/host.sh start    (after dotnet build; the sites' dlls are then in their bin/ folders)
#   web/host.sh stop
# Sites: /overlay/Default.aspx (002's example) and /map/ViewMap.aspx (003).
set -euo pipefail
root=$(cd "$(dirname "$0")/.." && pwd)
apps=/overlay:$root/CALLAREL.Web.UI.WebControls/example,/map:$root/GoogleMapV3WithCircle
case "${1:-start}" in
start)
    # This machine reaches no maps provider: the map page loads the stand-in's script.
    echo '<appSettings><add key="MapsScriptUrl" value="/stubs/MapsStub/maps.js" /></appSettings>' \
        > "$root/GoogleMapV3WithCircle/Maps.config"
    fastcgi-mono-server4 /applications=$apps /socket=tcp:127.0.0.1:9000 > /tmp/ajaxparts-fastcgi.log 2>&1 &
    nginx -p "$root/" -c web/nginx.conf
    for i in $(seq 100); do
        curl -s -o /dev/null http://127.0.0.1:8080/ && break
        sleep 0.2
    done
    echo "Web host on http://127.0.0.1:8080/";;
stop)
    nginx -p "$root/" -c web/nginx.conf -s stop || true
    pkill -f "socket=tcp:127.0.0.1:9000" || true;;
esac
