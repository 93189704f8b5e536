using System;
using System.Text.Json;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	[Collection("host")]
	public class SinglePlayTests
	{
		[Fact]
		public void a_classic_game_played_to_its_end_pays_and_saves_the_gold_of_its_homeruns()
		{
			string dir = HostRun.new_data_dir();
			// a new player: the first pitch stops at the plate ("tap now") and the tap hits it; the other 19 pass untouched
			string output = HostRun.run(dir, "wait 3\nclick main_mode/button_item\nwait 12\ntap\nwait 3\nscreen\n"
				+ "wait 130\nscreen\nclick button_back\nwait 3\nclick button_back\nwait 3\nscreen\n");
			Assert.Contains("num_homerun: 1", output);
			Assert.Contains("[popup_continue]", output);
			Assert.Contains("[game_result]", output);

			// calculate_gold: 1 homerun x 10 + 1 perfect x 5 (level 1), doubled in the evening event hours (19-22)
			int gold = 15 * (CSingletonMonobehaviour<CLocalEventTimeManager>.Instance.is_event_time() ? 2 : 1);
			Assert.Contains("no: " + gold + "\n", output.Substring(output.LastIndexOf("[game_result]")));
			using JsonDocument prefs = JsonDocument.Parse(HostRun.saved_prefs(dir));
			using JsonDocument user = JsonDocument.Parse(prefs.RootElement.GetProperty("strings").GetProperty("hrk_userinfo_d1").GetString());
			Assert.Equal(1000 + gold, user.RootElement.GetProperty("gold").GetInt32());
			Assert.Equal(1, user.RootElement.GetProperty("total_homerun").GetInt32());
			Assert.Equal((int)(user.RootElement.GetProperty("best_score").GetInt64() * 0.02f), user.RootElement.GetProperty("exp").GetInt32());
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
