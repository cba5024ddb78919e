using System.Collections.Generic;
using System.Drawing;

namespace ThemeEngine
{
    /// <summary>
    /// 组件可修改参数, as GetModularSetting reads them and UpdateModular/UpdateModularNew apply
    /// them.
    /// </summary>
    public class UpdateSet
    {
        public float ZoomRate { get; set; }
        /// <summary>
        /// One entry per text item, in GraphList order.
        /// </summary>
        public List<FontSet> FontSets { get; set; }
        public string DataSource { get; set; }
        public Color DataSourceColor { get; set; }
        public Color DataSourceColor2 { get; set; }
        public string DataSourceFamilyName { get; set; }
        public bool isBold { get; set; }
        public bool isItalic { get; set; }
        /// <summary>
        /// Colour slots of bars, charts and wless widgets; null leaves a colour as it is.
        /// </summary>
        public Color? DataSource2Color { get; set; }
        public Color? DataSource2Color2 { get; set; }
        public Color? DataSource2Color3 { get; set; }
        /// <summary>
        /// How many colour slots the widget uses.
        /// </summary>
        public int iColorNum { get; set; }
    }

    /// <summary>
    /// 文本设置 of one text item.
    /// </summary>
    public class FontSet
    {
        public string TxtStr { get; set; }
        public string FontFamilyName { get; set; }
        public Color Color1 { get; set; }
        public Color Color2 { get; set; }
        public bool isBold { get; set; }
        public bool isItalic { get; set; }
        public int GrDir { get; set; }
        /// <summary>
        /// 无线屏颜色: Color1, main font, top font, bottom font.
        /// </summary>
        public List<Color> WireLessColors { get; set; }
    }
}
