/*
 * Tracks a daily puzzle whose level number is the count of days from a fixed reference date to
 * now, and shows or hides the daily button and logo from that. Init must run before the other
 * methods: it sets the reference date, hands FirstRunInit to GameMethod.ConditionEvent under a
 * named key, and loads the last finished and reached levels saved under "apprecorder". A button
 * click stores today's level as selected and starts it. DL_OnWin then records that level as
 * finished, grants one hint through HintMgr, and refreshes the button.
 */
using UnityEngine;
using System;
using RalbeVex.Public;
using DevelopEngine;
using UnityEngine.Events;
using SYVORIX.UIFrame;
using SimpleJSON;

public class DailyLevelUtils : MonoSingleton<DailyLevelUtils>
{
    #region Save
    DateTime checkTime;

    DateTime startGameTime;
    DateTime referenceTime;

    int lastFinishedLevel;
    int lastReachedLevel;
    int selectedDailyLevel;
    #endregion

    public GameObject btnDaily;
    public GameObject logoDaily;

    public void Init ()
    {
        referenceTime = new DateTime (2015, 12, 29);
        startGameTime = GameApp.Instance.AppStartTime;
        // Placed before the two loads below, so any values FirstRunInit saves during this call are
        // the ones that get read.
        GameMethod.ConditionEvent ("DailyPuzzleInit", FirstRunInit);
        lastFinishedLevel = AY_Data.GetInt ("apprecorder", "DailyLastFinishedLevel", 0);
        lastReachedLevel = AY_Data.GetInt ("apprecorder", "DailyLastReachedLevel", 0);
        UpdateDailyPuzzle ();
    }

    public void FirstRunInit ()
    {
        checkTime = DateTime.Now;
        int currentLevel;
        // If today is a valid level, it counts as reached and every earlier level as finished. For
        // example, day 40 saves reached 40 and finished 39; otherwise the saved values are reached
        // 1 and finished 0.
        bool ifInDaily = TimeToLevel (checkTime, out currentLevel);
        AY_Data.SetInt ("apprecorder", "DailyLastReachedLevel", ifInDaily ? currentLevel : 1);
        AY_Data.SetInt ("apprecorder", "DailyLastFinishedLevel", ifInDaily ? currentLevel - 1 : 0);
    }

    public void UpdateDailyPuzzle ()
    {
        checkTime = DateTime.Now;
        int currentLevel;
        bool ifInDaily = TimeToLevel (checkTime, out currentLevel);

        if (ifInDaily)
        {
            btnDaily.SetActive (true);
            // The logo is shown only while today's level is not finished.
            logoDaily.SetActive (!IfFinished (currentLevel));
        }
        else
        {
            btnDaily.SetActive (false);
        }
    }

    public void OnbtnDailyClick ()
    {
        // 首先更新数据
        checkTime = DateTime.Now;
        int currentLevel;
        bool ifInDaily = TimeToLevel (checkTime, out currentLevel);

        // 更新数据后
        if (ifInDaily)
        {
            selectedDailyLevel = currentLevel;

            // Raises the saved reached level and never lowers it.
            if (currentLevel > lastReachedLevel)
            {
                AY_Data.SetInt ("apprecorder", "DailyLastReachedLevel", currentLevel);
            }
            DL_StartLevel (currentLevel);
        }
        else
        {
            // Today is out of range, so the refresh hides the button.
            UpdateDailyPuzzle ();
        }
    }

    #region Calculate Level
    public bool TimeToLevel (DateTime aTime, out int level)
    {
        level = 0;
        // Valid levels are 1 to 352. For example, a diff of 0 or less, or of 353, returns false
        // with level 0. The result is also false when diff is below the last finished level, e.g.
        // last finished 10 and diff 9.
        int diff = GameMethod.DateDiff (referenceTime, aTime);
        if (diff <= 0 || diff > 352)
        {
            return false;
        }
        if (diff < lastFinishedLevel)
        {
            return false;
        }
        level = diff;
        return true;
    }
    #endregion

    #region Count Star
    public bool IfFinished (int level)
    {
        bool ifFinished = false;

        // Records are keyed by level number, and "n" marks a missing record. A level counts as
        // finished when the last character of its record is '1'.
        string dailyData = AY_Data.GetString ("dailyrecorder", level.ToString (), "n");
        if (dailyData != "n")
        {
            ifFinished = dailyData [dailyData.Length - 1] == '1';
        }

        return ifFinished;
    }
    public bool IfFormer (int level)
    {
        return level < AY_Data.GetInt ("apprecorder", "DailyLastFinishedLevel", 0);
    }
    #endregion

    #region PlayLevel
    public void DL_StartLevel (int level)
    {
        JSONNode data = AY_Data.GetJsonNode ("dl", level.ToString ());
        Debug.Log (data.ToString ());
    }
    internal void DL_OnWin (int tryPressCount)
    {
        // Reports the level end to AY_GTA with fixed values around the try count.
        AY_GTA.TrackeventLevelEnd (1, 999, tryPressCount, 0);
        GameMethod.ShowAD(); // 显示广告
        // Progress and the one-hint reward (source "3") apply only while IfFinished reports the
        // selected level as unfinished.
        if (!IfFinished (selectedDailyLevel))
        {
            lastFinishedLevel = selectedDailyLevel;
            AY_Data.SetInt ("apprecorder", "DailyLastFinishedLevel", selectedDailyLevel);
            HintMgr.IncreaseHint (1, "3");
        }
        UpdateDailyPuzzle ();
    }
    #endregion
}
