/*
 * Lists the ways a view can enter or leave the screen, including none.
 */
namespace SYVORIX.UIFrame
{
    /// <summary>
    /// 界面切换/弹出的特效类型
    /// </summary>
    public enum AY_EffectType
    {
        None,
        FadeIn,
        FadeOut,
        SlideToLeft,
        SlideToRight
    }
}
