/*
 * Drives a Bluetooth serial-port-profile link through BCBTS_API behind the COM_Driver interface.
 * openPort turns a 12-hex-digit address into a number, opens the SPP client, polls until a serial
 * port is assigned and then opens that port. closePort undoes these steps, and setMode(modeClosed)
 * deletes the client. Outgoing bytes collect in txBuffer through putPort and go out in one write
 * in flushPort, both under txThreadLock. getPort reads one chunk through receiveData, which queues
 * it in rxBytes under rxThreadLock, and then hands back the oldest queued chunk.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;

namespace CommandModule
{
    class COM_Driver_Bluetooth_BCBTS: COM_Driver
    {
        /// <summary>
        /// Capacity of txBuffer; putPort refuses bytes once this many are waiting for flushPort.
        /// </summary>
        const int txBufferIndexMAX = 10000;
        const int rxBufferIndexMAX = 10000;

        /// <summary>
        /// Mode codes handled by setMode; any other value falls through with no effect.
        /// </summary>
        const int modeClosed = 0;
        const int modeOpen = 1;
        const int modeRxTxActive = 4;

        /// <summary>
        /// Negative codes returned by BCBTS_API.SppClientGetPort; a value of zero or more is
        /// treated as an assigned serial port.
        /// </summary>
        const int portNone = -5;
        const int portClosed = -4;
        const int portRejected = -3;

        /// <summary>
        /// Last port state seen. The polling loop in openPort runs while it stays negative, and
        /// closePort resets it to portClosed.
        /// </summary>
        int assignedSerialPort = portNone;
        /// <summary>
        /// Guards txBuffer and txBufferIndex across putPort, flushPort and openPort; openPort takes
        /// it before rxThreadLock.
        /// </summary>
        object txThreadLock = new object();
        byte[] txBuffer;
        uint txBufferIndex;

        public override void setMode(int mode)
        {
            try
            {
                switch (mode)
                {
                    case modeClosed:
                        // Deletes the SPP client only while SppClientGetPort reports something
                        // other than portNone.
                        if (BCBTS_API.SppClientGetPort() != portNone)
                            BCBTS_API.SppClientDelete();
                        break;

                    case modeOpen:
                        // Recreates the SPP client from scratch; the two one-second pauses make
                        // every openPort call block for at least two seconds before the address is
                        // parsed.
                        BCBTS_API.SppClientDelete();
                        Thread.Sleep(1000);
                        BCBTS_API.SppClientCreate();
                        Thread.Sleep(1000);
                        break;

                    case modeRxTxActive:
                        // This mode only clears CommsActive and makes no API call.
                        CommsActive = false;
                        break;

                    default:
                        break;
                } //switch (mode)
            }
            catch
            {
                // Any failure of the API calls leaves the driver marked inactive.
                CommsActive = false;
            }
        }

        public override string getAddressPort()
        {
            return "Bluetooth";
        }

        //
        // portString is 12 hex-characters of Bluetooth address with NO ':'s
        //
        public override bool openPort(string portString)
        {
            try
            {
                lock (txThreadLock)
                {
                    lock (rxThreadLock)
                    {
                        // closePort sets assignedSerialPort to portClosed, so the polling loop
                        // below starts with a negative value.
                        closePort();

                        setMode(modeOpen);

                        // An address that is not exactly 12 characters skips to the false return,
                        // after the SPP client has already been recreated.
                        if (portString.Length == 12)
                        {
                            // Each pair of hex digits is one byte, most significant first, packed
                            // into a 48-bit value; for example "0010A0B0C0D0" gives
                            // 0x0010A0B0C0D0. A non-hex pair makes Convert.ToByte throw, which
                            // reaches the catch and closes the port.
                            long addressBluetooth = Convert.ToByte(portString.Substring(0, 2), 16) * 256L * 256 * 256 * 256 * 256 +
                                                    Convert.ToByte(portString.Substring(2, 2), 16) * 256L * 256 * 256 * 256 +
                                                    Convert.ToByte(portString.Substring(4, 2), 16) * 256L * 256 * 256 +
                                                    Convert.ToByte(portString.Substring(6, 2), 16) * 256L * 256 +
                                                    Convert.ToByte(portString.Substring(8, 2), 16) * 256L +
                                                    Convert.ToByte(portString.Substring(10, 2), 16);
                            BCBTS_API.SppClientOpen(addressBluetooth);
                            // Polling budget: the port state is read up to 101 times with 50 ms
                            // pauses between reads, about five seconds in all.
                            int timeout = 100;

                            while (assignedSerialPort < 0)
                            {
                                assignedSerialPort = BCBTS_API.SppClientGetPort();
                                // portRejected and portNone end the attempt at once, while
                                // portClosed keeps the loop polling until a port is assigned or
                                // the budget runs out.
                                if ((assignedSerialPort == portRejected) ||
                                    (assignedSerialPort == portNone) ||
                                    (timeout == 0))
                                {
                                    closePort();
                                    return false;
                                }
                                Thread.Sleep(50);
                                timeout--;
                            } //while (assignedSerialPort < 0)

                            if (assignedSerialPort < 0)
                            {
                                closePort();
                                return false;
                            }

                            // Each connection gets a fresh transmit buffer and an empty receive
                            // queue, so nothing from an earlier link is sent or returned.
                            txBuffer = new byte[txBufferIndexMAX];
                            txBufferIndex = 0;

                            if (rxBytes != null)
                                rxBytes.Clear();
                            rxBytes = new Queue<byte[]>();

                            // A zero result from SerialPortOpen counts as failure; the link is
                            // torn down and the method falls through to return false.
                            if (BCBTS_API.SerialPortOpen() == 0)
                            {
                                closePort();
                            }
                            else
                            {
                                // This is the only path that reports success and sets CommsActive.
                                connetionAvailabel();
                                CommsActive = true;
                                return true;
                            }
                        } //if( portString.Length == 12)
                    }//lock (rxThreadLock)
                } //lock( txThreadLock)
            } //try
            catch
            {
                SYS_Data.Debug.DetectedErrors++;
                closePort();
            }

            return false;
        }


        /// <summary>
        /// Closes the serial port, then the SPP client, then deletes the client through setMode; it
        /// always returns false.
        /// </summary>
        public override bool closePort()
        {
            try
            {
                BCBTS_API.SerialPortClose();
                BCBTS_API.SppClientClose();
                assignedSerialPort = portClosed;
            }
            catch
            {
                SYS_Data.Debug.DetectedErrors++;
            }

            // Runs even when the close calls threw, so CommsActive is cleared and client deletion
            // is attempted every time.
            setMode(modeClosed);
            CommsActive = false;

            return false;
        }


        public override bool getPort(ref byte[] rxBuffer)
        {
            try
            {
                // Each call reads at most one chunk before dequeuing. rxBuffer receives the oldest
                // chunk, or null when the queue is empty, and the method returns true either way.
                receiveData();
                lock (rxThreadLock)
                {
                    if (rxBytes.Count > 0 )
                        rxBuffer = rxBytes.Dequeue();
                    else
                        rxBuffer = null;
                }
            } //try
            catch
            {
                SYS_Data.Debug.DetectedErrors++;
            }

            return true;
        }


        public override bool putPort(byte[] data, int length)
        {
            try
            {
                lock (txThreadLock)
                {
                    // Copies one byte at a time. If the buffer fills partway, the bytes already
                    // copied stay buffered and false is returned; with 9998 bytes waiting and
                    // length 5, two bytes are kept and the index stops at 10000.
                    for (int x = 0; x < length; x++)
                    {
                        if (txBufferIndex < txBufferIndexMAX)
                        {
                            txBuffer[txBufferIndex++] = data[x];
                        }
                        else
                        {
                            SYS_Data.Debug.DetectedErrors++;
                            return false;
                        }
                    }//for(int x=0; x<length; x++)
                }// lock (txThreadLock)
            } //try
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
                lock (txThreadLock)
                {
                    // Sends everything buffered in one SerialPortWrite; with nothing buffered it
                    // returns true without calling the API.
                    if (txBufferIndex > 0)
                    {
                        unsafe
                        {
                            // Pins txBuffer so the native write gets a stable pointer for the
                            // length of the call.
                            fixed (byte* txBufferPointer = txBuffer)
                            {

                                // A zero result discards the buffered bytes without retrying and
                                // returns false; OutGoingBytes counts only successful writes.
                                if (BCBTS_API.SerialPortWrite(txBufferPointer, txBufferIndex) == 0)
                                {
                                    txBufferIndex = 0;
                                    return false;
                                }
                            }
                        }

                        SYS_Data.Debug.OutGoingBytes += txBufferIndex;
                        txBufferIndex = 0;
                    }
                }// lock (txThreadLock)
            }  //try
            catch
            {
                // An exception closes the whole link and also drops the buffered bytes.
                closePort();
                txBufferIndex = 0;
                return false;
            }

            return true;
        }


        void checkPort()
        {
            // A rejected port fully closes the link, while no port or a closed port only marks the
            // driver inactive and leaves the client in place.
            int portState = BCBTS_API.SppClientGetPort();

            switch (portState)
            {
                case portRejected:
                    closePort();
                    break;

                case portNone:
                case portClosed:
                    CommsActive = false;
                    break;

                default:
                    break;
            }
        }// void checkPort()

        //
        // reads data directly from serial port and
        // loads into logical objects which contain the data and
        // the length of the data.
        // one the length is loaded into the object, the
        // objects are placed the incoming byts queue.
        //
        void receiveData()
        {
            try
            {
                // Up to 250 bytes per read; the native call stores the actual count in dataLength
                // as four bytes.
                byte[] dataLength = new byte[4];
                byte[] dataBytes = new byte[250];

                unsafe
                {
                    fixed (byte* dataPointer = dataBytes)
                    {
                        fixed (byte* dataLengthPointer = dataLength)
                        {
                            if (BCBTS_API.SerialPortRead(dataPointer, (uint)dataBytes.Length, dataLengthPointer) == 0)
                            {
                                // A failed read checks the port state so a dropped link is
                                // noticed, and nothing is queued.
                                checkPort();
                                return;
                            }
                        }//fixed (byte* dataLengthPointer = dataLength)
                    } //fixed (byte* dataPointer = dataBytes)
                } //unsafe

                // Little-endian byte count: {0x32, 0x00, 0x00, 0x00} gives 50.
                uint length = (uint)(dataLength[3] * 256 * 256 * 256 +
                                     dataLength[2] * 256 * 256 +
                                     dataLength[1] * 256 +
                                     dataLength[0]);

                if (length > 0)
                {
                    SYS_Data.Debug.IncomingBytes += length;

                    // A full read queues dataBytes itself, since that array is new on every call.
                    // A shorter read is copied into an array of the exact length, so each queued
                    // array's Length equals its data size.
                    if (length == dataBytes.Length)
                    {
                        lock (rxThreadLock)
                        {
                            rxBytes.Enqueue(dataBytes);
                        }
                    }
                    else
                    {
                        byte[] actualData = new byte[length];
                        for (int x = 0; x < length; x++)
                            actualData[x] = dataBytes[x];
                        lock (rxThreadLock)
                        {
                            rxBytes.Enqueue(actualData);
                        }
                    }
                } //if (length > 0)
                else
                {
                    // A read that succeeds with zero bytes also checks the port state.
                    checkPort();
                }
            }
            catch
            {
                // Any exception closes the link.
                closePort();
            }
        } //void receiveData()
    }// class COM_Driver_Bluetooth_BCBTS: COM_Driver
} //namespace CommandModule
