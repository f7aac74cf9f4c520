using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// Playing pack 4 from the home screen: swiping words, hints, and what winning a level opens.
public class PlayTests
{
	// the top level of pack 4 (and the hints) as a saved game has them, then Play, pack 4, that level
	static string[] Play(string saved, params object[] lines)
	{
		// The saved game is written into the fresh data directory before the run, so the game
		// starts from it instead of from its defaults.
		string dir = GameRun.NewDataDir();
		File.WriteAllText(Path.Combine(dir, "apprecorder.jsn"), saved);
		return GameRun.Shows(GameRun.Play(dir, GameRun.Lines("tap btn_Play", "wait 1", "tap btn_Mode4", "wait 1", "tap btn_MainLevel", "wait 1",
			"tap btn_SubLevel", "wait 2", "tap btn_CloseDialog", "wait 1",   // the first how-to-play dialog
			GameRun.Lines(lines))));
	}

	/// <summary>
	/// Each cell is two digits, row first. The first is pressed, the rest entered in order, then
	/// released. Swipe("12", "11", "00", "01") on URP / ROS / -TI traces S, O, U, R.
	/// </summary>
	static string[] Swipe(params string[] cells)
	{
		// The 2.5 s wait lets a taken word's letters clear and fall before the next step runs.
		return GameRun.Lines("down " + cells[0], cells.Skip(1).Select(c => "enter " + c), "up", "wait 2.5");
	}

	/// <summary>
	/// Each letter still on the board is listed as its own line, "\n  " and then its row and column
	/// digits, so the match count is the letters left. A 3x3 board with one gap starts at 8.
	/// </summary>
	static int Letters(string show) { return Regex.Matches(show, "\n  [0-6][0-6]: ").Count; }

	static void Has(string show, params string[] texts) { foreach (string text in texts) Assert.Contains(text, show); }

	[Fact]
	public void Swipe_SpellsInTitle_WrongShakesBack_TapsOpenSwipeDialog_StuckBarOnce_ReloadRebuilds_WordsFall()
	{
		// level 21: URP / ROS / -TI (row 0 first), words TRIP and SOUR
		string[] shows = Play("{\"4letterlevel\":21}", "down 00", "enter 01", "show", "up", "wait 1", "show",
			"down 00", "up", "wait 0.5", "down 00", "up", "wait 0.5", "down 00", "up", "wait 1", "show", "tap btn_CloseDialog", "wait 1",
			Swipe("12", "11", "00", "01"), "show", "tap btn_Reload", "wait 8", "show",
			Swipe("12", "11", "00", "01"), "show", "tap btn_Reload", "wait 2",
			Swipe("12", "11", "00", "10"), Swipe("11", "01", "12", "02"), "show");
		// While the finger is still down, the title shows the letters traced so far: U then R.
		Assert.Contains("Title: UR\n", shows[0]);
		Assert.Contains("Title: Learner - 1\n", shows[1]);
		Assert.Equal(8, Letters(shows[1]));
		Assert.Contains("[SwipeDialog]", shows[2]);
		Assert.Equal(4, Letters(shows[3]));   // SOUR taken, so that TRIP cannot be traced
		Assert.Contains("StackMentionBar: Stuck?", shows[3]);
		Assert.Equal(8, Letters(shows[4]));
		Assert.DoesNotContain("StackMentionBar", shows[4]);
		Assert.Equal(4, Letters(shows[5]));
		Assert.DoesNotContain("StackMentionBar", shows[5]);   // once only
		Assert.Contains("[WinSubLevelDialog]", shows[6]);   // TRIP traced where its letters fell
	}

	[Fact]
	public void Hint_RevealsAndSpends_KeptOnReentry_AtZeroMoreHintOpensShop()
	{
		// level 1: SPAT
		string[] shows = Play("{\"hint\":4}", "tap btn_Hint", "tap btn_Hint", "tap btn_Hint", "wait 1", "show",
			"tap btn_Back", "wait 1", "tap btn_SubLevel", "wait 2", "tap btn_Hint", "wait 1", "show",
			Swipe("11", "10", "01", "00"), "wait 4", "show", "tap btn_MoreHint", "wait 1", "show");
		Has(shows[0], "HintCount: 1\n", "(btn_Hint)");
		Assert.Contains("HintCount: 0\n", shows[1]);   // the three letters were kept: the fourth ends the hints
		Assert.DoesNotContain("(btn_Hint)", shows[1]);
		Assert.DoesNotContain("(btn_MoreHint)", shows[1]);
		Has(shows[2], "Title: Novice - 2\n", "(btn_MoreHint)");
		Assert.DoesNotContain("(btn_Hint)", shows[2]);
		Assert.Contains("hint_1: $0.99", shows[3]);
	}

	[Fact]
	public void Win_CountsScore_MainLevelRewards_Level300UnlocksPack5_Level500FinishesGame()
	{
		// level 300: NSG / GAU / -NH, words HUNG and SNAG
		string[] shows = Play("{\"4letterlevel\":300}", Swipe("22", "12", "21", "10"), Swipe("01", "00", "11", "02"),
			"show", "wait 1", "show", "wait 3", "show", "tap btn_CloseDialog", "wait 1", "tap btn_AfterWinMainP", "wait 2", "show");
		Assert.Contains("WinSubText: 100% of AUTHOR done", shows[0]);
		// The score is still counting up at this point, so only its range is fixed. One second
		// later it reads 1200.
		Assert.Matches("Distance: Total score: 119[6-9]\n", shows[0]);
		Assert.Contains("Distance: Total score: 1200\n", shows[1]);
		// These strings are what the dialog shows, spelling included, so they must match it
		// exactly.
		Has(shows[2], "FinishMain: You finished AUTHOR!", "Bonues: Bonus: 3 hints", "UnlockLetter: The 5-letter pack is unlocked!");
		Has(shows[3], "Title: Critic - 1\n", "HintCount: 13\n");

		// level 500: SHAF / ORIA / RP-- / TL--, words SORT, FAIL, HARP
		shows = Play("{\"4letterlevel\":500}", Swipe("00", "10", "20", "30"), Swipe("01", "02", "11", "21"), Swipe("03", "13", "02", "01"),
			"wait 3", "show");
		Assert.Contains("FinishGameText: You solved all the 4-letter levels!", shows[0]);
	}
}
