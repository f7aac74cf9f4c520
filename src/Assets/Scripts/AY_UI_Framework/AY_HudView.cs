namespace SYVORIX.UIFrame
{
    /// <summary>
    /// HUD界面: shown over the screen and the dialogs (the loading hud too)
    /// </summary>
    public class AY_HudView : AY_View
    {
    }
}
