using System;
using System.Diagnostics;
using System.IO;
using System.Text.Json.Nodes;
using Xunit;

namespace Game.Tests
{
	// Runs the built host (host/) as a player would: scripted commands on standard input.
	public static class HostRun
	{
		public static string new_data_dir()
		{
			string dir = Path.Combine(Path.GetTempPath(), "hrk-test-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return dir;
		}

		// Google Play's side (the players' records and saved games) for every host of this test run
		static readonly string google_play = new_data_dir();

		public static string last_errors;	// the last run's standard error (the stand-ins' Debug.Log lines)

		// the built host on a data folder; a player of its own (the Google Play player) when an id is given
		public static Process start(string data_dir, string more_args = "", string player_id = null, string player_name = null)
		{
			string host = Path.Combine(AppContext.BaseDirectory, "Host.dll");
			var info = new ProcessStartInfo("dotnet", "\"" + host + "\" --data \"" + data_dir + "\" " + more_args)
			{
				RedirectStandardInput = true,
				RedirectStandardOutput = true,
				RedirectStandardError = true,
				UseShellExecute = false,
			};
			info.Environment["HOMERUNKING_GOOGLE_PLAY"] = google_play;
			if (player_id != null)
			{
				info.Environment["GAME_PLAYER_ID"] = player_id;
				info.Environment["GAME_PLAYER_NAME"] = player_name;
			}
			return Process.Start(info);
		}

		public static string run(string data_dir, string commands, string more_args = "", string player_id = null)
		{
			using (var p = start(data_dir, more_args, player_id, player_id))
			{
				var err = p.StandardError.ReadToEndAsync();
				p.StandardInput.Write(commands.Replace("\r", ""));
				p.StandardInput.Close();
				string output = p.StandardOutput.ReadToEnd();
				if (!p.WaitForExit(240000)) { p.Kill(); throw new TimeoutException(output); }
				last_errors = err.Result;
				no_exception(last_errors);
				return output;
			}
		}

		// a host's standard error: an uncaught exception (logged as Unity does) or a crash fails the run
		public static void no_exception(string errors)
		{
			foreach (string line in errors.Split('\n'))
				Assert.False(line.StartsWith("Exception: ") || line.StartsWith("Unhandled exception"), errors);
		}

		// the game server stand-in on a free loopback port for one test
		public static void with_server(Action<GameServer> test)
		{
			var server = new GameServer().start();
			try { test(server); }
			finally { server.stop(); }
		}

		public static string saved_prefs(string data_dir)
		{
			return File.ReadAllText(Path.Combine(data_dir, "playerprefs.json"));
		}

		// the player's save (hrk_userinfo_d1) as the game wrote it
		public static JsonObject saved_user(string data_dir)
		{
			return JsonNode.Parse((string)JsonNode.Parse(saved_prefs(data_dir))["strings"]["hrk_userinfo_d1"]).AsObject();
		}

		// a player who has played before: a first boot's save with these values changed
		public static string returning_player(Action<JsonObject> change)
		{
			string dir = new_data_dir();
			run(dir, "wait 3\n");
			change_saved_user(dir, change);
			return dir;
		}

		// a returning player: the save changed before the next run
		public static void change_saved_user(string data_dir, Action<JsonObject> change)
		{
			JsonNode prefs = JsonNode.Parse(saved_prefs(data_dir));
			JsonObject user = saved_user(data_dir);
			change(user);
			prefs["strings"]["hrk_userinfo_d1"] = user.ToJsonString();
			File.WriteAllText(Path.Combine(data_dir, "playerprefs.json"), prefs.ToJsonString());
		}
	}

	// The game in this process, as CGameManager's boot sets it up: one for all the in-process tests
	public class InProcessGame
	{
		public InProcessGame()
		{
			UnityEngine.UnityHost.Setup(null, HostRun.new_data_dir());
			GooglePlayConnection.Cloud = HostRun.new_data_dir();
			CSingletonMonobehaviour<CTableManager>.Instance.initialize();
			SA.Common.Pattern.SA_Singleton<GooglePlayConnection>.Instance.Connect();
		}
	}

	[CollectionDefinition("in-process")]
	public class InProcessCollection : ICollectionFixture<InProcessGame> { }
}
