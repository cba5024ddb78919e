using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using LibUsbDotNet;
using LibUsbDotNet.Main;
using slv3.models;

namespace slv3
{
    /// <summary>
    /// LCD模组USB通讯. One bulk write per request, [command][payload length, 4 bytes
    /// little-endian][payload], and one bulk read per answer, [command][status, 0 = done][payload
    /// length][payload]; the commands are those of CmdType.
    /// </summary>
    public class WinUsb
    {
        private const int Timeout = 3000;
        private const int ChunkSize = 4096;

        private UsbDevice device;
        private UsbEndpointReader reader;
        private UsbEndpointWriter writer;

        /// <summary>
        /// Opens the device; SN is its serial number.
        /// </summary>
        public WinUsb(UsbRegistry registry)
        {
            if (registry.Open(out device))
            {
                reader = device.OpenEndpointReader(ReadEndpointID.Ep01);
                writer = device.OpenEndpointWriter(WriteEndpointID.Ep01);
                SN = device.Info.SerialString;
            }
        }

        /// <summary>
        /// 序列号
        /// </summary>
        public string SN { get; private set; }

        /// <summary>
        /// 版本: the version string the device reported last, like "x_y_115".
        /// </summary>
        public string Ver { get; private set; }

        /// <summary>
        /// 所有USB设备: the attached devices.
        /// </summary>
        public static List<UsbRegistry> GetAllDeviceTest()
        {
            return UsbDevice.AllDevices.Cast<UsbRegistry>().ToList();
        }

        /// <summary>
        /// 查询版本: asks the device for its version and hands it to the callback. Without an
        /// answer Ver keeps what it held.
        /// </summary>
        public void GetTlv3Ver(Action<string> callback)
        {
            byte[] answer = Request(CmdType.GetVer, new byte[0]);
            if (answer != null)
            {
                Ver = Encoding.ASCII.GetString(answer);
            }
            callback(Ver);
        }

        /// <summary>
        /// 更新文件: creates the file (length, path) on the device, sends it in chunks and has the
        /// device take it up. True only when the device acknowledged every step.
        /// </summary>
        public bool UpdateFileFlex(string localFile, string devicePath)
        {
            byte[] data = File.ReadAllBytes(localFile);
            byte[] path = Encoding.UTF8.GetBytes(devicePath);
            if (Request(CmdType.CreateFile, BitConverter.GetBytes(data.Length).Concat(path).ToArray()) == null)
                return false;
            for (int offset = 0; offset < data.Length; offset += ChunkSize)
            {
                byte[] chunk = data.Skip(offset).Take(ChunkSize).ToArray();
                if (Request(CmdType.UpdateFileBuffer, chunk) == null)
                    return false;
            }
            return Request(CmdType.UpdateFireWare, path) != null;
        }

        /// <summary>
        /// 释放设备
        /// </summary>
        public void CloseUSB()
        {
            if (device != null)
            {
                device.Close();
                device = null;
            }
        }

        /// <summary>
        /// The answer's payload, or null when the request or its answer failed or the device
        /// refused it.
        /// </summary>
        private byte[] Request(CmdType cmd, byte[] payload)
        {
            if (device == null)
                return null;
            byte[] request = new byte[5 + payload.Length];
            request[0] = (byte)cmd;
            BitConverter.GetBytes(payload.Length).CopyTo(request, 1);
            payload.CopyTo(request, 5);
            if (writer.Write(request, Timeout, out int written) != ErrorCode.None || written != request.Length)
                return null;

            byte[] answer = new byte[512];
            if (reader.Read(answer, Timeout, out int read) != ErrorCode.None || read < 6 || answer[0] != (byte)cmd || answer[1] != 0)
                return null;
            int length = BitConverter.ToInt32(answer, 2);
            return answer.Skip(6).Take(Math.Min(length, read - 6)).ToArray();
        }
    }

    /// <summary>
    /// 风扇设备
    /// </summary>
    public class WinUsbLed
    {
        public enum FanTypes
        {
        }
    }
}
