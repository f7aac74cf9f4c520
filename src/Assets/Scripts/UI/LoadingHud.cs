/*
 * Blocks input while loading and lets two buttons end the wait. OnLoad records the start time and
 * the options from a dictionary. The stop button works only after cancel_time has passed. The
 * Android back button can be allowed to stop at once. Stopping sets a static cancel flag, hides
 * the loading hud and calls SetEnable.
 */
using UnityEngine;
using SYVORIX.UIFrame;
using System.Collections.Generic;

public class LoadingHud : AY_HudView
{

    float start_loading_time;
    bool allow_android_back_directly;
    float cancel_time = 8f;

    public override void OnInit()
    {
        base.OnInit();
        AY_ViewUtil.TransformFullParent(rectTransform);
        BtnActions.Add("btn_StopLoading", TimeoutStopLoading);
        BtnActions.Add("btn_AndroidBack", ForAndroidBackStopLoading);
    }

    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        // Both keys must be present and boxed as exactly float and bool; a missing key or a boxed
        // double throws.
        Dictionary<string, object> d = (Dictionary<string, object>)args;
        cancel_time = (float)d["cancel_time"];
        allow_android_back_directly = (bool)d["allow_android_back_directly"];
        start_loading_time = Time.time;
    }

    void TimeoutStopLoading()
    {
        // A cancel_time of 0 allows stopping at once. For example, with cancel_time 8 and a start
        // at 10 s, a press at 15 s is ignored and a press at 18 s stops.
        if ((cancel_time == 0) || (Time.time - start_loading_time >= cancel_time))
        {
            StopLoading();
        }
    }

    void ForAndroidBackStopLoading()
    {
        if (!allow_android_back_directly)
        {
            TimeoutStopLoading();
        }
        else
        {
            StopLoading();
        }
    }

    static void StopLoading()
    {
        AY_ViewManager.manual_cancel_loading = true;
        AY_ViewManager.SetLoadingHud(false);
        AY_ViewManager.defaultInstance.SetEnable();
    }
}
