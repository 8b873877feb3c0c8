/* Stand-in for the device's WIFIControl.dll (the WLAN radio driver), built for Mono as libWIFIControl.so.
   The radio is a switch that remembers its state; the network itself is this machine's. */
static int enabled = 0;

int Initialize(void) { return 1; }

int Dispose(void) { return 1; }

int EnableWIFI(void)
{
    if (enabled) return -2;
    enabled = 1;
    return 0;
}

int DisableWIFI(void)
{
    if (!enabled) return -2;
    enabled = 0;
    return 0;
}

int GetState(void) { return enabled; }
