using System.IO;
using System.Linq;
using slv3;
using StandIn;
using Xunit;

namespace Tests
{
    public class WinUsbTests
    {
        /// <summary>
        /// Detaching in finally keeps the static attached list empty for other tests, while the
        /// wrapper built here keeps the opened device.
        /// </summary>
        private static WinUsb Open(LcdModule module)
        {
            module.Attach();
            try
            {
                return new WinUsb(WinUsb.GetAllDeviceTest().Single(o => o.Pid == module.Pid));
            }
            finally
            {
                module.Detach();
            }
        }

        [Fact]
        public void GetTlv3Ver_GivesModuleVersionToVerAndCallback()
        {
            // No module may be left attached by another test.
            Assert.Empty(WinUsb.GetAllDeviceTest());
            WinUsb usb = Open(new LcdModule(0xA018, "SN-1", "x_y_115"));
            string given = null;

            usb.GetTlv3Ver(ver => given = ver);

            Assert.Equal("SN-1", usb.SN);
            Assert.Equal("x_y_115", usb.Ver);
            Assert.Equal("x_y_115", given);
        }

        [Fact]
        public void UpdateFileFlex_DeliversFileIntact_AndWithoutAcknowledgementFails()
        {
            // A 10000-byte pattern that is not constant, so a lost, repeated or reordered chunk
            // would change the stored file.
            byte[] data = Enumerable.Range(0, 10000).Select(i => (byte)(i * 7)).ToArray();
            string file = Path.Combine(Items.NewDir(), "fw.app");
            File.WriteAllBytes(file, data);
            var module = new LcdModule(0xA019, "SN-2", "x_y_1");
            WinUsb usb = Open(module);

            Assert.True(usb.UpdateFileFlex(file, "/usr/data/update.app"));
            Assert.Equal(data, module.Files["/usr/data/update.app"]);

            // Without answers every read times out, so the transfer fails and nothing is stored.
            module.Acknowledges = false;
            Assert.False(usb.UpdateFileFlex(file, "/usr/data/other.app"));
            Assert.False(module.Files.ContainsKey("/usr/data/other.app"));
        }
    }
}
