/* Stand-in for Windows CE's coredll.dll (the device's operating system), built for Mono as libcoredll.so.
   Only the entry points the Command Module calls; they let the program's code run on this machine. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <fcntl.h>
#include <poll.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <unistd.h>
#include <X11/Xlib.h>
#include <X11/keysym.h>

#define WAIT_TIMEOUT 0x102

/* There is no speaker: the sound's file is named on standard error. */
int PlaySoundW(const char *sound, void *module, int flags)
{
    fprintf(stderr, "PlaySoundW %s\n", sound);
    return 1;
}

int KernelIoControl(uint32_t code, void *in, uint32_t inSize, void *out, uint32_t outSize, uint32_t *returned) { return 1; }

void *GetForegroundWindow(void) { return (void *)1; }

/* A suspend returns as on the device: when it wakes up again, here 5 seconds later. */
int SetSystemPowerState(const char *state, int flags, int options)
{
    if (flags & 0x00200000) sleep(5);
    return 0;
}

/* Power notifications: the message queue is a FIFO beside the program named after the queue ("<name>.msgq").
   Each line written to it, a power state flag such as 0x400000, is one POWER_BROADCAST message. */
void *CreateMsgQueue(const char *name, void *options)
{
    Dl_info library;
    char path[4096];
    int queue;

    if (!dladdr((void *)CreateMsgQueue, &library) || strrchr(library.dli_fname, '/') == NULL) return NULL;
    snprintf(path, sizeof(path), "%.*s/%s.msgq", (int)(strrchr(library.dli_fname, '/') - library.dli_fname), library.dli_fname, name);
    mkfifo(path, 0666);
    queue = open(path, O_RDWR | O_NONBLOCK);
    return queue < 0 ? NULL : (void *)(intptr_t)(queue + 1);
}

void *RequestPowerNotifications(void *queue, uint32_t flags) { return queue; }

static int waitForMessage(void *queue, int milliseconds)
{
    struct pollfd message = { (int)(intptr_t)queue - 1, POLLIN, 0 };
    return queue != NULL && poll(&message, 1, milliseconds) == 1;
}

uint32_t WaitForSingleObject(void *handle, int milliseconds)
{
    if (handle == NULL) usleep(milliseconds * 1000);
    return waitForMessage(handle, milliseconds) ? 0 : WAIT_TIMEOUT;
}

int ReadMsgQueue(void *queue, void *buffer, uint32_t size, uint32_t *bytesRead, int timeout, uint32_t *flags)
{
    char line[64];
    size_t length = 0;
    uint32_t message[3] = { 1, 0, 0 };      /* PBT_TRANSITION, the power state flags, no state name */

    if (size < sizeof(message) || !waitForMessage(queue, timeout)) return 0;
    while (length < sizeof(line) - 1 && waitForMessage(queue, 100) && read((int)(intptr_t)queue - 1, line + length, 1) == 1 && line[length] != '\n') length++;
    line[length] = 0;
    message[1] = (uint32_t)strtoul(line, NULL, 0);
    memcpy(buffer, message, sizeof(message));
    *bytesRead = sizeof(message);
    *flags = 0;
    return 1;
}

/* The device's hardware keys are keys of the X display: VK_F1..VK_F24 are F1..F24, VK_LWIN is Super_L.
   The top bit tells that the key is down now. */
short GetAsyncKeyState(int key)
{
    static Display *display;
    char keys[32];
    KeySym symbol;
    KeyCode code;

    if (key >= 0x70 && key <= 0x87) symbol = XK_F1 + (key - 0x70);
    else if (key == 0x5B) symbol = XK_Super_L;
    else return 0;
    if (display == NULL) display = XOpenDisplay(NULL);
    if (display == NULL) return 0;
    code = XKeysymToKeycode(display, symbol);
    XQueryKeymap(display, keys);
    return (code != 0 && (keys[code >> 3] & (1 << (code & 7)))) ? (short)0x8000 : 0;
}
