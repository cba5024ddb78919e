/*
 * Renders items onto white bitmaps and checks exact pixel colours. It covers text colour, letter
 * spacing and right alignment, live time text, cached 3D digit glyphs, shared fonts after Dispose,
 * and line and column charts. Colours are compared by exact ARGB value, so antialiased edge pixels
 * never count as a match.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using ThemeEngine;
using Xunit;

namespace Tests
{
    public class RenderTests
    {
        /// <summary>
        /// Returns a white bitmap of the given size after render has drawn on it; the Graphics is
        /// disposed here, and the bitmap is left to the caller.
        /// </summary>
        private static Bitmap Draw(Action<Graphics> render, int width = 200, int height = 100)
        {
            Bitmap bitmap = Items.White(width, height);
            using (var g = Graphics.FromImage(bitmap)) render(g);
            return bitmap;
        }

        /// <summary>
        /// Scans columns from the right and returns the first x that holds the exact colour, or -1
        /// when none does.
        /// </summary>
        private static int RightmostOf(Bitmap bitmap, Color color)
        {
            for (int x = bitmap.Width - 1; x >= 0; x--)
                for (int y = 0; y < bitmap.Height; y++)
                    if (bitmap.GetPixel(x, y).ToArgb() == color.ToArgb()) return x;
            return -1;
        }

        [Fact]
        public void Render_DrawsTextInItsColour_AndIntervalSpreadsCharacters()
        {
            var item = Items.Text("Text", "StaticText", "888", Color.Red, 30);
            item.posX = 10;
            item.posY = 10;
            int plain;
            using (Bitmap bitmap = Draw(g => item.Render(g)))
            {
                plain = RightmostOf(bitmap, Color.Red);
                Assert.True(plain > 10);
                Assert.False(Items.Has(bitmap, Color.Blue));
            }

            // An interval of 20 between the three characters adds two gaps, so the right edge
            // moves at least 40 pixels.
            item.fontConfig.interval = 20;
            using (Bitmap bitmap = Draw(g => item.Render(g)))
                Assert.True(RightmostOf(bitmap, Color.Red) >= plain + 40);

            var right = Items.Text("Text", "StaticText", "W1W", Color.Red, 30);
            right.posX = 150;
            right.posY = 10;
            // Alignment 2 is expected to anchor the text's right edge at posX, so no red may
            // appear right of x 150 even with extra spacing.
            right.fontConfig.alignment = new TextAlignment(2);
            right.fontConfig.interval = 4;
            using (Bitmap bitmap = Draw(g => right.Render(g)))
                Assert.True(RightmostOf(bitmap, Color.Red) <= 150);
        }

        [Fact]
        public void Render_TimeItemShowsCurrentTime()
        {
            var item = Items.Text("Data", "TIME", "", Color.Red);
            item.m_data.SubName = "h:m";
            // The time is read before and after rendering so the check passes if the minute
            // changes in between; "h:m" is expected to give HH:mm.
            string before = DateTime.Now.ToString("HH:mm");
            using (Draw(g => item.Render(g))) { }
            Assert.Contains(item.m_data.Value, new[] { before, DateTime.Now.ToString("HH:mm") });
        }

        [Fact]
        public void Render3D_DrawsCachedGlyphs_AndWithoutCacheRendersText()
        {
            // Each glyph is a solid 10 by 20 block, so its colour marks where the digit landed.
            Bitmap Glyph(Color color) { Bitmap glyph = new Bitmap(10, 20); using (var g = Graphics.FromImage(glyph)) g.Clear(color); return glyph; }
            var cache = new D3Cache
            {
                D3Num3BitCache = new Dictionary<string, Bitmap> { { "9", Glyph(Color.Black) }, { "4", Glyph(Color.Lime) }, { "2", Glyph(Color.Blue) } },
                D3Num4BitCache = new Dictionary<string, Bitmap>(),
            };
            var item = Items.Text("Data", "CPULOAD", "42", Color.Red, 30);
            item.posX = 0;
            item.posY = 0;

            // With the cache, "42" is drawn from glyphs: lime at x 1, blue at x 12, white at x 15,
            // and no red text at all.
            using (Bitmap bitmap = Draw(g => item.Render3D(g, cache, "D3")))
            {
                Assert.Equal(Color.Lime.ToArgb(), bitmap.GetPixel(1, 5).ToArgb());
                Assert.Equal(Color.Blue.ToArgb(), bitmap.GetPixel(12, 5).ToArgb());
                Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(15, 5).ToArgb());
                Assert.False(Items.Has(bitmap, Color.Red));
            }
            // Without a cache, and for the label "Pump", Render3D draws red text instead.
            using (Bitmap bitmap = Draw(g => item.Render3D(g, null, "D3")))
                Assert.True(Items.Has(bitmap, Color.Red));
            var pump = Items.Text("Text", "StaticText", "Pump", Color.Red, 30);
            pump.posX = 0;
            pump.posY = 0;
            using (Bitmap bitmap = Draw(g => pump.Render3D(g, null, "D3")))
                Assert.True(Items.Has(bitmap, Color.Red));
        }

        [Fact]
        public void Dispose_LeavesSharedCachedFamilyToOtherItems()
        {
            var first = Items.Text("Text", "StaticText", "a", Color.Red);
            var second = Items.Text("Text", "StaticText", "b", Color.Red);
            first.fontConfig.name = second.fontConfig.name = "Noto Sans";
            using (Draw(g => first.Render(g))) { }
            // Disposing one item must not release the cached family that the other item renders
            // with.
            first.Dispose();

            using (Draw(g => second.Render(g))) { }
            Assert.Equal("Noto Sans", second.font.Name);
        }

        [Fact]
        public void GraphLineRender_ChartsQueuedValues_AndMaxValsOverridesMaxValue()
        {
            var chart = new GraphLine(new M_Data("CPULOAD")) { LineColor = Color.Red, FillColor = Color.Transparent, borderWidth = 0, lineWidth = 2 };
            // Seventy values are queued, but only the latest 60 are kept.
            for (int i = 0; i < 70; i++) chart.m_data.Value = "25";
            Assert.Equal(60, chart.m_data.DataQueue.Count);

            using (Bitmap bitmap = Draw(g => chart.Render(g), 400, 300))
            {
                // With the default maximum, 25 draws the line at y 200; capping CPULOAD at 50
                // raises it to y 150.
                Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(200, 200).ToArgb());
                Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(200, 150).ToArgb());
            }

            M_Data.MaxVals["CPULOAD"] = 50;
            try
            {
                using (Bitmap bitmap = Draw(g => chart.Render(g), 400, 300))
                {
                    Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(200, 150).ToArgb());
                    Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(200, 200).ToArgb());
                }
            }
            finally
            {
                // MaxVals is static, so the cap is removed even if an assert fails, keeping other
                // tests on the default.
                M_Data.MaxVals.Remove("CPULOAD");
            }

            // Four 50-wide columns fill the 200 by 100 chart with values 0, 100, 100 and 100. So x
            // 120 lies in a full column, and the row at y 101, below the chart, stays white.
            var filled = new GraphLine(new M_Data("CPUTEMP")) { posX = 0, posY = 0, FillColor = Color.Blue, borderWidth = 0, lineWidth = 0, columnWidth = 50, width = 200, height = 100 };
            foreach (string value in new[] { "0", "100", "100", "100" }) filled.m_data.Value = value;
            using (Bitmap bitmap = Draw(g => filled.Render(g), 200, 120))
            {
                Assert.Equal(Color.Blue.ToArgb(), bitmap.GetPixel(120, 60).ToArgb());
                for (int x = 0; x < 200; x++) Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(x, 101).ToArgb());
            }
        }
    }
}
