#!/usr/bin/env python3
# 替身：立方体设备（真设备没有），供调试工具和测试用。
# 建一个 pty，把它的另一端链接到命令行给的路径（用户把它当端口名输入）；
# 端口打开时发问候文字；回答文字命令 #?text?!；回显数据帧 A5 05 LEN DATA CHK 55；
# 按升级协议收记录，写成 .hex 文件（-o）。命令 gb / utf8 回一行中文，bad 回一帧错校验帧。
import argparse, os, re, select, time, tty

ap = argparse.ArgumentParser()
ap.add_argument('link')
ap.add_argument('-o', default='Received.hex')
args = ap.parse_args()

master, slave = os.openpty()
tty.setraw(slave)
if os.path.lexists(args.link):
    os.unlink(args.link)
os.symlink(os.ttyname(slave), args.link)
os.close(slave)

CHINESE = '立方体你好，中文测试\r\n'
records = {}


def frame(data, bad=False):
    f = bytes([0xA5, 5, len(data)]) + bytes(data)
    chk = 0x55
    for b in f:
        chk ^= b
    os.write(master, f + bytes([chk ^ (0xFF if bad else 0), 0x55]))


def command(text):
    if text == b'gb':
        os.write(master, CHINESE.encode('gb2312'))
    elif text == b'utf8':
        os.write(master, CHINESE.encode('utf-8'))
    elif text == b'bad':
        frame([0xBA, 0xD0], True)
    else:
        os.write(master, b'OK ' + text + b'\r\n')


def add_text(t):
    global text
    text += t.replace(b'\0', b'')
    for m in re.finditer(rb'#\?(.*?)\?!', text, re.S):
        command(m.group(1))
    text = re.sub(rb'.*\?!', b'', text, flags=re.S)


def hex_line(kind, addr, data):
    b = bytes([len(data), addr >> 8, addr & 0xFF, kind]) + bytes(data)
    return ':%s%02X\n' % (b.hex().upper(), -sum(b) & 0xFF)


def write_hex():
    out, high = '', None
    for line in sorted(records):
        addr, data = records[line]
        if addr >> 16 != high:
            high = addr >> 16
            out += hex_line(4, 0, [high >> 8, high & 0xFF])
        out += hex_line(0, addr & 0xFFFF, data)
    with open(args.o, 'w') as f:
        f.write(out + ':00000001FF\n')
    records.clear()


def data_frame(d):
    if d[0] == 0x11:    # 升级开始：md5 和长度，回 10 00 和长度
        records.clear()
        frame([0x10, 0] + list(d[17:21]))
    elif d[0] == 0x20:  # 一行记录：20 n 行号 地址 数据，同一行只留一次
        records[(d[2] << 8) | d[3]] = (int.from_bytes(d[4:8], 'big'), d[8:8 + d[1]])
        frame([0x21, 0, d[2], d[3]])
    elif d[0] == 0x25:  # 结束（发两次）
        if records:
            write_hex()
    else:
        frame(d)


buf, text, opened = b'', b'', False
poll = select.poll()
poll.register(master, select.POLLIN)
while True:
    ev = poll.poll(100)
    if ev and ev[0][1] & select.POLLHUP:   # 端口没打开
        opened = False
        time.sleep(0.1)
        continue
    if not opened:
        opened = True
        time.sleep(0.3)
        os.write(master, b'Cube ready\r\n')
    if not ev:
        continue
    buf += os.read(master, 4096)
    while buf:
        if buf[0] == 0xA5:
            if len(buf) < 3 or (buf[1] == 5 and len(buf) < buf[2] + 5):
                break
            if buf[1] != 5:
                add_text(buf[:1])
                buf = buf[1:]
                continue
            f, buf = buf[:buf[2] + 5], buf[buf[2] + 5:]
            chk = 0
            for b in f:
                chk ^= b
            if f[-1] == 0x55 and chk == 0:
                data_frame(f[3:-2])
        else:
            i = buf.find(0xA5)
            i = len(buf) if i < 0 else i
            add_text(buf[:i])
            buf = buf[i:]
