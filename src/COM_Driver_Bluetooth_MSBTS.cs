/*
 * Implements the Bluetooth driver on top of the InTheHand serial-port client. openPort connects to
 * a parsed device address, opens a stream and starts a background thread. That thread reads chunks
 * of up to 256 bytes and hands each one to the base receive queue. Outgoing data is gathered by
 * putPort into a 10000-byte buffer, and flushPort writes it to the stream in one go. The client,
 * stream and receive thread are static, so every instance shares one link. closePort tears that
 * link down and powers the radio off.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Collections.Generic;
using System.Threading;
using System.IO;
using InTheHand.Net.Bluetooth;
using InTheHand.Net.Sockets;
using InTheHand.Net;

namespace CommandModule
{
    class COM_Driver_Bluetooth_MSBTS : COM_Driver
    {
        private const int rxBufferIndexMAX = 256;
        private const int txBufferIndexMAX = 10000;

        private static BluetoothClient bluetoothClient;
        private static Stream bluetoothStream;

        private static Thread rxThreadHandle;

        private object txThreadLock = new object();

        private byte[] txBuffer;
        private int txBufferIndex;

        /// <summary>
        /// Mode 0 powers the radio off, 1 makes it connectable and 3 makes it discoverable; any
        /// other value leaves it unchanged. A radio error clears CommsActive rather than throwing.
        /// </summary>
        public override void setMode(int mode)
        {
            try
            {
                if (BluetoothRadio.PrimaryRadio == null)
                {
                    return; // Bluetooth not present.
                }
                else
                {
                    switch (mode)
                    {
                        case 0:
                            BluetoothRadio.PrimaryRadio.Mode = RadioMode.PowerOff;
                            break;

                        case 1:
                            BluetoothRadio.PrimaryRadio.Mode = RadioMode.Connectable;
                            break;

                        case 3:
                            BluetoothRadio.PrimaryRadio.Mode = RadioMode.Discoverable;
                            break;
                    }
                }
            }
            catch
            {
                CommsActive = false;
            }
        }

        /// <summary>
        /// Formats the local radio address using the library's "C" format, and falls back to the
        /// fixed text when no radio is present or the lookup throws.
        /// </summary>
        public override string getAddressPort()
        {
            String returnValue = "Not available.";
            try
            {
                if (BluetoothRadio.PrimaryRadio != null)
                {
                    returnValue = "Bluetooth - " +
                            BluetoothRadio.PrimaryRadio.LocalAddress.ToString("C");
                }
            }
            catch
            {
            }

            return (returnValue);
        }

        public override bool openPort(string portString)
        {
            BluetoothEndPoint ep;
            BluetoothAddress addr;
            bool rc;

            try
            {
                // Both locks are held so no reader or writer touches the old queue or buffer while
                // the link is replaced.
                lock (rxThreadLock)
                {
                    lock (txThreadLock)
                    {
                        // Any link left over from an earlier open, even one opened through another
                        // instance, is torn down first.
                        if ((bluetoothClient != null) || (bluetoothStream != null) || (rxThreadHandle != null))
                            closePort();
                        setMode(1);

                        addr = BluetoothAddress.Parse(portString);
                        ep = new BluetoothEndPoint(addr, BluetoothService.SerialPort);
                        bluetoothClient = new BluetoothClient();
                        bluetoothClient.Connect(ep);
                        bluetoothStream = bluetoothClient.GetStream();

                        txBuffer = new byte[txBufferIndexMAX];
                        txBufferIndex = 0;

                        // A fresh queue is created for each connection, so stale received data
                        // never carries over.
                        if (rxBytes != null) rxBytes.Clear();
                        rxBytes = new Queue<byte[]>();

                        rxThreadHandle = new Thread(new ThreadStart(rxThread));
                        rxThreadHandle.Start();

                        // Releases one thread waiting in waitForConnection only after the receive
                        // thread is running.
                        connetionAvailabel();
                        CommsActive = true;
                        rc = true;
                    }
                }
            }
            catch
            {
                // Any failure in parsing, connecting or starting the thread undoes the partial
                // setup.
                closePort();
                rc = false;
            }

            return rc;
        }

        /// <summary>
        /// Always returns false, which lets flushPort return its result directly as a failure. Each
        /// stage has its own try block, so one failure still lets the later stages run.
        /// </summary>
        public override bool closePort()
        {
            try
            {
                if (rxThreadHandle != null)
                {
                    // Aborting and joining the current thread would deadlock, so the receive
                    // thread returns on its own after calling this.
                    if (rxThreadHandle != Thread.CurrentThread)     // the receive thread closing the port ends by itself
                    {
                        rxThreadHandle.Abort();
                        rxThreadHandle.Join();
                    }
                    rxThreadHandle = null;
                }
            }
            catch { SYS_Data.Debug.DetectedErrors++; }

            try
            {
                if (bluetoothStream != null)
                    bluetoothStream.Close();
            }
            catch { SYS_Data.Debug.DetectedErrors++; }
            bluetoothStream = null;

            try
            {
                if (bluetoothClient != null)
                {
                    bluetoothClient.Close();
                    bluetoothClient.Dispose();
                }
            }
            catch { SYS_Data.Debug.DetectedErrors++; }
            bluetoothClient = null;

            // Closing always powers the radio off; the next openPort sets it back to connectable.
            setMode(0);

            return false;
        }

        /// <summary>
        /// Always returns true; rxBuffer is null when the driver was closed while waiting.
        /// </summary>
        public override bool getPort(ref byte[] rxBuffer)
        {
            try
            {
                rxBuffer = Dequeue();
            }
            catch { SYS_Data.Debug.DetectedErrors++; }
            return true;
        }

        public override bool putPort(byte[] data, int length)
        {
            try
            {
                lock (txThreadLock)
                {
                    // A write is accepted only if the buffer stays below 10000 bytes. For example,
                    // at index 9990 a 10-byte write gives 10000, which is not below the limit, so
                    // it is rejected and nothing is copied.
                    if ((txBufferIndex + length) < txBufferIndexMAX)
                    {
                        for (int index = 0; index < length; index++) txBuffer[txBufferIndex++] = data[index];
                    }
                    else
                    {
                        SYS_Data.Debug.DetectedErrors++;
                        return false;
                    }
                }
            }
            catch { SYS_Data.Debug.DetectedErrors++; }
            return true;
        }

        /// <summary>
        /// Sends everything buffered by putPort and resets the index. A stream failure closes the
        /// link and yields false.
        /// </summary>
        public override bool flushPort()
        {
            bool rc;
            try
            {
                lock (txThreadLock)
                {
                    if (txBufferIndex > 0)
                    {
                        bluetoothStream.Write(txBuffer, 0, txBufferIndex);
                        bluetoothStream.Flush();
                        SYS_Data.Debug.OutGoingBytes += txBufferIndex;
                        txBufferIndex = 0;
                    }
                }
                rc = true;
            }
            catch { rc = closePort(); }
            return rc;
        }

        private void rxThread()
        {
            try
            {
                byte[] rxBuffer = new byte[rxBufferIndexMAX];
                int rxLength;

                while (true)
                {
                    // A read of zero bytes means the remote end closed the stream.
                    rxLength = bluetoothStream.Read(rxBuffer, 0, rxBufferIndexMAX);
                    if (rxLength > 0)
                    {
                        SYS_Data.Debug.IncomingBytes += rxLength;
                        // Copies out only the bytes read, because rxBuffer is reused on the next
                        // pass. Enqueue may block here while the queue is full.
                        byte[] data = new byte[rxLength];
                        Array.Copy(rxBuffer, data, rxLength);
                        Enqueue(data);
                    }
                    else
                    {
                        closePort();    // the dyno closed the link
                        return;
                    }
                    Thread.Sleep(100);
                }
            }

            catch (ThreadAbortException e1)
            {
                e1.ToString();
            }

            catch
            {
                closePort();
            }
        }
    }
}
