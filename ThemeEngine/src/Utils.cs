using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace ThemeEngine
{
    /// <summary>
    /// 工具类: theme files, temp file records, colour conversion and WPF images.
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// 读取: the object binary-serialized in the file, or null when there is no file.
        /// </summary>
        public static object ReadInfo(string path)
        {
            if (!File.Exists(path))
                return null;
            using (FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                return new BinaryFormatter().Deserialize(fileStream);
            }
        }

        /// <summary>
        /// 保存: binary-serializes the object into the file, replacing it. A failure is only
        /// logged and gives false.
        /// </summary>
        public static bool WriteInfo(string path, object obj)
        {
            try
            {
                using (FileStream fileStream = new FileStream(path, FileMode.Create))
                {
                    new BinaryFormatter().Serialize(fileStream, obj);
                }
                return true;
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message + "\n" + e.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Writes a record header: the key, then the length of the bytes that follow it, each as
        /// a 4-byte little-endian integer.
        /// </summary>
        public static void WriteInt32(Stream stream, int key, int length)
        {
            stream.Write(BitConverter.GetBytes(key), 0, 4);
            stream.Write(BitConverter.GetBytes(length), 0, 4);
        }

        /// <summary>
        /// RGB to hue (0-360), saturation (0-100) and brightness (0-100).
        /// </summary>
        public static Tuple<float, float, float> RgbToHsb(int r, int g, int b)
        {
            float max = Math.Max(r, Math.Max(g, b));
            float min = Math.Min(r, Math.Min(g, b));
            float delta = max - min;
            float hue = 0f;
            if (delta != 0f)
            {
                if (max == r) hue = 60f * ((g - b) / delta);
                else if (max == g) hue = 60f * ((b - r) / delta + 2f);
                else hue = 60f * ((r - g) / delta + 4f);
                if (hue < 0f) hue += 360f;
            }
            float saturation = max == 0f ? 0f : delta / max * 100f;
            return new Tuple<float, float, float>(hue, saturation, max / 255f * 100f);
        }

        /// <summary>
        /// Hue in degrees, taken modulo 360; saturation and brightness 0-100.
        /// </summary>
        public static Color HsbToRgb(float h, float s, float b)
        {
            h = (h % 360f + 360f) % 360f;
            float v = b / 100f;
            float c = v * s / 100f;
            float x = c * (1f - Math.Abs(h / 60f % 2f - 1f));
            float m = v - c;
            float r1 = 0f, g1 = 0f, b1 = 0f;
            if (h < 60f) { r1 = c; g1 = x; }
            else if (h < 120f) { r1 = x; g1 = c; }
            else if (h < 180f) { g1 = c; b1 = x; }
            else if (h < 240f) { g1 = x; b1 = c; }
            else if (h < 300f) { r1 = x; b1 = c; }
            else { r1 = c; b1 = x; }
            return Color.FromArgb((int)Math.Round((r1 + m) * 255f), (int)Math.Round((g1 + m) * 255f), (int)Math.Round((b1 + m) * 255f));
        }

        /// <summary>
        /// A WPF image of the bitmap, decoded in full so it does not depend on the bitmap
        /// afterwards.
        /// </summary>
        public static System.Windows.Media.ImageSource BitmapToImageSource(Bitmap bitmap)
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                bitmap.Save(memoryStream, ImageFormat.Png);
                memoryStream.Position = 0;
                var bitmapImage = new System.Windows.Media.Imaging.BitmapImage();
                bitmapImage.BeginInit();
                bitmapImage.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
                bitmapImage.StreamSource = memoryStream;
                bitmapImage.EndInit();
                bitmapImage.Freeze();
                return bitmapImage;
            }
        }
    }
}
