/* Stand-in for the device's BtCoreIf.dll (Broadcom Bluetooth core), built for Mono as libBtCoreIf.so.
   There is no radio to shut down here. */
void BtCoreIf_ShutDown(void) { }
