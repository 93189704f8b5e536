using System.Collections;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// Cloud save through the options, as a player on two devices signed in to the same account.
	[Collection("host")]
	public class GooglePlayCloudTests
	{
		[Fact]
		public void an_upload_then_a_download_on_a_fresh_player_brings_the_values_back()
		{
			string first = HostRun.new_data_dir(), second = HostRun.new_data_dir();
			string up = HostRun.run(first, "wait 3\nclick button_sound\nclick optioin/button_sound\nclick button_quality\nclick button_upload\nwait 1\nclick button_ok\nwait 1\nscreen\n", "", "carol");
			Assert.Contains("[popup_upload_ok]", up);
			Assert.DoesNotContain("button_facebook", up);
			string down = HostRun.run(second, "wait 3\nclick button_sound\nclick button_download\nwait 1\nclick button_ok\nclick popup_download_ok/button_ok\nwait 1\nclick button_back\nclick button_sound\nscreen\n", "", "carol");
			Assert.Contains("txt: SOUND ON", down);
			Assert.Contains("txt: LOW QUALITY", down);
			Assert.Contains("option_low_quality\\u0022:true", HostRun.saved_prefs(second));
		}

		// a classic game's scores go to the boards the table names, kept with the player: shown on another folder, not to another player
		[Fact]
		public void a_players_leaderboard_scores_show_on_any_folder_and_not_for_another_player()
		{
			HostRun.run(HostRun.new_data_dir(), "wait 3\nclick main_mode/button_item\nwait 12\ntap\nwait 133\n"
				+ "click button_back\nwait 3\nclick button_back\nwait 3\nclick button_home\nwait 1\n", "", "dave");
			string other = HostRun.new_data_dir();
			HostRun.run(other, "wait 3\nclick button_rank\n", "", "dave");
			Assert.Contains("[lb_all_total_homerun, 1]", HostRun.last_errors);
			HostRun.run(other, "wait 3\nclick button_rank\n", "", "erin");
			Assert.Contains("[GooglePlay] leaderboards:", HostRun.last_errors);
			Assert.DoesNotContain("lb_", HostRun.last_errors);
		}
	}

	// In-process: the game's own achievement calls, signed in as at the boot (InProcessGame).
	[Collection("in-process")]
	public class GooglePlayRecordTests
	{
		static string google_play()
		{
			return File.ReadAllText(Path.Combine(GooglePlayConnection.Cloud, GooglePlayConnection.PlayerId, "google_play.json"));
		}

		[Fact]
		public void a_best_distance_unlocks_the_achievements_it_meets_once()
		{
			CSingletonMonobehaviour<CPlayManager>.Instance.play_record.distance = 170;
			for (int run = 0; run < 2; run++)
				for (IEnumerator it = CAchievementManager.send_best_distance(); it.MoveNext();) { }
			Assert.Contains("ach_best_distance_150", google_play());
			Assert.DoesNotContain("ach_best_distance_200", google_play());
			Assert.Single(CSingletonMonobehaviour<CAchievementManager>.Instance.is_open_achievements, 2);
		}
	}
}
