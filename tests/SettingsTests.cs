/*
 * Each test builds one command script with GameRun.Lines, which flattens single commands and whole
 * sequences (such as the repeated cheat taps) into one list. The script is played in a fresh data
 * directory, and the output is split into the text of each show in order. Cheats reaches the cheat
 * dialog from settings and ends back on the home screen. WinMainLevel2 uses it to jump to level
 * 20, then traces SWIG and ends with one show, so tests built on it count their own shows from
 * index 1.
 */
using System.Linq;
using Xunit;

// The settings screen, the cheats, rating and Facebook/Twitter, played from the home screen.
public class SettingsTests
{
	// 30 taps on the hidden cheat spot open the cheat button; the codes are typed into the cheat dialog
	static string[] Cheats(params string[] codes)
	{
		// Each code is typed and then confirmed before the next is typed; closing the dialog and
		// leaving settings returns the script to where it began.
		return GameRun.Lines("tap btn_Setting", "wait 1", Enumerable.Repeat("tap btn_Cheat", 30), "tap btn_CheatDialog", "wait 1",
			codes.SelectMany(c => new[] { "type " + c, "tap btn_DoCheat" }), "tap btn_CloseDialog", "wait 1", "tap btn_OutSetting", "wait 1");
	}

	// level 20 (SWIG) is the last of main level 2: winning it ends the main level
	static readonly string[] WinMainLevel2 = GameRun.Lines(Cheats("gotolevel4_20"), "tap btn_Play", "wait 1", "tap btn_Mode4", "wait 1",
		"tap btn_MainLevel", "wait 1", "tap btn_SubLevel", "wait 2", "tap btn_CloseDialog", "wait 1",
		"down 10", "enter 11", "enter 00", "enter 01", "up", "wait 3", "tap btn_AfterWinSub", "wait 2", "show");

	[Fact]
	public void Settings_SoundRestoreRateSupportCheatsAndRedeem()
	{
		string output = GameRun.Play(GameRun.NewDataDir(), GameRun.Lines(
			"tap btn_Setting", "wait 1", "tap btn_Sound", "tap btn_HTPSetting", "wait 1", "show",
			"tap btn_CloseDialog", "wait 1", "tap btn_Restore", "wait 1", "show", "alert 1",
			"tap btn_ToAppConfig", "tap btn_Support", "back", Enumerable.Repeat("tap btn_Cheat", 29), "show",
			"tap btn_Cheat", "tap btn_CheatDialog", "wait 1", "type rich", "tap btn_DoCheat",
			"type did", "tap btn_DoCheat", "show", "alert 1",
			"tap btn_CloseDialog", "wait 1", "show", "tap btn_Redeem", "wait 1", "show",
			"tap btn_Back", "wait 1", "tap btn_OutSetting", "wait 1", "show"));

		// Shows, in order: settings with the how-to-play dialog, restore, after 29 taps, after the
		// two codes, the closed dialog, RedeemScreen, the home screen.
		string[] shows = GameRun.Shows(output);
		Assert.Contains("SoundText: <color=#3F76AF>SOUND OFF</color>", shows[0]);
		Assert.Contains("Version: VERSION: 1.2.0", shows[0]);
		Assert.Contains("[HowToPlayDialog]", shows[0]);
		Assert.DoesNotContain("(btn_Logout)", shows[0]);   // not signed in
		Assert.Contains("[alert Restore: Nothing to restore.]", shows[1]);
		Assert.Contains("[OpenURL] https://play.google.com/store/apps/details?id=", output);
		Assert.Contains("[OpenURL] https://service.example/support/?aid=", output);
		Assert.DoesNotContain("(btn_CheatDialog)", shows[2]);   // 29 taps are not enough
		Assert.Contains("[alert DeviceId: ", shows[3]);   // an SDK command
		Assert.Contains("(btn_CheatDialog)", shows[4]);
		Assert.Contains("[RedeemScreen]", shows[5]);
		Assert.Contains("HintCount: 1009", shows[6]);   // rich: 999 more
	}

	[Fact]
	public void Rating_FiveStarsGoToTheStore_FewerToSupport()
	{
		// Each rating gets its own data directory, so neither run sees the other's win or rating.
		string five = GameRun.Play(GameRun.NewDataDir(), GameRun.Lines(WinMainLevel2, "tap btn_Star5", "wait 1", "show", "tap btn_ToAppWin", "wait 1"));
		string three = GameRun.Play(GameRun.NewDataDir(), GameRun.Lines(WinMainLevel2, "tap btn_Star3", "wait 1", "show", "tap btn_SendEmailWin", "wait 1"));

		// Index 0 is WinMainLevel2's closing show and index 1 the show taken after the star tap.
		Assert.Contains("[RateDialog]", GameRun.Shows(five)[0]);
		Assert.Contains("[RateAppDialog]", GameRun.Shows(five)[1]);
		Assert.Contains("[OpenURL] https://play.google.com/store/apps/details?id=", five);
		Assert.Contains("[SendEmailDialog]", GameRun.Shows(three)[1]);
		Assert.Contains("[OpenURL] https://service.example/support/?aid=", three);
	}

	[Fact]
	public void FacebookAndTwitter_ShareSignsInAndShares_TouchComesBack_LogoutSignsOut()
	{
		string output = GameRun.Play(GameRun.NewDataDir(), GameRun.Lines(WinMainLevel2, "tap btn_CloseDialog", "wait 1",
			"tap btn_MainShareF", "wait 2", "tap btn_MainShareT", "wait 1", "tap btn_AfterWinMainP", "wait 2", "tap btn_Back", "wait 2", "tap btn_Back", "wait 2",
			"tap btn_Home", "wait 2", "tap btn_Back", "wait 2", "tap btn_Setting", "wait 1", "show", "tap btn_Logout", "wait 1", "tap btn_LogoutFB", "wait 1", "show"));

		// Index 1 is the settings screen reached after both shares and the walk back; index 2 is
		// taken after logging out.
		string[] shows = GameRun.Shows(output);
		Assert.Contains("[android] com.unity.nativeshare.NativeShare.ShareWithFacebook(http://share.example/", output);
		Assert.Contains("[android] com.unity.nativeshare.NativeShare.ShareWithTwitter(Word Smart", output);
		Assert.Contains("(btn_Logout)", shows[1]);   // signed in
		Assert.Contains("[SettingScreen]", shows[2]);
		Assert.DoesNotContain("(btn_Logout)", shows[2]);
	}
}
