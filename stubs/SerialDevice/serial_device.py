#!/usr/bin/env python3
"""Stands in for a serial device on a COM port: an electronic scale speaking one of the nine serial
protocols of dotNetPOS.Libraries.Devices.BalanceFatory, or a customer pole display / cash drawer /
receipt printer that only takes bytes. It opens a pseudo-terminal, prints "ready <slave path>" on
stdout, optionally links a port name (e.g. COM3 in the program's working directory) to it, and runs
until it is killed (SIGTERM/SIGINT) or, when stdin is a pipe, until that pipe closes. Every byte it receives is appended to --log.

  serial_device.py [--link COM3] [--log rx.bin] scale <PROTOCOL> <weight in kg>
  serial_device.py [--link COM3] [--log rx.bin] record

PROTOCOL: DS788DIGI ACSAa5a ACSSY OS2CX PS1XD CAS_PR_PLUS CAS_PR_PLUS_OLD JY_TCS_15 DIBALG310.
Frames are those each driver's parse code reads. OS2CX's tare command "<TK>\\t" tares the scale, so
the weight it reports afterwards is net of what lay on it."""
import argparse, fcntl, os, pty, select, signal, stat, sys, termios, tty
from decimal import Decimal

PUSH = {"DS788DIGI", "PS1XD", "JY_TCS_15"}          # scales that send without being asked
REQUEST = {"ACSAa5a": b"P", "ACSSY": b"\x04\x02\x31\x30\x03", "OS2CX": b"\x11",
           "CAS_PR_PLUS": b"a", "CAS_PR_PLUS_OLD": b"a", "DIBALG310": b"$"}
TARE = b"<TK>\t"


def frame(proto, w):
    """One reading of weight w (kg) as the scale of that protocol sends it."""
    grams = int((w * 1000).to_integral_value())
    if proto == "DS788DIGI":      # ST,+001.250  (newest 9 chars: 7 weight + CRLF)
        return ("ST,+%07.3f\r\n" % w).encode()
    if proto == "ACSAa5a":        # 6 weight chars + "kg" before the G(ross) mark
        return ("  %06.3fkgG\r\n" % w).encode()
    if proto == "ACSSY":          # STX "02" ESC status ESC 5 digits grams ESC 6 ESC 6 ETX
        field = "uuuuu" if grams < 0 else "^^^^^" if grams > 99999 else "%05d" % grams
        return ("\x0202\x1b0\x1b%s\x1b000000\x1b000000\x03" % field).encode()
    if proto == "OS2CX":          # STX status, 8-char field (2 flag chars + 6 weight), unit
        field = "F" + " " * 7 if grams > 99999 else "  %06.3f" % w
        return ("\x02S%skg   \r\n" % field).encode()
    if proto == "PS1XD":
        return ("%7.3fkg\r\n" % w).encode()
    if proto == "CAS_PR_PLUS_OLD":  # 20-char line, grams in the first 6 chars
        return ("%6d g" % grams).ljust(20).encode() + b"\n\r"
    if proto == "CAS_PR_PLUS":      # 23-char line, kg in the first 6 chars
        return ("%6.3f kg" % w).ljust(23).encode() + b"\n\r"
    if proto == "JY_TCS_15":      # '=' then the 8 weight chars sent last digit first
        return ("=" + ("%08.3f" % w)[::-1]).encode()
    if proto == "DIBALG310":      # 7 weight chars, CRLF
        return ("%07.3f\r\n" % w).encode()
    raise SystemExit("unknown protocol " + proto)


def main():
    ap = argparse.ArgumentParser()
    ap.add_argument("--link")
    ap.add_argument("--log")
    ap.add_argument("mode", choices=["scale", "record"])
    ap.add_argument("proto", nargs="?")
    ap.add_argument("weight", nargs="?", default="0")
    a = ap.parse_args()
    master, slave = pty.openpty()
    tty.setraw(slave)                      # no echo, no CR/LF translation before the program opens it
    path = os.ttyname(slave)
    if a.link:
        if os.path.lexists(a.link):
            os.unlink(a.link)
        os.symlink(path, a.link)
    fl = fcntl.fcntl(master, fcntl.F_GETFL)
    fcntl.fcntl(master, fcntl.F_SETFL, fl | os.O_NONBLOCK)
    log = open(a.log, "ab") if a.log else None
    gross, tare = Decimal(a.weight), Decimal(0)
    pending = b""
    signal.signal(signal.SIGTERM, lambda *_: sys.exit(0))
    signal.signal(signal.SIGINT, lambda *_: sys.exit(0))
    watch = [master] + ([sys.stdin] if stat.S_ISFIFO(os.fstat(0).st_mode) else [])
    print("ready " + path, flush=True)
    try:
        while True:
            r, _, _ = select.select(watch, [], [], 0.02 if a.proto in PUSH else 0.1)
            if sys.stdin in r and not os.read(sys.stdin.fileno(), 1024):
                break
            if master in r:
                try:
                    data = os.read(master, 4096)
                except OSError:
                    data = b""
                if log:
                    log.write(data)
                    log.flush()
                if a.mode == "scale":
                    pending += data
                    if a.proto == "OS2CX" and TARE in pending:
                        tare, pending = gross, pending.replace(TARE, b"")
                    req = REQUEST.get(a.proto)
                    while req and req in pending:
                        pending = pending.replace(req, b"", 1)
                        os.write(master, frame(a.proto, gross - tare))
                    pending = pending[-16:]
            if a.mode == "scale" and a.proto in PUSH:
                waiting = fcntl.ioctl(slave, termios.FIONREAD, b"\0\0\0\0")
                if int.from_bytes(waiting, sys.byteorder) < 256:   # keep the line fed, never overfull
                    os.write(master, frame(a.proto, gross - tare))
    finally:
        if a.link and os.path.islink(a.link):
            os.unlink(a.link)


if __name__ == "__main__":
    main()
