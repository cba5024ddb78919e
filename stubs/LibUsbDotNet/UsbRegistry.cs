// Stand-in for the LibUsbDotNet package (no registry here serves it): only the members the
// firmware tool calls, under the package's names. On Windows the real package replaces it.
using System.Collections.Generic;

namespace LibUsbDotNet.Main
{
    /// <summary>
    /// A device as the system lists it, before it is opened.
    /// </summary>
    public abstract class UsbRegistry
    {
        public int Vid { get; protected set; }
        public int Pid { get; protected set; }

        public abstract bool Open(out UsbDevice usbDevice);
    }

    public class UsbRegDeviceList : List<UsbRegistry>
    {
    }

    public enum ErrorCode
    {
        None = 0,
        IoTimedOut
    }

    /// <summary>
    /// IN endpoints have bit 7 set.
    /// </summary>
    public enum ReadEndpointID : byte
    {
        Ep01 = 0x81
    }

    public enum WriteEndpointID : byte
    {
        Ep01 = 0x01
    }
}

namespace LibUsbDotNet.WinUsb
{
    /// <summary>
    /// A device that the WinUSB driver serves.
    /// </summary>
    public abstract class WinUsbRegistry : LibUsbDotNet.Main.UsbRegistry
    {
    }
}
