/*
 * Stand-in shim for the serial line: an LD_PRELOAD library that lets Mono's SerialPort open the
 * pseudo-terminal of the timer stand-in. A pseudo-terminal answers ENOTTY to the modem-line requests
 * (TIOCMGET, TIOCMSET, TIOCMBIS, TIOCMBIC) and to TIOCGSERIAL/TIOCSSERIAL, which SerialPort uses for
 * the 250000 baud custom rate. Those requests alone are answered here, and only where the kernel
 * answered ENOTTY; every other call goes to the real ioctl unchanged.
 * Mono's SerialPort.ReadExisting also differs from .NET's: with nothing pending (FIONREAD 0) it polls
 * for ReadTimeout and throws a TimeoutException instead of giving "". So after FIONREAD answers 0 on
 * a terminal, the next poll of that descriptor alone returns at once, and the read of 0 bytes that
 * follows gives "".
 * Build: gcc -shared -fPIC -o stubs/ttyshim.so stubs/ttyshim.c -ldl
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <poll.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <unistd.h>
#include <linux/serial.h>

static int lines = TIOCM_DTR | TIOCM_RTS;
static struct serial_struct serial = { .baud_base = 3000000 };
static char nothing_pending[1024];

int ioctl(int fd, unsigned long request, ...)
{
	static int (*real_ioctl)(int, unsigned long, void *);
	va_list ap;
	void *arg;
	int rc;

	va_start(ap, request);
	arg = va_arg(ap, void *);
	va_end(ap);
	if (!real_ioctl)
		real_ioctl = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");
	rc = real_ioctl(fd, request, arg);
	if (request == FIONREAD && rc == 0 && fd >= 0 && fd < (int)sizeof(nothing_pending) && isatty(fd))
		nothing_pending[fd] = *(int *)arg == 0;
	if (rc != -1 || errno != ENOTTY)
		return rc;

	switch (request) {
	case TIOCMGET:
		/* the timer side always shows clear to send, data set ready and carrier */
		*(int *)arg = lines | TIOCM_CTS | TIOCM_DSR | TIOCM_CD;
		return 0;
	case TIOCMSET:
		lines = *(int *)arg;
		return 0;
	case TIOCMBIS:
		lines |= *(int *)arg;
		return 0;
	case TIOCMBIC:
		lines &= ~*(int *)arg;
		return 0;
	case TIOCGSERIAL:
		*(struct serial_struct *)arg = serial;
		return 0;
	case TIOCSSERIAL:
		serial = *(struct serial_struct *)arg;
		return 0;
	}
	return rc;
}

int poll(struct pollfd *fds, nfds_t nfds, int timeout)
{
	static int (*real_poll)(struct pollfd *, nfds_t, int);

	if (nfds == 1 && fds[0].fd >= 0 && fds[0].fd < (int)sizeof(nothing_pending) && nothing_pending[fds[0].fd]) {
		nothing_pending[fds[0].fd] = 0;
		fds[0].revents = fds[0].events & POLLIN;
		return 1;
	}
	if (!real_poll)
		real_poll = (int (*)(struct pollfd *, nfds_t, int))dlsym(RTLD_NEXT, "poll");
	return real_poll(fds, nfds, timeout);
}
