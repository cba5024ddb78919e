using System.Drawing;
using System.Windows.Media;
using Color = System.Drawing.Color;

namespace ThemeEngine.Contr
{
    /// <summary>
    /// 图形信息: one shape of a DrawStyle gauge on its 400x400 canvas. Which members count
    /// depends on ShapeType.
    /// </summary>
    public class ShapeInfo
    {
        public ShapTypes ShapeType { get; set; }
        public int Left { get; set; }
        public int Top { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public Color FillColor { get; set; }
        public Color StrokeColor { get; set; }
        public int StrokeThickness { get; set; }
        /// <summary>
        /// 底色: the track under an arc, or the colour of WPF-drawn text.
        /// </summary>
        public Color DefColor { get; set; }

        #region circle
        public double StartAngle { get; set; }
        public double EndAngle { get; set; }
        /// <summary>
        /// Degrees per drawn segment.
        /// </summary>
        public double Resolution { get; set; }
        public int BlockNum { get; set; }
        public bool IsRound { get; set; }
        public GradientStopCollection GradientStops { get; set; }
        #endregion

        #region pic
        public Bitmap Pic { get; set; }
        public double PicAngle { get; set; }
        #endregion

        #region text
        public string Text { get; set; }
        public string UnitStr { get; set; }
        /// <summary>
        /// In pixels.
        /// </summary>
        public int FontSize { get; set; }
        public string FontFamily { get; set; }
        public bool IsBold { get; set; }
        public Color FontColor { get; set; }
        /// <summary>
        /// Centres the text across the canvas, whatever Left holds.
        /// </summary>
        public bool IsLeftCenter { get; set; }
        #endregion
    }
}
