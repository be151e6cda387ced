#!/usr/bin/env python3
# Stand-in for the product's web service (Service.svc) that cWebService calls. The real service
# is not available. This one answers on 127.0.0.1 from the files of a data folder:
#   getappversion -> appversion.xml, getNews -> news.xml,
#   GetDbUpdate/<version> -> one cUpdateDetail per updates/<n>.db with n above <version>,
#   updates/<file> -> the file itself (404 when it is not there; no updates folder, no updates).
# Every licence, trial, registration and key call is refused: no key is valid, no days remain.
# Usage: python3 webservice.py PORT [DATA_FOLDER]   (DATA_FOLDER defaults to stubs/webservice)
import os, sys, time
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from xml.sax.saxutils import escape

DATA = sys.argv[2] if len(sys.argv) > 2 else os.path.join(os.path.dirname(os.path.abspath(__file__)), 'webservice')
REFUSED_REGISTER = '<cRegister><Status>Failed</Status><Key></Key></cRegister>'
REFUSALS = {
    'trial': None, 'activation': None, 'getdata': None,
    'register': REFUSED_REGISTER, 'userregister_1': REFUSED_REGISTER, 'checkboxkey': REFUSED_REGISTER,
    'userregister': '<string></string>',
    'checkboxkey_1': '<cRegisterDtl><Status>Failed</Status><Key></Key><IsRegistered>0</IsRegistered></cRegisterDtl>',
    'getregistrationkey': '<cGetRegistrationKey><Status>Failed</Status><Key></Key></cGetRegistrationKey>',
}


class Handler(BaseHTTPRequestHandler):
    protocol_version = 'HTTP/1.1'

    def log_message(self, *args):
        pass

    def answer(self, body, content_type='text/xml'):
        data = body if isinstance(body, bytes) else body.encode('utf-8')
        self.send_response(200)
        self.send_header('Content-Type', content_type)
        self.send_header('Content-Length', str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def do_GET(self):
        self.route()

    def do_POST(self):
        self.rfile.read(int(self.headers.get('Content-Length') or 0))
        self.route()

    def route(self):
        path = self.path.split('Service.svc', 1)[-1].strip('/')
        call = path.split('/')[0].lower()
        if call in ('getappversion', 'getnews'):
            with open(os.path.join(DATA, 'appversion.xml' if call == 'getappversion' else 'news.xml'), 'rb') as f:
                return self.answer(f.read())
        if call == 'getdbupdate':
            version = int(path.split('/')[1])
            base = 'http://%s/Service.svc/updates/' % self.headers.get('Host')
            items = []
            folder = os.path.join(DATA, 'updates')
            for name in sorted(os.listdir(folder) if os.path.isdir(folder) else [], key=lambda n: int(n.split('.')[0]) if n.split('.')[0].isdigit() else 0):
                stem = name.split('.')[0]
                if stem.isdigit() and int(stem) > version:
                    items.append('<cUpdateDetail><DBVersion>%s</DBVersion><DbUrl>%s</DbUrl><FileSize>%d</FileSize><FileName>%s</FileName></cUpdateDetail>'
                                 % (stem, escape(base + name), os.path.getsize(os.path.join(folder, name)), escape(name)))
            return self.answer('<cUpdate><UpdateList>%s</UpdateList></cUpdate>' % ''.join(items))
        if call == 'updates':
            name = os.path.join(DATA, 'updates', os.path.basename(path.split('/', 1)[1]))
            if not os.path.isfile(name):
                return self.send_error(404)
            with open(name, 'rb') as f:
                return self.answer(f.read(), 'application/octet-stream')
        if call in REFUSALS:
            now = int(time.time() * 10**7)
            return self.answer(REFUSALS[call] or '<cProductInfo><Error>1</Error><LicenseDays>0</LicenseDays><DBDate>%d</DBDate><TodayDate>%d</TodayDate></cProductInfo>' % (now, now))
        self.send_error(404)


ThreadingHTTPServer(('127.0.0.1', int(sys.argv[1])), Handler).serve_forever()
