/*
 * While ifShow is set, a debug button queues an "AddHintHud" hud for the next frame with Count and
 * Mode joined by an underscore, e.g. Count 3 and Mode 1 give "3_1".
 */
using UnityEngine;
using SYVORIX.UIFrame;

public class TestAddHintHud : MonoBehaviour
{
    public bool ifShow = false;
    public int Count = 0;
    public int Mode = 0;

    void OnGUI ()
    {
        if (ifShow)
        {
            if (GUILayout.Button ("HudShow"))
            {
                GameMethod.IENextFrameMethod (() =>
                {
                    AY_ViewManager.defaultInstance.AddHud ("AddHintHud", AY_EffectType.None, Count + "_" + Mode);
                });
            }
        }
    }
}
