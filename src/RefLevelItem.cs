/*
 * Holds item-level rows: a level and the homerun count it needs, stored as req_exp. is_level_up
 * compares an owned item's "exp" option with the requirement for the item's current level.
 * get_require_exp maps level n to index n - 1.
 */
using System; // Enum
using System.Collections; // Hashtable

public class RefLevelItem {
	public RefLevelItem(Hashtable row) {
		this.level = short.Parse(CTableManager.get_data(row, "lv").ToString());
		this.req_exp = int.Parse(CTableManager.get_data(row, "need_homerun_num").ToString());
	}
	public short level { get; private set; }
	public int req_exp { get; private set; }

	// idx는 아이템의 idx임.
	public static bool is_level_up(int idx) {
		bool is_level_up = false;

		// An item the owner does not have always returns false.
		if(CSingleton<CUserManager>.Instance.owner.item_manager.inventory.have(idx)) {
			int current_level = CSingleton<CUserManager>.Instance.owner.item_manager.inventory.get_level(idx);
			int exp = CSingleton<CUserManager>.Instance.owner.item_manager.item_option_container.get_option(idx, "exp");

			int req_exp = RefLevelItem.get_require_exp(current_level);

			// Reaching the requirement exactly counts as a level-up.
			is_level_up = exp >= req_exp;
		}

		return is_level_up;
	}

	public static int get_require_exp(int level) {
		int index = 0;
		// With 5 rows, level 3 uses index 2. Level 0, a negative level or level 9 fall back to
		// index 0, the first row.
		if(0 < level && level <= CSingletonMonobehaviour<CTableManager>.Instance.level_of_item.Count) {
			index = level - 1;
		}

		return CSingletonMonobehaviour<CTableManager>.Instance.level_of_item[index].req_exp;
	}
	
	public static int get_max_level()
	{
		//! 레벨테이블의 마지막 세팅만을
		//!		테이블 정렬을 없애고, 오름차순으로만 작성한 경우 달라질 수 있으니
		//!		테이블 작성은 오름차순으로 하는 것을 원칙으로 한다.
		int last_index = CSingletonMonobehaviour<CTableManager>.Instance.level_of_item.Count - 1;
		// The maximum is taken from the last row, which assumes the rows are ordered ascending.
		return CSingletonMonobehaviour<CTableManager>.Instance.level_of_item[last_index].level;
	}
}
