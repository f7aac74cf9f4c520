// The game model through its real code: progress per pack, level-up, pack unlock, cheats, hint records, level data.
using System.Collections.Generic;
using RalbeVex.Public;
using Xunit;

public class ModelTests
{
	// a new install and a new player as GameApp makes it
	static Player NewPlayer()
	{
		// Every test below calls this, so each one starts on a fresh data folder with no saved
		// records.
		GameRun.Install();
		GameApp.levelMgr.Init();
		GameApp.Mode = GameMode.Normal;
		GameApp.player = new Player();
		GameApp.player.InitData(false, null);
		return GameApp.player;
	}

	[Fact]
	public void NewPlayer_StartsPack4AtLevel1WithOnlyPack4Open()
	{
		Player player = NewPlayer();
		Assert.Equal(4, player.currentModeIndex);
		Assert.Equal(1, player.TopMainLevel);
		Assert.Equal(1, player.TopSubLevel);
		Assert.True(player.IsNewLevel());
		Assert.True(GameApp.levelMgr.IsPackUnlocked(4));
		Assert.False(GameApp.levelMgr.IsPackUnlocked(5));
	}

	[Fact]
	public void LevelUp_NewLevelWritesRecordAndMovesOn_OldLevelKeepsRecord()
	{
		Player player = NewPlayer();
		Player.LevelWinInfo info = player.HandleNormalLevelUp(3);
		Assert.True(info.IsNewLevel);
		Assert.Equal(4, info.Mode);
		// After level 1 is won, pack 4's level record reads 2, the same value SelectedLevel moves
		// to.
		Assert.Equal(2, AY_Data.GetInt(GameConst.AppRecorder, RecordConst.GetLevelRecordKey(4)));
		Assert.Equal(2, player.SelectedLevel);

		// Writes level 1 back into the two selection fields through the out parameters, so the
		// next win is a replay.
		GameMethod.ConvertLevel(1, out player.SelectedMainLevel, out player.SelectedSubLevel);   // level 1 again
		info = player.HandleNormalLevelUp(1);
		Assert.False(info.IsNewLevel);
		// A replay reports Mode 0 instead of the pack number and leaves the record at 2.
		Assert.Equal(0, info.Mode);
		Assert.Equal(2, AY_Data.GetInt(GameConst.AppRecorder, RecordConst.GetLevelRecordKey(4)));
	}

	[Fact]
	public void Cheats_MoveRecordsAndHints()
	{
		Player player = NewPlayer();
		// The cheat code writes pack 4's top level as 12; the player's TopMainLevel then reads 2.
		GameCheat.ExcuteCheatCode("gotolevel4_12");
		Assert.Equal(12, GameApp.levelMgr.GetPackTopLevel(4));
		Assert.Equal(2, player.TopMainLevel);
		GameCheat.ExcuteCheatCode("unlockall");
		Assert.Equal(500, GameApp.levelMgr.GetPackTopLevel(9));
		int hints = HintMgr.hintCount;
		GameCheat.ExcuteCheatCode("rich");
		Assert.Equal(hints + 999, HintMgr.hintCount);
		GameCheat.ExcuteCheatCode("poor");
		Assert.Equal(0, HintMgr.hintCount);
	}

	[Fact]
	public void HintRecord_CountsUsedHintsAndSolved()
	{
		NewPlayer();
		// Writes a hint record for level 7 of pack 4 straight into the hint store, as the game
		// would save it.
		AY_Data.SetString(GameConst.GetHintRecorder(4), "7", "q_2_1_1_0_0_1");
		bool solved;
		int used;
		GameMethod.HintGetLevelUsedCount(7, 4, out solved, out used);
		Assert.True(solved);
		Assert.Equal(3, used);
	}

	[Fact]
	public void LevelData_EveryLevelOfEveryPackIsPlayable()
	{
		NewPlayer();
		for (int pack = 4; pack <= 9; pack++) {
			for (int level = 1; level <= GameConst.BreakLevel; level++) {
				// The level text comes from the pack's level file; LevelInfo parses it into the
				// map size, the letter queue and the word list.
				LevelInfo info = new LevelInfo(GameApp.levelMgr.GetLevelInfo(GameConst.GetLevelFileCateg(pack), level), level, pack);
				int k = info.mapSize;
				Assert.Equal(k * k, info.queue.Length);
				char[,] map = new char[k, k];
				// The queue is laid out row by row: for k = 4, index 5 goes to row 1, column 1.
				for (int i = 0; i < k * k; i++) map[i / k, i % k] = info.queue[i];
				// Pack n holds n-letter words, so the pack number is also the length of each word.
				Assert.All(info.words, w => Assert.Equal(pack, w.Length));
				// The pack/level message names the first level whose grid is stuck.
				Assert.False(LevelFactory.ifMapStuck(map, k, new List<string>(info.words)), pack + "/" + level);
			}
		}
	}
}
