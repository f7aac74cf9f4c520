/*
 * Gathers static helpers shared by the game screens. Once-only events keep a done flag per event
 * name in the AY_Data section "eventrecorder". Delayed calls run as coroutines on
 * GameApp.Instance. Level helpers convert between a flat level number and a main/sub pair, decode
 * stored hint records, and compute scores from the per-mode level record that GameCheat also
 * writes under GameConst.AppRecorder.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;
using SYVORIX.UIFrame;
using RalbeVex.Public;

public static class GameMethod {
	public static string eventConfig="eventrecorder";
    /// <summary>
    /// Runs the action at most once per event name. The flag is written after the action, so if the
    /// action throws, the flag stays unset and the next call runs the action again.
    /// </summary>
    public static void ConditionEvent(string eventName, Action conditionEvent)
    {
		if (!AY_Data.GetBool(eventConfig,eventName)) {
			conditionEvent ();
			AY_Data.SetBool (eventConfig, eventName, true, true);
		}
    }

	/// <summary>
	/// The flag is set only when the callback returns true, so the callback runs on every call
	/// until it first succeeds, and never after that.
	/// </summary>
	public static void ConditionEvent(string eventName, Func<bool> conditionEvent, int isBoolcallback = 0)
    {
        if (!AY_Data.GetBool(eventConfig, eventName) && conditionEvent())
        {	
			AY_Data.SetBool (eventConfig, eventName, true, true);
        }
    }

    public static int DateDiff(DateTime dateStart, DateTime dateEnd)
    {
        // Passing through the short date string drops the time of day, so 23:00 to 01:00 the next
        // day counts as 1 day, not 0.
        DateTime d1 = Convert.ToDateTime(dateStart.ToShortDateString());
        DateTime d2 = Convert.ToDateTime(dateEnd.ToShortDateString());
        return (d2 - d1).Days;
    }

    /// <summary>
    /// 是否顯示評分視窗
    /// </summary>
    /// <returns></returns>
    public static bool CheckRatePop()
    {

        if (GameApp.player._rate_test)
        {
            return true;
        }
		if (!AY_Data.GetBool(GameConst.AppRecorder,RecordConst.HaveClickRate))
		{
			int selectedMainLevel = GameApp.player.SelectedMainLevel;
			// These are main levels 3, 7, 11, 15, 19 and 23, every fourth one, and they apply only
			// until the rate button has been clicked.
			if (selectedMainLevel == 3 || selectedMainLevel == 7 || selectedMainLevel == 11 || selectedMainLevel == 15 || selectedMainLevel == 19 || selectedMainLevel == 23)
			{
				return true;
			}
        }
        return false;
    }
    /// <summary>
    /// 開啟下個關卡包 result = true 會開啟分享畫面
    /// </summary>
    /// <returns></returns>
    public static bool CheckUnlockPackOnWin()
    {
		if (GameApp.Mode == GameMode.Normal)
        {
            //300
			if (GameApp.player.SelectedLevel == GameConst.UnlockPackLevel+1)
            {
				int packIndex = GameApp.player.currentModeIndex;
				// Fires only on level 301 of normal mode, and only when the current pack is below
				// 9 and the next pack is still locked.
				if (packIndex < 9 && !GameApp.levelMgr.IsPackAlreadyUnlocked (packIndex+1)) {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// 顯示關卡廣告
    /// </summary>
    public static void ShowAD()
    {
		GameMethod.IEDelayMethod (0.5f, delegate { 
			AY_RalbeVex.ShowADInterstitial("levelend"); });
    }
    /// <summary>
    /// 選單依據AD Type位置
    /// </summary>
    /// <param name="tran"></param>
    public static void RectTransformSetBannerBottom(RalbeVex.Public.ADBannerMode mode, RectTransform tran)
    {
		if (AY_RalbeVex.IsADBannerWillShow(mode, "default"))
        {
			AY_ViewUtil.TransformSetBottomOffset(tran, AY_RalbeVex.GetADBannerHeight());
        }
    }
    /// <summary>
    /// 依據GameApp加延遲callback
    /// </summary>
    /// <param name="delay"></param>
    /// <param name="callback"></param>
    public static void IEDelayMethod(float delay, Action callback)
    {
        // The coroutine runs on GameApp.Instance, so the callback never fires if that object is
        // disabled or destroyed before the delay ends.
        GameApp.Instance.StartCoroutine(IEDelay(delay, callback));
    }

    private static IEnumerator IEDelay(float delay, Action callback)
    {

        yield return new WaitForSeconds(delay);
        callback();
    }
    /// <summary>
    /// 依據GameApp延遲到next Frame callback
    /// </summary>
    /// <param name="callback"></param>
    public static void IENextFrameMethod(Action callback)
    {
        GameApp.Instance.StartCoroutine(IENextFps(callback));
    }

    private static IEnumerator IENextFps(Action callback)
    {
        yield return null;
        callback();
    }

    public static void HintGetLevelUsedCount(int level, int mode, out bool isSolved, out int hintCount)
    {
        hintCount = 0;
        isSolved = false;
		// A missing record reads as "n", which leaves isSolved false and hintCount 0.
		string record=AY_Data.GetString (GameConst.GetHintRecorder (mode) ,level.ToString(), "n");
		
        if (record != "n")
        {
			isSolved = record[record.Length - 1] == '1';
            hintCount = 0;
			if(record[0]!='q'){
				// In plain records, the first Length/2-1 characters are single digits that get
				// summed. For "210101", this takes "21" and gives 3; the last '1' marks it solved.
				string digits=record.Substring(0,record.Length/2-1);
	            foreach (char digit in digits)
	            {
	                hintCount += int.Parse(digit.ToString());
	            }
			}
			else{
				// In records starting with 'q', (parts-3)/2 numbers after the first '_' are
				// summed. "q_2_3_0_0_0_1" has 7 parts, so it sums 2 and 3 to get 5.
				string[] parts=record.Split('_');
				for (int i = 0; i < (parts.Length-3)/2; i++) {
					hintCount+=int.Parse(parts[i+1]);
				}
			}
        }
    }

    public static void HintGetLevelUsedCount(int mainLevel, int subLevel, int mode, out bool isSolved, out int hintCount)
    {
        int level = 0;
        ConvertLevel(mainLevel, subLevel, out level);
        HintGetLevelUsedCount(level, mode, out isSolved, out hintCount);
    }

    /// <summary>
    /// Main levels 1 and 2 hold 10 levels each; later ones hold 20. Level 45 gives 45/20+2 = 4 and
    /// 45%20 = 5, so main 4 sub 5. Level 40 gives main 3 sub 20, because a multiple of 20 closes
    /// the previous main level.
    /// </summary>
    public static void ConvertLevel(int level, out int mainLevel, out int subLevel)
    {
        int ml = 0;
        int sl = 0;
        if (level <= 10)
        {
            ml = 1;
            sl = level;
        }
        else if (level <= 20)
        {
            ml = 2;
            sl = level - 10;
        }
        else
        {
            ml = level / 20 + 2;
            if (level % 20 == 0)
                ml = ml - 1;
            sl = level % 20;
            if (sl == 0)
                sl = 20;
        }
        mainLevel = ml;
        subLevel = sl;
    }

    public static void ConvertLevel(int mainLevel, int subLevel, out int level)
    {
        int lvl = 0;
        // Inverse of the split above: main 4 sub 5 adds 10+10+20, then 5, giving 45.
        for (int i = 1; i < mainLevel; i++)
        {
            if (i < 3)
            {
                lvl += 10;
            }
            else
            {
                lvl += 20;
            }
        }
        lvl += subLevel;
        level = lvl;
    }
    public static int ConvertLevel(int mainLevel, int subLevel)
    {
        int lvl = 0;
        for (int i = 1; i < mainLevel; i++)
        {
            if (i < 3)
            {
                lvl += 10;
            }
            else
            {
                lvl += 20;
            }
        }
        lvl += subLevel;
        return lvl;
    }

	public static int GetTotalScoreRecord(){
		int total=0;
		for (int i = 4; i <= 9; i++) {
			// Takes the stored level minus one, floored at zero, times the mode number. Mode 5
			// storing 121 adds 600; an absent record (InitLevel 1) adds 0.
			int levelrecord=AY_Data.GetInt(GameConst.AppRecorder,RecordConst.GetLevelRecordKey(i),GameConst.InitLevel)-1;
			if(levelrecord<0)levelrecord=0;
			total+=levelrecord*i;
		}
		return total;
	}
    public static int GetModeScoreRecord(int index)
    {
		int levelrecord=AY_Data.GetInt(GameConst.AppRecorder,RecordConst.GetLevelRecordKey(index),GameConst.InitLevel)-1;
		if(levelrecord<0)levelrecord=0;
        return levelrecord*index;
    }

    public static int GetScoreRecord(int index,int level)
    {
        return (level-1)*index;
    }

    /// <summary>
    /// 前340關, 降4
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public static float SolvePercentGet(int level)
    {
        float rate = 0f;
        // Returns a rate in percent, computed piecewise. Levels 1-340 use a quadratic (level 100
        // gives about 82.7). Levels 341-479 are linear (400 gives 5.83), and 480-580 are linear
        // again (500 gives 0.85). The result is clamped to 0-100, so above 580 it is 0. Zero and
        // negative levels fall into the second branch, so level 0 gives 21.43.
        if (level > 0 && level <= 340)
        {
            rate = 100.42f-level*0.14f-level*level*0.00037f;
        }
        else if (level < 480)
        {
            rate = 21.43f - 0.039f * level;
        }
        else if (level <= 580)
        {
            rate = 6.05f - 0.0104f * level;
        }
        if (rate > 100)
        {
            rate = 100;
        }
        if (rate < 0)
        {
            rate = 0;
        }
        return rate;
    }

	public static void UnlockPack(int packID)
    {
		// Grants one unlock item only while the count is zero, so repeated calls leave the count
		// at one instead of stacking.
		if(AY_ItemMgr.GetItemCount(RecordConst.GetLevelUnlockItemKey(packID)) == 0){
			 AY_ItemMgr.ReceiveItem(RecordConst.GetLevelUnlockItemKey(packID), 1);
		}
    }

}
