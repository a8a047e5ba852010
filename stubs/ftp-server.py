#!/usr/bin/python3
# Stand-in for the TORDARIX update server named in HOFTP.ini: an FTP server (Debian's python3-pyftpdlib)
# on this machine, serving a folder that holds the HOUpdates tree.
# Usage: ftp-server.py ROOT_FOLDER [PORT] [USER] [PASSWORD]
import sys

from pyftpdlib.authorizers import DummyAuthorizer
from pyftpdlib.handlers import FTPHandler
from pyftpdlib.servers import FTPServer


class UpdateServerHandler(FTPHandler):
    # Mono's FtpWebRequest sends SIZE without TYPE I; pyftpdlib refuses SIZE in ASCII mode.
    def ftp_SIZE(self, path):
        self._current_type = 'i'
        return FTPHandler.ftp_SIZE(self, path)


def main():
    root = sys.argv[1]
    port = int(sys.argv[2]) if len(sys.argv) > 2 else 2121
    user = sys.argv[3] if len(sys.argv) > 3 else 'tordarix'
    password = sys.argv[4] if len(sys.argv) > 4 else 'tordarix'
    authorizer = DummyAuthorizer()
    authorizer.add_user(user, password, root, perm='elradfmw')
    UpdateServerHandler.authorizer = authorizer
    server = FTPServer(('localhost', port), UpdateServerHandler)
    print('update server ready on port %d serving %s' % (port, root), flush=True)
    server.serve_forever()


if __name__ == '__main__':
    main()
