#!/usr/bin/env python3
"""
STAND-IN instruments (not project code, not the makers' firmware): plays one Jalvinor handheld on
a pseudo-terminal so the desktop drivers (Jalvinor.Devices.Connection, ...OFL200.Communications)
can be run without hardware. Every reply is built from the data given on the command line and
the command the driver sent; nothing is a recorded transcript.

  python3 standin_devices.py DEVICE DATA [--link PATH]

Prints "PTY <slave path>" on stdout, then serves until killed. Each time the driver opens the
port a new session starts (instruments that push, push again). --link makes PATH a symlink to
the pty. Mono's SerialPort needs stubs/Devices/bin/libptyshim.so preloaded to open a pty; OPM5D
over USB goes through stubs/Devices/bin/libftd2xx.so with FTD2XX_PTY=<slave path>.

DEVICE and DATA:
  olts5   text file: the report (ID line "OLTS5,<file>,...", records, "END REPORT"); pushed once
          per session, lines ending LF.
  t500b   text file: the report. If its first line holds "###" the instrument waits for "D"
          before each file (files end with a "***" line) and answers the "D" after the last
          file with "===". Otherwise the whole report is pushed once per session.
  t400    text file: "ID <identity line, 44+ chars>", then per file "FILE <nn>,<name>"
          followed by its body (job name line, then T410 records). Commands: D (identity),
          F (directory "nn,name,records" ... "Done"), R<nn> (body ... "Done").
  opm5d   text file: "IDN <model>,Ver <maj.min>,SN<serial>", optional "CALDATE <date>",
          then "REPORT" and the report body to the end of the file. Commands end CR LF:
          *IDN?, :INP:CALDATE?, :INP:REPORT?, x (cancel). Replies end ACK CR LF (unknown: NAK).
          With firmware 9 or later the body is the line report ("File,..", header, rows);
          the stand-in ends every line with CR LF, adds "CRC,<hex>" (CRC-16/CCITT from 0xFFFF
          over the file's lines) after each file and "Done" at the end.
  ofl200  folder: one raw trace image per file (<name>.trc: the instrument's flash layout,
          samples from byte 528). Binary packets [01][L][T][payload][xor]; flash reads of the
          directory (page 0), file names and traces are answered from the folder.
  silent  anything: opens the pty and never answers.
"""
import binascii
import errno
import os
import pty
import select
import sys
import termios
import time
import tty

ACK, NAK = b"\x06", b"\x15"


class Device:
    PUSHES = False   # instruments that send on their own wait for the driver to finish opening

    def __init__(self, data):
        self.data = data
        self.inbuf = b""

    def start(self, out):
        pass

    def feed(self, data, out):
        pass

    def lines(self, data):
        """Splits received bytes into command lines (CR and/or LF ended)."""
        self.inbuf += data
        res = []
        while True:
            cut = [i for i in (self.inbuf.find(b"\r"), self.inbuf.find(b"\n")) if i >= 0]
            if not cut:
                return res
            i = min(cut)
            line, self.inbuf = self.inbuf[:i], self.inbuf[i + 1:]
            if line:
                res.append(line.decode("latin-1"))


def read_text(path):
    with open(path, encoding="latin-1") as f:
        return f.read().replace("\r\n", "\n").split("\n")


class OLTS5(Device):
    PUSHES = True

    def start(self, out):
        lines = [l for l in read_text(self.data)]
        while lines and lines[-1] == "":
            lines.pop()
        out("".join(l + "\n" for l in lines).encode("latin-1"))


class T500B(Device):
    PUSHES = True

    def start(self, out):
        lines = read_text(self.data)
        while lines and lines[-1] == "":
            lines.pop()
        self.files = []
        if lines and "###" in lines[0]:
            cur = []
            for l in lines[1:]:
                cur.append(l)
                if "***" in l:
                    self.files.append(cur)
                    cur = []
            if cur:
                self.files.append(cur)
            self.next = 0
            out(b"###\n")
        else:
            self.files = None
            out("".join(l + "\n" for l in lines).encode("latin-1"))

    def feed(self, data, out):
        for cmd in self.lines(data):
            if cmd.strip() == "D" and self.files is not None:
                if self.next < len(self.files):
                    out("".join(l + "\n" for l in self.files[self.next]).encode("latin-1"))
                    self.next += 1
                else:
                    out(b"===\n")


class T400(Device):
    def start(self, out):
        self.ident = ""
        self.files = []
        for l in read_text(self.data):
            if l.startswith("ID "):
                self.ident = l[3:]
            elif l.startswith("FILE "):
                num, name = l[5:].split(",", 1)
                self.files.append((int(num), name.strip(), []))
            elif self.files:
                self.files[-1][2].append(l)
        for f in self.files:
            while f[2] and f[2][-1] == "":
                f[2].pop()

    def feed(self, data, out):
        for cmd in self.lines(data):
            cmd = cmd.strip()
            if cmd == "D":
                out((self.ident + "\n").encode("latin-1"))
            elif cmd == "F":
                txt = "".join("%02d,%s,%d\n" % (n, name, max(0, len(body) - 1)) for n, name, body in self.files)
                out((txt + "Done\n").encode("latin-1"))
            elif cmd.startswith("R"):
                want = int(cmd[1:])
                body = next((b for n, _, b in self.files if n == want), [])
                out(("".join(l + "\n" for l in body) + "Done\n").encode("latin-1"))


class OPM5D(Device):
    def start(self, out):
        self.idn, self.caldate, self.report = "", "", []
        lines = read_text(self.data)
        for i, l in enumerate(lines):
            if l.startswith("IDN "):
                self.idn = l[4:]
            elif l.startswith("CALDATE "):
                self.caldate = l[8:]
            elif l.strip() == "REPORT":
                self.report = lines[i + 1:]
                break
        while self.report and self.report[-1] == "":
            self.report.pop()
        ver = self.idn.split(",")[1].upper().replace("VER", "").strip() if self.idn.count(",") >= 1 else "0"
        self.v2 = int(ver.split(".")[0] or 0) >= 9

    def line_report(self):
        """The v9+ report: each file's lines, its CRC line, then Done."""
        txt, seg = [], None
        for l in self.report:
            if l.lower().startswith("file"):
                if seg is not None:
                    txt.append("CRC,%04X" % binascii.crc_hqx("".join(s + "\r\n" for s in seg).encode("latin-1"), 0xFFFF))
                seg = []
            txt.append(l)
            if seg is not None:
                seg.append(l)
        if seg is not None:
            txt.append("CRC,%04X" % binascii.crc_hqx("".join(s + "\r\n" for s in seg).encode("latin-1"), 0xFFFF))
        txt.append("Done")
        return "".join(l + "\r\n" for l in txt).encode("latin-1")

    def feed(self, data, out):
        for cmd in self.lines(data):
            c = cmd.strip().upper()
            if c == "X":
                continue
            if c == "*IDN?":
                out((self.idn + "\r\n").encode("latin-1") + ACK + b"\r\n")
            elif c == ":INP:CALDATE?":
                out(("Cal Date: " + self.caldate + "\r\n").encode("latin-1") + ACK + b"\r\n")
            elif c == ":INP:REPORT?":
                if self.v2:
                    out(self.line_report())
                else:
                    out("\r\n".join(self.report).encode("latin-1") + b"\r\n" + ACK + b"\r\n")
            else:
                out(NAK + b"\r\n")


def packet(ptype, payload=b""):
    if len(payload) % 2:
        payload += b"\x00"
    length = len(payload) // 2 + 3
    x = length ^ ord(ptype)
    for b in payload:
        x ^= b
    return bytes([1, length, ord(ptype)]) + payload + bytes([x])


class OFL200(Device):
    CHUNK = 504

    def start(self, out):
        self.buf = b""
        self.pending = []   # packets still to send, each after the host's Y
        names = sorted(f for f in os.listdir(self.data) if f.endswith(".trc"))
        self.files = {}
        for i, f in enumerate(names):
            with open(os.path.join(self.data, f), "rb") as fh:
                self.files[0x10 + i * 0x20] = (f[:-4], fh.read())

    def flash(self, size, page):
        if page == 0:
            words = [0x050A, len(self.files), 0x20] + sorted(self.files)
            words += [0] * max(0, size - len(words))
            return b"".join(w.to_bytes(2, "big") for w in words[:max(size, len(words))])
        name, image = self.files.get(page, ("", b""))
        if size <= 17 + 1:
            # name plus one pad character (the host drops the last character)
            return (name + " ").encode("utf-16-be")
        return image

    def feed(self, data, out):
        self.buf += data
        while True:
            i = self.buf.find(b"\x01")
            if i < 0:
                self.buf = b""
                return
            self.buf = self.buf[i:]
            if len(self.buf) < 3:
                return
            length, ptype = self.buf[1], chr(self.buf[2])
            total = 3 + (length - 3) * 2 + 1
            if len(self.buf) < total:
                return
            payload, self.buf = self.buf[3:total - 1], self.buf[total:]
            if ptype == "D" and len(payload) >= 8:
                size, page = int.from_bytes(payload[2:4], "big"), int.from_bytes(payload[4:6], "big")
                body = self.flash(size, page)
                chunks = [body[k:k + self.CHUNK] for k in range(0, len(body), self.CHUNK)] or [b""]
                self.pending = [packet("D", c) for c in chunks[:-1]] + [packet("B", chunks[-1])]
                out(packet("Y", (0x20).to_bytes(2, "big")))
                out(self.pending.pop(0))
            elif ptype == "Y" and self.pending:
                out(self.pending.pop(0))


DEVICES = {"olts5": OLTS5, "t500b": T500B, "t400": T400, "opm5d": OPM5D, "ofl200": OFL200, "silent": Device}


def main():
    args = sys.argv[1:]
    link = None
    if "--link" in args:
        k = args.index("--link")
        link = args[k + 1]
        del args[k:k + 2]
    if len(args) != 2 or args[0] not in DEVICES:
        sys.stderr.write(__doc__)
        return 2
    device = DEVICES[args[0]](args[1])
    master, slave = pty.openpty()
    tty.setraw(slave)
    name = os.ttyname(slave)
    os.close(slave)
    if link:
        if os.path.lexists(link):
            os.remove(link)
        os.symlink(name, link)
    print("PTY " + name, flush=True)

    def out(b):
        os.write(master, b)

    open_now = False
    while True:
        r = select.poll()
        r.register(master, select.POLLIN)
        ev = r.poll(200)
        hup = any(e & select.POLLHUP for _, e in ev)
        if hup:
            if open_now:
                open_now = False
            time.sleep(0.02)
            continue
        if not open_now:
            open_now = True
            if device.PUSHES:
                time.sleep(0.3)   # let the driver finish setting the port up
            device.inbuf = b""
            device.start(out)
        if any(e & select.POLLIN for _, e in ev):
            try:
                data = os.read(master, 4096)
            except OSError as e:
                if e.errno == errno.EIO:
                    open_now = False
                    continue
                raise
            device.feed(data, out)


if __name__ == "__main__":
    sys.exit(main())
