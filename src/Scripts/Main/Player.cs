/*
 * Holds the player's level position per mode and records progress when a level is won. records
 * caches each pack's top level (indices 4 to 9) from LevelMgr. SelectedMainLevel and
 * SelectedSubLevel pair into one level number through GameMethod.ConvertLevel. HandleNormalLevelUp
 * compares that number with the top to save progress, unlock the next pack and advance the
 * selection.
 */
using RalbeVex.Public;

public class Player
{
	public class LevelWinInfo
	{
		public bool IsNewLevel;
		public bool IsMainLevelFinished;
		public bool IsAllLevelFinished;
		public int SelectedMainLevel;
		public int SelectedSubLevel;
		// the score gained
		public int Mode;
	}

	public int currentModeIndex = 4;
	public int SelectedMainLevel = 1;
	public int SelectedSubLevel = 1;
	public bool _win_all_panel_test = false;
	public bool _win_main_panel_test = false;
	public bool _rate_test = false;
	private int[] records = new int[10];

	public int SelectedLevel {
		get { return GameMethod.ConvertLevel(SelectedMainLevel, SelectedSubLevel); }
	}

	public int TopMainLevel {
		get { int main, sub; GameMethod.ConvertLevel(records[currentModeIndex], out main, out sub); return main; }
	}

	public int TopSubLevel {
		get { int main, sub; GameMethod.ConvertLevel(records[currentModeIndex], out main, out sub); return sub; }
	}

	public void InitData(bool reset, object args){
		GetLocalRecoder();
	}

	public void GetLocalRecoder(){
		for (int i = 4; i <= 9; i++) {
			records[i] = GameApp.levelMgr.GetPackTopLevel(i);
		}
	}

	public bool IsNewLevel(){
		return SelectedLevel == records[currentModeIndex];
	}

	public LevelWinInfo HandleNormalLevelUp(int tries){
		int level = SelectedLevel;
		LevelWinInfo info = new LevelWinInfo();
		info.IsNewLevel = IsNewLevel();
		info.SelectedMainLevel = SelectedMainLevel;
		info.SelectedSubLevel = SelectedSubLevel;
		// Main levels 1 and 2 end at sub level 10, later ones at GameConst.BreakSubLevel.
		info.IsMainLevelFinished = SelectedSubLevel == (SelectedMainLevel <= 2 ? 10 : GameConst.BreakSubLevel);
		info.IsAllLevelFinished = level == GameConst.BreakLevel;
		// Only winning the top level saves progress: both the stored and the cached top move to
		// level + 1.
		if (info.IsNewLevel) {
			AY_Data.SetInt(GameConst.AppRecorder, RecordConst.GetLevelRecordKey(currentModeIndex), level + 1, true);
			records[currentModeIndex] = level + 1;
			info.Mode = currentModeIndex;
			if (level == GameConst.UnlockPackLevel && currentModeIndex < 9) {
				GameApp.levelMgr.UnlockPackOnWin(currentModeIndex + 1);
			}
		}
		// At the final level the selection stays put; otherwise it moves on to the next level.
		if (level < GameConst.BreakLevel) {
			GameMethod.ConvertLevel(level + 1, out SelectedMainLevel, out SelectedSubLevel);
		}
		return info;
	}
}
