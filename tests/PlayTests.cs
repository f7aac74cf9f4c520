using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// Playing pack 4 from the home screen: swiping words, hints, and what winning a level opens.
public class PlayTests
{
	// the top level of pack 4 (and the hints) as a saved game has them, then Play, pack 4, that level
	static string[] Play(string saved, params string[] lines)
	{
		string dir = GameRun.NewDataDir();
		File.WriteAllText(Path.Combine(dir, "apprecorder.jsn"), saved);
		string[] start = { "tap btn_Play", "wait 1", "tap btn_Mode4", "wait 1", "tap btn_MainLevel", "wait 1",
			"tap btn_SubLevel", "wait 2", "tap btn_CloseDialog", "wait 1" };   // the first how-to-play dialog
		string output = GameRun.Play(dir, start.Concat(lines).ToArray());
		Assert.DoesNotContain("[exception]", output);
		return output.Split("> show\n").Skip(1).Select(s => s.Split("\n> ")[0] + "\n").ToArray();
	}

	static string[] Swipe(params string[] cells)
	{
		return new[] { "down " + cells[0] }.Concat(cells.Skip(1).Select(c => "enter " + c)).Concat(new[] { "up", "wait 2.5" }).ToArray();
	}

	static int Letters(string show) { return Regex.Matches(show, "\n  [0-6][0-6]: ").Count; }

	[Fact]
	public void Swipe_SpellsInTitle_WrongShakesBack_TapsOpenSwipeDialog_StuckBarOnce_ReloadRebuilds_WordsFall()
	{
		// level 21: URP / ROS / -TI (row 0 first), words TRIP and SOUR
		string[] shows = Play("{\"4letterlevel\":21}", new[] {
			"down 00", "enter 01", "show", "up", "wait 1", "show",
			"down 00", "up", "wait 0.5", "down 00", "up", "wait 0.5", "down 00", "up", "wait 1", "show", "tap btn_CloseDialog", "wait 1" }
			.Concat(Swipe("12", "11", "00", "01")).Concat(new[] { "show", "tap btn_Reload", "wait 8", "show" })
			.Concat(Swipe("12", "11", "00", "01")).Concat(new[] { "show", "tap btn_Reload", "wait 2" })
			.Concat(Swipe("12", "11", "00", "10")).Concat(Swipe("11", "01", "12", "02")).Concat(new[] { "show" }).ToArray());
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
		string[] shows = Play("{\"hint\":4}", new[] { "tap btn_Hint", "tap btn_Hint", "tap btn_Hint", "wait 1", "show",
			"tap btn_Back", "wait 1", "tap btn_SubLevel", "wait 2", "tap btn_Hint", "wait 1", "show" }
			.Concat(Swipe("11", "10", "01", "00")).Concat(new[] { "wait 4", "show", "tap btn_MoreHint", "wait 1", "show" }).ToArray());
		Assert.Contains("HintCount: 1\n", shows[0]);
		Assert.Contains("(btn_Hint)", shows[0]);
		Assert.Contains("HintCount: 0\n", shows[1]);   // the three letters were kept: the fourth ends the hints
		Assert.DoesNotContain("(btn_Hint)", shows[1]);
		Assert.DoesNotContain("(btn_MoreHint)", shows[1]);
		Assert.Contains("Title: Novice - 2\n", shows[2]);
		Assert.Contains("(btn_MoreHint)", shows[2]);
		Assert.DoesNotContain("(btn_Hint)", shows[2]);
		Assert.Contains("hint_1: $0.99", shows[3]);
	}

	[Fact]
	public void Win_CountsScore_MainLevelRewards_Level300UnlocksPack5_Level500FinishesGame()
	{
		// level 300: NSG / GAU / -NH, words HUNG and SNAG
		string[] shows = Play("{\"4letterlevel\":300}", Swipe("22", "12", "21", "10").Concat(Swipe("01", "00", "11", "02"))
			.Concat(new[] { "show", "wait 1", "show", "wait 3", "show", "tap btn_CloseDialog", "wait 1", "tap btn_AfterWinMainP", "wait 2", "show" }).ToArray());
		Assert.Contains("WinSubText: +100 points in AUTHOR", shows[0]);
		Assert.Matches("Distance: Total score: 119[6-9]\n", shows[0]);
		Assert.Contains("Distance: Total score: 1200\n", shows[1]);
		Assert.Contains("FinishMain: You finished AUTHOR!", shows[2]);
		Assert.Contains("Bonues: Bonus: 3 hints", shows[2]);
		Assert.Contains("UnlockLetter: The 5-letter pack is unlocked!", shows[2]);
		Assert.Contains("Title: Critic - 1\n", shows[3]);
		Assert.Contains("HintCount: 13\n", shows[3]);

		// level 500: SHAF / ORIA / RP-- / TL--, words SORT, FAIL, HARP
		shows = Play("{\"4letterlevel\":500}", Swipe("00", "10", "20", "30").Concat(Swipe("01", "02", "11", "21"))
			.Concat(Swipe("03", "13", "02", "01")).Concat(new[] { "wait 3", "show" }).ToArray());
		Assert.Contains("FinishGameText: You solved all the 4-letter levels!", shows[0]);
	}
}
