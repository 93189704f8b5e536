using System;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	[Collection("host")]
	public class SinglePlayTests
	{
		[Fact]
		public void a_classic_game_played_to_its_end_pays_and_saves_the_gold_of_its_homeruns_and_balloon()
		{
			string dir = HostRun.new_data_dir();
			// a new player: the first pitch stops at the plate ("tap now") and the tap hits it; the other 19 pass untouched
			string output = HostRun.run(dir, "wait 3\nclick main_mode/button_item\nwait 12\ntap\nwait 3\nscreen\n"
				+ "wait 130\nscreen\nclick button_back\nwait 3\nclick button_back\nwait 3\nscreen\n");
			Assert.Contains("num_homerun: 1", output);
			Assert.Contains("[popup_continue]", output);
			Assert.Contains("[game_result]", output);

			// calculate_gold: 1 homerun x 10 + 1 perfect x 5 (level 1) + the centre balloon the perfect hit passes (coin_bonus +10),
			// doubled in the evening event hours, when the result shows the event's remaining time
			string result = output.Substring(output.LastIndexOf("[game_result]"));
			int gold = 25 * (result.Contains("\n  time: ") ? 2 : 1);
			Assert.Contains("no: +10\n", result);
			Assert.Contains("no: " + gold + "\n", result);
			JsonObject user = HostRun.saved_user(dir);
			Assert.Equal(1000 + gold, (int)user["gold"]);
			Assert.Equal(1, (int)user["total_homerun"]);
			Assert.Equal((int)((long)user["best_score"] * 0.02f), (int)user["exp"]);
		}

		[Fact]
		public void the_100_ball_and_one_out_games_end_by_their_rules_and_a_continue_needs_item_700005()
		{
			string dir = HostRun.new_data_dir();
			// 100 ball: game over after the 100th pitch; the continue spends one 700005 (10 -> 9) and gives 10 bonus pitches, then the result
			string output = HostRun.run(dir, "wait 3\nclick main_mode/mode3/button_item\nwait 12\ntap\nwait 100\nscreen\nwait 25\nscreen\n"
				+ "click popup_continue/button_item\nwait 5\nscreen\nwait 15\nscreen\n");
			string[] screens = output.Split("\n\n");
			Assert.Matches("no: [1-9][0-9]?\n", screens[0]);
			Assert.Contains("[game]", screens[0]);
			Assert.Contains("[popup_continue]", screens[1]);
			Assert.Matches("(?s)\\[game\\].*no: [1-9]\n", screens[2]);
			Assert.Contains("[popup_result_two]", screens[3]);
			Assert.Equal(9, (int)HostRun.saved_user(dir)["user_inventory"]["700005"]);

			// one out, without any 700005: three strikes (no taps) end it long before 20 pitches; the item continue does nothing,
			// a rewarded video continues the game, and its next strike gives the result
			HostRun.change_saved_user(dir, user => user["user_inventory"].AsObject().Remove("700005"));
			output = HostRun.run(dir, "wait 3\nclick main_mode/mode2/button_item\nwait 30\nclick popup_continue/button_item\nwait 5\nscreen\n"
				+ "click popup_continue/button_ad\nwait 1\nscreen\nwait 20\nscreen\n");
			screens = output.Split("\n\n");
			Assert.Contains("[popup_continue]", screens[0]);
			Assert.True(screens[1].Contains("[game]") && !screens[1].Contains("[popup_continue]"), screens[1]);
			Assert.Contains("[game_result]", screens[2]);
		}

		[Fact]
		public void quitting_a_game_from_the_pause_popup_gives_no_reward()
		{
			string dir = HostRun.new_data_dir();
			string output = HostRun.run(dir, "wait 3\nclick main_mode/button_item\nwait 12\ntap\nwait 3\nscreen\n"
				+ "click game/button_pause\nwait 1\nclick popup_quitgame/button_ok\nwait 3\nscreen\n");
			Assert.Contains("num_homerun: 1", output);
			Assert.Contains("num_coin: 1,000", output.Substring(output.LastIndexOf("[main_top]")));
			JsonObject user = HostRun.saved_user(dir);
			Assert.Equal(1000, (int)user["gold"]);
			Assert.Equal(0, (int)user["total_homerun"]);
		}
	}

	[Collection("in-process")]
	public class SinglePlayRuleTests
	{
		[Fact]
		public void a_hit_beyond_45_degrees_either_side_is_a_foul()
		{
			CPlayManager play = new GameObject("PlayManager").AddComponent<CPlayManager>();
			Assert.False(play.is_foul(44f));
			Assert.True(play.is_foul(46f));
			Assert.True(play.is_foul(-46f));
		}
	}
}
