/*
 * Drives one sub-level button for the main level the player has selected. Init hooks the click
 * once. UpdateInfo stores the sub-level, writes its name and a line about its record and hint use,
 * then opens or dims the button. Clicking an open button puts its sub-level in the shared
 * SelectedButtonSublevel and dispatches "SubLevelBtnClick".
 */
using UnityEngine;
using SYVORIX;
using SYVORIX.UIFrame;
using UnityEngine.UI;

public class P_SubLevelBtn : MonoBehaviour {
    public AY_Button mButton;
    public GameObject Content;
    int subLevel = 0;

    public CanvasGroup mCanvasGroup;
    public Text LevelName;
    public Text LevelInfo;

    public static int SelectedButtonSublevel = 0;

    public int SubLevel {
        get {
            return subLevel;
        }
    }

    public bool ifOpen {
        get {
            return CheckIfOpen(subLevel);
        }
    }

    public void Init() {
        InitButton(this);
    }

    internal void UpdateInfo(int subLevel) {
        // subLevel is set first because the text and the open check both read it.
        SetPrivateField(this, subLevel);
        SetTextInfo(this);
        SetOpen(this, ifOpen);
    }

    void OnBtnClick() {
        if (ifOpen) {
            SelectedButtonSublevel = subLevel;
            AY_ViewManager.defaultInstance.Dispatch("SubLevelBtnClick");
        }
    }

    private static void InitButton(P_SubLevelBtn b) {
        b.mButton.OnBtnClick += b.OnBtnClick;
    }

    private static void SetPrivateField(P_SubLevelBtn b, int subLevel) {
        b.subLevel = subLevel;
    }

    private static void SetTextInfo(P_SubLevelBtn b) {
        b.LevelName.text = string.Format(AY_Localization.GetText("SubLevel1"), b.subLevel);
        // The status reads "SubLevelA1" when the level has a record and "SubLevelA2" otherwise. A
        // nonzero hint count is appended after three spaces, using "SubLevel3" for exactly one
        // hint and "SubLevel2" for more.
        bool hasRecord;
        int hintused;
        GameMethod.HintGetLevelUsedCount(GameApp.player.SelectedMainLevel, b.subLevel, GameApp.player.currentModeIndex, out hasRecord, out hintused);
        b.LevelInfo.text = hasRecord ? AY_Localization.GetText("SubLevelA1") : AY_Localization.GetText("SubLevelA2");
        if (hintused != 0) {
            if (hintused == 1)
                b.LevelInfo.text += "   " + string.Format(AY_Localization.GetText("SubLevel3"), hintused);
            else
                b.LevelInfo.text += "   " + string.Format(AY_Localization.GetText("SubLevel2"), hintused);
        }
    }

    private static void SetOpen(P_SubLevelBtn b, bool isOpen) {
        if (isOpen) {
            SetButtonOpen(b);
        }
        else {
            SetButtonClose(b);
        }
    }

    private static void SetButtonOpen(P_SubLevelBtn b) {
        b.mCanvasGroup.alpha = 1f;
        b.mCanvasGroup.interactable = true;
        b.mCanvasGroup.blocksRaycasts = true;
    }

    private static void SetButtonClose(P_SubLevelBtn b) {
        b.mCanvasGroup.alpha = 0.5f;
        b.mCanvasGroup.interactable = false;
        b.mCanvasGroup.blocksRaycasts = false;
    }

    /// <summary>
    /// Every sub-level of an earlier main level is open. In the top main level only sub-levels up
    /// to TopSubLevel are open, so with TopSubLevel 5, sub-level 6 is closed. Every sub-level of a
    /// later main level is closed.
    /// </summary>
    private static bool CheckIfOpen(int subLevel) {
        if (GameApp.player.SelectedMainLevel < GameApp.player.TopMainLevel) return true;
        if (GameApp.player.SelectedMainLevel == GameApp.player.TopMainLevel) return subLevel <= GameApp.player.TopSubLevel;
        return false;
    }
}
