/*
 * Shows the result screen after a main level is finished. OnInit fills in the level name and the
 * bonus text, and also decides whether the rate dialog and the unlock dialog are due. OnEnterEnd
 * then opens them once the screen has come in. The share buttons block input until the share
 * callback returns, and the back button returns to the play screen.
 */
using RalbeVex.Public;
using UnityEngine;
using UnityEngine.UI;
using SYVORIX.UIFrame;


public class WinMainLevelScreen : AY_ScreenView
{
    public Text FinishMain;
    public Text Bonues;

    private bool ifPopupRate;
    private bool ifUnlockLetter;
    
    public override void OnInit()
    {
        SYVORIX.UIFrame.AY_ViewUtil.TransformFullParent(this.rectTransform);
        // With the test flag set, the text names the current main level. A real win has already
        // moved SelectedMainLevel on, so the normal text names the level before it.
        if (GameApp.player._win_main_panel_test == false) WinMainUpdate();
        else WinMainUpdateForTest();
        // Both checks run once in OnInit and are only acted on in OnEnterEnd, so the dialogs
        // appear after the screen has finished entering.
        ifPopupRate = GameMethod.CheckRatePop();
        ifUnlockLetter = GameMethod.CheckUnlockPackOnWin();
        base.OnInit();
    }

    public override void OnEnterEnd()
    {
        base.OnEnterEnd();
        // These are not exclusive. If both are due, the rate dialog opens first, then the unlock
        // dialog.
        if(ifPopupRate)
        {
            PopupRateDialog();
        }
        if (ifUnlockLetter)
        {
            PopupUnlockLetterDialog();
        }
    }

    public override void OnExitBegin()
    {
        base.OnExitBegin();
    }

    protected override void InitButton()
    {
        BtnActions.Add("btn_AfterWinMainP", BtnAfterWinMainP);
        BtnActions.Add("btn_MainShareT", BtnMainShareT);
        BtnActions.Add("btn_MainShareF", BtnMainShareF);
        BtnActions.Add("btn_AndroidBack", BtnAfterWinMainP);
        base.InitButton();
    }

    public static void BtnMainShareF()
    {
        // Waits one frame, then blocks view input until the share callback runs. Input is enabled
        // again whether or not the share worked.
        GameMethod.IENextFrameMethod(() =>
            {
                AY_ViewManager.defaultInstance.SetDisable();
                FBUtilsHelper.OnbtnFBShareIndex(GameApp.player.SelectedMainLevel, (success) =>
                {
                    AY_ViewManager.defaultInstance.SetEnable();
                });
            });
    }

    public static void BtnMainShareT()
    {
        GameMethod.IENextFrameMethod(() =>
        {
            AY_ViewManager.defaultInstance.SetDisable();
            TwitterUtils.TwitterShareIndex(GameApp.player.SelectedMainLevel,  (success) =>
            {
                AY_ViewManager.defaultInstance.SetEnable();
            });
        });
    }

    static void BtnAfterWinMainP()
    {
        // If a web view is showing, the back press only closes it and the screen stays.
        if (AY_WebView.IsWebViewShown())
        {
            AY_WebView.HideSupport();
            return;
        }
        
        AY_ViewManager.defaultInstance.GotoScreenBack("PlayGroundScreen");
    }

    static void PopupRateDialog()
    {
        AY_ViewManager.defaultInstance.DefPopupDialog("RateDialog");
        SYVORIX.UIFrame.AY_ViewManager.defaultInstance.SetDisable(1);
    }
    
    void PopupUnlockLetterDialog()
    {
        // The dialog gets the current mode index plus one as a string.
        AY_ViewManager.defaultInstance.DefPopupDialog("UnlockLetterDialog", (GameApp.player.currentModeIndex + 1).ToString());
    }

    public void WinMainUpdate()
    {
        AY_AudioMgr.PlaySound("AfterMain");
        var mainLevelName = AY_Localization.GetText("MainLevelN" + (GameApp.player.SelectedMainLevel - 1));
        FinishMain.text = string.Format(AY_Localization.GetText("WinMainLevel1"), mainLevelName.ToUpper());
        
        // The singular text is used only when the reward is exactly 1; any other value, 0
        // included, uses the plural.
        if (AY_Data.GetInt("appparams","levelup_reward", 0) == 1)
        {
            Bonues.text = string.Format(AY_Localization.GetText("WinMainLevel2_Single"), AY_Data.GetInt("appparams","levelup_reward", 0));
        }
        else
        {
            Bonues.text = string.Format(AY_Localization.GetText("WinMainLevel2_Plural"), AY_Data.GetInt("appparams","levelup_reward", 0));
        }
    }
    
    public void WinMainUpdateForTest()
    {
        AY_AudioMgr.PlaySound("AfterMain");
        // This differs from WinMainUpdate only in naming SelectedMainLevel itself rather than the
        // level before it.
        var mainLevelName = AY_Localization.GetText("MainLevelN" + (GameApp.player.SelectedMainLevel));
        FinishMain.text = string.Format(AY_Localization.GetText("WinMainLevel1"), mainLevelName.ToUpper());
        
        if (AY_Data.GetInt("appparams","levelup_reward", 0) == 1)
        {
            Bonues.text = string.Format(AY_Localization.GetText("WinMainLevel2_Single"), AY_Data.GetInt("appparams","levelup_reward", 0));
        }
        else
        {
            Bonues.text = string.Format(AY_Localization.GetText("WinMainLevel2_Plural"), AY_Data.GetInt("appparams","levelup_reward", 0));
        }
    }
}
