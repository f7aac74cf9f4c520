/*
 * Serves level data and pack progress for packs 4 to 9, and remembers which pack the latest win
 * newly unlocked.
 */
using SimpleJSON;
using RalbeVex.Public;

public class LevelMgr
{
	private int packUnlockedOnWin = 0;

	public void Init(){
		for (int i = 4; i <= 9; i++) {
			AY_Data.AddResourceCategory(GameConst.GetLevelFileCateg(i), "Data/" + GameConst.GetLevelFileCateg(i));
		}
	}

	public JSONNode GetLevelInfo(string categ, int level){
		return AY_Data.GetJsonNode(categ, level.ToString());
	}

	public string GetMainLevelName(int mainLevel){
		return AY_Localization.GetText("MainLevelN" + mainLevel);
	}

	public int GetPackTopLevel(int pack){
		return AY_Data.GetInt(GameConst.AppRecorder, RecordConst.GetLevelRecordKey(pack), GameConst.InitLevel);
	}

	public bool IsPackUnlocked(int pack){
		return AY_ItemMgr.GetItemCount(RecordConst.GetLevelUnlockItemKey(pack)) > 0;
	}

	// false only for the pack that the last win has just opened
	public bool IsPackAlreadyUnlocked(int pack){
		return IsPackUnlocked(pack) && pack != packUnlockedOnWin;
	}

	public void UnlockPackOnWin(int pack){
		// 0 means no fresh unlock (packs start at 4); a pack that was already open is not
		// recorded, so only a newly opened pack makes IsPackAlreadyUnlocked false.
		packUnlockedOnWin = IsPackUnlocked(pack) ? 0 : pack;
		GameMethod.UnlockPack(pack);
	}
}
