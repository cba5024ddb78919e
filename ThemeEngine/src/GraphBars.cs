/*
 * Defines two serializable bar items that add front, back and gradient colours and a back alpha to
 * GraphItem. Each passes its type name to the base constructor; the status bar takes that name as
 * a parameter, so one class can serve more than one item type.
 */
using System;
using System.Drawing;

namespace ThemeEngine
{
    /// <summary>
    /// 弧形进度条元素.
    /// </summary>
    [Serializable]
    public class GraphArchBar : GraphItem
    {
        public Color FrontColor { get; set; }
        public Color BackColor { get; set; }
        public Color GradientColor { get; set; }
        public int BackAlpha { get; set; }

        public GraphArchBar() : base("ArchBar")
        {
        }
    }

    /// <summary>
    /// 状态条元素; a "DynamicBar" item (动态图) is one too.
    /// </summary>
    [Serializable]
    public class GraphStatuBar : GraphItem
    {
        public Color FrontColor { get; set; }
        public Color BackColor { get; set; }
        public Color GradientColor { get; set; }
        public int BackAlpha { get; set; }

        /// <summary>
        /// The default keeps a plain status bar; passing another name reuses this class for that
        /// item type.
        /// </summary>
        public GraphStatuBar(string typeName = "StatuBar") : base(typeName)
        {
        }
    }
}
