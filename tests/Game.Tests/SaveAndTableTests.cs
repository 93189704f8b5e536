using System.Collections;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// In-process: the game's own classes as CGameManager calls them at the boot (InProcessGame).
	[Collection("in-process")]
	public class SaveAndTableTests
	{
		[Fact]
		public void a_new_player_saved_and_loaded_back_keeps_its_values()
		{
			PlayerPrefs.DeleteAll();
			CUser user = new CUser();
			user.initialize(CSingleton<CSaveFileManager>.Instance.load());
			Assert.Equal(1000, (int)user.gold);
			user.update_gold(234);
			CSingleton<CSaveFileManager>.Instance.save(user.ToString());

			CUser loaded = new CUser();
			loaded.initialize(CSingleton<CSaveFileManager>.Instance.load());
			Assert.Equal(1234, (int)loaded.gold);
			Assert.Equal(101009, loaded.item_manager.mount_items[ITEM_TYPE.CHAR]);
			Assert.Equal(500001, loaded.item_manager.mount_items[ITEM_TYPE.BAT]);
		}

		[Fact]
		public void the_shipped_tables_load()
		{
			CTableManager tables = CSingletonMonobehaviour<CTableManager>.Instance;
			Assert.Equal(ITEM_TYPE.CHAR, tables.items[101009].item_type);
			Assert.Equal(ITEM_TYPE.BAT, tables.items[500001].item_type);
			Assert.Equal(1, RefLevel.get_level(0).level);
			Assert.Equal(2, RefLevel.get_level(10).level);
			Assert.Equal(800001, tables.product_list[4].ref_idx);
			Assert.Equal(BUY_TYPE.COIN, tables.product_list[4].buy_type);
		}

		[Fact]
		public void a_save_missing_its_fields_is_wiped()
		{
			CSingleton<CSaveFileManager>.Instance.save("{\"version\":9,\"level\":3}");
			new CUser().initialize(CSingleton<CSaveFileManager>.Instance.load());
			Assert.False(PlayerPrefs.HasKey(CSaveFileManager.MAIN_SNAPSHOP_FILENAME));
		}
	}
}
