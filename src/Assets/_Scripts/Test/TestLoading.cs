/*
 * While ifShow is set, shows debug buttons that turn the loading hud on and off through
 * AY_ViewManager.SetLoadingHud.
 */
using UnityEngine;
using SYVORIX.UIFrame;

public class TestLoading : MonoBehaviour
{
    public bool ifShow = false;

    void OnGUI ()
    {
        if (ifShow)
        {
            if (GUILayout.Button ("Start Loading"))
            {
                AY_ViewManager.SetLoadingHud (true, 8f, false);
            }
            if (GUILayout.Button ("Start Loading And Can't back"))
            {
                // Same call as the first button, but with 0 instead of 8 as the second argument.
                AY_ViewManager.SetLoadingHud (true, 0f, false);
            }
            if (GUILayout.Button ("Stop Loading"))
            {
                AY_ViewManager.SetLoadingHud (false, 8f, false);
            }
        }
    }
}
