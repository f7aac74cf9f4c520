/*
 * Runs the play screen for one level and routes what happens after it. OnInit subscribes to the
 * view manager's game events, then sets up the GameController on the same object, loads the
 * selected level and builds the hint pool. Win events come in two steps: OnWin records the result
 * and opens the win dialog, and AfterWinSub then chooses the next screen or reloads the next
 * level. Each subscription made in OnInit or OnLoad is removed in OnUnload. A stuck event shows a
 * hint bar that hides itself after a few seconds.
 */
using System.Collections;
using SYVORIX.UIFrame;
using RalbeVex.Public;
using UnityEngine;
using UnityEngine.EventSystems;

public class PlayGroundScreen : AY_ScreenView
{
    
    GameController gameController;
    public GameObject StackMentionBar;
    /// <summary>
    /// Handle of the running auto-close coroutine, kept so a repeated stuck event can stop it
    /// before starting a new one.
    /// </summary>
    IEnumerator autoCloseStackMentionBar;
    
    

    /// <summary>
    /// The controller must be fetched before the AddListener calls, because the hint listener is
    /// bound to the controller's own method.
    /// </summary>
    public override void OnInit()
    {
        gameController = GetComponent<GameController>();
        viewManager.AddListener("AfterWinSubLevel", AfterWinSub);
        viewManager.AddListener("NormalLevelWin", OnWin);
        viewManager.AddListener("UpdateHintCount", gameController.HintCountUpdate);
        viewManager.AddListener ("GameStuck", OpenStackMentionBar);
        viewManager.AddListener ("adinterstitial_hide", OnADMouseUp);
        base.OnInit();
        // Init runs before LoadGameInfo, and the hint pool is built only after the level data has
        // been handed over.
        gameController.Init();
        LoadGameInfo();
        gameController.InitHintPool();


    }

    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        // Subscribed on each load and removed in OnUnload, so listeners do not pile up across
        // repeated loads.
        HintMgr.onHintIncrease.AddListener (UpdateHintCount);
        GameMethod.RectTransformSetBannerBottom(mADBannerMode, rectTransform);
    }
    
    
    public override void OnEnterEnd()
    {
        gameController.ReLoad(false);
        base.OnEnterEnd();
    }

    public override void OnUnload()
    {
        viewManager.RemoveListener("AfterWinSubLevel", AfterWinSub);
        viewManager.RemoveListener("NormalLevelWin", OnWin);
        viewManager.RemoveListener("UpdateHintCount", gameController.HintCountUpdate);
        viewManager.RemoveListener ("GameStuck", OpenStackMentionBar);
        viewManager.RemoveListener ("adinterstitial_hide", OnADMouseUp);
        HintMgr.onHintIncrease.RemoveListener (UpdateHintCount);
        base.OnUnload();
    }

    protected override void InitButton()
    {
        BtnActions.Add("btn_Back", BtnBack);
        BtnActions.Add("btn_Help", BtnHelp);
        BtnActions.Add("btn_Reload", BtnReload);
        BtnActions.Add("btn_Hint", BtnHint);
        BtnActions.Add("btn_MoreHint", BtnMoreHint);
        BtnActions.Add("btn_AddHint", BtnAddHint);
        BtnActions.Add("btn_AndroidBack", BtnBack);
        base.InitButton();
    }

    void BtnAddHint()
    {
        // Adds ten hints with the tag "5", then redraws the count at once.
        HintMgr.IncreaseHint(10, "5");
        gameController.HintCountUpdate();
    }
    
    static void BtnMoreHint()
    {
        AY_ViewManager.defaultInstance.DefPopupDialog("ShopDialog");
    }
    void BtnHint()
    {
        gameController.UseHint();
    }
    void BtnReload()
    {
        gameController.ReLoad();
    }
    static void BtnHelp()
    {
        AY_ViewManager.defaultInstance.DefPopupDialog("HelpDialog");
    }
    void BtnBack()
    {
        OnPlayGroundBack();
    }

    /// <summary>
    /// args.data must be a Player.LevelWinInfo; with the as cast, any other type gives null.
    /// </summary>
    public void AfterWinSub(AY_Event args)
    {
        Player.LevelWinInfo info = args.data as Player.LevelWinInfo;
        if (GameApp.Mode == GameMode.Normal)
        {
            if (info.IsAllLevelFinished || GameApp.player._win_all_panel_test)
            {
                // Finishing the game, or the test flag, wins over every other case, and the flag
                // is cleared so it fires only once.
                AY_ViewManager.defaultInstance.GotoScreenForward("FinishGameScreen");
                GameApp.player._win_all_panel_test = false;
            }
            else if ((info.IsNewLevel && info.IsMainLevelFinished) || GameApp.player._win_main_panel_test)
            {
                AY_ViewManager.defaultInstance.GotoScreenForward("WinMainLevelScreen", info);
                // The reward, taken from appparams "levelup_reward" with a default of 3, is
                // granted only on a real win. The test flag is checked before it is cleared for
                // this reason.
                if (!GameApp.player._win_main_panel_test)
                {
                    HintMgr.IncreaseHint(AY_Data.GetInt("appparams","levelup_reward", 3), "3");
                }
                GameApp.player._win_main_panel_test = false;
            }
            else
            {
                // This is a plain sublevel win: the next level's data is loaded again and the
                // board is restarted.
                LoadGameInfo();
                gameController.ReLoad();
            }
        }

        else if (GameApp.Mode == GameMode.Daily)
        {
            AY_ViewManager.defaultInstance.GotoScreenBack("HomeScreen");
        }

    }
    public void OnWin()
    {
        Player.LevelWinInfo info = new Player.LevelWinInfo();
        if (gameController.Mode == GameMode.Normal)
        {
            // Uses the result from HandleNormalLevelUp, which takes the press count. The default
            // info made above is never shown.
            info = GameApp.player.HandleNormalLevelUp(gameController.TryPressCount);
            AY_ViewManager.defaultInstance.DefPopupDialog("WinSubLevelDialog", info);
        }
    }
    public void OnPlayGroundBack()
    {
        if (gameController.Mode == GameMode.Normal)
        {
            AY_GTA.TrackeventLevelEnd(2, gameController.CurrentLevelInfo.mode, gameController.TryPressCount,
                gameController.CurrentLevelInfo.GetGTALevel());
            
            AY_ViewManager.defaultInstance.GotoScreenBack("SubLevelScreen");
        }
        if (gameController.Mode == GameMode.Daily)
        {
            // Daily play has no mode or level info here, so zeros are sent.
            AY_GTA.TrackeventLevelEnd(2, 0 , gameController.TryPressCount, 0);

            AY_ViewManager.defaultInstance.GotoScreenBack("HomeScreen");
        }
    }

    void LoadGameInfo()
    {
        // Only normal mode loads level data here. In daily mode this method does nothing.
        if (GameApp.Mode == GameMode.Normal)
        {
            gameController.NormalLevelInit(
                GameApp.levelMgr.GetLevelInfo(GameConst.GetLevelFileCateg(GameApp.player.currentModeIndex), GameApp.player.SelectedLevel),
                GameApp.player.SelectedLevel,
                GameApp.player.currentModeIndex,
                GameApp.player.IsNewLevel());
                
        }
    }
    
    public void OpenStackMentionBar()
    {
        AY_GTA.TrackeventTutorialView("tipstoreset","getstuck");
        StackMentionBar.SetActive(true);
        // Fades in from alpha 0 over 0.5 s.
        AY_Tween.UGUIFadeFrom(StackMentionBar, AY_Tween.Hash( "alpha", 0, "time", 0.5f, "easetype", AY_Tween.EaseType.linear));
            
        
        if (autoCloseStackMentionBar != null) StopCoroutine(autoCloseStackMentionBar);   // shown again: the bar's full time starts anew
        autoCloseStackMentionBar = AutoCloseStackMentionBar();
        StartCoroutine(autoCloseStackMentionBar);
    }

    IEnumerator AutoCloseStackMentionBar()
    {
        // The bar stays for 7 s, then fades out over 0.5 s. The extra 0.1 s wait lets the fade
        // finish before the bar is turned off, about 8.1 s in all.
        yield return new WaitForSeconds(7);
        AY_Tween.UGUIFadeTo(StackMentionBar, AY_Tween.Hash( "alpha", 0, "time", 0.5f, "easetype", AY_Tween.EaseType.linear));
        yield return new WaitForSeconds(0.6f);
        StackMentionBar.SetActive(false);
    }

    void OnADMouseUp()
    {
        // Fires when the interstitial ad is hidden, and passes false to the controller's
        // select-finish step.
        gameController.OnFinishSelect (false);
    }

    /// <summary>
    /// The int from onHintIncrease is ignored; the count is read again from the controller.
    /// </summary>
    private void UpdateHintCount(int useless) {
        gameController.HintCountUpdate();


    }
}
