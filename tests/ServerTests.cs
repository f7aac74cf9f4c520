/*
 * Each test runs against its own server process: the constructor starts it, reads its announced
 * address into url, and Dispose kills it when the test ends. The tests send the game scripted
 * commands through GameRun.PlayWithServer with that address, then check what each show printed,
 * the game's saved files, and, for the leaderboard, values posted straight to the server. Shows is
 * the gate every run passes: it rejects output containing any phrase that marks a scripted command
 * that missed its target.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using Xunit;

// The jobs that talk to the game's server, with the server stand-in started on a free loopback port for each test.
public class ServerTests : IDisposable
{
	readonly Process server;
	readonly string url;

	public ServerTests()
	{
		var start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Server.dll") + "\" 0") { RedirectStandardOutput = true, UseShellExecute = false };
		server = Process.Start(start);
		string line;
		// Lines before the announcement are read and dropped; if output ends first, line is null
		// and the assert below fails the constructor.
		while ((line = server.StandardOutput.ReadLine()) != null && !line.StartsWith("listening on ")) { }
		Assert.NotNull(line);
		// The address is whatever follows the prefix, so the exact text the server prints must
		// keep that prefix and a single space.
		url = line.Substring("listening on ".Length);
	}

	public void Dispose()
	{
		// Kill(true) stops the whole process tree, not only the dotnet host, before the handle is
		// released.
		server.Kill(true);
		server.Dispose();
	}

	// what each `show` printed, in order (every line taken, no exception)
	static string[] Shows(string output)
	{
		// These phrases mark a command that found no button, no input field or no alert to act on,
		// so a script that silently missed a step fails here.
		foreach (string slip in new[] { "nothing named", "no input field", "no alert" }) Assert.DoesNotContain(slip, output);
		return GameRun.Shows(output);
	}

	[Fact]
	public void Session_AtStart_IsAnsweredAndItsParamsKept()
	{
		string dir = GameRun.NewDataDir();
		// No show is asked for; the run only has to finish without a missed command, and the
		// server's reply is checked on disk.
		Shows(GameRun.PlayWithServer(dir, url, "wait 3"));
		Assert.Contains("\"support_mail\":\"support@mail.example\"", File.ReadAllText(Path.Combine(dir, "appparams_google.jsn")));
	}

	[Fact]
	public void Redeem_CodesGiveTheirItemsAndLevels_WrongCodeIsRefused_EmptyFieldIgnored()
	{
		// Order of shows: wrong code, empty field, hint10's reward, the home screen, then pack 5.
		// RESTORE's alert is dismissed without a show.
		string[] shows = Shows(GameRun.PlayWithServer(GameRun.NewDataDir(), url, "tap btn_Setting", "wait 1", "tap btn_Redeem", "wait 1",
			"type NOSUCH1", "tap btn_ExcuteRedeem", "wait 0.5", "show", "alert 1",
			"tap btn_ExcuteRedeem", "wait 0.5", "show",
			"type RESTORE", "tap btn_ExcuteRedeem", "wait 0.5", "alert 1",
			"type hint10", "tap btn_ExcuteRedeem", "wait 0.5", "show", "alert 1",
			"tap btn_Back", "wait 1", "tap btn_OutSetting", "wait 1", "show", "tap btn_Play", "wait 1", "tap btn_Mode5", "wait 1", "show"));
		Assert.EndsWith("[alert Error!: Invalid support code. Please check and re-enter it.]\n", shows[0]);
		Assert.DoesNotContain("[alert", shows[1]);   // RedeemScreen sends no empty code
		Assert.Contains("[AddHintHud]\n  Message: +10 hints\n[alert Succeed!: You got 10 hints!]", shows[2]);
		Assert.Contains("HintCount: 20", shows[3]);
		Assert.Contains("[MainLevelScreen]\n  Title: 5 LETTERS", shows[4]);   // RESTORE reached level 3 of the locked 5-letter pack
	}

	[Fact]
	public async System.Threading.Tasks.Task LeaderBoard_AfterConnect_RanksThePlayerAmongFriendsByServerValues()
	{
		using (var http = new HttpClient(new HttpClientHandler { UseProxy = false }))
		{
			// Each friend's Stars value is the last digit of its id, so the friend ending in 3
			// gets Level 50 and Stars 3, as the pattern below expects.
			foreach (var (id, level) in new[] { ("10000000000000002", 5), ("10000000000000003", 50), ("10000000000000004", 20) })
				(await http.PostAsync(url + "/fb2/", new StringContent("a=set&n=Level&fbu=" + id + "&v=" + level + "&n1=Stars&v1=" + id[^1]))).EnsureSuccessStatusCode();
			// "*": every value kept for the player, each with its time
			Assert.Matches("^\\{\"response\":\\{\"10000000000000003\":\\{\"Level\":\"50\",\"Level_dt\":\"\\d+\",\"Stars\":\"3\",\"Stars_dt\":\"\\d+\"\\}\\}\\}$",
				await (await http.PostAsync(url + "/fb2/", new StringContent("a=get&n=*&fbu=10000000000000003"))).Content.ReadAsStringAsync());
		}
		string dir = GameRun.NewDataDir();
		File.WriteAllText(Path.Combine(dir, "apprecorder.jsn"), "{\"4letterlevel\":\"13\"}");   // 12 levels of 4 letters: 48
		string[] shows = Shows(GameRun.PlayWithServer(dir, url, "tap btn_LeaderBoard", "wait 1", "tap btn_ConnectFB", "wait 2", "show"));
		// Rows are sorted by info from high to low, so the player's 48 sits between the server's
		// 50 and 20.
		Assert.StartsWith("[LeaderBoardScreen]\n  rankText: 1\n  FBName: Ben Carter\n  info: 50\n  rankText: 2\n  FBName: You\n  info: 48\n"
			+ "  rankText: 3\n  FBName: Cara Diaz\n  info: 20\n  rankText: 4\n  FBName: Ann Baker\n  info: 5\n", shows[0]);
	}

	[Fact]
	public void Invite_FromSettings_SelectedFriendIsSentAndTheScreenIsFreedAgain()
	{
		string[] shows = Shows(GameRun.PlayWithServer(GameRun.NewDataDir(), url, "tap btn_Setting", "wait 1", "tap btn_Invite", "wait 1",
			"tap btn_ConnectFB", "wait 2", "show", "tap tog_Select", "show", "tap btn_DoInvite", "wait 1", "show",
			"tap btn_OutSetting", "wait 1", "show"));
		Assert.Contains("[InviteDialog]\n  FBName: Dan Evans\n  FBName: Eve Fischer\n  FBName: Finn Garcia\n  (btn_CloseDialog)\n", shows[0]);
		Assert.Contains("(btn_DoInvite)", shows[1]);
		Assert.DoesNotContain("[InviteDialog]", shows[2]);
		Assert.StartsWith("[HomeScreen]", shows[3]);
	}
}
