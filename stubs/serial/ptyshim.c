/* Stands in for a serial device's modem lines (LD_PRELOAD): on a pty, answers the TIOCMGET/TIOCMSET that Mono's SerialPort issues; all else goes to the real ioctl. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <unistd.h>

static int lines = TIOCM_DTR | TIOCM_RTS;

int ioctl(int fd, unsigned long request, ...)
{
	static int (*real)(int, unsigned long, ...);
	va_list ap;
	va_start(ap, request);
	void *arg = va_arg(ap, void *);
	va_end(ap);
	if (!real)
		real = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
	int r = real(fd, request, arg);
	if ((request == TIOCMGET || request == TIOCMSET) && r == -1 && errno == ENOTTY && isatty(fd)) {
		if (request == TIOCMGET)
			*(int *)arg = lines;
		else
			lines = *(int *)arg;
		return 0;
	}
	return r;
}
