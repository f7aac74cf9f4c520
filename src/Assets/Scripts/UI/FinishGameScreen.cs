/*
 * The screen shown when a mode is finished. On load it fills the finish text with the current mode
 * index and decides whether to offer the rating dialog, based on the stored "HaveClickRate" flag.
 * When its entry ends, it plays a star burst at EffectCenter and, if the flag was not set, pops
 * "RateDialog" and blocks input for one second. The share buttons go through the Twitter and
 * Facebook helpers, and a successful callback re-enables the view manager on the next frame. Both
 * the continue button and Android back return to ModeScreen.
 */
using UnityEngine;
using SYVORIX.UIFrame;
using RalbeVex.Public;
using UnityEngine.UI;

public class FinishGameScreen : AY_ScreenView
{

    public Transform EffectCenter;
    public Text FinishGameText;
    /// <summary>
    /// Set in OnLoad and read in OnEnterEnd, so the popup choice reflects the rate flag as it was
    /// when the screen loaded.
    /// </summary>
    bool ifPopupRate;
    public override void OnInit()
    {
        AY_ViewUtil.TransformFullParent(rectTransform);
        base.OnInit();
    }
    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        ifPopupRate = !AY_Data.GetBool("apprecorder", "HaveClickRate");
        FinishGameText.text = AY_Localization.GetText("FinishGame2", GameApp.player.currentModeIndex.ToString());

    }
    public override void OnEnterBegin()
    {

        AY_AudioMgr.PlaySound("FinishGame");
        base.OnEnterBegin();
    }
    public override void OnEnterEnd()
    {
        base.OnEnterEnd();
        StarEffectHud.Instance.DoEffect(EffectCenter.position);
        if (ifPopupRate)
        {
            PopupRateDialog();
        }
    }
    public override void OnExitBegin()
    {
        base.OnExitBegin();
    }
    protected override void InitButton()
    {
        BtnActions.Add("btn_AfterFinish", BtnAfterFinish);
        BtnActions.Add("btn_ShareF", BtnShareF);
        BtnActions.Add("btn_ShareT", BtnShareT);
        // Android back reuses the continue handler, so it also goes back to ModeScreen.
        BtnActions.Add("btn_AndroidBack", BtnAfterFinish);
        base.InitButton();
    }
    void BtnShareT() {
		TwitterUtils.TwitterShare ();
		// The callback is called here with true right after the share call, so the next-frame
		// re-enable always runs for Twitter.
		TwitterCallBack (true);
    }
    void BtnShareF() {
        FBUtilsHelper.OnbtnFBShareSimple(FBCallBack);
    }
    void FBCallBack(bool success) {
        if (success)
        {
            // Re-enabling waits one frame through IENextFrameMethod. A false result leaves the
            // view manager as it is.
            GameMethod.IENextFrameMethod(
                () =>
                {
                    viewManager.SetEnable();
                }
            );
        }
    }
    void TwitterCallBack(bool success) {
        if (success)
        {
            GameMethod.IENextFrameMethod(
                () =>
                {
                    viewManager.SetEnable();
                }
            );
        }
    }
    static void BtnAfterFinish()
    {
        AY_ViewManager.defaultInstance.GotoScreenBack("ModeScreen");
    }

    static void PopupRateDialog()
    {
        AY_ViewManager.defaultInstance.DefPopupDialog("RateDialog");
        AY_ViewManager.defaultInstance.SetDisable(1f);
    }
}
