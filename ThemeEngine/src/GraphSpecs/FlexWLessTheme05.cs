using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace ThemeEngine.GraphSpecs
{
    /// <summary>
    /// 无线屏主题05 ("wless05"): an animation of two arrows, the left one in leftArrowColor and
    /// the right one in rightArrowColor, moving apart over a black disc. Render draws one frame
    /// after the other. The widget is 300 px square before ZoomRate.
    /// </summary>
    [Serializable]
    public class FlexWLessTheme05 : GraphItem
    {
        private const int Size = 300;
        private const int ArrowSize = 60;
        private const int ArrowStep = 10;
        private const int FrameCount = 8;

        public Color leftArrowColor { get; set; }
        public Color rightArrowColor { get; set; }

        [NonSerialized]
        private Bitmap bg;
        [NonSerialized]
        private Bitmap leftArrow;
        [NonSerialized]
        private Bitmap rightArrow;
        [NonSerialized]
        private List<Bitmap> frames;
        [NonSerialized]
        private int frameIndex;

        public FlexWLessTheme05() : base("wless05")
        {
        }

        /// <summary>
        /// 背景: a black disc filling the widget.
        /// </summary>
        public void RenderBg()
        {
            bg = new Bitmap(Size, Size);
            using (Graphics g = Graphics.FromImage(bg))
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.FillEllipse(Brushes.Black, 0, 0, Size - 1, Size - 1);
            }
        }

        /// <summary>
        /// 箭头: both arrows in their current colours.
        /// </summary>
        public void RenderArrowImages()
        {
            leftArrow = RenderArrow(leftArrowColor, new[] { new PointF(0, ArrowSize / 2f), new PointF(ArrowSize, 0), new PointF(ArrowSize, ArrowSize) });
            rightArrow = RenderArrow(rightArrowColor, new[] { new PointF(ArrowSize, ArrowSize / 2f), new PointF(0, 0), new PointF(0, ArrowSize) });
        }

        private static Bitmap RenderArrow(Color color, PointF[] points)
        {
            Bitmap arrow = new Bitmap(ArrowSize, ArrowSize);
            using (Graphics g = Graphics.FromImage(arrow))
            using (SolidBrush brush = new SolidBrush(color))
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.FillPolygon(brush, points);
            }
            return arrow;
        }

        /// <summary>
        /// 动画缓存: the frames, made from the background and arrow images, with the arrows
        /// ArrowStep further apart in each.
        /// </summary>
        public void RenderAnimationCache()
        {
            frames = new List<Bitmap>();
            int top = (Size - ArrowSize) / 2;
            for (int i = 0; i < FrameCount; i++)
            {
                Bitmap frame = new Bitmap(bg);
                using (Graphics g = Graphics.FromImage(frame))
                {
                    g.DrawImage(leftArrow, Size / 2 - ArrowSize - i * ArrowStep, top, ArrowSize, ArrowSize);
                    g.DrawImage(rightArrow, Size / 2 + i * ArrowStep, top, ArrowSize, ArrowSize);
                }
                frames.Add(frame);
            }
            frameIndex = 0;
        }

        public override void Render(Graphics g, bool isVisual = false, bool rebuildItem = false, bool CalMargin = false)
        {
            if (frames == null || rebuildItem)
            {
                RenderBg();
                RenderArrowImages();
                RenderAnimationCache();
            }
            Bitmap frame = frames[frameIndex];
            frameIndex = (frameIndex + 1) % frames.Count;
            g.DrawImage(frame, posX, posY, Size * ZoomRate, Size * ZoomRate);
        }
    }
}
