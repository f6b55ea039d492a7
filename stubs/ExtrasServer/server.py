#!/usr/bin/env python3
# Stand-in for the vendor's extras repository servers (packagesN.product-site.example): serves
# the files under root/ over HTTP on 127.0.0.1. The list of extras answers at any version's path
# (VERSION/extras.json, VERSION/extras_test.json); an archive NAME.zip that is no file is made
# from the folder NAME beside it when asked for (the installer, the packages).
# Usage: server.py [PORT]  (0 or none: a free port); prints the port it listens on.
import http.server, io, os, sys, zipfile

ROOT = os.path.join(os.path.dirname(os.path.abspath(__file__)), "root")


class Handler(http.server.BaseHTTPRequestHandler):
    def do_GET(self):
        self.answer(True)

    def do_HEAD(self):
        self.answer(False)

    def answer(self, body):
        path = self.path.split("?")[0].lstrip("/")
        if path.endswith("/extras.json") or path.endswith("/extras_test.json"):
            path = "extras.json"
        local = os.path.normpath(os.path.join(ROOT, path))
        data = None
        if local.startswith(ROOT) and os.path.isfile(local):
            with open(local, "rb") as f:
                data = f.read()
        elif local.endswith(".zip") and os.path.isdir(local[:-4]):
            data = zipped(local[:-4])
        if data is None:
            self.send_error(404)
            return
        self.send_response(200)
        self.send_header("Content-Type", "application/json" if local.endswith(".json") else "application/octet-stream")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        if body:
            self.wfile.write(data)

    def log_message(self, format, *args):
        pass


def zipped(folder):
    buffer = io.BytesIO()
    with zipfile.ZipFile(buffer, "w", zipfile.ZIP_DEFLATED) as z:
        for top, _, files in os.walk(folder):
            for name in sorted(files):
                full = os.path.join(top, name)
                z.write(full, os.path.relpath(full, folder))
    return buffer.getvalue()


if __name__ == "__main__":
    server = http.server.ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1]) if len(sys.argv) > 1 else 0), Handler)
    print(server.server_address[1], flush=True)
    server.serve_forever()
