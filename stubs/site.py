# Stand-in for the ShutItDown web site (not the maker's site): answers the update check with a version given here, and refuses every key.
# Usage: python3 stubs/site.py VERSION [PORT]   e.g. python3 stubs/site.py 1.2.0.0 8080
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer


class SiteHandler(BaseHTTPRequestHandler):
    def do_GET(self):
        path = self.path.split("?", 1)[0]
        if path == "/version.txt":
            self.answer(200, self.server.version)
        elif path == "/keycheck.php":
            # a stand-in for the maker's licence check: no key is ever valid here
            self.answer(200, "invalid")
        else:
            self.answer(404, "not found")

    def answer(self, status, text):
        body = text.encode("ascii")
        self.send_response(status)
        self.send_header("Content-Type", "text/plain")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


def main():
    if len(sys.argv) < 2:
        sys.exit("usage: site.py VERSION [PORT]")
    port = int(sys.argv[2]) if len(sys.argv) > 2 else 8080
    server = HTTPServer(("127.0.0.1", port), SiteHandler)
    server.version = sys.argv[1]
    print(f"serving version {server.version} on http://127.0.0.1:{port}/")
    server.serve_forever()


if __name__ == "__main__":
    main()
