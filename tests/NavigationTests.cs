/*
 * Each test starts the game in its own process on a fresh or hand-filled data folder, types a
 * script of commands (tap, drag, wait, back, show), and checks, in order, the blocks printed by
 * each show. GameRun.Shows splits the output at each show and fails if the game printed an
 * exception. Taps on names that are not on screen do not stop the game: they print "nothing named
 * ..." and the script goes on, which lets tests check that covered or locked buttons ignore
 * touches.
 */
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

// From the home screen to the packs, levels and help, and the upgrade of an older install's saved data.
public class NavigationTests
{
	/// <summary>
	/// Regex.Escape makes the count literal, since button names such as "1/btn_MainLevel)" hold a
	/// bracket that a pattern would read as syntax.
	/// </summary>
	static int Count(string text, string what) { return Regex.Matches(text, Regex.Escape(what)).Count; }

	[Fact]
	public void Start_HomeShowsHints_PlayReplacesIt_BackReturnsAndQuits()
	{
		string[] shows = GameRun.Shows(GameRun.Play(GameRun.NewDataDir(),
			"show", "tap btn_Play", "wait 1", "show", "back", "wait 1", "show", "back", "show"));
		Assert.Contains("HintCount: 10", shows[0]);
		Assert.DoesNotContain("(btn_Dialy)", shows[0]);   // outside the daily puzzle's dates
		Assert.Equal("[ModeScreen]", shows[1].Split('\n')[0]);
		Assert.DoesNotContain("[HomeScreen]", shows[1]);   // the old screen is gone
		Assert.Contains("[HomeScreen]", shows[2]);
		Assert.Equal(3, shows.Length);   // Back on the home screen quit the game
	}

	[Fact]
	public void Packs_LockedPackShowsPrice_BuyFails_Pack4OpensLevels()
	{
		string output = GameRun.Play(GameRun.NewDataDir(),
			"tap btn_Play", "wait 1", "tap btn_Mode5", "wait 1", "show", "tap btn_Mode4",
			"tap btn_BuyPack", "wait 2", "show", "tap btn_CloseDialog", "wait 1", "tap btn_CloseDialog", "wait 1",
			"tap btn_Mode4", "wait 1", "show", "back", "wait 1", "show");
		string[] shows = GameRun.Shows(output);
		Assert.Contains("to unlock the 5-letter pack", shows[0]);
		Assert.Contains("PriceTag: $1.99", shows[0]);
		Assert.Contains("nothing named btn_Mode4", output);   // the screen under the dialog takes no touch
		Assert.Contains("[ShopFailedDialog]", shows[1]);   // the store answers unpaid
		Assert.Contains("Title: 4 LETTERS", shows[2]);
		Assert.DoesNotContain("Dialog]", shows[2]);
		Assert.Equal("[ModeScreen]", shows[3].Split('\n')[0]);
	}

	[Fact]
	public void Levels_ListFromTheRecord_DragBackToAnEarlierLevel_ReplayItWithItsHints()
	{
		string dir = GameRun.NewDataDir();
		File.WriteAllText(Path.Combine(dir, "apprecorder.jsn"), "{\"4letterlevel\":\"35\"}");   // at Learner (3) - 15
		File.WriteAllText(Path.Combine(dir, "hintrecorder4.jsn"), "{\"1\":\"q_1_0_0_1\"}");   // level 1 solved with a hint
		// The drag of -2000 scrolls the list back to the first main levels; the tap on
		// 4/btn_MainLevel hits a locked level and finds nothing, then 1/btn_MainLevel opens
		// Novice.
		string output = GameRun.Play(dir, "tap btn_Play", "wait 1", "tap btn_Mode4", "wait 1", "show",
			"drag Scroll 0 -2000", "show", "tap 4/btn_MainLevel", "tap 1/btn_MainLevel", "wait 1", "show",
			"drag Scroll 0 -1000", "show", "tap 1/btn_SubLevel", "wait 2", "show");
		string[] shows = GameRun.Shows(output);
		Assert.StartsWith("[MainLevelScreen]\n  Title: 4 LETTERS\n  LevelNumber: 3\n", shows[0]);   // opened at the record
		Assert.DoesNotContain("(1/btn_MainLevel)", shows[0]);
		Assert.Contains("LevelNumber: 1\n  Name: Novice", shows[1]);   // the pooled buttons re-bound by the drag
		Assert.Equal(26, Count(shows[1], "/btn_MainLevel)"));
		Assert.Contains("nothing named 4/btn_MainLevel", output);   // a locked level takes no tap
		Assert.Contains("Title: NOVICE", shows[2]);
		Assert.DoesNotContain("(1/btn_SubLevel)", shows[2]);
		Assert.Contains("LevelName: Level 1\n  LevelInfo: Solved   1 hint used", shows[3]);
		// Each sub-level button in the Novice list is counted by the closing ")" of its name.
		Assert.Equal(10, Count(shows[3], "/btn_SubLevel)"));
		Assert.Contains("Title: Novice - 1", shows[4]);
		Assert.Contains("Hint: S", shows[4]);   // the kept hint
	}

	[Fact]
	public void Help_DialogsOpenAndClose_BackClosesTheTopView()
	{
		// The first level opens with its own how-to-play dialog, which is closed before Help; the
		// drag of Pages by -600 turns to the second page.
		string[] shows = GameRun.Shows(GameRun.Play(GameRun.NewDataDir(), "tap btn_Play", "wait 1", "tap btn_Mode4", "wait 1",
			"tap btn_MainLevel", "wait 1", "tap btn_SubLevel", "wait 2", "show", "tap btn_CloseDialog", "wait 1",
			"tap btn_Help", "wait 1", "tap btn_HTPHelp", "wait 1", "show", "drag Pages -600 0", "wait 1", "show",
			"tap btn_CloseDialog", "wait 1", "tap btn_Stack", "wait 1", "show", "tap btn_CloseDialog", "wait 1", "show",
			"back", "wait 1", "show", "back", "wait 1", "show"));
		const string page1 = "[HowToPlayDialog]\n  Title: Spell the words\n  Contenet: Swipe over touching letters";
		Assert.Contains(page1, shows[0]);   // the first level's own how-to-play
		Assert.Contains("[HelpDialog]", shows[1]);
		Assert.Contains(page1, shows[1]);
		Assert.Contains("Title: Letters fall\n  Contenet: The letters of a word you found leave the grid", shows[2]);   // dragged to page 2
		Assert.Contains("[StackDialog]\n  Title: Stuck?\n  Contenet: The letters you use for one word", shows[3]);
		Assert.DoesNotContain("[HowToPlayDialog]", shows[3]);
		Assert.EndsWith("(btn_SupportConfig)\n", shows[4]);   // HelpDialog on top again
		// Back closes only the top view: first HelpDialog, leaving the playground with no dialog,
		// then the playground itself, returning to the sub-level list.
		Assert.DoesNotContain("Dialog]", shows[5]);
		Assert.Contains("[PlayGroundScreen]", shows[5]);
		Assert.Contains("[SubLevelScreen]", shows[6]);
	}

	[Fact]
	public void Update_OlderSaveIsUpgradedOnce_NewVersionDialogOpens()
	{
		string dir = GameRun.NewDataDir();
		// A cur_ver of 100 and the 1.0-style record files below make the save look older than the
		// running game.
		File.WriteAllText(Path.Combine(dir, "sys.jsn"), "{\"cur_ver\":\"100\",\"appstarttime\":\"1/2/2016 10:00:00\"}");
		File.WriteAllText(Path.Combine(dir, "apprecorder.jsn"), "{\"Level\":\"12\"}");   // 1.0: levels solved
		File.WriteAllText(Path.Combine(dir, "hintrecorder.jsn"), "{\"13\":\"1000\"}");   // 1.0: a hint on level 13
		// The same folder is played twice: the first run upgrades the data and shows
		// NewVersionDialog, and the second shows no dialog at all, so the upgrade happens only
		// once.
		string[] first = GameRun.Shows(GameRun.Play(dir, "wait 2", "show", "tap btn_Play", "wait 1", "show"));
		Assert.Contains("[NewVersionDialog]", first[0]);
		Assert.DoesNotContain("Dialog]", first[1]);

		string[] second = GameRun.Shows(GameRun.Play(dir, "wait 2", "show", "tap btn_Play", "wait 1", "tap btn_Mode4", "wait 1",
			"tap btn_MainLevel", "wait 1", "show"));
		Assert.DoesNotContain("Dialog]", second[0]);
		Assert.Contains("Title: BEGINNER", second[1]);   // level 13 = 2-3
		// The old hint on level 13 carries over to Beginner level 3, which is still unsolved.
		Assert.Contains("LevelName: Level 3\n  LevelInfo: Not solved yet   1 hint used", second[1]);
	}
}
