#!/usr/bin/env python3
# Stand-in for the maker's update server (updates.example), which can't be had here.
# It serves, on this machine only (127.0.0.1, port 80):
#   /screen-reader/current  the version given on the command line, as plain text
#   /screen-reader          a plain page
# Usage: python3 stubs/update-server.py 1.0.1
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer

version = sys.argv[1]


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        if self.path == "/screen-reader/current":
            self.reply("text/plain", version)
        elif self.path in ("/screen-reader", "/screen-reader/"):
            self.reply("text/html", f"<html><body><h1>Screen Reader {version}</h1></body></html>")
        else:
            self.send_error(404)

    def reply(self, content_type, text):
        body = text.encode("utf-8")
        self.send_response(200)
        self.send_header("Content-Type", content_type + "; charset=utf-8")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


HTTPServer(("127.0.0.1", 80), Handler).serve_forever()
