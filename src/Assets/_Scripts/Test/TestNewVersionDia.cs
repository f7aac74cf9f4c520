/*
 * While ifShow is set, a debug button opens the "NewVersionDialog" popup through the default view
 * manager.
 */
using UnityEngine;
using SYVORIX.UIFrame;

public class TestNewVersionDia : MonoBehaviour
{
    public bool ifShow = false;

    void OnGUI ()
    {
        if (ifShow)
        {
            if (GUILayout.Button ("show NewVersionDia"))
            {
                AY_ViewManager.defaultInstance.DefPopupDialog ("NewVersionDialog");
            }
        }
    }
}
