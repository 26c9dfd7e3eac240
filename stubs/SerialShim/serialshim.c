/* Stands in for the modem-control lines of a real serial port.
 * Mono 6.8's SerialPort sets DTR/RTS through TIOCMGET/TIOCMSET/TIOCMBIS/TIOCMBIC when it opens a port;
 * a pseudo-terminal has no modem lines and answers ENOTTY/EINVAL, so Open() fails. Preloaded
 * (LD_PRELOAD), this lets those four requests succeed on a terminal and passes every other ioctl on.
 * Build: gcc -shared -fPIC -O2 -o libserialshim.so serialshim.c -ldl */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <unistd.h>

int ioctl(int fd, unsigned long req, ...)
{
    static int (*real)(int, unsigned long, ...);
    va_list ap;
    void *arg;
    int rc;
    va_start(ap, req);
    arg = va_arg(ap, void *);
    va_end(ap);
    if (!real)
        real = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    rc = real(fd, req, arg);
    if (rc < 0 && (errno == ENOTTY || errno == EINVAL) && isatty(fd) &&
        (req == TIOCMGET || req == TIOCMSET || req == TIOCMBIS || req == TIOCMBIC)) {
        if (req == TIOCMGET && arg)
            *(int *)arg = TIOCM_DTR | TIOCM_RTS | TIOCM_CTS | TIOCM_DSR;
        errno = 0;
        return 0;
    }
    return rc;
}
