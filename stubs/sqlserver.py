#!/usr/bin/env python3
"""Stand-in for Microsoft SQL Server, used to run the program and its tests on this machine.

It speaks the small part of TDS 7.4 that the program's SqlClient uses (prelogin, login, SQL
batches) and runs every batch on a SQLite file per database name, so tables, rows and constraint
errors are real. Sign-in is not rebuilt: every SQL login is accepted and no password is checked.

    python3 stubs/sqlserver.py [--port 1433] [--data DIR]
"""
import argparse
import os
import socket
import sqlite3
import struct
import threading

REPLY = 0x04


def read_message(sock):
    """Returns (packet type, payload) of one message, or (None, None) when the client is gone."""
    kind, payload = None, b''
    while True:
        header = read_exact(sock, 8)
        if header is None:
            return None, None
        kind, status, length = header[0], header[1], struct.unpack('>H', header[2:4])[0]
        body = read_exact(sock, length - 8)
        if body is None:
            return None, None
        payload += body
        if status & 0x01:
            return kind, payload


def read_exact(sock, count):
    data = b''
    while len(data) < count:
        chunk = sock.recv(count - len(data))
        if not chunk:
            return None
        data += chunk
    return data


def send_message(sock, payload):
    size = 4096 - 8
    parts = [payload[i:i + size] for i in range(0, len(payload), size)] or [b'']
    for number, part in enumerate(parts, 1):
        status = 0x01 if number == len(parts) else 0x00
        sock.sendall(struct.pack('>BBHHBB', REPLY, status, len(part) + 8, 0, number % 256, 0) + part)


def b_varchar(text):
    return struct.pack('<B', len(text)) + text.encode('utf-16-le')


def us_varchar(text):
    return struct.pack('<H', len(text)) + text.encode('utf-16-le')


def done(status, rows=0):
    return struct.pack('<BHHQ', 0xFD, status, 0, rows)


def prelogin_reply():
    version = struct.pack('>BBHH', 16, 0, 0, 0)
    options = [(0x00, version), (0x01, b'\x02')]
    offset = len(options) * 5 + 1
    table, data = b'', b''
    for token, value in options:
        table += struct.pack('>BHH', token, offset + len(data), len(value))
        data += value
    return table + b'\xff' + data


def login_reply(database):
    ack = struct.pack('>BI', 1, 0x74000004) + b_varchar('sqlserver.py') + bytes([16, 0, 0, 0])
    env = bytes([1]) + b_varchar(database) + b_varchar('master')
    return (struct.pack('<BH', 0xAD, len(ack)) + ack
            + struct.pack('<BH', 0xE3, len(env)) + env
            + done(0))


def error_reply(message):
    body = (struct.pack('<iBB', 50000, 1, 16) + us_varchar(message)
            + b_varchar('sqlserver.py') + b_varchar('') + struct.pack('<i', 1))
    return struct.pack('<BH', 0xAA, len(body)) + body + done(0x02)


def login_database(payload):
    """The database named in a LOGIN7 message; an empty name means master."""
    offset, length = struct.unpack('<HH', payload[68:72])
    name = payload[offset:offset + length * 2].decode('utf-16-le')
    return name or 'master'


def run_batch(db, payload):
    headers = struct.unpack('<I', payload[:4])[0]
    text = payload[headers:].decode('utf-16-le')
    before = db.total_changes
    try:
        db.executescript(text)
    except sqlite3.Error as ex:
        return error_reply(str(ex))
    return done(0x10, db.total_changes - before)


def serve_client(sock, data_dir):
    db = None
    with sock:
        while True:
            kind, payload = read_message(sock)
            if kind is None:
                break
            if kind == 0x12:
                send_message(sock, prelogin_reply())
            elif kind == 0x10:
                database = login_database(payload)
                db = sqlite3.connect(os.path.join(data_dir, database + '.sqlite'), isolation_level=None)
                send_message(sock, login_reply(database))
            elif kind == 0x01 and db is not None:
                send_message(sock, run_batch(db, payload))
            else:
                send_message(sock, error_reply('Unsupported request type %d' % kind))
    if db is not None:
        db.close()


def main():
    parser = argparse.ArgumentParser(description=__doc__.splitlines()[0])
    parser.add_argument('--port', type=int, default=1433)
    parser.add_argument('--data', default=os.path.join(os.path.dirname(os.path.abspath(__file__)), 'data'))
    args = parser.parse_args()
    os.makedirs(args.data, exist_ok=True)
    server = socket.socket(socket.AF_INET, socket.SOCK_STREAM)
    server.setsockopt(socket.SOL_SOCKET, socket.SO_REUSEADDR, 1)
    server.bind(('127.0.0.1', args.port))
    server.listen(16)
    print('listening on 127.0.0.1:%d, data in %s' % (args.port, args.data), flush=True)
    while True:
        client, _ = server.accept()
        threading.Thread(target=serve_client, args=(client, args.data), daemon=True).start()


if __name__ == '__main__':
    main()
