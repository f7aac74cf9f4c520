/*
 * Routes the Facebook logout, leaderboard, invite and share buttons through
 * FBUtils.CheckConnectedAndReachAndDispatch. When the check passes, the action runs at once. When
 * it fails, the method either shows FBDialog after recording a State in FBDialog.mState and
 * FBFailedDialog.mState, or starts the FBUtils.ConnectFB coroutine on GameApp.Instance and
 * continues from its callback. A successful connection goes through AfterConnectFB, which
 * dispatches "ConnectFB" and uploads the player's total score record. The share variants keep
 * flags in AY_Data under "apprecorder", so their callback reports true only the first time.
 */
using UnityEngine;
using RalbeVex.Public;
using System;
using System.Collections.Generic;
using SYVORIX.UIFrame;

public abstract class FBUtilsHelper
{
    /// <summary>
    /// Recorded in both dialog classes before a dialog or connection starts, so they can tell which
    /// flow the connect attempt belongs to.
    /// </summary>
    public enum State
    {
        ShareOnce,
        ShareStage,
        Invite,
        LeaderBoard,
        ShareLevel,
    }

    protected FBUtilsHelper ()
    {
    }

    /// <summary>
    /// LoadServer always returns true, so in the callbacks' "success &amp;&amp; AfterConnectFB()"
    /// checks the outcome rests on the connection result alone.
    /// </summary>
    public static bool AfterConnectFB ()
    {
        AY_ViewManager.defaultInstance.Dispatch ("ConnectFB");
        return LoadServer ();
    }

    static bool LoadServer ()
    {
        // Uploads GameMethod.GetTotalScoreRecord() under the key "Level" for the current user's
        // fbId.
        AY_Api.SetLargeFBData (AY_Facebook.me.fbId, new Dictionary<string, int> { { "Level", GameMethod.GetTotalScoreRecord () } });
        return true;
    }

    // ============ Logout ============
    static void DisConnectFB ()
    {
        AY_Facebook.DisConnect ();

        // Dispatched only after AY_Facebook.DisConnect has been called.
        AY_ViewManager.defaultInstance.Dispatch ("LogoutFB");
    }
    public static void OnbtnLogout ()
    {
        // If the check fails, logout does nothing further here.
        if (FBUtils.CheckConnectedAndReachAndDispatch ())
        {
            DisConnectFB ();
        }
    }

    // ================ LeaderBoard ==============
    public static void OnbtnLeaderBoard ()
    {
        if (FBUtils.CheckConnectedAndReachAndDispatch ())
        {
            // Already connected, so this runs the same callback a successful connect would,
            // including AfterConnectFB.
            ConnectCallbackLB (true);
        }
        else
        {
            // Both dialogs get State.LeaderBoard before FBDialog opens.
            FBFailedDialog.mState = State.LeaderBoard;
            FBDialog.mState = State.LeaderBoard;
            AY_ViewManager.defaultInstance.DefPopupDialog ("FBDialog");
        }
    }

    public static void ConnectLB ()
    {
        // ConnectLB and ReconnectLB have the same body: each starts a new connect coroutine ending
        // in ConnectCallbackLB.
        GameApp.Instance.StartCoroutine (FBUtils.ConnectFB (ConnectCallbackLB));
    }
    public static void ReconnectLB ()
    {
        GameApp.Instance.StartCoroutine (FBUtils.ConnectFB (ConnectCallbackLB));
    }
    static void ConnectCallbackLB (bool success)
    {
        if (success && AfterConnectFB ())
        {
            AY_ViewManager.defaultInstance.GotoScreenForward ("LeaderBoardScreen");
        }
        else
        {
            // Reached when the connection fails or AfterConnectFB returns false.
            AY_ViewManager.defaultInstance.DefPopupDialog ("FBFailedDialog");
        }
    }

    // ============== Invite =============
    public static void OnbtnInvite ()
    {
        if (FBUtils.CheckConnectedAndReachAndDispatch ())
        {
            // Takes the same path as a successful connect, ending at InviteDialog.
            ConnectCallbackInvite (true);
        }
        else
        {
            FBFailedDialog.mState = State.Invite;
            FBDialog.mState = State.Invite;
            AY_ViewManager.defaultInstance.DefPopupDialog ("FBDialog");
        }
    }

    public static void ConnectInvite ()
    {
        GameApp.Instance.StartCoroutine (FBUtils.ConnectFB (ConnectCallbackInvite));
    }
    public static void ReconnectInvite ()
    {
        GameApp.Instance.StartCoroutine (FBUtils.ConnectFB (ConnectCallbackInvite));
    }
    static void ConnectCallbackInvite (bool success)
    {
        if (success && AfterConnectFB ())
        {
            AY_ViewManager.defaultInstance.DefPopupDialog ("InviteDialog");
        }
        else
        {
            AY_ViewManager.defaultInstance.DefPopupDialog ("FBFailedDialog");
        }
    }

    // ================ Share ===============
    public static void OnbtnFBShareSimple (Action<bool> callback)
    {
        if (FBUtils.CheckConnectedAndReachAndDispatch ())
        {
            AY_Facebook.Share (callback, "app", 0);
        }
        else
        {
            // Unlike the other share methods, this sets no State, skips AfterConnectFB and shows
            // no dialog when the connection fails.
            GameApp.Instance.StartCoroutine (FBUtils.ConnectFB ((success) =>
            {
                if (success)
                {
                    AY_Facebook.Share (callback, "app", 0);
                }
            }));
        }
    }

    public static void OnbtnFBShareOnce (Action<bool> callback)
    {
        if (FBUtils.CheckConnectedAndReachAndDispatch ())
        {
            FBShareOnce (callback);
        }
        else
        {
            // Both dialogs are marked ShareOnce before the connection starts.
            FBFailedDialog.mState = State.ShareOnce;
            FBDialog.mState = State.ShareOnce;
            GameApp.Instance.StartCoroutine (FBUtils.ConnectFB ((success) =>
            {
                if (success && AfterConnectFB ())
                {
                    // Calls the whole method again, so the connected check runs a second time
                    // before sharing.
                    OnbtnFBShareOnce (callback);
                }
                else
                {
                    AY_ViewManager.defaultInstance.DefPopupDialog ("FBFailedDialog");
                }
            }));
        }
    }

    static void FBShareOnce (Action<bool> callback)
    {
        AY_Facebook.Share ((success) =>
        {
            // The callback runs only on the first successful share. After the flag is set, later
            // shares call it neither with true nor with false.
            if (success && !AY_Data.GetBool ("apprecorder", "FBShare", false))
            {
                AY_Data.SetBool ("apprecorder", "FBShare", true);
                AY_ViewManager.defaultInstance.Dispatch ("ShareFB");
                callback (true);
            }
        }, "app", 0);
    }

    public static void OnbtnFBShareIndex (int index, Action<bool> callback)
    {
        if (FBUtils.CheckConnectedAndReachAndDispatch ())
        {
            FBShareIndex (index, callback);
        }
        else
        {
            FBFailedDialog.mState = State.ShareLevel;
            FBDialog.mState = State.ShareLevel;
            GameApp.Instance.StartCoroutine (FBUtils.ConnectFB ((success) =>
            {
                if (success && AfterConnectFB ())
                {
                    OnbtnFBShareIndex (index, callback);
                }
                else
                {
                    AY_ViewManager.defaultInstance.DefPopupDialog ("FBFailedDialog");
                }
            }));
        }
    }

    /// <summary>
    /// Each index has its own flag. For example, index 3 uses the key "ShareIndex3". A repeat
    /// successful share calls callback(false), and a failed share never calls the callback.
    /// </summary>
    static void FBShareIndex (int index, Action<bool> callback)
    {
        AY_Facebook.Share ((success) =>
        {
            if (success)
            {
                if (!AY_Data.GetBool ("apprecorder", "ShareIndex" + index, false))
                {
                    AY_Data.SetBool ("apprecorder", "ShareIndex" + index, true);
                    AY_ViewManager.defaultInstance.Dispatch ("ShareFB");
                    callback (true);
                }
                else
                {
                    callback (false);
                }
            }
        }, "app", 0);
    }
}
