/*
 * Holds cooldown rows for each free-gift action type. CTableManager keeps an ordered list per
 * action type. find uses the click count as a position in that list, and repeats the last entry
 * once the count runs past the end.
 */
using System; // Enum
using System.Collections; // Hashtable

public class RefFreeGift {
	public RefFreeGift(Hashtable row) {
		this.action_type = (ACTION_TYPE)CTableManager.find_matched_type(row, "type", ACTION_TYPE.AD);
		this.cooldown_time = int.Parse(CTableManager.get_data(row, "cooldown_time").ToString());
	}
	public ACTION_TYPE action_type { get; private set; }
	public int cooldown_time { get; private set; }

	// AD 재화순환 버튼클릭 시 클릭한 횟수에 따라 쿨타임을 측정하기위해 검색함.
	public static RefFreeGift find(ACTION_TYPE action_type, int click_count) {
		// With 3 entries, click_count 5 returns index 2, while click_count 1 returns index 1.
		if(CSingletonMonobehaviour<CTableManager>.Instance.freegift[action_type].Count <= click_count) {
			int last_index = CSingletonMonobehaviour<CTableManager>.Instance.freegift[action_type].Count - 1;
			return CSingletonMonobehaviour<CTableManager>.Instance.freegift[action_type][last_index];
		}

		return CSingletonMonobehaviour<CTableManager>.Instance.freegift[action_type][click_count];
	}

	public enum ACTION_TYPE : int {
		AD = 0,
		FREE_GIFT,
	}
}
