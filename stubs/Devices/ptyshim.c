/*
 * STAND-IN helper (not project code): LD_PRELOAD shim so that Mono 6.8's SerialPort can open a
 * pseudo-terminal. A pty has no modem lines, so ioctl(TIOCMGET/TIOCMSET/TIOCMBIS/TIOCMBIC) fails
 * with ENOTTY/EINVAL and SerialPort.Open throws ("Inappropriate ioctl for device", mono#20218).
 * Here those four requests succeed when the real call refuses them; every other call passes on.
 * Build: see build.sh. Use: LD_PRELOAD=<dir>/libptyshim.so mono ... (or dotnet test ...)
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <termios.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...) = 0;
    va_list ap;
    void *arg;
    int rc;

    va_start(ap, request);
    arg = va_arg(ap, void *);
    va_end(ap);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    rc = real_ioctl(fd, request, arg);
    if (rc == -1 && (errno == ENOTTY || errno == EINVAL) &&
        (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC)) {
        if (request == TIOCMGET && arg)
            *(int *)arg = TIOCM_DTR | TIOCM_RTS | TIOCM_CTS | TIOCM_DSR | TIOCM_CD;
        errno = 0;
        return 0;
    }
    return rc;
}
