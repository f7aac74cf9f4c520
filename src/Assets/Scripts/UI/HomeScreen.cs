/*
 * The home menu. On the first run of a new version it runs one-time data migrations keyed on the
 * version before the update, and may show a new-version dialog. Each load positions the screen
 * against the banner, shows the hint count, initializes daily levels and subscribes to
 * "UpdateHintCount". OnUnload removes that listener, so loads and unloads must stay paired. The
 * buttons navigate to other screens or dialogs, and Android back quits the app.
 */
using UnityEngine;
using SYVORIX.UIFrame;
using System.Collections;
using RalbeVex.Public;
using UnityEngine.UI;

public class HomeScreen : AY_ScreenView
{
    public Text HintCount;
    public override void OnInit()
    {
        base.OnInit();

        if (GameApp.NewVersionFirstRun)
        {
            OnNewVersionOnce();
        }
    }
    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        GameMethod.RectTransformSetBannerBottom(mADBannerMode, rectTransform);

        UpdateHintCountText();
        DailyLevelUtils.Instance.Init();
        viewManager.AddListener("UpdateHintCount", UpdateHintCountText);
    }



    void OnNewVersionOnce()
    {
        int currVersionNo = AY_Data.GetInt("appcfg", "ver", 0);
        // The per-version "VersionRun" flag is saved before the migrations run. Migrations and the
        // dialog therefore happen at most once for a given "ver" value, even if NewVersionFirstRun
        // is true again.
        if (!AY_Data.GetBool("apprecorder", "VersionRun" + currVersionNo, false))
        {
            AY_Data.SetBool("apprecorder", "VersionRun" + currVersionNo, true, true);
            OnVersionUpdateTo110Plus();
            OnVersionUpdateTo120Plus();
            int oldVersionNo = AY_RalbeVex.GetVersionBeforeUpdate();
            // Only a change in the version divided by ten shows the dialog. For example, old 115
            // and current 120 give 11 versus 12, so it shows; old 120 and current 121 both give
            // 12, so it does not.
            if (Mathf.FloorToInt(currVersionNo / 10f) > Mathf.FloorToInt(oldVersionNo / 10f))
            {
                // Runs on GameApp.Instance rather than this screen, so the coroutine does not
                // depend on this view staying active.
                GameApp.Instance.StartCoroutine(ShowNewVersionDialog());
            }
        }
    }

    void OnVersionUpdateTo110Plus()
    {
        // Applies to updates from below 110. It copies the "hintrecorder" node into mode 4's hint
        // recorder, stores the old "Level" plus one as mode 4's level record (for example 37
        // becomes 38), then reloads the player's local record.
        if (AY_RalbeVex.GetVersionBeforeUpdate() < 110)
        {
            AY_Data.SetJsonNode(GameConst.GetHintRecorder(4), AY_Data.GetJsonNode("hintrecorder"), true);
            int tempIndex = AY_Data.GetInt("apprecorder", "Level");
            tempIndex += 1;
            AY_Data.SetInt("apprecorder", RecordConst.GetLevelRecordKey(4), tempIndex, true);
            GameApp.player.GetLocalRecoder();
        }
    }

    void OnVersionUpdateTo120Plus()
    {
        if (AY_RalbeVex.GetVersionBeforeUpdate() < 120)
        {
            // Applies to updates from below 120. It grants mode 4's unlock item, then for packs 4
            // to 6 unlocks the next pack (5 to 7) when that pack's top level exceeds
            // GameConst.UnlockPackLevel.
            AY_ItemMgr.ReceiveItem(RecordConst.GetLevelUnlockItemKey(4));
            // need to bring the pack that have been finished but not get opened.
            for (int i = 4; i <= 6; i++)
            {
                //if top level > 300, unlock next 
                if (GameApp.levelMgr.GetPackTopLevel(i) > GameConst.UnlockPackLevel)
                {
                    GameMethod.UnlockPack(i + 1);
                }
            }
            GameApp.player.GetLocalRecoder();
        }
    }

    IEnumerator ShowNewVersionDialog()
    {
        // Waits one frame, then blocks input for 1.1 seconds, which covers the one-second wait
        // before the dialog appears.
        yield return null;
        viewManager.SetDisable(1.1f);
        yield return new WaitForSeconds(1f);
        AY_ViewManager.defaultInstance.DefPopupDialog("NewVersionDialog");
    }
    public override void OnUnload() {
        viewManager.RemoveListener("UpdateHintCount", UpdateHintCountText);
        base.OnUnload();
    }
    protected override void InitButton()
    {
        BtnActions.Add("btn_Play", BtnPlay);
        BtnActions.Add("btn_LeaderBoard", BtnLeaderBoard);
        BtnActions.Add("btn_Setting", BtnSetting);
        BtnActions.Add("btn_Shop", BtnShop);
        BtnActions.Add("btn_Dialy", BtnDaily);
        BtnActions.Add("btn_AndroidBack", BtnAndroidBack);
        base.InitButton();
    }
    static void BtnDaily()
    {
        AY_ViewManager.defaultInstance.GotoScreenForward("DailyScreen");
    }
    static void BtnLeaderBoard()
    {
        FBUtilsHelper.OnbtnLeaderBoard();
    }
    static void BtnSetting()
    {
        AY_ViewManager.defaultInstance.GotoScreenBack("SettingScreen");
    }
    static void BtnShop()
    {
        AY_ViewManager.defaultInstance.DefPopupDialog("ShopDialog");
    }
    static void BtnPlay()
    {
        AY_GTA.TrackeventStartClick("btn_Play");
        AY_ViewManager.defaultInstance.GotoScreenForward("ModeScreen");
    }
    void BtnAndroidBack()
    {
        Application.Quit();
    }
    void UpdateHintCountText()
    {
        HintCount.text = HintMgr.hintCount.ToString();
    }
}
