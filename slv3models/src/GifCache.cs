/*
 * Holds an animated image's name, a preview bitmap, and its frames as byte arrays keyed by index,
 * plus a separately stored frame count.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace slv3.models
{
    /// <summary>
    /// 动图静态数据
    /// </summary>
    [Serializable]
    public class GifCache
    {
        public string Name { get; set; }
        public Bitmap PreView { get; set; }
        public Dictionary<int, byte[]> Frames { get; set; } = new Dictionary<int, byte[]>();
        public int iFrameNum { get; set; }
    }
}
