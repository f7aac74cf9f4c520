/*
 * Shows view-opening timings on screen while ifShow is set. The static start and end fields are
 * written by other code, and each *Time property is simply end minus start.
 */
using UnityEngine;
using SYVORIX.UIFrame;

public class TestInsTime : MonoBehaviour
{
    public bool ifShow = false;

    public static string ViewName;

    public static float StartAddLoad;
    public static float EndAddLoad;

    public static float StartAddInstatntiate;
    public static float EndAddInstatntiate;

    public static float OnInitBegin;
    public static float OnInitEnd;

    public static float StartOnEnterBegin;
    public static float StartOnEnterExit;

    /// <summary>
    /// For example, StartAddLoad 1.2 and EndAddLoad 1.5 give a LoadTime of 0.3. Static floats start
    /// at zero, so a pair that was never set reads 0.
    /// </summary>
    public static float LoadTime
    {
        get
        {
            return EndAddLoad - StartAddLoad;
        }
    }
    public static float InstatntiateTime
    {
        get
        {
            return EndAddInstatntiate - StartAddInstatntiate;
        }
    }
    public static float OnInitTime
    {
        get
        {
            return OnInitEnd - OnInitBegin;
        }
    }
    public static float OnEnterTime
    {
        get
        {
            // The result is StartOnEnterExit minus StartOnEnterBegin.
            return StartOnEnterExit - StartOnEnterBegin;
        }
    }

    void OnGUI ()
    {
        // The color is set on every OnGUI pass, before the ifShow check.
        GUI.color = Color.red;
        if (ifShow)
        {
            GUILayout.Label ("Open view name : " + ViewName);

            GUILayout.Label ("StartAddLoad : " + StartAddLoad);
            GUILayout.Label ("EndAddLoad : " + EndAddLoad);
            GUILayout.Label ("LoadTime : " + LoadTime);

            GUILayout.Label ("StartAddInstatntiate : " + StartAddInstatntiate);
            GUILayout.Label ("EndAddInstatntiate : " + EndAddInstatntiate);
            GUILayout.Label ("InstatntiateTime : " + InstatntiateTime);

            GUILayout.Label ("OnInitBegin : " + OnInitBegin);
            GUILayout.Label ("OnInitEnd : " + OnInitEnd);
            GUILayout.Label ("OnInitTime : " + OnInitTime);

            GUILayout.Label ("StartOnEnterBegin : " + StartOnEnterBegin);
            GUILayout.Label ("StartOnEnterExit : " + StartOnEnterExit);
            GUILayout.Label ("OnEnterTime : " + OnEnterTime);
        }
    }
}
