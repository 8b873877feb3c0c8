/* Stand-in for Windows Mobile's aygshell.dll (the device's shell), built for Mono as libaygshell.so.
   There is no task bar to hide here: full screen is what Xvfb gives, so SHFullScreen just succeeds. */
int SHFullScreen(void *window, int state) { return 1; }
