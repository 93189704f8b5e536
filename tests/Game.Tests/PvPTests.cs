using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Game.Tests
{
	// PvP through two host processes (two players), the Photon relay and the game server stand-ins started here.
	[Collection("pvp")]
	public class PvPTests
	{
		// HostRun.run for several hosts at once: each its own player (GAME_PLAYER_ID / NAME), all started, then all fed.
		static string[] run_together(string args, params (string dir, string id, string name, string commands)[] hosts)
		{
			var runs = hosts.Select(h =>
			{
				var p = HostRun.start(h.dir, args, h.id, h.name);
				return (p, output: p.StandardOutput.ReadToEndAsync(), errors: p.StandardError.ReadToEndAsync());
			}).ToArray();
			for (int i = 0; i < hosts.Length; i++) { runs[i].p.StandardInput.Write(hosts[i].commands); runs[i].p.StandardInput.Close(); }
			foreach (var r in runs) if (!r.p.WaitForExit(300000)) { r.p.Kill(); throw new TimeoutException(r.output.Result); }
			foreach (var r in runs) HostRun.no_exception(r.errors.Result);
			return runs.Select(r => r.output.Result).ToArray();
		}

		// The lobby's PvP button (level 5)
		const string PVP = "wait 3\nclick main_mode/mode4/button_item\nwait 2\n";

		// the game server and the Photon relay for one test; args point a host at both
		static void with_relay(Action<GameServer, string> test)
		{
			HostRun.with_server(server =>
			{
				var relay = new PhotonRelay().start();
				try { test(server, "--api " + server.url + " --photon " + relay.address); }
				finally { relay.stop(); }
			});
		}

		// A player's save at level 5 (the PvP entry's level check), written over a fresh one; rooms are CLASSIC (PlayFab odds).
		static string level5_dir()
		{
			string dir = HostRun.returning_player(user => user["level"] = 5);
			File.WriteAllText(Path.Combine(dir, "playfab_title_data.json"), "{\"world_classic_prob\": \"1\", \"world_speed_prob\": \"0\"}");
			return dir;
		}

		[Fact]
		public void two_players_meet_in_a_room_and_play_a_match_to_the_result()
		{
			with_relay((server, args) =>
			{
				server.player("alice", "Alice").flag_number = 2;
				server.player("bob", "Bob").flag_number = 3;
				// Bob swings once, Alice all through her 20 pitches (4 to 8 homeruns in the matches tried) and closes her new records' popup
				// once it is there (her homeruns make the match longer)
				string alice = level5_dir(), bob = level5_dir();
				string swings = "wait 12\nscreen\n" + string.Concat(Enumerable.Repeat("tap\n", 4200)) + "wait 30\nclick button_back\nwait 20\nclick button_back\nwait 3\nscreen\n";
				string[] out_ = run_together(args,
					(alice, "alice", "Alice", PVP + "click main_mode_pvp/button_play\nwait 5\nscreen\n" + swings),
					(bob, "bob", "Bob", PVP + "wait 3\nclick main_mode_pvp/button_play\nwait 1\nclick emoticon3\nwait 12\nscreen\ntap\nwait 185\nscreen\n"));
				// in the room, Bob's emoticon over his slot on Alice's screen
				Assert.Contains("=Emo_0003", out_[0].Split("\n\n")[0]);
				foreach (string o in out_)
				{
					// the match's leaderboard with both players' play, then the result
					int result = o.LastIndexOf("[game_result]");
					Assert.True(result > 0, o);
					string board = o.Substring(0, result);
					board = board.Substring(board.LastIndexOf("[game]"));
					Assert.True(board.Contains("name: Alice") && board.Contains("name: Bob"), board);
				}
				// ref_network_reward: rank 1 with 5 homeruns or more, 3 win points (added to the PvP board) and 5 trophies, shown and saved;
				// under 5 (Bob; Alice now and then), none
				string shown = out_[0].Substring(out_[0].LastIndexOf("[game_result]"));
				bool paid = int.Parse(shown.Split("no: ")[1].Split('\n')[0]) >= 5;	// Alice's homeruns
				Assert.Equal(paid, shown.Contains("no: 3\n  point: 5\n"));
				Assert.Equal(paid ? 3 : 0, server.player("alice").multiplay_score);
				Assert.Equal(paid ? 5 : 0, (int)HostRun.saved_user(alice)["trophy"]);
				Assert.DoesNotContain("point:", out_[1].Substring(out_[1].LastIndexOf("[game_result]")));
				Assert.Equal(0, server.player("bob").multiplay_score);
				Assert.Equal(0, (int)HostRun.saved_user(bob)["trophy"]);
			});
		}

		// Room rules: a third player who comes after the match started finds no room to join (the master closed it)
		// and makes its own (and leaves it, then the lobby); a player who quits mid-match stays on the other's board,
		// whose match goes on to the result.
		[Fact]
		public void a_late_player_gets_its_own_room_and_a_match_goes_on_when_a_player_quits()
		{
			with_relay((server, args) =>
			{
				server.player("alice", "Alice").flag_number = 2;
				server.player("bob", "Bob").flag_number = 3;
				server.player("carol", "Carol").flag_number = 4;
				string[] out_ = run_together(args,
					(level5_dir(), "alice", "Alice", PVP + "click main_mode_pvp/button_play\nwait 30\nscreen\nwait 125\nscreen\n"),
					(level5_dir(), "bob", "Bob", PVP + "wait 3\nclick main_mode_pvp/button_play\nwait 12\nscreen\nquit\n"),
					(level5_dir(), "carol", "Carol", PVP + "wait 14\nclick main_mode_pvp/button_play\nwait 3\nscreen\n"
						+ "click button_exit\nwait 2\nscreen\nclick button_cancel\nwait 2\nscreen\n"));
				Assert.True(out_[1].Contains("[game]") && out_[1].Contains("name: Alice"), out_[1]);
				string alice = out_[0];
				int result = alice.LastIndexOf("[game_result]");
				Assert.True(result > 0, alice);
				string board = alice.Substring(0, result);
				Assert.Contains("name: Bob", board.Substring(board.LastIndexOf("[game]")));
				Assert.DoesNotContain("Carol", alice);
				// Carol's room alone, then leaving it goes back to the PvP lobby, and leaving that to the main screen
				string[] carol = out_[2].Split("\n\n");
				Assert.True(carol[0].StartsWith("[main_start_pvp]") && carol[0].Contains("name: Carol") && !carol[0].Contains("name: Alice") && !carol[0].Contains("name: Bob"), out_[2]);
				Assert.True(carol[1].StartsWith("[main_mode_pvp]") && carol[2].Contains("[main]\n"), out_[2]);
			});
		}
	}
}
