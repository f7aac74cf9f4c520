using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using RalbeVex.Public;
using Xunit;

// Starts the game with the example's start code in a process of its own (a fresh start: the game keeps
// static state), types the given lines as a player would, and answers what it printed.
public static class GameRun
{
	public static string NewDataDir()
	{
		// A new folder on every call ("N" gives 32 hex digits without dashes), so no two runs
		// share saved data.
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
		// Example.dll is started from the test output folder, in a new process, so the game's
		// static state starts empty each run.
		var start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Example.dll") + "\"")
		{
			RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false
		};
		start.Environment["GAME_DATA_DIR"] = dataDir;
		// A GAME_SERVER inherited from the test's environment is dropped, so Play always runs
		// off-line.
		start.Environment.Remove("GAME_SERVER");
		if (server != null) start.Environment["GAME_SERVER"] = server;
		using (Process game = Process.Start(start))
		{
			// Both streams are read before any input is written; otherwise a full output pipe
			// could block the game while the test waits on it.
			var output = game.StandardOutput.ReadToEndAsync();
			var errors = game.StandardError.ReadToEndAsync();
			foreach (string line in lines) game.StandardInput.WriteLine(line);
			// After the last typed line the game sees end of input.
			game.StandardInput.Close();
			// 120000 ms, two minutes.
			Assert.True(game.WaitForExit(120000), "the game did not end");
			return output.Result + errors.Result;
		}
	}

	// what each `show` printed, in order; the game threw no exception
	public static string[] Shows(string output)
	{
		Assert.DoesNotContain("[exception]", output);
		// The text after each "> show\n", up to the next "\n> " prompt; Skip(1) drops what came
		// before the first show. "x\n> show\nA\n> tap" gives ["A\n"]. This expects "\n" line ends.
		return output.Split("> show\n").Skip(1).Select(s => s.Split("\n> ")[0] + "\n").ToArray();
	}

	// typed lines given as lines and lists of lines
	public static string[] Lines(params object[] parts)
	{
		// A string stays one line and a list of strings is spread in place; any other kind of part
		// throws InvalidCastException.
		return parts.SelectMany(p => p as IEnumerable<string> ?? new[] { (string)p }).ToArray();
	}

	// a new install in this process: an empty data folder, an empty scene, AY_Data read, the SDK started once (as GameApp.Awake does)
	public static void Install()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", NewDataDir());
		UnityEngine.Engine.Reset();
		ReadData();
		// Only when not yet initialized: earlier installs in this same process share that static
		// state.
		if (!AY_IAPMgr.isInitialized) AY_RalbeVex.Init();
	}

	// the game started in this process with the example's start code, on a new install
	public static void StartInProcess()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", NewDataDir());
		UnityEngine.Engine.Reset();
		ReadData();
		Program.Start();
	}

	// AY_Data reads its files again, as on a new start
	public static void ReadData()
	{
		// Init is private and static, so it is invoked by reflection with no target.
		typeof(AY_Data).GetMethod("Init", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
	}
}
