# Stand-in for the studio's level-log server (http://logs.example/solitaire/log.php), which can't be had here.
# It keeps its rows (the GameLog fields) in a JSON file and answers the form posts of the level editor:
#   operation=select (game, level) and operation=selectall (game): the matching rows, as a JSON array;
#   operation=insert (the GameLog fields): adds a row to the file.
# Usage: python3 logserver.py ROWS.json [PORT]   (port 0 or none: a free one; the first line printed names it)
import json
import os
import sys
import urllib.parse
from http.server import BaseHTTPRequestHandler, HTTPServer

FIELDS = {"gameversion": str, "datetime": str, "username": str, "code": int, "game": int, "level": int, "time": int,
          "cardsontable": int, "cardsondeck": int, "cardsondeckvirado": int, "stars": int, "usedboosters": int}
ROWS = sys.argv[1]


def load():
    if not os.path.exists(ROWS):
        return []
    with open(ROWS, encoding="utf-8") as f:
        return json.load(f)


class LogHandler(BaseHTTPRequestHandler):
    def do_POST(self):
        length = int(self.headers.get("Content-Length", 0))
        form = {k: v[0] for k, v in urllib.parse.parse_qs(self.rfile.read(length).decode("utf-8")).items()}
        rows = load()
        operation = form.get("operation", "")
        if operation == "select":
            answer = [r for r in rows if str(r.get("game")) == form.get("game") and str(r.get("level")) == form.get("level")]
        elif operation == "selectall":
            answer = [r for r in rows if str(r.get("game")) == form.get("game")]
        elif operation == "insert":
            row = {name: kind(form.get(name, kind())) for name, kind in FIELDS.items()}
            rows.append(row)
            with open(ROWS, "w", encoding="utf-8") as f:
                json.dump(rows, f, indent=1)
            answer = [row]
        else:
            self.send_error(400, "Unknown operation")
            return
        body = json.dumps(answer).encode("utf-8")
        self.send_response(200)
        self.send_header("Content-Type", "application/json")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def log_message(self, format, *args):
        pass


server = HTTPServer(("127.0.0.1", int(sys.argv[2]) if len(sys.argv) > 2 else 0), LogHandler)
print("Serving on 127.0.0.1:%d" % server.server_port, flush=True)
server.serve_forever()
