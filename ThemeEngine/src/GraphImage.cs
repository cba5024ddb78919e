using System;
using System.Drawing;

namespace ThemeEngine
{
    /// <summary>
    /// 图片元素: bitmap is the source picture, O_bitmap a copy made from it.
    /// </summary>
    [Serializable]
    public class GraphImage : GraphItem
    {
        public Bitmap bitmap { get; set; }
        public Bitmap O_bitmap { get; set; }

        public GraphImage() : base("Image")
        {
        }

        /// <summary>
        /// 设置图片: the new source replaces the old one, and the copy made from the old one is
        /// dropped.
        /// </summary>
        public void SetBitmap(Bitmap bitmap)
        {
            this.bitmap = bitmap;
            O_bitmap = null;
        }
    }

    /// <summary>
    /// 动画元素: bitmap is the source picture, O_bitmap and S_bitmap copies made from it.
    /// </summary>
    [Serializable]
    public class GraphAnimation : GraphItem
    {
        public Bitmap bitmap { get; set; }
        public Bitmap O_bitmap { get; set; }
        public Bitmap S_bitmap { get; set; }

        public GraphAnimation() : base("Animation")
        {
        }

        /// <summary>
        /// 设置图片: the new source replaces the old one, and the copies made from the old one
        /// are dropped.
        /// </summary>
        public void SetBitmap(Bitmap bitmap)
        {
            this.bitmap = bitmap;
            O_bitmap = null;
            S_bitmap = null;
        }
    }
}
