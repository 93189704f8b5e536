using Xunit;

namespace Game.Tests
{
	[Collection("host")]
	public class BootTests
	{
		[Fact]
		public void boot_reaches_the_lobby_and_a_second_start_loads_the_save()
		{
			string dir = HostRun.new_data_dir();
			string first = HostRun.run(dir, "wait 3\nscreen\n");
			Assert.Contains("[main_top]", first);
			Assert.Contains("[main_side]", first);
			Assert.Contains("[main]", first);
			Assert.Contains("num_coin: 1,000", first);
			Assert.Contains("[tutorial]", first);
			Assert.Contains("hrk_userinfo_d1", HostRun.saved_prefs(dir));

			string second = HostRun.run(dir, "wait 3\nscreen\nback\nscreen\n");
			int back = second.LastIndexOf("[main_top]");
			Assert.Contains("num_coin: 1,000", second);
			Assert.DoesNotContain("[tutorial]", second);
			Assert.DoesNotContain("[popup_quitgame]", second.Substring(0, back));
			Assert.Contains("[popup_quitgame]", second.Substring(back));
		}
	}
}
