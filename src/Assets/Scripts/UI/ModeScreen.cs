/*
 * Mode selection screen. Six buttons map to mode ids 4 to 9, and both back buttons return to
 * HomeScreen. OnBtnSelectedMode checks the unlock state through GameApp.levelMgr. If the pack is
 * unlocked, it stores the id as the player's current mode and moves forward to MainLevelScreen.
 * Otherwise it shows the lock dialog.
 */
using SYVORIX.UIFrame;
public class ModeScreen : AY_ScreenView
{
    protected override void InitButton()
    {
        BtnActions.Add("btn_Mode4", BtnMode4);
        BtnActions.Add("btn_Mode5", BtnMode5);
        BtnActions.Add("btn_Mode6", BtnMode6);
        BtnActions.Add("btn_Mode7", BtnMode7);
        BtnActions.Add("btn_Mode8", BtnMode8);
        BtnActions.Add("btn_Mode9", BtnMode9);
        BtnActions.Add("btn_Back", BtnBack);
        BtnActions.Add("btn_AndroidBack", BtnBack);
        base.InitButton();
    }

    void BtnBack()
    {
        AY_ViewManager.defaultInstance.GotoScreenBack("HomeScreen");
    }

    void BtnMode4()
    {
        OnBtnSelectedMode(4);
    }
    void BtnMode5()
    {
        OnBtnSelectedMode(5);
    }
    void BtnMode6()
    {
        OnBtnSelectedMode(6);
    }
    void BtnMode7()
    {
        OnBtnSelectedMode(7);
    }
    void BtnMode8()
    {
        OnBtnSelectedMode(8);
    }
    void BtnMode9()
    {
        OnBtnSelectedMode(9);
    }

    /// <summary>
    /// Public and static, so the mode choice can be made without an instance of this screen.
    /// </summary>
    public static void OnBtnSelectedMode(int modeID)
    {
        if (GameApp.levelMgr.IsPackUnlocked(modeID))
        {
            GameApp.player.currentModeIndex = modeID;
            AY_ViewManager.defaultInstance.GotoScreenForward("MainLevelScreen");
        }
        else
        {
            // The dialog gets "previous_current" ids, for example mode 5 sends "4_5".
            AY_ViewManager.defaultInstance.DefPopupDialog("LockLetterDialog", (modeID - 1) + "_" + modeID);
        }
    }
}
