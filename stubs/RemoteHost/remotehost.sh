#!/bin/sh
# Stand-in for a host's remote server (its web hosting), which remote operations publish to and
# import from: an FTP account (Debian's python3-pyftpdlib) whose root is FOLDER, with the user and
# password given, and its web server (Debian's php-cli built-in server, PHP with mysqli) serving
# FOLDER/public_html at http://127.0.0.1:HTTPPORT/. The remote MySQL server is this machine's.
#
#   remotehost.sh FOLDER FTPPORT HTTPPORT USER PASSWORD
#
# A host reaches it through its remote settings: remoteServer 127.0.0.1, protocolType 0 (FTP),
# remotePort FTPPORT, remoteUsername USER, remotePassword PASSWORD, publicUrl
# http://127.0.0.1:HTTPPORT/ and remotePath public_html (or the one the detection finds). It runs
# until it gets SIGTERM or SIGINT.
root="$1"
mkdir -p "$root/public_html"
php -S "127.0.0.1:$3" -t "$root/public_html" >/dev/null 2>&1 &
web=$!
/usr/bin/python3 -m pyftpdlib -i 127.0.0.1 -p "$2" -w -d "$root" -u "$4" -P "$5" >/dev/null 2>&1 &
ftp=$!
trap 'kill $web $ftp 2>/dev/null; exit 0' INT TERM
wait
