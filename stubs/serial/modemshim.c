/*
 * Stand-in for a serial line's modem signals, preloaded into Mono (LD_PRELOAD). Mono's SerialPort
 * sets and reads DTR/RTS with the TIOCMBIS, TIOCMBIC, TIOCMGET and TIOCMSET ioctls, which a pty
 * refuses, so it cannot open one end of the pty pair that pty-pair.sh starts. Where the real call
 * refuses one of these four, this answers it, keeping the signal bits of each descriptor.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

static int signals[4096];

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list args;
    int *bits;
    int ret;

    va_start(args, request);
    bits = va_arg(args, int *);
    va_end(args);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    ret = real_ioctl(fd, request, bits);
    if (ret == 0 || (errno != ENOTTY && errno != EINVAL) || fd < 0 || fd >= 4096)
        return ret;
    switch (request)
    {
    case TIOCMBIS:
        signals[fd] |= *bits;
        return 0;
    case TIOCMBIC:
        signals[fd] &= ~*bits;
        return 0;
    case TIOCMGET:
        *bits = signals[fd];
        return 0;
    case TIOCMSET:
        signals[fd] = *bits;
        return 0;
    }
    return ret;
}
