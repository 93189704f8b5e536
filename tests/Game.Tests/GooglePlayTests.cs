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
	}

	// In-process: the game's own leaderboard and achievement calls, signed in as at the boot.
	[Collection("in-process")]
	public class GooglePlayRecordTests
	{
		static GooglePlayRecordTests()
		{
			UnityHost.Setup(null, HostRun.new_data_dir());
			GooglePlayConnection.Cloud = HostRun.new_data_dir();
			if (CSingletonMonobehaviour<CTableManager>.Instance.achievement.Count == 0)
				CSingletonMonobehaviour<CTableManager>.Instance.initialize();
			SA.Common.Pattern.SA_Singleton<GooglePlayConnection>.Instance.Connect();
		}

		static string google_play()
		{
			return File.ReadAllText(Path.Combine(GooglePlayConnection.Cloud, GooglePlayConnection.PlayerId, "google_play.json"));
		}

		[Fact]
		public void a_score_goes_to_the_board_the_table_names()
		{
			CLeaderboardManager.sumbit_score(LEADERBOARD_TYPE.ALL_HIGH_DISTANCE, 180);
			Assert.Contains("\"lb_all_high_distance\": 180", google_play());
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
