#!/usr/bin/env bash
# Starts the program under Mono on the display in $DISPLAY, with what it needs from stubs/:
# builds it, builds the msctf.dll stand-in, trusts the test CA (src/testdata/ca.crt), starts the
# issuing service's stand-in on 127.0.0.1:8080 and points the program at it.
set -euo pipefail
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
trap 'kill $service 2>/dev/null' EXIT
until (exec 3<>/dev/tcp/127.0.0.1/8080) 2>/dev/null; do sleep 0.2; done

# LocalServerIf reads ..\..\..\testdata from the program's output folder.
cd "$out"
mono IssueCertApp.exe
