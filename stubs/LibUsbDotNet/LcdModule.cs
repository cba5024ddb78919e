// Stand-in for an LCD module on USB, for tests; not part of LibUsbDotNet. A test attaches one
// with a product id, serial number and version string, and it then shows in UsbDevice.AllDevices.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using LibUsbDotNet;
using LibUsbDotNet.WinUsb;
using slv3.models;

namespace StandIn
{
    /// <summary>
    /// Answers each request, [command][payload length, 4 bytes little-endian][payload], with
    /// [command][status, 0 = done][payload length][payload]: GetVer with the version string;
    /// CreateFile (file length, then path), UpdateFileBuffer (the next chunk) and UpdateFireWare
    /// (path) with an acknowledgement, keeping the received file under its path in Files.
    /// </summary>
    public class LcdModule : WinUsbRegistry
    {
        private string receivingPath;
        private int receivingLength;
        private MemoryStream received;

        public LcdModule(int pid, string serial, string version)
        {
            Pid = pid;
            Serial = serial;
            Version = version;
        }

        public string Serial { get; }
        public string Version { get; }
        /// <summary>
        /// With false the module answers nothing.
        /// </summary>
        public bool Acknowledges { get; set; } = true;
        /// <summary>
        /// The files received, by device path.
        /// </summary>
        public Dictionary<string, byte[]> Files { get; } = new Dictionary<string, byte[]>();

        public void Attach()
        {
            UsbDevice.Attached.Add(this);
        }

        public void Detach()
        {
            UsbDevice.Attached.Remove(this);
        }

        public override bool Open(out UsbDevice usbDevice)
        {
            usbDevice = new UsbDevice(Serial, Answer);
            return true;
        }

        private byte[] Answer(byte[] request)
        {
            if (!Acknowledges) return null;
            byte[] payload = new byte[BitConverter.ToInt32(request, 1)];
            Array.Copy(request, 5, payload, 0, payload.Length);
            switch ((CmdType)request[0])
            {
                case CmdType.GetVer:
                    return Reply(request[0], 0, Encoding.ASCII.GetBytes(Version));
                case CmdType.CreateFile:
                    receivingLength = BitConverter.ToInt32(payload, 0);
                    receivingPath = Encoding.UTF8.GetString(payload, 4, payload.Length - 4);
                    received = new MemoryStream();
                    return Reply(request[0], 0, new byte[0]);
                case CmdType.UpdateFileBuffer when received != null:
                    received.Write(payload, 0, payload.Length);
                    return Reply(request[0], 0, new byte[0]);
                case CmdType.UpdateFireWare when received != null && received.Length == receivingLength && Encoding.UTF8.GetString(payload) == receivingPath:
                    Files[receivingPath] = received.ToArray();
                    received = null;
                    return Reply(request[0], 0, new byte[0]);
                default:
                    return Reply(request[0], 1, new byte[0]);
            }
        }

        private static byte[] Reply(byte command, byte status, byte[] payload)
        {
            byte[] answer = new byte[6 + payload.Length];
            answer[0] = command;
            answer[1] = status;
            BitConverter.GetBytes(payload.Length).CopyTo(answer, 2);
            payload.CopyTo(answer, 6);
            return answer;
        }
    }
}
