/*
 * Maps an account-level threshold (min_lv) to a quantity for each BONUS_OBJECT_TYPE. The
 * constructor reads one column named after each enum member. find scans rows in table order and
 * returns the first row whose threshold is at least the given level, falling back to the last row.
 */
using System; // Enum, string.Format()
using System.Collections; // Hashtable
using System.Collections.Generic; // Dictionary<,>
using UnityObject = UnityEngine.Object;

public class RefBonusStage {
	public RefBonusStage(Hashtable row) {
		this.account_level = int.Parse(CTableManager.get_data(row, "min_lv").ToString());

		this.quantity_by_type = new Dictionary<BONUS_OBJECT_TYPE, int>();
		foreach(BONUS_OBJECT_TYPE type in Enum.GetValues(typeof(BONUS_OBJECT_TYPE))) {
			// The column name is the enum member's name, so every member needs a numeric column in
			// the row or the parse throws.
			int quantity = int.Parse(CTableManager.get_data(row, type.ToString()).ToString());
			this.quantity_by_type.Add(type, quantity);
		}
	}
	public int account_level { get; private set; }
	public Dictionary<BONUS_OBJECT_TYPE, int> quantity_by_type { get; private set; }
	public int get_quantity(BONUS_OBJECT_TYPE object_type) {
		// Returns 0 for a type with no entry, instead of throwing.
		if(!this.quantity_by_type.ContainsKey(object_type)) { return 0; }
		return this.quantity_by_type[object_type];
	}

	public static RefBonusStage find(int account_level) {
		for(int i = 0; i < CSingletonMonobehaviour<CTableManager>.Instance.bonus_stage.Count; ++i) {
			// Rows are expected in ascending min_lv. With thresholds 5, 10 and 20, level 7 returns
			// the row for 10.
			if(account_level <= CSingletonMonobehaviour<CTableManager>.Instance.bonus_stage[i].account_level) { return CSingletonMonobehaviour<CTableManager>.Instance.bonus_stage[i]; }
		}
		//! 최고 레벨의 경우 always true
		//!		account_Level == last_level	,-> last_level
		//!		account_Level > last_level	|
		int last_index = CSingletonMonobehaviour<CTableManager>.Instance.bonus_stage.Count - 1;
		// With the thresholds above, level 25 lands here and gets the row for 20. An empty table
		// gives last_index -1, which throws.
		return CSingletonMonobehaviour<CTableManager>.Instance.bonus_stage[last_index];
	}
}
