/*
 * Builds the fixtures the theme engine tests share: text graph items in the installed sans-serif
 * font, white bitmaps to draw on, a pixel colour search for checking drawn output, and fresh
 * temporary folders.
 */
using System.Drawing;
using System.IO;
using ThemeEngine;

namespace Tests
{
    /// <summary>
    /// Builds the items and folders the theme engine tests work on. Text is set in the installed
    /// sans-serif family: libgdiplus measures fonts from a private collection wrongly.
    /// </summary>
    internal static class Items
    {
        internal static readonly string Sans = FontFamily.GenericSansSerif.Name;

        internal static GraphItem Text(string typeName, string dataName, string value, Color color, float size = 20)
        {
            ThemeEngine.ThemeEngine.Init();
            return new GraphItem(typeName)
            {
                m_data = new M_Data(dataName) { Value = value },
                fontConfig = new FontConfig { name = Sans, color = color, size = size, alignment = new TextAlignment(0) },
            };
        }

        internal static Bitmap White(int width, int height)
        {
            var bitmap = new Bitmap(width, height);
            // A new Bitmap starts fully transparent, so clearing it gives a known white background
            // against which drawn colours can be found.
            using (var g = Graphics.FromImage(bitmap)) g.Clear(Color.White);
            return bitmap;
        }

        internal static bool Has(Bitmap bitmap, Color color)
        {
            // Compares by ToArgb so a named colour matches an equal unnamed one, which Color
            // equality would not; stops at the first hit.
            for (int x = 0; x < bitmap.Width; x++)
                for (int y = 0; y < bitmap.Height; y++)
                    if (bitmap.GetPixel(x, y).ToArgb() == color.ToArgb()) return true;
            return false;
        }

        internal static string NewDir()
        {
            // A random name gives each call its own empty folder.
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            return dir;
        }
    }
}
