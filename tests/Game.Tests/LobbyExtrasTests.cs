using System;
using System.IO;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	[Collection("host")]
	public class LobbyExtrasTests
	{
		[Fact]
		public void free_gift_rate_us_daily_popup_back_key_and_sound_option_from_the_lobby()
		{
			string dir = HostRun.new_data_dir();

			// free gift: a video, 10 trophies, then the cooldown refuses a second touch; rate us opens the store
			string first = HostRun.run(dir, "wait 3\nclick gift\nwait 1\nscreen\nclick gift\nwait 1\nclick rateus\n");
			Assert.Contains("[main_trophy]\n  no: 10", first);
			Assert.Contains("txt: 00:00:5", first);
			Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.ixdara.homerunking", first);
			JsonObject user = HostRun.saved_user(dir);
			Assert.Equal(10, (int)user["trophy"]);
			Assert.Equal(1, (int)user["gift_FREE_GIFT"]["click_count"]);
			Assert.True((bool)user["game_like"]);

			// daily missions popup closed by the back key; sound turned off in the options
			string second = HostRun.run(dir, "wait 3\nclick button_event\nwait 1\nscreen\nback\nwait 1\nscreen\nclick button_sound\nclick optioin/button_sound\nscreen\n");
			string[] screens = second.Split("[main_top]");
			Assert.Contains("[popup_daily]", screens[1]);
			Assert.Contains("title: Classic Slugger", screens[1]);
			Assert.DoesNotContain("[popup_daily]", screens[2]);
			Assert.Contains("txt: SOUND ON", second.Substring(second.LastIndexOf("[optioin]")));
			Assert.False((bool)HostRun.saved_user(dir)["option_sound"]);
		}

		[Fact]
		public void pvp_asks_a_level_5_player_to_update_when_playfab_has_a_newer_version()
		{
			string dir = HostRun.returning_player(user => user["level"] = 5);	// PvP's level
			File.WriteAllText(Path.Combine(dir, "playfab_title_data.json"), "{\"latest_version\":\"99999\"}");
			HostRun.with_server(server =>
			{
				server.player("local_player").flag_number = 3;
				string output = HostRun.run(dir, "wait 3\nclick main_mode/mode4/button_item\nwait 1\nscreen\nclick popup_update/button_ok\n", "--api " + server.url);
				Assert.Contains("[popup_update]", output);
				Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.ixdara.homerunking", output);
			});
		}

		[Fact]
		public void an_interstitial_shows_after_every_second_game()
		{
			string game = "click main_mode/mode2/button_item\nwait 12\ntap\nwait 30\nclick popup_continue/button_back\nwait 3\nclick button_back\nwait 3\nclick button_home\nwait 1\n";
			HostRun.run(HostRun.new_data_dir(), "wait 3\n" + game + game);
			string[] games = HostRun.last_errors.Split("[Analytics] game_mode");
			Assert.Equal(3, games.Length);
			Assert.DoesNotContain("AdMob: interstitial shown", games[1]);
			Assert.Contains("AdMob: interstitial shown", games[2]);
		}
	}

	// In-process: the rules under the lobby extras, by the game's own methods.
	[Collection("in-process")]
	public class LobbyExtrasRuleTests
	{
		[Fact]
		public void a_daily_mission_done_pays_its_reward_once_and_is_kept()
		{
			PlayerPrefs.DeleteAll();
			CUser owner = CSingleton<CUserManager>.Instance.owner;
			owner.initialize(CSingleton<CSaveFileManager>.Instance.load());
			CLocalEventDailyMissionManager missions = CSingletonMonobehaviour<CLocalEventDailyMissionManager>.Instance;

			missions.daily_mission_data.Total_homerun = 10;	// "Homerun Day": 10 today, 500 coins
			missions.check_mission_list();
			Assert.True(missions.current_mission_clear);
			Assert.Equal(1500, (int)owner.gold);

			missions.check_mission_list();
			Assert.False(missions.current_mission_clear);
			Assert.Equal(1500, (int)owner.gold);
			Assert.Equal(new[] { 4 }, DailyMissionData.load(DateTime.Now.ToString("yyyyMMdd")).complete_list);
		}

		[Fact]
		public void a_player_without_video_ads_is_rewarded_without_a_video()
		{
			bool rewarded = false;
			CSingleton<CUserManager>.Instance.owner.game_noad_video = true;
			CVideoAdManager.OnRewardedVideoFinished = () => rewarded = true;
			CSingletonMonobehaviour<CVideoAdManager>.Instance.show_video_ad();
			CSingleton<CUserManager>.Instance.owner.game_noad_video = false;
			Assert.True(rewarded);
		}

		[Fact]
		public void a_sound_first_played_with_the_sound_off_is_muted_and_follows_the_volume()
		{
			CSoundManager sound = CSingletonMonobehaviour<CSoundManager>.Instance;
			sound.set_effect_volume(0f);
			sound.play("FX_NOT_IN_THE_SOUND_TABLE");
			Assert.Equal(0f, sound.get_source("FX_NOT_IN_THE_SOUND_TABLE").volume);
			sound.set_effect_volume(1f);
			Assert.Equal(1f, sound.get_source("FX_NOT_IN_THE_SOUND_TABLE").volume);
		}
	}
}
