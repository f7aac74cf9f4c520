/*
 * Drives the settings screen: toggles sound and reflects it in the label and icons, shows the
 * logout button while a Facebook connection is reported, and routes buttons to restore purchases,
 * app rating, the support web view, invites, the redeem screen and popup dialogs. Logout
 * visibility follows ConnectFB and LogoutFB events, which OnInit subscribes and OnExitBegin
 * removes. Repeated taps on btn_Cheat can reveal CheatBtn.
 */
using SYVORIX.UIFrame;
using RalbeVex.Public;
using UnityEngine;
using UnityEngine.UI;
public class SettingScreen : AY_ScreenView
{
    /// <summary>
    /// Static, so once unlocked the cheat button stays shown for every later SettingScreen instance
    /// in the running process.
    /// </summary>
    private static bool ifCheat = false;
    public GameObject CheatBtn;
    public GameObject LogoutBtn;
    public Text Version;
    public Text SoundText;
    public GameObject SoundOn;
    public GameObject SoundOff;
    
    /// <summary>
    /// Taps counted by DealCheat, and the Time.time of the first tap in the current window.
    /// </summary>
    int cheatCount;
    float timer;
    
    public override void OnInit()
    {
        AY_ViewUtil.TransformFullParent(rectTransform);
        base.OnInit();
        viewManager.AddListener("ConnectFB", OpenLogout);
        viewManager.AddListener("LogoutFB", CloseLogout);
        // Sets the starting visibility of CheatBtn and LogoutBtn and the sound and version labels
        // from current state, since the listeners above only react to later changes.
        SetCheatMode();   
        SetLogoutByConnected();
        UpdateSoundText();
        UpdateVersionText();
    }
    
    public override void OnExitBegin()
    {
        viewManager.RemoveListener("ConnectFB", OpenLogout);
        viewManager.RemoveListener("LogoutFB", CloseLogout);
        base.OnExitBegin();
    }

    
    protected override void InitButton()
    {
        BtnActions.Add("btn_OutSetting", BtnOutSetting);
        BtnActions.Add("btn_Cheat", BtnCheat);
        BtnActions.Add("btn_Sound", BtnSound);
        BtnActions.Add("btn_HTPSetting", BtnHowToPlay);
        BtnActions.Add("btn_Restore", BtnRestore);
        BtnActions.Add("btn_Invite",BtnInvite);
        BtnActions.Add("btn_ToAppConfig",BtnToAppConfig);
        BtnActions.Add("btn_Support",BtnSupport);
        BtnActions.Add("btn_Redeem",BtnRedeem);
        BtnActions.Add("btn_Logout",BtnLogout);
        BtnActions.Add("btn_CheatDialog",BtnCheatDialog);
        BtnActions.Add("btn_AndroidBack",BtnOutSetting);
        base.InitButton();
    }
    
    
    void BtnRestore()
    {

        AY_ViewManager.defaultInstance.SetDisable();
        AY_ViewManager.SetLoadingHud(true, 8 );
        // The restore runs through GameMethod.IENextFrameMethod after the view manager is disabled
        // and the HUD shown; its callback re-enables the view manager and hides the HUD whether or
        // not success is true.
        GameMethod.IENextFrameMethod(() =>
            {
                
                AY_ItemMgr.Restore(success =>
                {
                    
                    AY_ViewManager.defaultInstance.SetEnable();
                    AY_ViewManager.SetLoadingHud(false, 8);
                    
                });

            });
        
        

    }
    
    void SetLogoutByConnected()
    {
        if (FBUtils.CheckConnectedAndReachAndDispatch())
        {
            OpenLogout();
        }
        else
        {
            CloseLogout();
        }
    }
    
    void OpenLogout()
    {
        if (LogoutBtn)
        {
            LogoutBtn.SetActive(true);
        }
    }
    
    void CloseLogout()
    {
        if (LogoutBtn)
        {
            LogoutBtn.SetActive(false);
        }
    }
    /// <summary>
    /// While the support web view is open, this only hides it, so the Android back button closes
    /// support before leaving for HomeScreen.
    /// </summary>
    void BtnOutSetting()
    {
        if (AY_WebView.IsWebViewShown())
        {
            AY_WebView.HideSupport();
            return;
        }
        
        SetDisable(0);
        AY_ViewManager.defaultInstance.GotoScreenForward("HomeScreen");
    }

    void BtnCheat()
    {
        DealCheat();
    }
    void BtnSound()
    {
        AY_AudioMgr.soundMute  = !AY_AudioMgr.soundMute;
        UpdateSoundText();
    }
    
    void BtnHowToPlay()
    {
        AY_GTA.TrackeventTutorialView("howtoplay","btn_HTPSetting");
        SYVORIX.UIFrame.AY_ViewManager.defaultInstance.DefPopupDialog("HowToPlayDialog");
    }
    
    void BtnInvite()
    {
        FBUtilsHelper.OnbtnInvite();
    }

    void BtnToAppConfig()
    {
        AY_GTA.TrackeventRateClick("btn_ToAppConfig");
        AY_RalbeVex.RateApp();
    }

    void BtnSupport()
    {
        AY_WebView.ShowSupport();
    }

    void BtnRedeem()
    {
        SetDisable(0);
        AY_ViewManager.defaultInstance.GotoScreenBack("RedeemScreen");

    }

    void BtnLogout()
    {
        AY_ViewManager.defaultInstance.DefPopupDialog("LogoutDialog");
    }

    void BtnCheatDialog()
    {
        AY_ViewManager.defaultInstance.DefPopupDialog("CheatDialog");
    }

    void UpdateSoundText()
    {
        var soundOn = !AY_AudioMgr.soundMute;
        SoundText.text = soundOn ? "<color=#FAB043>SOUND ON</color>" : "<color=#3F76AF>SOUND OFF</color>";
        SoundOn.SetActive(soundOn);
        SoundOff.SetActive(!soundOn);
    }

    void UpdateVersionText()
    {
        Version.text = "VERSION: " + AY_Data.GetString("appcfg","ver_string");
    }

    /// <summary>
    /// Unlocks cheat mode after 30 taps within 15 seconds of the first: the first tap sets the
    /// count to 1 and stores the time, later taps inside the window add 1, and a tap after the
    /// window resets the count to 0 without counting itself, so the next tap opens a new window.
    /// Once ifCheat is set, further taps are ignored.
    /// </summary>
    void DealCheat()
    {
        if(ifCheat == false)
        {
            if(cheatCount==0)
            {
                cheatCount++;
                timer = Time.time;
            }
            else if(Time.time - timer<=15 && Time.time - timer>=0)
            {
                cheatCount++;
            }
            else
            {
                cheatCount = 0;
            }
            if(cheatCount>=30)
            {
                ifCheat=true;
                SetCheatMode();
            }
        }
    }
    
    void SetCheatMode ()
    {
        if (ifCheat)
        {
            OpenCheatMode();
        }
        else
        {
            CloseCheatMode();
        }
    }
    
    void CloseCheatMode()
    {
        CheatBtn.SetActive(false);
    }
    void OpenCheatMode() {
        CheatBtn.SetActive(true);
    }
}
