/*
 * Unit tests of the model classes: sensor lookup, wireless receiver naming, the colour count a fan
 * theme index gives, and decoding of stored video frames. Each test builds its models directly and
 * checks the values they give, sharing no state with the others.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using slv3.models;
using Xunit;

namespace Tests
{
    public class ModelsTests
    {
        [Fact]
        public void GetSensor_GivesTextsUnitAndRange_AndCarouselHasNoRow()
        {
            SensorInfo info = SensorInfo.GetSensor(SenSorTypes.CPUTemperatureF);
            Assert.Equal("CPU", info.TopTxt);
            Assert.Equal("TEMP", info.BottomTxt);
            Assert.Equal("°F", info.MainUnit);
            Assert.Equal(32, info.Min);
            Assert.Equal(212, info.Max);
            Assert.Equal(SenSorTypes.CPUTemperatureF, info.SenSorType);
            // Carousel has no entry in the sensor lookup, so GetSensor throws instead of returning
            // a default.
            Assert.Throws<KeyNotFoundException>(() => SensorInfo.GetSensor(SenSorTypes.Carousel));
        }

        [Fact]
        public void WifiReceiverName_FollowsTypeThenLcdThenStrimer()
        {
            // ALL gives Unknown even with BindLcd set, so the type is checked first; after that a
            // bound LCD wins over Strimer, and Index becomes the G suffix.
            Assert.Equal("Unknown", new WifiReceiver { RecType = DevTypes.ALL, BindLcd = true, Index = 1 }.Name);
            Assert.Equal("SLV3_LCD_G2", new WifiReceiver { RecType = DevTypes.Strimer, BindLcd = true, Index = 2 }.Name);
            Assert.Equal("SLV3_Strimer_G3", new WifiReceiver { RecType = DevTypes.Strimer, Index = 3 }.Name);
            Assert.Equal("SLV3_G4", new WifiReceiver { RecType = DevTypes.SLV3Fan, Index = 4 }.Name);
        }

        /// <summary>
        /// Each pair is a theme index and the colour count expected from it; index 13 gives zero
        /// colours.
        /// </summary>
        [Theory]
        [InlineData(0, 5)]
        [InlineData(3, 4)]
        [InlineData(13, 0)]
        [InlineData(20, 3)]
        [InlineData(29, 5)]
        public void ColorNum_FollowsThemeGroup(int themeIndex, int expected)
        {
            Assert.Equal(expected, new WiredlessFansInfo { FanThemeIndex = themeIndex }.iColorNum);
        }

        [Fact]
        public void GetImgByIndex_DecodesStoredFrame_AndMissingIndexGivesNull()
        {
            byte[] png;
            using (var bmp = new Bitmap(7, 5))
            using (var ms = new MemoryStream())
            {
                // One red pixel at a known spot checks that decoding keeps pixel placement as well
                // as size.
                bmp.SetPixel(2, 3, Color.Red);
                bmp.Save(ms, ImageFormat.Png);
                png = ms.ToArray();
            }
            var info = new SensorVideoInfo();
            info.ImgLst[4] = png;

            using (Bitmap frame = info.GetImgByIndex(4))
            {
                Assert.Equal(new Size(7, 5), frame.Size);
                Assert.Equal(Color.Red.ToArgb(), frame.GetPixel(2, 3).ToArgb());
            }
            // Only slot 4 was filled, so slot 5 gives null rather than an exception.
            Assert.Null(info.GetImgByIndex(5));
        }
    }
}
