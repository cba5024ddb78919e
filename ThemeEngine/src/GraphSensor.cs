using System;
using System.Drawing;
using ThemeEngine.Contr;

namespace ThemeEngine
{
    /// <summary>
    /// 无线屏传感器元素: draws the DrawStyle gauge of its data value. The gauge is drawn with WPF,
    /// so it is made only when the item draws.
    /// </summary>
    [Serializable]
    public class GraphSensor : GraphItem
    {
        public StyleTypes styleType { get; set; }
        public SenSorTypes senSorType { get; set; }
        /// <summary>
        /// The colours as they were chosen; drawing does not change them.
        /// </summary>
        public StyleInfo styleInfo { get; set; }

        public GraphSensor(StyleTypes styleType, SenSorTypes senSorType, StyleInfo styleInfo) : base("Sensor")
        {
            this.styleType = styleType;
            this.senSorType = senSorType;
            this.styleInfo = styleInfo;
        }

        public override void Render(Graphics g, bool isVisual = false, bool rebuildItem = false, bool CalMargin = false)
        {
            double.TryParse(m_data.Value, out double value);
            // GetValImage counts fans in steps of 20 RPM and takes the other sensors' values as
            // they are.
            int val = (int)Math.Round(senSorType == SenSorTypes.FanRPM ? value / 20 : value);
            // The three-argument DrawStyle recolours the StyleInfo it is given, so it gets a copy.
            DrawStyle drawStyle = new DrawStyle(styleType, senSorType, styleInfo.Clone());
            using (Bitmap bitmap = drawStyle.GetValImage(val))
            {
                g.DrawImage(bitmap, posX, posY, bitmap.Width * ZoomRate, bitmap.Height * ZoomRate);
            }
        }
    }
}
