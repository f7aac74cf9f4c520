/*
 * OnGUI hook gated by ifShow; its guarded block is empty, so nothing is drawn.
 */
using UnityEngine;
using SYVORIX.UIFrame;

public class TestHudView : MonoBehaviour
{
    public bool ifShow = false;

    void OnGUI ()
    {
        if (ifShow)
        {

        }
    }
}
