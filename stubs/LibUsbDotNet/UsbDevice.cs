// Stand-in for the LibUsbDotNet package (no registry here serves it): only the members the
// firmware tool calls, under the package's names. On Windows the real package replaces it.
// Devices are the stand-in modules attached in this process (see LcdModule.cs).
using System;
using System.Collections.Generic;
using LibUsbDotNet.Info;
using LibUsbDotNet.Main;

namespace LibUsbDotNet
{
    public class UsbDevice
    {
        internal static readonly List<UsbRegistry> Attached = new List<UsbRegistry>();

        private Func<byte[], byte[]> answer;
        internal byte[] pending;

        internal UsbDevice(string serial, Func<byte[], byte[]> answer)
        {
            Info = new UsbDeviceInfo(serial);
            this.answer = answer;
        }

        /// <summary>
        /// The devices attached now.
        /// </summary>
        public static UsbRegDeviceList AllDevices
        {
            get
            {
                var list = new UsbRegDeviceList();
                list.AddRange(Attached);
                return list;
            }
        }

        public UsbDeviceInfo Info { get; }

        public UsbEndpointReader OpenEndpointReader(ReadEndpointID readEndpointID)
        {
            return new UsbEndpointReader(this);
        }

        public UsbEndpointWriter OpenEndpointWriter(WriteEndpointID writeEndpointID)
        {
            return new UsbEndpointWriter(this);
        }

        /// <summary>
        /// After closing, nothing reaches the device any more.
        /// </summary>
        public bool Close()
        {
            answer = null;
            pending = null;
            return true;
        }

        internal ErrorCode Send(byte[] buffer)
        {
            if (answer == null) return ErrorCode.IoTimedOut;
            pending = answer(buffer);
            return ErrorCode.None;
        }
    }

    public class UsbEndpointWriter
    {
        private readonly UsbDevice device;

        internal UsbEndpointWriter(UsbDevice device)
        {
            this.device = device;
        }

        public ErrorCode Write(byte[] buffer, int timeout, out int transferLength)
        {
            ErrorCode result = device.Send(buffer);
            transferLength = result == ErrorCode.None ? buffer.Length : 0;
            return result;
        }
    }

    public class UsbEndpointReader
    {
        private readonly UsbDevice device;

        internal UsbEndpointReader(UsbDevice device)
        {
            this.device = device;
        }

        /// <summary>
        /// Reads the device's answer to the last write; with none, the read times out.
        /// </summary>
        public ErrorCode Read(byte[] buffer, int timeout, out int transferLength)
        {
            byte[] answer = device.pending;
            device.pending = null;
            if (answer == null)
            {
                transferLength = 0;
                return ErrorCode.IoTimedOut;
            }
            transferLength = Math.Min(answer.Length, buffer.Length);
            Array.Copy(answer, buffer, transferLength);
            return ErrorCode.None;
        }
    }
}

namespace LibUsbDotNet.Info
{
    public class UsbDeviceInfo
    {
        internal UsbDeviceInfo(string serialString)
        {
            SerialString = serialString;
        }

        public string SerialString { get; }
    }
}
