/* Stand-in for Windows CE's coredll.dll (the device's operating system), built for Mono as libcoredll.so.
   Only the entry points the Command Module declares; they let the program's code run on this machine. */
#include <stdint.h>
#include <unistd.h>
#include <X11/Xlib.h>
#include <X11/keysym.h>

#define WAIT_TIMEOUT 0x102

int PlaySoundW(const char *sound, void *module, int flags) { return 1; }

int KernelIoControl(uint32_t code, void *in, uint32_t inSize, void *out, uint32_t outSize, uint32_t *returned) { return 1; }

void *FindWindow(const char *className, const char *windowName) { return 0; }

void *GetForegroundWindow(void) { return (void *)1; }

int SetSystemPowerState(const char *state, int flags, int options) { return 0; }

int SetDevicePower(const char *device, int flags, int state) { return 0; }

int DevicePowerNotify(const char *device, int state, int flags) { return 0; }

/* Power notifications: a message queue that no power event reaches here. */
void *CreateMsgQueue(const char *name, void *options) { return (void *)1; }

void *RequestPowerNotifications(void *queue, uint32_t flags) { return (void *)1; }

uint32_t WaitForSingleObject(void *handle, int milliseconds)
{
    usleep(milliseconds * 1000);
    return WAIT_TIMEOUT;
}

int ReadMsgQueue(void *queue, void *buffer, uint32_t size, uint32_t *read, int timeout, uint32_t *flags) { return 0; }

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
