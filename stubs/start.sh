#!/usr/bin/env bash
# Starts the program under Mono on the display in $DISPLAY, with what it needs from stubs/:
# builds it, builds the msctf.dll stand-in, trusts the test CA (src/testdata/ca.crt), starts the
# issuing service's stand-in on 127.0.0.1:8080 and points the program at it.
# With --proxy, the program reaches the service through squid on 127.0.0.1:3128, which demands
# credentials (stubs/squid.conf).
set -euo pipefail
proxy=${1:-}
root=$(cd "$(dirname "$0")/.." && pwd)
cd "$root"

dotnet build IssueCertApp.sln
out=src/bin/Debug/net48
gcc -shared -fPIC -o "$out/libmsctf.so" stubs/msctf.c

# certmgr alone leaves Find(..., validOnly: true) empty: cert-sync makes the CA trusted.
cert-sync --user src/testdata/ca.crt
ISSUECERT_CACERTFINGERPRINT=$(openssl x509 -in src/testdata/ca.crt -noout -fingerprint -sha1 | cut -d= -f2 | tr -d :)
export ISSUECERT_CACERTFINGERPRINT
export ISSUECERT_URL=${ISSUECERT_URL:-http://127.0.0.1:8080/certissue/}
# The debug log's folder (C:\IssueCert on Windows).
export ISSUECERT_LOGDIR=${ISSUECERT_LOGDIR:-$HOME/IssueCert}
# Lets Mono read paths written with backslashes.
export MONO_IOMAP=all

# The issuing service's stand-in, in the background until the program exits.
dotnet stubs/IssuingService/bin/Debug/net10.0/IssuingService.dll --urls http://127.0.0.1:8080 &
service=$!
squid=
stop() {
  kill $service 2>/dev/null || true
  # squid goes on a while after SIGTERM.
  if [ -n "$squid" ]; then kill $squid 2>/dev/null || true; wait $squid || true; fi
}
trap stop EXIT
until (exec 3<>/dev/tcp/127.0.0.1/8080) 2>/dev/null; do sleep 0.2; done

if [ "$proxy" = --proxy ]; then
  # squid runs as the user proxy: its password file, pid and logs go to a folder of that user's.
  rm -rf /tmp/issuecert-squid
  mkdir /tmp/issuecert-squid
  cp stubs/proxy.htpasswd /tmp/issuecert-squid/
  chown -R proxy:proxy /tmp/issuecert-squid
  squid -N -f stubs/squid.conf &
  squid=$!
  until (exec 3<>/dev/tcp/127.0.0.1/3128) 2>/dev/null; do sleep 0.2; done
  # Mono takes the proxy from http_proxy and bypasses it for loopback addresses, so the URL names
  # a host that only the proxy (its cache_peer) reaches.
  export http_proxy=http://127.0.0.1:3128
  export ISSUECERT_URL=http://cert.issuer.test:8080/certissue/
fi

# LocalServerIf reads ..\..\..\testdata from the program's output folder.
cd "$out"
mono IssueCertApp.exe
