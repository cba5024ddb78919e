using System;

namespace DiscInfoManage
{
    /// <summary>
    /// 动画设置. Kept with a theme (Theme.AnimationSetting); nothing reads one yet, so it has no
    /// members.
    /// </summary>
    [Serializable]
    public class AnimationSettings
    {
    }
}
