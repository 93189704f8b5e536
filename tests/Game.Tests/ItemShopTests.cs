using System;
using System.Collections;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Game.Tests
{
	// Items and shops from the lobby, as a player with some trophies, runes and exp plays them.
	[Collection("host")]
	public class ItemShopTests
	{
		[Fact]
		public void collection_trophy_buy_equip_upgrade_level_swap_short_of_money_then_empty_filter_and_drag_to_the_third()
		{
			string dir = HostRun.returning_player(u => { u["trophy"] = 12; u["rune"] = 8; u["user_inventory"]["101002"] = 1; });
			string output = HostRun.run(dir,
				"wait 3\nclick button_character\nwait 1\nclick b_trophy\nwait 1\nclick button_trophy_only\nwait 1\nclick button_play\nwait 1\nscreen\n" +
				"click button_character\nwait 1\nclick button_levelup\nclick popup_upgrade/button_ok\nwait 2\nclick button_cancel\n" +
				"click b_have\nwait 1\nclick button_levelchange\nclick popup_changelv/button_ok\nclick popup_changelv_ok/button_ok\nwait 2\n" +
				"click button_levelup\nclick popup_upgrade/button_ok\nwait 2\nclick button_cancel\n" +
				"click button_bat\nwait 1\nclick b_trophy\nwait 1\nclick button_trophy_only\nclick b_new\nwait 1\nclick button_buy\nwait 1\nscreen\n" +
				"click button_character\nwait 1\nclick b_new\nwait 1\nscreen\nclick b_have\nwait 1\ndrag UIScrollView -400\nclick button_play\nwait 1\nscreen\n");
			string[] parts = output.Split("[item_select]");
			Assert.Contains("info_character: Slugger Lee", parts[0]);
			Assert.Contains("txt: Star Bat", parts[1]);
			Assert.Contains("txt: $2.99", parts[1]);
			Assert.Contains("num_trophy: 2", parts[1]);
			string[] empty_then_lobby = parts[2].Split("[main_top]");
			Assert.Contains("all: 0", empty_then_lobby[0]);
			Assert.DoesNotContain("button_play", empty_then_lobby[0]);
			Assert.Contains("info_character: Ace Park", empty_then_lobby[1]);
			Assert.Contains("info_character: Ace Park", HostRun.run(dir, "wait 3\nscreen\n"));

			JsonNode user = HostRun.saved_user(dir);
			Assert.Equal(2, (int)user["trophy"]);
			Assert.Equal(0, (int)user["rune"]);
			Assert.Equal(2, (int)user["user_inventory"]["101009"]);
			Assert.Equal(1, (int)user["user_inventory"]["101001"]);
			Assert.Null(user["user_inventory"]["500002"]);
			Assert.Null(user["user_inventory"]["500004"]);
			Assert.Equal(101002, (int)user["user_mount_info"]["CHAR"]);
		}

		[Fact]
		public void level_up_mastery_gacha_shop_x2_rune_pack_consumable_upgrade_and_refused_inapp()
		{
			string dir = HostRun.returning_player(u => { u["exp"] = 60; u["trophy"] = 5; u["user_item_container"]["101009"] = new JsonObject { ["exp"] = 4 }; });
			string output = HostRun.run(dir,
				"wait 3\nscreen\nclick main/button_item\nwait 1\nclick button_prize\nwait 3\nscreen\nclick button_back\nwait 1\n" +
				"click button_x2\nclick img1\nclick img4\nclick b_close\nclick button_shop\nclick img1\nclick img5\nclick noad\nclick popup_noad/button_ok\nclick button_cancel\nclick b_close\n" +
				"click button_trophy\nclick img1\nwait 2\nscreen\n");
			string[] parts = output.Split("[item_prize]");
			Assert.Contains("[popup_level]", parts[0]);
			Assert.Contains("num_lv: 3", parts[0]);
			Assert.Contains("lv: LV 2\n  Label: POWER [ffde00]+20[-]\n  txt: 1/5", parts[0]);
			Assert.Contains("num_coin: 1,200", parts[1]);
			Assert.Contains("txt_no: +10%", parts[1]);

			JsonNode user = HostRun.saved_user(dir);
			Assert.Equal(3, (int)user["level"]);
			Assert.Equal(1800, (int)user["gold"]);
			Assert.Equal(4, (int)user["rune"]);
			Assert.Equal(0, (int)user["trophy"]);
			Assert.False((bool)user["game_noad"]);
			Assert.True((bool)user["game_gacha"]);
			Assert.Equal(2, (int)user["user_inventory"]["101009"]);
			Assert.Equal(1, (int)user["user_item_container"]["101009"]["exp"]);
			Assert.Equal(1, (int)user["user_inventory"]["800001"]);
			Assert.Equal(2, (int)user["user_item_container"]["700002"]["level"]);
			string drawn = parts[1].Split("txt: ")[1].Split('\n')[0];
			Assert.Contains(drawn, new[] { "Slugger Lee", "Ace Park", "Big Bear" });
		}
	}

	// A purchase that the billing stand-in is made to pay by the test itself.
	[Collection("in-process")]
	public class InAppPaidTests
	{
		[Fact]
		public void a_paid_purchase_grants_the_table_rewards_and_no_ads_and_saves()
		{
			PlayerPrefs.DeleteAll();
			CUser owner = CSingleton<CUserManager>.Instance.owner;
			owner.initialize(CSingleton<CSaveFileManager>.Instance.load());
			// the lobby UI that a purchase refreshes, with its camera
			new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
			IEnumerator ui = (UnityEngine.Object.Instantiate(Resources.Load("Export/UI_2D")) as GameObject).AddComponent<CUIManager>().initialize_async();
			while (ui.MoveNext()) { }
			CInAppPurchaseManager iap = CSingletonMonobehaviour<CInAppPurchaseManager>.Instance;
			iap.initialize();

			UnityPurchasing.pay_next_purchase = true;
			iap.buy_product_id("hrk_rune_1");
			UnityPurchasing.pay_next_purchase = true;
			iap.buy_product_id("hrk_noads");
			iap.buy_product_id("hrk_rune_4");

			Assert.Equal(20, (int)owner.rune);
			Assert.False(owner.item_manager.inventory.have(900101));	// a rune pack is no item
			Assert.True(owner.game_noad);
			string save = CSingleton<CSaveFileManager>.Instance.load();
			Assert.Contains("\"rune\":20", save);
			Assert.Contains("\"game_noad\":true", save);
		}
	}
}
