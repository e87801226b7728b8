/*
 * STAND-IN for FTDI's D2XX driver library (libftd2xx / ftd2xx.dll), not the vendor's code.
 * It offers one "USB" device that is really a pseudo-terminal: FT_Open opens the path in the
 * environment variable FTD2XX_PTY (the pty a stand-in device program plays the instrument on),
 * FT_Write/FT_Read/FT_GetQueueStatus move bytes over it. FTD2XX_DESCRIPTION gives the device
 * description (default "OPM5D"), FTD2XX_SERIAL its serial number (default "FTSTANDIN").
 * Only the functions Jalvinor.Devices.Connection calls. All return FT_OK (0) unless noted.
 */
#include <errno.h>
#include <fcntl.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <sys/ioctl.h>
#include <termios.h>
#include <time.h>
#include <unistd.h>

typedef uint32_t FT_STATUS;
#define FT_OK 0
#define FT_INVALID_HANDLE 1
#define FT_DEVICE_NOT_FOUND 2
#define FT_DEVICE_NOT_OPENED 3
#define FT_IO_ERROR 4

#define FT_LIST_NUMBER_ONLY 0x80000000u
#define FT_LIST_BY_INDEX 0x40000000u
#define FT_OPEN_BY_SERIAL_NUMBER 1u
#define FT_OPEN_BY_DESCRIPTION 2u

static const char *env_or(const char *name, const char *def)
{
    const char *v = getenv(name);
    return (v && *v) ? v : def;
}

static int device_count(void)
{
    return getenv("FTD2XX_PTY") && *getenv("FTD2XX_PTY") ? 1 : 0;
}

static int fd_of(void *handle)
{
    return (int)(intptr_t)handle - 1;
}

FT_STATUS FT_ListDevices(void *arg1, void *arg2, uint32_t flags)
{
    if (flags & FT_LIST_NUMBER_ONLY) {
        *(int32_t *)arg1 = device_count();
        return FT_OK;
    }
    if (flags & FT_LIST_BY_INDEX) {
        if ((intptr_t)arg1 >= device_count())
            return FT_DEVICE_NOT_FOUND;
        strcpy((char *)arg2, env_or((flags & FT_OPEN_BY_SERIAL_NUMBER) ? "FTD2XX_SERIAL" : "FTD2XX_DESCRIPTION",
                                    (flags & FT_OPEN_BY_SERIAL_NUMBER) ? "FTSTANDIN" : "OPM5D"));
        return FT_OK;
    }
    return FT_DEVICE_NOT_FOUND;
}

FT_STATUS FT_Open(int deviceNumber, void **handle)
{
    struct termios t;
    int fd;
    if ((short)deviceNumber != 0 || !device_count())
        return FT_DEVICE_NOT_FOUND;
    fd = open(getenv("FTD2XX_PTY"), O_RDWR | O_NOCTTY);
    if (fd < 0)
        return FT_DEVICE_NOT_OPENED;
    if (tcgetattr(fd, &t) == 0) {
        cfmakeraw(&t);
        tcsetattr(fd, TCSANOW, &t);
    }
    *handle = (void *)(intptr_t)(fd + 1);
    return FT_OK;
}

FT_STATUS FT_Close(void *handle)
{
    close(fd_of(handle));
    return FT_OK;
}

FT_STATUS FT_SetBaudRate(void *h, uint32_t baud) { return FT_OK; }
FT_STATUS FT_SetFlowControl(void *h, uint16_t flow, unsigned char xon, unsigned char xoff) { return FT_OK; }
FT_STATUS FT_SetDataCharacteristics(void *h, unsigned char bits, unsigned char stop, unsigned char parity) { return FT_OK; }
FT_STATUS FT_SetBreakOff(void *h) { return FT_OK; }
FT_STATUS FT_SetDtr(void *h) { return FT_OK; }
FT_STATUS FT_SetRts(void *h) { return FT_OK; }
FT_STATUS FT_ResetDevice(void *h) { return FT_OK; }

FT_STATUS FT_Purge(void *handle, uint32_t mask)
{
    if (mask & 1)
        tcflush(fd_of(handle), TCIFLUSH);
    return FT_OK;
}

FT_STATUS FT_GetQueueStatus(void *handle, uint32_t *bytesInQueue)
{
    int n = 0;
    if (ioctl(fd_of(handle), FIONREAD, &n) != 0)
        return FT_IO_ERROR;
    *bytesInQueue = (uint32_t)n;
    return FT_OK;
}

/* Reads up to size bytes, waiting at most 1 s in all (the D2XX default read timeout is infinite;
 * the callers only ask for what the queue holds). A NUL follows the data when room allows. */
FT_STATUS FT_Read(void *handle, void *buffer, uint32_t size, uint32_t *returned)
{
    uint32_t got = 0;
    int fd = fd_of(handle), waited = 0;
    while (got < size && waited < 1000) {
        int n = 0;
        ioctl(fd, FIONREAD, &n);
        if (n > 0) {
            ssize_t r = read(fd, (char *)buffer + got, size - got);
            if (r < 0)
                return FT_IO_ERROR;
            got += (uint32_t)r;
        } else {
            struct timespec ts = {0, 5000000};
            nanosleep(&ts, 0);
            waited += 5;
        }
    }
    *returned = got;
    return FT_OK;
}

FT_STATUS FT_Write(void *handle, const void *buffer, uint32_t size, uint32_t *written)
{
    ssize_t r = write(fd_of(handle), buffer, size);
    if (r < 0)
        return FT_IO_ERROR;
    *written = (uint32_t)r;
    return FT_OK;
}
