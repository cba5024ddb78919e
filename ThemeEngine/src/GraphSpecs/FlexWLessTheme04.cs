using System;
using System.Drawing;

namespace ThemeEngine.GraphSpecs
{
    /// <summary>
    /// 无线屏主题04 ("wless04"): the value as an arc along the outer edge, clockwise from the top
    /// (100 is a full turn), and the value text in the middle. The widget is 300 px square before
    /// ZoomRate.
    /// </summary>
    [Serializable]
    public class FlexWLessTheme04 : GraphItem
    {
        private const int Size = 300;
        private const int ArcWidth = 20;

        public Color? outerArcColor { get; set; }
        public Color? dataColor { get; set; }

        [NonSerialized]
        private Pen arcPen;
        [NonSerialized]
        private Brush dataBrush;

        public FlexWLessTheme04() : base("wless04")
        {
        }

        /// <summary>
        /// 更新颜色: keeps both colours and rebuilds the pen and brush it draws with.
        /// </summary>
        public void UpdateColor(Color outerArc, Color data)
        {
            outerArcColor = outerArc;
            dataColor = data;
            arcPen = new Pen(outerArc, ArcWidth);
            dataBrush = new SolidBrush(data);
        }

        public override void Render(Graphics g, bool isVisual = false, bool rebuildItem = false, bool CalMargin = false)
        {
            if (arcPen == null || dataBrush == null || rebuildItem)
                UpdateColor(outerArcColor ?? Color.White, dataColor ?? Color.White);

            float size = Size * ZoomRate;
            float.TryParse(m_data.Value, out float value);
            g.DrawArc(arcPen, posX + ArcWidth / 2f, posY + ArcWidth / 2f, size - ArcWidth, size - ArcWidth, -90f, Math.Max(0f, Math.Min(100f, value)) * 3.6f);
            using (Font font = new Font(FontFamily.GenericSansSerif, size / 5f, GraphicsUnit.Pixel))
            using (StringFormat format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
            {
                g.DrawString(m_data.Value, font, dataBrush, new RectangleF(posX, posY, size, size), format);
            }
        }
    }
}
