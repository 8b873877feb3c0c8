/*
 * Defines the common base for the program's communication drivers. The static create() factory
 * builds a driver by type and opens it, and callers then use get, put, flush and close. The public
 * calls skip the hardware entirely in demo mode. Subclasses fill a shared receive queue through
 * Enqueue and drain it through Dequeue. A single AutoResetEvent is shared by producer and
 * consumer, and the closed flag releases either side when the driver shuts down.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace CommandModule
{
    abstract class COM_Driver
    {
        /// <summary>
        /// Guards rxBytes against the receive thread and readers touching it at once; subclasses
        /// also take it while reopening the port.
        /// </summary>
        protected object rxThreadLock = new object();
        /// <summary>
        /// One event serves both directions: each side sets it before waiting so the other side
        /// wakes and rechecks its condition.
        /// </summary>
        protected AutoResetEvent queueWait = new AutoResetEvent(false);
        private AutoResetEvent connectionWait = new AutoResetEvent(false);

        protected Queue<byte[]> rxBytes;
        const int maxQueue = 100;

        /// <summary>
        /// Set by close(); once true, blocked Enqueue and Dequeue calls stop waiting and return
        /// without touching the queue.
        /// </summary>
        protected bool closed;

        private static int startTickCount = Environment.TickCount;

        public enum DriverType
        {
            NONE,
            RS232,
            BLUETOOTH_MSBTS,
            BLUETOOTH_BCBTS,
            WIFI
        };

        private DriverType commsDriverType = DriverType.NONE;

        protected bool commsActive;
        public bool CommsActive
        {
            get { return commsActive; }
            set { commsActive = value; }
        }

        public abstract void setMode(int mode);

        public string getAddress()
        {
            return (getAddressPort());
        }
        public abstract string getAddressPort();

        /// <summary>
        /// Blocks while the queue holds more than 100 entries, so it can reach 101. For example,
        /// with 101 queued the call waits until a Dequeue drops the count to 100.
        /// </summary>
        protected void Enqueue(byte[] data)
        {
            queueWait.Set();

            while ((rxBytes.Count > maxQueue) && !closed) queueWait.WaitOne();
            
            //If we closed while trying to enqueue then return.
            if (closed) return;

            lock (rxThreadLock)
            {
                rxBytes.Enqueue(data);
            }
            queueWait.Set();
        }

        /// <summary>
        /// Returns null when the driver closes, or when another reader empties the queue between
        /// the wait and the lock; the Set after a removal wakes a blocked producer.
        /// </summary>
        protected byte[] Dequeue()
        {
            byte[] returnValue = null;

            queueWait.Set();
            while ((rxBytes.Count == 0) && !closed) queueWait.WaitOne();

            //If we closed while trying to dequeue, return null.
            if (closed) return null;

            lock (rxThreadLock)
            {
                if (rxBytes.Count > 0)
                {
                    returnValue = rxBytes.Dequeue();
                    queueWait.Set();
                }
                else
                {
                    returnValue = null;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Returns null for NONE or any unlisted type, and also when opening fails, so callers must
        /// check for null.
        /// </summary>
        public static COM_Driver create(DriverType type, string portString)
        {
            COM_Driver driver = null;
            bool rc;

            switch (type)
            {
                case DriverType.RS232:
                    driver = new COM_Driver_RS232();
                    break;
                case DriverType.BLUETOOTH_BCBTS:
                    driver = new COM_Driver_Bluetooth_BCBTS();
                    break;
                case DriverType.BLUETOOTH_MSBTS:
                    driver = new COM_Driver_Bluetooth_MSBTS();
                    break;
                case DriverType.WIFI:
                    driver = new COM_Driver_WiFi();
                    break;
                default:
                    driver = null;
                    break;
            }

            if (driver != null)
            {
                driver.commsDriverType = type;
                rc = driver.open(portString);

                if (rc == false)
                {
                    driver = null;
                }
            }

            return (driver);
        }

        /// <summary>
        /// In demo mode this reports success without opening anything.
        /// </summary>
        private bool open(string portString)
        {
            if (SYS_Config.DEMO_MODE) return true;
            return openPort(portString);
        }
        public abstract bool openPort(string portString);
        
        /// <summary>
        /// Sets closed and signals the queue event before closing the port, so threads blocked in
        /// Enqueue or Dequeue wake and see the flag. Returns false in demo mode.
        /// </summary>
        public bool close()
        {
            closed = true;
            queueWait.Set();
            if (SYS_Config.DEMO_MODE) return false;
            return closePort();
        }
        public abstract bool closePort();

        /// <summary>
        /// Waits for a connection to be gracinfully opened and returned.
        /// </summary>
        public void waitForConnection(int timeOut)
        {
            // Waits up to timeOut milliseconds. Because the event auto-resets, a signal that
            // arrives before anyone waits releases exactly one later call.
            connectionWait.WaitOne(timeOut);
        }

        /// <summary>
        /// Releases a thread anyones waiting for a connection.
        /// </summary>
        public void connetionAvailabel()
        {
            connectionWait.Set();
        }

        public bool get(ref byte[] rxBuffer)
        {
            if (SYS_Config.DEMO_MODE) return true;
            return getPort(ref rxBuffer);
        }
        public abstract bool getPort(ref byte[] rxBuffer);

        public bool put(byte[] data, int length)
        {
            if (SYS_Config.DEMO_MODE) return true;
            return putPort(data, length);
        }
        public abstract bool putPort(byte[] txBuffer, int length);

        public bool flush()
        {
            if (SYS_Config.DEMO_MODE) return true;
            return flushPort();
        }
        public abstract bool flushPort();
    }
}
