using System;
using System.Diagnostics;
using System.IO;
using Xunit;

// Starts the game with the example's start code in a process of its own (a fresh start: the game keeps
// static state), types the given lines as a player would, and answers what it printed.
public static class GameRun
{
	public static string NewDataDir()
	{
		string dir = Path.Combine(Path.GetTempPath(), "wordsmart-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	public static string Play(string dataDir, params string[] lines)
	{
		return PlayWithServer(dataDir, null, lines);
	}

	public static string PlayWithServer(string dataDir, string server, params string[] lines)
	{
		var start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Example.dll") + "\"")
		{
			RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false
		};
		start.Environment["GAME_DATA_DIR"] = dataDir;
		start.Environment.Remove("GAME_SERVER");
		if (server != null) start.Environment["GAME_SERVER"] = server;
		using (Process game = Process.Start(start))
		{
			var output = game.StandardOutput.ReadToEndAsync();
			var errors = game.StandardError.ReadToEndAsync();
			foreach (string line in lines) game.StandardInput.WriteLine(line);
			game.StandardInput.Close();
			Assert.True(game.WaitForExit(120000), "the game did not end");
			return output.Result + errors.Result;
		}
	}

	// what the last `show` printed
	public static string LastShow(string output)
	{
		int at = output.LastIndexOf("> show\n", StringComparison.Ordinal);
		string rest = output.Substring(at + 7);
		int end = rest.IndexOf("\n> ", StringComparison.Ordinal);
		return end < 0 ? rest : rest.Substring(0, end + 1);
	}
}
