#!/usr/bin/env python3
# Stand-in for the vendor's download and update server, as the control panel fetches from it:
#   .../php/repository.json, .../php64/repository.json (and their _test.json twins): the PHP
#       versions offered, [{"phpversion": "8.2.0", "md5": "<checksum>"}], one for each folder
#       php/phpX.Y.Z beside this script; the checksum is the SHA-256 of the version's archive, as
#       the control panel compares it with `openssl dgst -sha256` of the downloaded file;
#   .../php/phpX.Y.Z.zip, .../php64/phpX.Y.Z.zip: that archive, the folder's files zipped (the
#       same bytes every time);
#   /latest-win: the latest program version, {"latestVersion": "<latest-version.txt>"}.
# Anything else is 404. Usage: server.py [PORT] (0 or none: a free port); it prints its address
# (http://127.0.0.1:PORT/) as its first line and serves until it is ended. The control panel
# reaches it through the environment variable MAMP_UPDATE_SERVER set to that address.
import hashlib, io, json, os, re, sys, zipfile
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

HERE = os.path.dirname(os.path.abspath(__file__))
PHP = os.path.join(HERE, "php")


def archive(version):
    folder = os.path.join(PHP, "php" + version)
    if not os.path.isdir(folder):
        return None
    data = io.BytesIO()
    with zipfile.ZipFile(data, "w", zipfile.ZIP_DEFLATED) as z:
        for root, dirs, files in os.walk(folder):
            dirs.sort()
            for name in sorted(files):
                path = os.path.join(root, name)
                info = zipfile.ZipInfo(os.path.relpath(path, folder).replace(os.sep, "/"), (2000, 1, 1, 0, 0, 0))
                info.external_attr = (os.stat(path).st_mode & 0o777) << 16
                with open(path, "rb") as f:
                    z.writestr(info, f.read(), zipfile.ZIP_DEFLATED)
    return data.getvalue()


def versions():
    return sorted(d[3:] for d in os.listdir(PHP) if re.fullmatch(r"php\d+(\.\d+)+", d))


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        path = self.path.split("?")[0]
        body, kind = None, "application/json"
        if re.search(r"/php(64)?/repository(_test)?\.json$", path):
            body = json.dumps([{"phpversion": v, "md5": hashlib.sha256(archive(v)).hexdigest()} for v in versions()]).encode()
        elif re.search(r"/php(64)?/php\d+(\.\d+)+\.zip$", path):
            body, kind = archive(re.search(r"php(\d+(\.\d+)+)\.zip$", path).group(1)), "application/zip"
        elif path == "/latest-win":
            with open(os.path.join(HERE, "latest-version.txt")) as f:
                body = json.dumps({"latestVersion": f.read().strip()}).encode()
        if body is None:
            self.send_error(404)
            return
        self.send_response(200)
        self.send_header("Content-Type", kind)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def log_message(self, *args):
        pass


server = ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1]) if len(sys.argv) > 1 else 0), Handler)
print("http://127.0.0.1:%d/" % server.server_address[1], flush=True)
server.serve_forever()
