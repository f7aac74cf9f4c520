namespace SYVORIX.UIFrame
{
    /// <summary>
    /// 场景界面: one at a time, in the screen layer
    /// </summary>
    public class AY_ScreenView : AY_View
    {
    }
}
