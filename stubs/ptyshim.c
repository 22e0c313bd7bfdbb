// 替身：LD_PRELOAD 小库，让 Mono 的 SerialPort 能打开 pty（设备替身的端口）。
// pty 不支持调制解调器控制线的 ioctl，这里让它们在 pty 上也返回成功。
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long req, ...)
{
    static int (*real)(int, unsigned long, void *);
    va_list ap;
    va_start(ap, req);
    void *arg = va_arg(ap, void *);
    va_end(ap);
    if (!real)
        real = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");
    int r = real(fd, req, arg);
    if (r < 0 && (errno == ENOTTY || errno == EINVAL)
        && (req == TIOCMGET || req == TIOCMSET || req == TIOCMBIS || req == TIOCMBIC))
    {
        if (req == TIOCMGET)
            *(int *)arg = 0;
        return 0;
    }
    return r;
}
