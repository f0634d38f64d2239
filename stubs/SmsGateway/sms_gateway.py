#!/usr/bin/env python3
"""Stand-in for the SMS gateway (短信网关) that LeopardImpl's MobileMessage* methods and
SendMobileMessage call (the gateway record LPD_MobileMessageGateway.GatewayAddress points here,
e.g. http://127.0.0.1:8090/). Python 3 standard library only.

Run:  python3 stubs/SmsGateway/sms_gateway.py [PORT]      (listens on 127.0.0.1:PORT, default 8090)

Request: HTTP POST (GET works too) to any path; the parameters come in the query string, as
HttpUtil.PostHttpRequest sends them (key=value&..., each value as its caller gives it;
SendMobileMessage URL-encodes the message content).
The parameter TransCode selects the transaction:
  AccountLogin           acc, pwd                         -> Balance, SentCount
  ChangeAccountPassword  acc, oldpwd, newpwd              ->
  QueryAccountBalance    acc, pwd                         -> Balance, SentCount
  SendMessage            AccountNo, AccountPassword, MobileMessageID,
                         MobilePhoneList (comma separated), MobileMessageContent -> Balance, SentCount
Accounts: the first AccountLogin of an unknown account opens it with that password and a balance
of 100 messages. Each phone number of a SendMessage costs 1; a send that the balance does not
cover is refused. Accounts, passwords, balances and sent messages live in memory while the
process runs.

Answer (text/xml, UTF-8), the XML that LeopardReturn.ImportXml reads:
  <Response><ReturnInfo><ReturnCode>0000</ReturnCode><ReturnMessage>成功</ReturnMessage>
    <ReturnValues><Balance>98</Balance><SentCount>2</SentCount></ReturnValues></ReturnInfo></Response>
Error codes: 0001 unknown account or wrong password, 0002 balance too low,
0003 missing parameter or unknown TransCode.
"""
import sys
import threading
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlsplit
from xml.sax.saxutils import escape

INITIAL_BALANCE = 100

accounts = {}  # account name -> {"pwd": str, "balance": int}
messages = []  # (account, message id, phone, content)
lock = threading.Lock()


class GatewayError(Exception):
    def __init__(self, code, message):
        Exception.__init__(self, message)
        self.code = code
        self.message = message


def account(name, pwd):
    acc = accounts.get(name)
    if acc is None or acc["pwd"] != pwd:
        raise GatewayError("0001", "账户不存在或密码错误")
    return acc


def balance(name):
    acc = accounts[name]
    sent = sum(1 for m in messages if m[0] == name)
    return {"Balance": acc["balance"], "SentCount": sent}


def handle(p):
    code = p("TransCode")
    if code == "AccountLogin":
        if p("acc") not in accounts:
            accounts[p("acc")] = {"pwd": p("pwd"), "balance": INITIAL_BALANCE}
        account(p("acc"), p("pwd"))
        return balance(p("acc"))
    if code == "ChangeAccountPassword":
        account(p("acc"), p("oldpwd"))["pwd"] = p("newpwd")
        return {}
    if code == "QueryAccountBalance":
        account(p("acc"), p("pwd"))
        return balance(p("acc"))
    if code == "SendMessage":
        acc = account(p("AccountNo"), p("AccountPassword"))
        phones = [x.strip() for x in p("MobilePhoneList").split(",") if x.strip()]
        if not phones:
            raise GatewayError("0003", "缺少手机号码")
        if acc["balance"] < len(phones):
            raise GatewayError("0002", "余额不足")
        acc["balance"] -= len(phones)
        for phone in phones:
            messages.append((p("AccountNo"), p("MobileMessageID"), phone, p("MobileMessageContent")))
        return balance(p("AccountNo"))
    raise GatewayError("0003", "未知交易[%s]" % code)


def answer(code, message, values):
    items = "".join("<%s>%s</%s>" % (k, escape(str(v)), k) for k, v in values.items())
    return ('<?xml version="1.0" encoding="utf-8"?><Response><ReturnInfo><ReturnCode>%s</ReturnCode>'
            '<ReturnMessage>%s</ReturnMessage><ReturnValues>%s</ReturnValues></ReturnInfo></Response>'
            % (code, escape(message), items))


class Handler(BaseHTTPRequestHandler):
    def do_POST(self):
        query = parse_qs(urlsplit(self.path).query, keep_blank_values=True, encoding="utf-8")

        def p(name):
            if name not in query:
                raise GatewayError("0003", "缺少参数[%s]" % name)
            return query[name][0]

        try:
            with lock:
                body = answer("0000", "成功", handle(p))
        except GatewayError as e:
            body = answer(e.code, e.message, {})
        data = body.encode("utf-8")
        self.send_response(200)
        self.send_header("Content-Type", "text/xml; charset=utf-8")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    do_GET = do_POST

    def log_message(self, format, *args):
        pass


if __name__ == "__main__":
    port = int(sys.argv[1]) if len(sys.argv) > 1 else 8090
    ThreadingHTTPServer(("127.0.0.1", port), Handler).serve_forever()
