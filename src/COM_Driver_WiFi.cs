/*
 * Buffers outgoing bytes and hands them to a COM_DynoServer connection over WLAN, reading incoming
 * bytes back through the same connection. openPort creates the connection, powers the WLAN up and
 * starts a thread on the connection's driverThreadFunc. closePort asks that thread to stop and
 * powers the WLAN down. putPort queues bytes under txThreadLock, and flushPort sends the whole
 * queue in one write and empties it.
 */
using System.Threading;

namespace CommandModule
{
    /// <summary>
    /// Communication Hardware Driver or COM Port
    /// </summary>
    class COM_Driver_WiFi : COM_Driver
    {
// Constants
        private const int txBufferIndexMAX = 10000;
        
// Variables
        private object txThreadLock = new object();
        
        /// <summary>
        /// Holds bytes queued by putPort until flushPort sends them; txBufferIndex is both the
        /// count queued and the next free slot, and both change only under txThreadLock.
        /// </summary>
        private byte[] txBuffer;
        private uint txBufferIndex;

        /// <summary>
        /// Static, so every instance shares it, and each openPort replaces it with a new thread.
        /// </summary>
        private static Thread threadHandle;
        private COM_DynoServer dynoServerConnection;

        public override void setMode(int mode)
        {
            // Mode 0 powers the WLAN off and waits 250 ms, mode 1 powers it on and waits 2000 ms,
            // and any other value does nothing.
            switch (mode)
            {
                case 0: // Power
                    SYS_Power.WLAN_Power(false);
                    Thread.Sleep(250);
                    break;

                case 1: // Power
                    SYS_Power.WLAN_Power(true);
                    Thread.Sleep(2000);
                    break;

                default:
                    break;
            }
        }

        public override string getAddressPort()
        {
            //ip of the server program
            return "IP - " + dynoServerConnection.getServerIpAddress();
        }

        public override bool openPort(string portString)
        {
            try
            {
                lock(txThreadLock)
                {
                    dynoServerConnection = new COM_DynoServer(this);
                    setMode(1);
                
                    // A new buffer is allocated on each open, so bytes queued before a reopen are
                    // dropped.
                    txBuffer = new byte[txBufferIndexMAX];
                    txBufferIndex = 0;

                    threadHandle = new Thread(new ThreadStart(dynoServerConnection.driverThreadFunc));
                    threadHandle.Start();
                    
                    CommsActive = true;
                    return true;
                }
            }
            catch
            {
            // After counting the error, closePort stops the thread and powers down, and the method
            // returns false.
            SYS_Data.Debug.DetectedErrors++;

                closePort();
            }
            return false;
        }

        public override bool closePort()
        {
            try
            {
                if(dynoServerConnection != null)
                    dynoServerConnection.driverThread.requestStopping();

                setMode(0);
            }
            catch
            {
            SYS_Data.Debug.DetectedErrors++;
            }

            // Returns false whether or not the shutdown threw.
            return false;
        }

        public override bool getPort(ref byte[] rxBuffer)
        {
            try
            {
                if (dynoServerConnection != null)
                    dynoServerConnection.read(ref rxBuffer);
            }
            catch
            {
                SYS_Data.Debug.DetectedErrors++;
            }
            // Reports true even when there is no connection or the read threw.
            return true;
        }

        public override bool putPort(byte[] data, int length)
        {
            try
            {
                lock(txThreadLock)
                {
                    // A partial copy is kept: with the index at 9998 and length 5, two bytes are
                    // stored, the index reaches 10000 and the call returns false.
                    for (int i = 0; i < length; i++)
                    {
                        if (txBufferIndex < txBufferIndexMAX)
                        {
                            txBuffer[txBufferIndex++] = data[i];
                        }
                        else
                        {
                            //ERROR
                            SYS_Data.Debug.DetectedErrors++;
                            return false;
                        }
                    }
                }
            }
            catch
            {
                SYS_Data.Debug.DetectedErrors++;
            }
            return true;
        }

        public override bool flushPort()
        {
            try
            {
                lock(txThreadLock)
                {
                    if(txBufferIndex > 0)
                    {
                        if (dynoServerConnection != null)
                        {
                            // OutGoingBytes grows only when write reports success.
                            if (dynoServerConnection.write(txBuffer, (int)txBufferIndex))
                            {
                                SYS_Data.Debug.OutGoingBytes += txBufferIndex;
                            }
                        }
                        // Cleared even when the write fails, so unsent bytes are discarded.
                        txBufferIndex = 0;
                    }
                }
            }
            catch
            {
                // The lock was released when the exception left the block, so the index is cleared
                // again under a new lock after closing.
                closePort();
                lock (txThreadLock)
                {
                    txBufferIndex = 0;
                }
            }
            return true;
        }
    }
}
