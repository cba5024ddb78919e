using System;
using System.Drawing;
using System.Drawing.Text;

namespace ThemeEngine
{
    /// <summary>
    /// 字体设置 of a text item.
    /// </summary>
    [Serializable]
    public class FontConfig
    {
        /// <summary>
        /// 预设字体: the engine's bundled fonts, as ThemeEngine.Init loads them.
        /// </summary>
        public static PrivateFontCollection TempFonts => ThemeEngine.privateFontCollection;

        /// <summary>
        /// 系统字体: the families installed on this machine.
        /// </summary>
        public static FontFamily[] SystemFonts => new InstalledFontCollection().Families;

        public string name { get; set; }
        public Color color { get; set; }
        /// <summary>
        /// 渐变色, used when GrDirection is above 0.
        /// </summary>
        public Color GrColor { get; set; }
        public int GrDirection { get; set; }
        public bool isBold { get; set; }
        public bool IsItalic { get; set; }
        public float size { get; set; }
        /// <summary>
        /// 原始大小; 0 until a data source first shrinks the text.
        /// </summary>
        public float orgSize { get; set; }
        /// <summary>
        /// 字间距; 0 draws the text in one piece.
        /// </summary>
        public int interval { get; set; }
        public bool uninstalled { get; set; }
        public TextAlignment alignment { get; set; }

        [field: NonSerialized]
        public FontFamily font { get; set; }

        public FontConfig Clone()
        {
            return (FontConfig)MemberwiseClone();
        }
    }

    /// <summary>
    /// 对齐方式: index 0 near, 1 center, 2 far.
    /// </summary>
    [Serializable]
    public class TextAlignment
    {
        public TextAlignment(int index)
        {
            this.index = index;
        }

        public int index { get; set; }
    }
}
