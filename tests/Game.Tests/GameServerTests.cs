using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The game's API server jobs, through the host against the stand-in server started here on a free loopback port.
	[Collection("host")]
	public class GameServerTests
	{
		// The first game (tutorial) started and left: the lobby comes back and, logged in without a flag, asks for one.
		const string TO_LOBBY = "wait 3\nclick b_close\nback\nwait 0.5\n";

		static string run(GameServer server, string commands, string data_dir = null)
		{
			return HostRun.run(data_dir ?? HostRun.new_data_dir(), commands, "--api " + server.url);
		}

		[Fact]
		public void login_through_google_play_then_a_nation_flag_is_selected()
		{
			HostRun.with_server(server =>
			{
				string output = run(server, TO_LOBBY + "screen\nclick flag_2\nclick main_flag/button_ok\nclick popup_select_flag/button_ok\nwait 0.5\nscreen\n");
				int after = output.LastIndexOf("[main_top]");
				Assert.Contains("[main_flag]", output.Substring(0, after));
				Assert.Contains("name: USA", output.Substring(0, after));
				Assert.DoesNotContain("[main_flag]", output.Substring(after));
				var me = server.player("local_player");
				Assert.Equal("Player", me.nickname);
				Assert.Equal(2, me.flag_number);
				Assert.NotNull(me.game_info);	// usergameinfov2 on the lobby refresh, once connected
			});
		}

		[Fact]
		public void a_single_play_game_sends_its_score_and_pays_the_trophies_of_its_rank()
		{
			HostRun.with_server(server =>
			{
				string dir = HostRun.new_data_dir();
				server.player("local_player").flag_number = 3;
				run(server, "wait 3\nclick main_mode/button_item\nwait 1\nclick main_mode_pvp/button_play\nwait 12\ntap\nwait 133\n"
					+ "click button_back\nwait 3\nclick button_back\nwait 3\n", dir);
				Assert.True(server.player("local_player").singleplay_scores[0] > 0);
				// ref_singleplay_reward: a CLASSIC game of 1 homerun pays 1 trophy
				Assert.Equal(1, (int)HostRun.saved_user(dir)["trophy"]);
			});
		}

		[Fact]
		public void the_single_play_lobby_shows_the_stored_players_in_score_order()
		{
			HostRun.with_server(server =>
			{
				var alice = server.player("alice", "Alice");
				alice.flag_number = 1; alice.singleplay_scores[0] = 500;
				var bob = server.player("bob", "Bob");
				bob.flag_number = 2; bob.singleplay_scores[0] = 900;
				bob.game_info = new[] { "account_level", "best_char_level", "best_bat_level", "current_char_idx", "current_char_level", "current_bat_idx", "current_bat_level", "total_homerun_count" }
					.ToDictionary(k => k, k => k == "total_homerun_count" ? "1234" : "7");
				server.player("local_player").flag_number = 3;

				// a touch on the top player's row loads his game info (usergameinfo) into the user info panel
				string output = run(server, "wait 3\nclick main_mode/button_item\nwait 1\nscreen\nclick ranking1\nwait 1\nscreen\n");
				string info = output.Substring(output.LastIndexOf("[user_info]"));
				Assert.Contains("name: Bob", info);
				Assert.Contains("total_homerun: 1,234", info);
				string lobby = output.Substring(output.IndexOf("[main_mode_pvp]"));
				int b = lobby.IndexOf("name: Bob"), a = lobby.IndexOf("name: Alice");
				Assert.True(b > 0 && a > b, lobby);
				Assert.Contains("point: 900", lobby);
				Assert.True(lobby.IndexOf("name: USA") < lobby.IndexOf("name: Korea"), lobby);

				// PvP (level 5): the four PvP calls fill the same lobby with the multiplay boards
				alice.multiplay_score = 70; bob.multiplay_score = 30; server.player("local_player").multiplay_score = 10;
				string dir = HostRun.new_data_dir();
				run(server, "wait 3\n", dir);
				HostRun.change_saved_user(dir, user => { user["level"] = 5; user["exp"] = 350; });
				var relay = new PhotonRelay().start();
				lobby = HostRun.run(dir, "wait 3\nclick main_mode/mode4/button_item\nwait 1\nscreen\nclick main_mode_pvp/button_cancel\nwait 1\nscreen\n", "--api " + server.url + " --photon " + relay.address);
				relay.stop();
				lobby = lobby.Substring(lobby.IndexOf("[main_mode_pvp]"));
				a = lobby.IndexOf("name: Alice"); b = lobby.IndexOf("name: Bob");
				Assert.True(a > 0 && b > a, lobby);
				Assert.Contains("point: 70", lobby);
				// back on the lobby, the tier badge of the player's rank (ref_network_tier: 1-10)
				Assert.Contains("=g_01", lobby.Substring(lobby.LastIndexOf("[main]")));
			});
		}

		[Fact]
		public void a_gm_reward_is_taken_once_from_the_post_box_and_its_runes_pay_a_flag_change()
		{
			HostRun.with_server(server =>
			{
				server.player("local_player").flag_number = 1;
				server.add_gm_reward("local_player", 300, 168, 0);
				string dir = HostRun.new_data_dir();
				string output = run(server, "wait 3\nclick main/post\nwait 0.5\nscreen\nclick popup_gift/button\nwait 0.5\nscreen\n"
					+ "click main/button_sound\nclick optioin/button_flag\nclick popup_flag/button_ok\nclick popup_flag_ok/button_ok\n"
					+ "click flag_5\nclick main_flag/button_ok\nclick popup_select_flag/button_ok\nwait 0.5\nscreen\n", dir);
				Assert.Contains("num_coin: 1,300", output);
				Assert.Equal(1300, (int)HostRun.saved_user(dir)["gold"]);
				Assert.Null(server.player("local_player").gm_reward);
				// the flag change (CPopupFlagOk): 160 of the 168 runes, the new flag stored by the server
				Assert.Equal(5, server.player("local_player").flag_number);
				Assert.Equal(8, (int)HostRun.saved_user(dir)["rune"]);
			});
		}
	}

	// The transport rules of CMirotraApiManager, called directly against the stand-in server.
	[Collection("in-process")]
	public class GameServerTransportTests
	{
		static void frames(int n) { for (int i = 0; i < n; i++) UnityHost.Frame(1f / 60f); }

		[Fact]
		public void a_server_that_is_down_runs_the_error_callback()
		{
			var server = new GameServer().start();
			server.stop();	// its port, now closed
			var api = CMirotraApiManager.Instance;
			api.API_SERVER_URL = server.url;
			bool error = false, answered = false;
			api.add_error_callback(() => error = true);
			api.send(new CApiRequest("flags", null, response => answered = true));
			frames(3);
			api.clear_requests();
			Assert.True(error);
			Assert.False(answered);
		}

		[Fact]
		public void a_normal_request_waits_for_the_urgent_one_and_each_is_answered_once()
		{
			HostRun.with_server(server =>
			{
				var api = CMirotraApiManager.Instance;
				api.API_SERVER_URL = server.url;
				api.clear_requests();
				var order = new System.Collections.Generic.List<string>();
				var form = new WWWForm();
				form.AddField("player_id", "someone");
				api.send(new CApiRequest("userwithgoogleplayerid", form, response => order.Add("urgent")), true);
				api.send(new CApiRequest("userwithgoogleplayerid", form, response => order.Add("normal")));
				frames(6);
				Assert.Equal(new[] { "urgent", "normal" }, order);

				// an urgent request sent while a normal one is on its way goes after it, once
				order.Clear();
				api.send(new CApiRequest("userwithgoogleplayerid", form, response => order.Add("normal")));
				api.send(new CApiRequest("userwithgoogleplayerid", form, response => order.Add("urgent")), true);
				frames(6);
				Assert.Equal(new[] { "normal", "urgent" }, order);
			});
		}

		[Fact]
		public void an_expired_token_logs_in_again_and_the_request_goes_through()
		{
			HostRun.with_server(server =>
			{
				var api = CMirotraApiManager.Instance;
				api.API_SERVER_URL = server.url;
				api.on_testuser_registered("a-token-the-server-forgot", "local_player");
				server.player(GooglePlayConnection.PlayerId).flag_number = 4;
				int flag = -1;
				api.send(new CApiRequest("flags", null, response => flag = int.Parse(response["flag_number"].ToString())));
				frames(6);
				Assert.Equal(4, flag);
			});
		}
	}
}
