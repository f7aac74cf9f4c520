/*
 * Applies text commands to the game state. A command goes first to AY_Backdoor.DealCommand, then
 * to GotoLevel, and only then to the fixed words below; processing stops at the first stage that
 * accepts it. The fixed words can grant or remove hint items, switch AY_IAPMgr test mode, write
 * level records for modes 4 to 9, or set test flags on GameApp.player. Each level-record write is
 * followed by a call to GameApp.player.GetLocalRecoder.
 */
using UnityEngine;
using RalbeVex.Public;
using System.Collections.Generic;


public class GameCheat
{
	static Dictionary<string, int> code;
    public static void ExcuteCheatCode(string code)
    {
		if (RalbeVex.Public.AY_Backdoor.DealCommand(code)) {
			return;
		} 
		if(GotoLevel(code,true)){
			return;
		}
		switch(code){
		case "rich":
			if(!AY_Backdoor.DealCommand("rich")){
				HintMgr.IncreaseHint(999, "5");
			}
			break;
		case "poor":
			// Consumes the whole current hint count, which leaves it at zero.
			AY_ItemMgr.ConsumeItem (GameConst.HintItemName, AY_ItemMgr.GetItemCount (GameConst.HintItemName));
			break;
		case "buyfree":
			AY_IAPMgr.isTestMode = true;
			break;
		case "buyfreeclose":
			AY_IAPMgr.isTestMode = false;
			break;
		case "unlock4":
			// Stores GameConst.BreakLevel (500) as mode 4's level record; the cases up to unlock9
			// do the same for their own mode.
			AY_Data.SetInt (GameConst.AppRecorder, RecordConst.GetLevelRecordKey (4), GameConst.BreakLevel, true);
			GameApp.player.GetLocalRecoder ();
			break;
		case "unlock5":
			AY_Data.SetInt (GameConst.AppRecorder, RecordConst.GetLevelRecordKey (5), GameConst.BreakLevel, true);
			GameApp.player.GetLocalRecoder ();
			break;
		case "unlock6":
			AY_Data.SetInt (GameConst.AppRecorder, RecordConst.GetLevelRecordKey (6), GameConst.BreakLevel, true);
			GameApp.player.GetLocalRecoder ();
			break;	
		case "unlock7":
			AY_Data.SetInt (GameConst.AppRecorder, RecordConst.GetLevelRecordKey (7), GameConst.BreakLevel, true);
			GameApp.player.GetLocalRecoder ();
			break;	
		case "unlock8":
			AY_Data.SetInt (GameConst.AppRecorder, RecordConst.GetLevelRecordKey (8), GameConst.BreakLevel, true);
			GameApp.player.GetLocalRecoder ();
			break;	
		case "unlock9":
			AY_Data.SetInt (GameConst.AppRecorder, RecordConst.GetLevelRecordKey (9), GameConst.BreakLevel, true);
			GameApp.player.GetLocalRecoder ();
			break;	
		case "unlockall":
			// Makes the same writes as unlock4 to unlock9 together, with one GetLocalRecoder call
			// after all six.
			for (int i = 4; i <= 9; i++) {
				AY_Data.SetInt (GameConst.AppRecorder,RecordConst.GetLevelRecordKey(i), GameConst.BreakLevel, true);
			}
			GameApp.player.GetLocalRecoder();
			break;
		case "showcon":
			GameApp.player._win_all_panel_test=true;
			break;
		case "showpack":
			GameApp.player._win_main_panel_test=true;
			break;
		case "showrate":
			GameApp.player._rate_test=true;
			break;


		}
    }
	/// <summary>
	/// Accepts "gotolevel&lt;mode&gt;_&lt;index&gt;". For "gotolevel5_120", Substring(9) leaves
	/// "5_120" and the split gives mode 5 and index 120. Parts after the second are ignored. A mode
	/// outside 4 to 15 or an index outside 1 to 500 returns false with nothing written.
	/// </summary>
	public static bool GotoLevel(string code,bool unlock_pack){
		if(code.Length<=9)return false;
		if (code.Substring (0,9) != "gotolevel") {
			return false;
		}
		code = code.Substring (9);
		string[] split=code.Split('_');
		if(split.Length<2){
			return false;
		}
		int mode,index;
		bool success=int.TryParse(split[0],out mode);
		if(!success){
			return false;
		}
		success=int.TryParse(split[1],out index);
		if(!success){
			return false;
		}
		if(mode<4||mode>15){
			return false;
		}
		if(index<1||index>GameConst.BreakLevel){
			return false;
		}

		if(unlock_pack){
			GameMethod.UnlockPack (mode);
		}

		int unlocked=AY_Data.GetInt(GameConst.AppRecorder,RecordConst.GetLevelRecordKey(mode),GameConst.InitLevel);
		// The record is only ever raised. A lower index returns true and keeps the stored value,
		// though the pack unlock above has already run.
		if(index<unlocked){
			return true;
		}

		AY_Data.SetInt (GameConst.AppRecorder,RecordConst.GetLevelRecordKey(mode), index, true);
		GameApp.player.GetLocalRecoder();

		return true;
	}
}
