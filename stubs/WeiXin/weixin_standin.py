#!/usr/bin/env python3
# Stand-in for WeChat's public API (api.weixin.qq.com: access token, users and groups, customer
# messages, and the WeChat shop "merchant" API) and for the WeChat message server that
# WeiXinMessageReceiveClient keeps a TCP connection to. Neither can be reached here.
# Python 3 standard library only; everything is kept in memory and lost when it stops.
#
#   python3 stubs/WeiXin/weixin_standin.py [--port 8091] [--message-port 8092]
#           [--appid wxstandin] [--secret standinsecret] [--data FILE]
#
# HTTP on 127.0.0.1:PORT, the paths the callers use (GET or POST, query and JSON body as they send):
#   /cgi-bin/token?grant_type=client_credential&appid=&secret=   -> access_token, expires_in
#   /cgi-bin/user/get?next_openid=   /cgi-bin/user/info?openid=
#   /cgi-bin/groups/create|get|getid|update|members/update   /cgi-bin/message/custom/send
#   /merchant/category/getsub|getsku  /merchant/create|del|modproductstatus  /merchant/stock/add|reduce
#   /merchant/express/add  /merchant/common/upload_img?filename=  /merchant/order/getbyid|getbyfilter|
#   setdelivery|close     (all but /cgi-bin/token need access_token=TOKEN from /cgi-bin/token)
# Errors answer WeChat's way, {"errcode": N, "errmsg": "..."}: 40001 bad access_token, 41001 no
# access_token, 41002/41004 no appid/secret, 40013/40125 wrong appid/secret, 40003 unknown openid,
# 40050 unknown group, 40097 unknown product/category/SKU/order or bad arguments, 45011 stock too
# low, 47001 body not JSON, 48001 unknown path.
# What comes from WeChat's side (its category tree and SKU tables, followers and groups, products
# made in WeChat's console, buyers' orders) is loaded with --data FILE or POST /admin/load, JSON:
#   {"categories": [{"id": "c1", "name": "..", "parent": "1"}],      (the root category is "1")
#    "sku_tables": {"c1": [{"id": "s1", "name": "..", "value_list": [{"id": "v1", "name": ".."}]}]},
#    "groups": [{"id": 100, "name": ".."}],                          (0, 1, 2 exist from the start)
#    "users": [{"openid": "o1", "nickname": "..", "sex": 1, "groupid": 0, ...}],
#    "products": [<body of /merchant/create>, may carry "product_id">],
#    "orders": [{"order_id": "..", "order_status": 2, ...}]}       answer: {"errcode":0,"product_ids":[..]}
# GET /admin/state answers all that is kept (products, stock, templates, images, users, groups,
# messages sent to users, messages pushed to clients, number of connected message clients).
# POST /admin/message pushes a message to every connected message client: a raw XML body, or JSON
# {"FromUserName", "ToUserName", "Content", "MsgType"} made into WeChat's <xml> text message.
# Message server on 127.0.0.1:MESSAGE_PORT: each message is sent as 4 ASCII digits (the length of
# the body in characters) then the body (UTF-8), as WeiXinMessageReceiveClient reads it.
import argparse, base64, hashlib, hmac, json, socket, sys, threading, time
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import urlsplit, parse_qs

ROOT_CATEGORY = "1"
TOKEN_KEY = b"weixin-standin"
lock = threading.RLock()
state = {"categories": {}, "sku_tables": {}, "products": {}, "stock": {}, "templates": {}, "images": {},
         "groups": {0: "未分组", 1: "黑名单", 2: "星标组"}, "users": {}, "orders": {},
         "sent_messages": [], "pushed_messages": []}
clients = []
counter = [0]
settings = {}


class WeiXinError(Exception):
    def __init__(self, code, msg):
        Exception.__init__(self, msg)
        self.code, self.msg = code, msg


def next_id():
    counter[0] += 1
    return counter[0]


def make_token(appid):
    mac = hmac.new(TOKEN_KEY, appid.encode("utf-8"), hashlib.sha1).hexdigest()[:20]
    return base64.urlsafe_b64encode(appid.encode("utf-8")).decode().rstrip("=") + "_" + mac


def check_token(query):
    token = query.get("access_token", "")
    if not token:
        raise WeiXinError(41001, "access_token missing")
    appid_part = token.rsplit("_", 1)[0]
    try:
        appid = base64.urlsafe_b64decode(appid_part + "=" * (-len(appid_part) % 4)).decode("utf-8")
    except Exception:
        appid = None
    if appid is None or token != make_token(appid):
        raise WeiXinError(40001, "invalid credential, access_token is invalid or not latest")


def need(body, key):
    if not isinstance(body, dict) or key not in body:
        raise WeiXinError(40097, "invalid args: %s missing" % key)
    return body[key]


def get_user(openid):
    if openid not in state["users"]:
        raise WeiXinError(40003, "invalid openid " + str(openid))
    return state["users"][openid]


def get_group(groupid):
    try:
        groupid = int(groupid)
    except (TypeError, ValueError):
        raise WeiXinError(40050, "invalid group id")
    if groupid not in state["groups"]:
        raise WeiXinError(40050, "invalid group id %d" % groupid)
    return groupid


def get_product(product_id):
    if product_id not in state["products"]:
        raise WeiXinError(40097, "invalid args: product_id %s not exist" % product_id)
    return state["products"][product_id]


def get_order(order_id):
    if order_id not in state["orders"]:
        raise WeiXinError(40097, "invalid args: order_id %s not exist" % order_id)
    return state["orders"][order_id]


def check_category(cate_id):
    if cate_id != ROOT_CATEGORY and cate_id not in state["categories"]:
        raise WeiXinError(40097, "invalid args: cate_id %s not exist" % cate_id)


def number(value):
    value = float(value)
    return int(value) if value == int(value) else value


def add_product(body, product_id=None):
    base = need(body, "product_base")
    if not need(base, "name"):
        raise WeiXinError(40097, "invalid args: product name empty")
    category_ids = need(base, "category_id")
    for cate_id in category_ids:
        check_category(str(cate_id))
    product_id = product_id or "pST%08d" % next_id()
    state["products"][product_id] = dict(body, product_id=product_id, status=0)
    state["stock"][product_id] = dict((sku.get("sku_id", ""), number(sku.get("quantity", 0)))
                                      for sku in body.get("sku_list", []))
    return product_id


def change_stock(body, sign):
    product_id = need(body, "product_id")
    get_product(product_id)
    stock = state["stock"][product_id]
    sku_info = need(body, "sku_info") or ""
    if sku_info not in stock:
        raise WeiXinError(40097, "invalid args: sku_info %s not exist" % sku_info)
    quantity = number(need(body, "quantity"))
    if quantity < 0 or stock[sku_info] + sign * quantity < 0:
        raise WeiXinError(45011, "stock not enough")
    stock[sku_info] = number(stock[sku_info] + sign * quantity)
    return {}


def group_list():
    return [{"id": gid, "name": name, "count": sum(1 for u in state["users"].values() if u["groupid"] == gid)}
            for gid, name in sorted(state["groups"].items())]


def user_get(query, body):
    openids = [o for o, u in state["users"].items() if u.get("subscribe", 1)]
    start = query.get("next_openid", "")
    if start:
        if start not in openids:
            raise WeiXinError(40003, "invalid next_openid " + start)
        openids = openids[openids.index(start) + 1:]
    page = openids[:10000]
    return {"total": sum(1 for u in state["users"].values() if u.get("subscribe", 1)), "count": len(page),
            "data": {"openid": page}, "next_openid": page[-1] if page else ""}


def user_info(query, body):
    u = get_user(query.get("openid", ""))
    keys = ("subscribe", "openid", "nickname", "sex", "language", "country", "province", "city",
            "headimgurl", "subscribe_time", "remark")
    return dict((k, u[k]) for k in keys)


def groups_create(query, body):
    name = need(need(body, "group"), "name")
    if not name or len(name) > 30:
        raise WeiXinError(40051, "invalid group name")
    gid = max(max(state["groups"]) + 1, 100)
    state["groups"][gid] = name
    return {"group": {"id": gid, "name": name}}


def groups_update(query, body):
    group = need(body, "group")
    gid = get_group(need(group, "id"))
    state["groups"][gid] = need(group, "name")
    return {"errcode": 0, "errmsg": "ok"}


def members_update(query, body):
    user = get_user(need(body, "openid"))
    user["groupid"] = get_group(need(body, "to_groupid"))
    return {"errcode": 0, "errmsg": "ok"}


def custom_send(query, body):
    get_user(need(body, "touser"))
    msgtype = need(body, "msgtype")
    content = need(body, msgtype)
    if msgtype == "text" and not content.get("content"):
        raise WeiXinError(44003, "empty content")
    state["sent_messages"].append({"touser": body["touser"], "msgtype": msgtype, msgtype: content,
                                   "time": int(time.time())})
    return {"errcode": 0, "errmsg": "ok"}


def getsub(query, body):
    cate_id = str(need(body, "cate_id"))
    check_category(cate_id)
    return {"cate_list": [{"id": c["id"], "name": c["name"]} for c in state["categories"].values()
                          if c["parent"] == cate_id]}


def getsku(query, body):
    cate_id = str(need(body, "cate_id"))
    check_category(cate_id)
    return {"sku_table": state["sku_tables"].get(cate_id, [])}


def delete_product(query, body):
    product_id = need(body, "product_id")
    get_product(product_id)
    del state["products"][product_id], state["stock"][product_id]
    return {}


def modproductstatus(query, body):
    product = get_product(need(body, "product_id"))
    status = need(body, "status")
    if status not in (0, 1):
        raise WeiXinError(40097, "invalid args: status %s" % status)
    product["status"] = status
    return {}


def express_add(query, body):
    template = need(body, "delivery_template")
    if not need(template, "Name"):
        raise WeiXinError(40097, "invalid args: template name empty")
    template_id = next_id()
    state["templates"][template_id] = template
    return {"template_id": template_id}


def upload_img(query, body, port):
    if not body:
        raise WeiXinError(40097, "invalid args: empty image")
    image_id = next_id()
    name = query.get("filename") or "image"
    state["images"][image_id] = (name, body)
    return {"image_url": "http://127.0.0.1:%d/images/%d/%s" % (port, image_id, name)}


def getbyfilter(query, body):
    status = int(body.get("status", 0) or 0)
    begin, end = body.get("begintime", 0), body.get("endtime", 2 ** 62)
    return {"order_list": [o for o in state["orders"].values()
                           if (status == 0 or o["order_status"] == status)
                           and begin <= o.get("order_create_time", 0) <= end]}


def setdelivery(query, body):
    order = get_order(need(body, "order_id"))
    order.update(delivery_company=need(body, "delivery_company"), delivery_id=need(body, "delivery_track_no"),
                 order_status=3)
    return {}


def close_order(query, body):
    get_order(need(body, "order_id"))["order_status"] = 6
    return {}


# path -> (handler, whether the answer carries errcode 0 on success)
API = {
    "/cgi-bin/user/get": (user_get, False),
    "/cgi-bin/user/info": (user_info, False),
    "/cgi-bin/groups/create": (groups_create, False),
    "/cgi-bin/groups/get": (lambda q, b: {"groups": group_list()}, False),
    "/cgi-bin/groups/getid": (lambda q, b: {"groupid": get_user(need(b, "openid"))["groupid"]}, False),
    "/cgi-bin/groups/update": (groups_update, True),
    "/cgi-bin/groups/members/update": (members_update, True),
    "/cgi-bin/message/custom/send": (custom_send, True),
    "/merchant/category/getsub": (getsub, True),
    "/merchant/category/getsku": (getsku, True),
    "/merchant/create": (lambda q, b: {"product_id": add_product(b)}, True),
    "/merchant/del": (delete_product, True),
    "/merchant/modproductstatus": (modproductstatus, True),
    "/merchant/stock/add": (lambda q, b: change_stock(b, 1), True),
    "/merchant/stock/reduce": (lambda q, b: change_stock(b, -1), True),
    "/merchant/express/add": (express_add, True),
    "/merchant/common/upload_img": (None, True),
    "/merchant/order/getbyid": (lambda q, b: {"order": get_order(need(b, "order_id"))}, True),
    "/merchant/order/getbyfilter": (getbyfilter, True),
    "/merchant/order/setdelivery": (setdelivery, True),
    "/merchant/order/close": (close_order, True),
}


def token(query):
    if query.get("grant_type") != "client_credential":
        raise WeiXinError(40002, "invalid grant_type")
    appid, secret = query.get("appid", ""), query.get("secret", "")
    if not appid:
        raise WeiXinError(41002, "appid missing")
    if not secret:
        raise WeiXinError(41004, "appsecret missing")
    if appid != settings["appid"]:
        raise WeiXinError(40013, "invalid appid")
    if secret != settings["secret"]:
        raise WeiXinError(40125, "invalid appsecret")
    return {"access_token": make_token(appid), "expires_in": 7200}


def load(data):
    product_ids = []
    for c in data.get("categories", []):
        state["categories"][str(c["id"])] = {"id": str(c["id"]), "name": c["name"],
                                             "parent": str(c.get("parent", ROOT_CATEGORY))}
    for cate_id, table in data.get("sku_tables", {}).items():
        state["sku_tables"][str(cate_id)] = table
    for g in data.get("groups", []):
        state["groups"][int(g["id"])] = g["name"]
    for u in data.get("users", []):
        user = state["users"].get(u["openid"]) or {
            "subscribe": 1, "nickname": "", "sex": 0, "language": "zh_CN", "country": "", "province": "", "city": "",
            "headimgurl": "", "subscribe_time": int(time.time()), "remark": "", "groupid": 0}
        user.update(u)
        get_group(user["groupid"])
        state["users"][user["openid"]] = user
    for p in data.get("products", []):
        product_ids.append(add_product(p, p.get("product_id")))
    for o in data.get("orders", []):
        state["orders"][str(o["order_id"])] = o
    return {"errcode": 0, "errmsg": "ok", "product_ids": product_ids}


def dump():
    return {"categories": list(state["categories"].values()), "sku_tables": state["sku_tables"],
            "products": list(state["products"].values()), "stock": state["stock"],
            "templates": state["templates"],
            "images": dict((i, {"filename": n, "size": len(b)}) for i, (n, b) in state["images"].items()),
            "groups": group_list(), "users": list(state["users"].values()),
            "orders": list(state["orders"].values()), "sent_messages": state["sent_messages"],
            "pushed_messages": state["pushed_messages"], "message_clients": len(clients)}


def push_message(body):
    text = body.decode("utf-8")
    if not text.lstrip().startswith("<"):
        m = json.loads(text)
        text = ("<xml><ToUserName><![CDATA[%s]]></ToUserName><FromUserName><![CDATA[%s]]></FromUserName>"
                "<CreateTime>%d</CreateTime><MsgType><![CDATA[%s]]></MsgType><Content><![CDATA[%s]]></Content>"
                "<MsgId>%d</MsgId></xml>") % (m.get("ToUserName", ""), m.get("FromUserName", ""),
                                              int(time.time()), m.get("MsgType", "text"), m.get("Content", ""),
                                              int(time.time() * 1000) + next_id())
    if not 0 < len(text) <= 9999:
        raise WeiXinError(40097, "invalid args: message length %d" % len(text))
    frame = ("%04d" % len(text) + text).encode("utf-8")
    sent = 0
    for conn in list(clients):
        try:
            conn.sendall(frame)
            sent += 1
        except OSError:
            clients.remove(conn)
    state["pushed_messages"].append(text)
    return {"errcode": 0, "errmsg": "ok", "sent": sent}


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.0"

    def answer(self, obj, status=200, ctype="application/json; charset=utf-8"):
        data = obj if isinstance(obj, bytes) else json.dumps(obj, ensure_ascii=False).encode("utf-8")
        self.send_response(status)
        self.send_header("Content-Type", ctype)
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def do_GET(self):
        self.handle_request()

    def do_POST(self):
        self.handle_request()

    def handle_request(self):
        url = urlsplit(self.path)
        path = url.path.rstrip("/")
        query = dict((k, v[0]) for k, v in parse_qs(url.query, keep_blank_values=True).items())
        raw = self.rfile.read(int(self.headers.get("Content-Length") or 0))
        try:
            with lock:
                self.answer(self.dispatch(path, query, raw))
        except WeiXinError as e:
            self.answer({"errcode": e.code, "errmsg": e.msg})
        except (ValueError, KeyError, TypeError, AttributeError) as e:
            self.answer({"errcode": 40097, "errmsg": "invalid args: %s" % e})

    def dispatch(self, path, query, raw):
        if path.startswith("/images/"):
            image = state["images"].get(int(path.split("/")[2]))
            return image[1] if image else {"errcode": 40007, "errmsg": "invalid media_id"}
        if path == "/admin/load":
            return load(json.loads(raw.decode("utf-8") or "{}"))
        if path == "/admin/state":
            return dump()
        if path == "/admin/message":
            return push_message(raw)
        if path == "/cgi-bin/token":
            return token(query)
        if path not in API:
            raise WeiXinError(48001, "api unauthorized: " + path)
        check_token(query)
        handler, with_errcode = API[path]
        if handler is None:
            result = upload_img(query, raw, self.server.server_address[1])
        else:
            try:
                body = json.loads(raw.decode("utf-8")) if raw.strip() else {}
            except ValueError:
                raise WeiXinError(47001, "data format error")
            result = handler(query, body)
        if with_errcode:
            result = dict({"errcode": 0, "errmsg": "success" if path.startswith("/merchant") else "ok"}, **result)
        return result

    def log_message(self, fmt, *args):
        sys.stderr.write("weixin-standin %s\n" % (fmt % args))


def serve_messages(server):
    while True:
        conn, _ = server.accept()
        with lock:
            clients.append(conn)
        threading.Thread(target=watch_client, args=(conn,), daemon=True).start()


def watch_client(conn):
    # the client only reads; an empty read means it closed the connection
    try:
        while conn.recv(1024):
            pass
    except OSError:
        pass
    with lock:
        if conn in clients:
            clients.remove(conn)
    conn.close()


def main():
    parser = argparse.ArgumentParser(description="Stand-in for WeChat's public API and message server")
    parser.add_argument("--port", type=int, default=8091)
    parser.add_argument("--message-port", type=int, default=8092)
    parser.add_argument("--appid", default="wxstandin")
    parser.add_argument("--secret", default="standinsecret")
    parser.add_argument("--data", help="JSON file loaded at start, as POST /admin/load")
    args = parser.parse_args()
    settings.update(appid=args.appid, secret=args.secret)
    if args.data:
        with open(args.data, encoding="utf-8") as f:
            load(json.load(f))
    server = socket.socket(socket.AF_INET, socket.SOCK_STREAM)
    server.setsockopt(socket.SOL_SOCKET, socket.SO_REUSEADDR, 1)
    server.bind(("127.0.0.1", args.message_port))
    server.listen(8)
    threading.Thread(target=serve_messages, args=(server,), daemon=True).start()
    httpd = ThreadingHTTPServer(("127.0.0.1", args.port), Handler)
    sys.stderr.write("weixin-standin: API http://127.0.0.1:%d, message server 127.0.0.1:%d\n"
                     % (args.port, args.message_port))
    httpd.serve_forever()


if __name__ == "__main__":
    main()
