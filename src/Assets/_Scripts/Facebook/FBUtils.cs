/*
 * Static helpers for Facebook connection state and login that also check whether the device has a
 * network. CheckConnectedAndReachAndDispatch dispatches a "LogoutFB" view event when either the
 * Facebook session or the network is down, then returns whether both are up. ConnectFB is a
 * coroutine: it blocks the UI behind the loading hud, then reports the result to the callback,
 * returning false at once when there is no network.
 */
using UnityEngine;
using System;
using System.Collections;
using RalbeVex.Public;
using SYVORIX.UIFrame;

public abstract class FBUtils
{
    //===================CheckConnect===================
    protected FBUtils ()
    {

    }

    static bool ifNetReachable { get { return Application.internetReachability != NetworkReachability.NotReachable; } }

    public static bool CheckConnected ()
    {
        return AY_Facebook.IsConnectedAndUpdate ();
    }
    public static bool CheckConnectedAndReachAndDispatch ()
    {
        if (!AY_Facebook.IsConnectedAndUpdate () || !ifNetReachable)
        {
            AY_ViewManager.defaultInstance.Dispatch ("LogoutFB");
        }
        return AY_Facebook.IsConnectedAndUpdate () && ifNetReachable;
    }
    //===================CheckConnect===================
    public static IEnumerator ConnectFB (Action<bool> connectCallback)
    {
        // Waits one frame before touching the view manager.
        yield return null;
        AY_ViewManager.defaultInstance.SetDisable (0f);
        AY_ViewManager.SetLoadingHud (true, 8, false);
        if (!ifNetReachable)
        {
            AY_ViewManager.defaultInstance.SetEnable ();
            AY_ViewManager.SetLoadingHud (false, 8f, false);
            connectCallback (false);
        }
        else
        {
            AY_Facebook.Connect ((isSuccess) =>
            {
                AY_ViewManager.defaultInstance.SetEnable ();
                AY_ViewManager.SetLoadingHud (false, 8, false);
                // The callback is skipped when the view manager's manual_cancel_loading flag is
                // set, so the caller gets no answer in that case.
                if (!AY_ViewManager.manual_cancel_loading)
                {
                    connectCallback (isSuccess);
                }
            });
        }
    }
}
