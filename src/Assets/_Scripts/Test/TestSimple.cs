/*
 * Debug button that logs the "levelup_reward" value from "appparams" (0 if absent). It then logs
 * the "WinMainLevel2" localized text with that value filled in through string.Format.
 */
using UnityEngine;
using RalbeVex.Public;


public class TestSimple : MonoBehaviour
{
    public bool ifShow = false;

    void OnGUI ()
    {
        if (ifShow)
        {
            if (GUILayout.Button ("levelreward"))
            {
                Debug.Log (AY_Data.GetInt ("appparams", "levelup_reward", 0));
                Debug.Log (string.Format (AY_Localization.GetText ("WinMainLevel2"), AY_Data.GetInt ("appparams", "levelup_reward", 0)));
            }
        }
    }
}
