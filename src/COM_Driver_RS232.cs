/*
 * Drives a serial link at 57600 baud, 8 data bits, no parity and one stop bit. openPort configures
 * and opens the named port. Only if DSR is then held does it start a background thread, which
 * reads incoming bytes and queues each read as its own array for getPort. Outgoing bytes are
 * collected by putPort in a fixed buffer and sent in a single write by flushPort, both under
 * txThreadLock. Reading the port, reporting its name and releasing it are serialized through
 * portLock. openPort calls closePort first, which aborts and joins the reader thread before
 * releasing the port.
 */
using System;
using System.IO.Ports;
using System.Collections;
using System.Threading;
using System.Collections.Generic;

namespace CommandModule
{
    class COM_Driver_RS232 : COM_Driver
    {
        private const int SERIALPORT_BAUD_RATE 		= 57600;
        /// <summary>
        /// putPort accepts data only while the buffered total stays strictly below this, so at most
        /// 255 bytes can wait between flushes.
        /// </summary>
        private const int txBufferIndexMAX			= 256;	
        /// <summary>
        /// Size of the reader's scratch buffer, so one read, and therefore one queued array, holds
        /// at most this many bytes.
        /// </summary>
        private const int rxBufferIndexMAX 			= 512;

        private SerialPort serialPort;
        
        private byte[] txBuffer;
        private int txBufferIndex;
        private readonly object txThreadLock = new object();
        private Object portLock = new Object();

        /// <summary>
        /// Static, so one reader thread handle is shared by every instance of this class, and
        /// closePort on any instance stops it.
        /// </summary>
        private static Thread rxThreadHandle = null;

        public override void setMode(int mode)
        {
        }

        public override String getAddressPort()
        {
            String portName;
            lock (portLock) // PRQA S 3417
            {
                if (serialPort != null)
                {
                    // A port named com3 gives "RS232 - COM3".
                    portName = "RS232 - " + serialPort.PortName.ToUpper();
                }
                else
                {
                    return ("Not available.");
                }
            }

            return (portName);
        }

        public override bool openPort(String portString)
        {
            try
            {
                // try to close before reinitializing
                closePort();

                //Reset transmit data
                txBuffer = new byte[txBufferIndexMAX];
                // The buffer and index are both recreated, so bytes staged before a reopen are
                // never sent on the new port.
                txBufferIndex = 0;

                // Reset the queue if required
                if (rxBytes != null)
                {
                    rxBytes.Clear();
                }

                // A fresh queue replaces the old one, so arrays received in an earlier session are
                // not returned by getPort.
                rxBytes = new Queue<byte[]>();

                // use the name of the found port
                lock (portLock) // PRQA S 3417
                {
                    serialPort = new SerialPort();
                    serialPort.PortName = portString;
                    serialPort.StopBits = StopBits.One;
                    serialPort.BaudRate = SERIALPORT_BAUD_RATE;
                    serialPort.DataBits = 8;
                    // A read blocks for at most 500 ms before throwing TimeoutException, which the
                    // reader swallows before looping again. A write that times out is caught in
                    // flushPort, which then closes the port.
                    serialPort.ReadTimeout = 500;
                    serialPort.WriteTimeout = 500;
                    serialPort.DtrEnable = true;
                    serialPort.Parity = Parity.None;

                    serialPort.Open();

                    // if com port does not have DSR pin high close and exit
                    if (serialPort.DsrHolding)
                    {
                        // The reader starts only once the port is open and DSR is held. It runs
                        // until closePort aborts it.
                        rxThreadHandle = new Thread(new ThreadStart(rxThread));
                        rxThreadHandle.Start();

                        connetionAvailabel();
                        CommsActive = true;
                        closed = false;
                    }
                    else
                    {
                        // Without DSR the port is released and no thread is started, so the call
                        // returns false with nothing left open.
                        closeSerialPort();
                        return (false);
                    }
                }

                return (true);
            }
            catch (Exception e) // PRQA S 2219
            {
                // Any failure while configuring or opening, such as an unknown port name, is
                // counted and logged, and whatever was set up is torn down.
                SYS_Data.Debug.DetectedErrors++;
                closePort();
                
                SYS_Config.log(e.Message);
                return (false);
            }
            catch // PRQA S 2219
            {
                SYS_Data.Debug.DetectedErrors++;
                closePort();
                
                return (false);
            }
        }

        private void closeSerialPort()
        {
            lock (portLock) // PRQA S 3417
            {
                if (serialPort != null )
                {
                    if (serialPort.IsOpen)
                    {
                        serialPort.Close();
                    }

                    serialPort.Dispose();
                    // Each release adds a 500 ms pause, taken while portLock is held, so
                    // getAddressPort and the reader wait for it too.
                    Thread.Sleep(500);
                }
            }
        }

        public override bool closePort()
        {
            try
            {
                closed = true;

                try
                {
                    // wait for Rx Thread to finish and then close the serial port object
                        
                    if (rxThreadHandle != null)
                    {
                        // Abort raises ThreadAbortException inside the reader, whose handler then
                        // calls closeSerialPort. Join waits until that thread has ended before the
                        // port is released here.
                        rxThreadHandle.Abort();
                        rxThreadHandle.Join();
                        rxThreadHandle = null;
                    }
                }
                catch // PRQA S 2219
                {
                    SYS_Data.Debug.DetectedErrors++;                        
                }

                closeSerialPort(); //Close serial port
            }
            catch //PRQA S 2219
            {
                SYS_Data.Debug.DetectedErrors++;
            }

            return false;
        }

        public override bool getPort(ref byte[] rxBuffer)
        {
            try
            {
                // An exception from Dequeue is counted and leaves rxBuffer as it was, and true is
                // returned either way.
                rxBuffer = Dequeue();
            }
            catch // PRQA S 2219
            {
                SYS_Data.Debug.DetectedErrors++;                
            }

            return true;
        }

        public override bool putPort(byte[] data, int length)
        {
            try
            {
                lock (txThreadLock) // PRQA S 3417
                {
                    // Example: with 250 bytes buffered, a 5-byte call reaches 255 and is copied,
                    // but a 6-byte call reaches 256 and is refused whole, with nothing copied.
                    if (txBufferIndex + length < txBufferIndexMAX)
                    {
                        for (int i = 0; i < length; i++)
                        {
                            txBuffer[txBufferIndex++] = data[i];
                        }
                    }
                    else
                    {
                        SYS_Data.Debug.DetectedErrors++;
                        return false;
                    }
                }
            }
            catch // PRQA S 2219
            {
                SYS_Data.Debug.DetectedErrors++;
            }

            return true;
        }

        public override bool flushPort()
        {
            try
            {
                
                lock (txThreadLock) // PRQA S 3417
                {
                    // Nothing is written when the buffer is empty, and the index is reset only
                    // after the write succeeds.
                    if (txBufferIndex > 0)
                    {
                        serialPort.Write(txBuffer, 0, txBufferIndex);
                        // increment statistics data
                        SYS_Data.Debug.OutGoingBytes += txBufferIndex;
                        txBufferIndex = 0;
                    }                    
                }
                
                // return success
                return (true);
            }
            catch // PRQA S 2219
            {
                // A failed write, such as a timeout, shuts the whole connection down.
                closePort();
                
                return (false);
            }
        }

        private void rxThread ()
        {
            try
            {
                
                byte[] rxBuffer = new byte[rxBufferIndexMAX];

                while (true)
                {
                    int count = 0;

                    lock (portLock) // PRQA S 3417
                    {
                        try
                        {
                            // portLock is held for a single read of up to 500 ms and released
                            // during the sleep below, so closeSerialPort and getAddressPort can
                            // acquire it.
                            count = serialPort.Read(rxBuffer, 0, rxBuffer.Length);
                        }
                        catch (TimeoutException) { /* nothing came within the read timeout: keep listening */ }
                    }

                    if (count > 0)
                    {
                        // update statistics
                        SYS_Data.Debug.IncomingBytes += count;

                        byte[] packet = new byte[count];

                        // Only the bytes actually read are copied, so each queued array is exactly
                        // count long and the scratch buffer can be reused.
                        Array.Copy(rxBuffer, packet, count);

                        Enqueue(packet);
                    }
                    
                    Thread.Sleep(100);
                }
                
            }
            catch (ThreadAbortException) { /* Ignore this exception - we only use this to kill the thread... */  }
            catch (Exception) { /* Ignore this exception - we only use this to kill the thread... */  }

            // Reached whether the loop ends by abort or by any other exception, so the port is
            // released whichever way the thread exits.
            closeSerialPort();            
        }
    }

}
