/*
 * Each property reads an embedded resource again on every access. The byte properties copy the
 * whole manifest stream into a new array. The bitmap properties decode such an array through a new
 * memory stream. Nothing is cached, so callers that need a resource repeatedly should keep what
 * they got.
 */
using System.Drawing;
using System.IO;

namespace ThemeEngine.Properties
{
    /// <summary>
    /// The files embedded from Resources/: the bundled fonts, the split-screen H.264 clips and the
    /// gauge pictures. Each read gives a new copy.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Font files come back as raw bytes, to be loaded by whoever reads them.
        /// </summary>
        internal static byte[] AbrilFatface_Regular => GetBytes("AbrilFatface_Regular.ttf");
        internal static byte[] agencygothicct_condensed => GetBytes("agencygothicct_condensed.ttf");
        internal static byte[] Agency_Gothic_CT_Bold => GetBytes("Agency_Gothic_CT_Bold.ttf");
        internal static byte[] bakeriesmoothwide_medium => GetBytes("bakeriesmoothwide_medium.ttf");
        internal static byte[] Caprasimo_Regular => GetBytes("Caprasimo_Regular.ttf");
        internal static byte[] hyperspacerace_bolditalic => GetBytes("hyperspacerace_bolditalic.ttf");
        internal static byte[] NotoSansTC_Regular => GetBytes("NotoSansTC_Regular.ttf");
        internal static byte[] Cubic_11_1_000_R => GetBytes("Cubic_11_1_000_R.ttf");

        internal static byte[] ll_Dual1 => GetBytes("ll_Dual1.h264");
        internal static byte[] ll_Dual2 => GetBytes("ll_Dual2.h264");
        internal static byte[] ll_Triple => GetBytes("ll_Triple.h264");

        internal static Bitmap ring => GetBitmap("ring.png");
        internal static Bitmap clock => GetBitmap("clock.png");
        internal static Bitmap style04Ringoutside => GetBitmap("style04Ringoutside.png");
        internal static Bitmap style04RingInside => GetBitmap("style04RingInside.png");
        internal static Bitmap style05Mask => GetBitmap("style05Mask.png");

        private static byte[] GetBytes(string name)
        {
            // The name must match the manifest resource name exactly. With no such resource the
            // stream is null and CopyTo throws.
            using (Stream stream = typeof(Resources).Assembly.GetManifestResourceStream(name))
            using (MemoryStream memoryStream = new MemoryStream())
            {
                stream.CopyTo(memoryStream);
                // ToArray returns a copy of the buffer, so the array stays valid after the stream
                // is disposed.
                return memoryStream.ToArray();
            }
        }

        // GDI+ reads a bitmap's stream for as long as the bitmap lives, so it stays open.
        private static Bitmap GetBitmap(string name)
        {
            // Every call decodes a new Bitmap, which the caller owns and should dispose.
            return new Bitmap(new MemoryStream(GetBytes(name)));
        }
    }
}
