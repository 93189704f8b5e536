/*
 * Performs a two-stage weighted draw. First a pool type is chosen from the gacha rows by running
 * weight totals. Then an entry is drawn the same way from the matching pool, either char/bat or
 * item, and its ref_idx is returned. get_item_idx_char_only draws only among char/bat entries
 * whose item type is CHAR. Every draw relies on probs_by_id having been filled through update_prob
 * beforehand.
 */
using System; // Enum
using System.Collections; // Hashtable
using UnityEngine; // Random.

[Serializable]
public class RefGacha {
	public RefGacha(Hashtable row) {
		this.pool_type = (GACHA_POOL_TYPE)CTableManager.find_matched_type(row, "item_type", GACHA_POOL_TYPE.CHAR_BAT);
		this.prob = int.Parse(CTableManager.get_data(row, "get_prob").ToString());
	}
	public GACHA_POOL_TYPE pool_type { get; private set; }
	public int prob { get; private set; }
	public int probs_by_id { get; private set; }
	public void update_prob() { this.update_prob(0); } //!< for programmer.
	public void update_prob(int prev_prob) {
		this.probs_by_id = this.prob + prev_prob;
	}

	public static int get_random_item_idx() {
		// 타입 추첨.
		GACHA_POOL_TYPE item_type = GACHA_POOL_TYPE.CHAR_BAT;
		int total_prob = 0;
		for(int i = 0, imax = CSingletonMonobehaviour<CTableManager>.Instance.gacha.Count; i < imax; ++i) { total_prob += CSingletonMonobehaviour<CTableManager>.Instance.gacha[i].prob; }
		// Draw range is 1 to the summed weight inclusive; the first row whose running total
		// reaches it sets the pool type.
		int item_type_prob = UnityEngine.Random.Range(1, (total_prob + 1));
		for(int i = 0, imax = CSingletonMonobehaviour<CTableManager>.Instance.gacha.Count; i < imax; ++i) {
			if(item_type_prob <= CSingletonMonobehaviour<CTableManager>.Instance.gacha[i].probs_by_id) { item_type = CSingletonMonobehaviour<CTableManager>.Instance.gacha[i].pool_type; break; }
		}

		// CHAR, BAT.
		if(item_type == GACHA_POOL_TYPE.CHAR_BAT) {
			//! 추첨.
			int pool_total_prob = 0;
			for(int i = 0, imax = CSingletonMonobehaviour<CTableManager>.Instance.gacha_pool_char_bat.Count; i < imax; ++i) { pool_total_prob += CSingletonMonobehaviour<CTableManager>.Instance.gacha_pool_char_bat[i].prob; }
			int item_prob = UnityEngine.Random.Range(1, (pool_total_prob + 1));
			for(int i = 0, imax = CSingletonMonobehaviour<CTableManager>.Instance.gacha_pool_char_bat.Count; i < imax; ++i) {
				if(item_prob <= CSingletonMonobehaviour<CTableManager>.Instance.gacha_pool_char_bat[i].probs_by_id) { return CSingletonMonobehaviour<CTableManager>.Instance.gacha_pool_char_bat[i].ref_idx; }
			}
		}
		//! ITEM.
		else if(item_type == GACHA_POOL_TYPE.ITEM) {
			//! 추첨.
			int pool_total_prob = 0;
			for(int i = 0, imax = CSingletonMonobehaviour<CTableManager>.Instance.gacha_pool_item.Count; i < imax; ++i) { pool_total_prob += CSingletonMonobehaviour<CTableManager>.Instance.gacha_pool_item[i].prob; }
			int item_prob = UnityEngine.Random.Range(1, (pool_total_prob + 1));
			for(int i = 0, imax = CSingletonMonobehaviour<CTableManager>.Instance.gacha_pool_item.Count; i < imax; ++i) {
				if(item_prob <= CSingletonMonobehaviour<CTableManager>.Instance.gacha_pool_item[i].probs_by_id) { return CSingletonMonobehaviour<CTableManager>.Instance.gacha_pool_item[i].ref_idx; }
			}
		}

		// Reached when the pool draw finds no covering entry or the type has no pool.
		Debug.LogError(string.Format("Can't find index."));
		return 0;
	}

	public static int get_item_idx_char_only() {
		// A fresh list is built on every call.
		System.Collections.Generic.List<RefGachaPool> refgachapool_list = new System.Collections.Generic.List<RefGachaPool>();

		refgachapool_list.Clear();
		for (int i = 0, max = CSingletonMonobehaviour<CTableManager>.Instance.gacha_pool_char_bat.Count; i < max; ++i) {
			int idx = CSingletonMonobehaviour<CTableManager>.Instance.gacha_pool_char_bat[i].ref_idx;

			// CTableManager's items is indexed by each pool entry's ref_idx, and any entry whose
			// item is not a CHAR is skipped.
			if (CSingletonMonobehaviour<CTableManager>.Instance.items[idx].item_type != ITEM_TYPE.CHAR) { continue; }

			refgachapool_list.Add(CSingletonMonobehaviour<CTableManager>.Instance.gacha_pool_char_bat[i]);
		}

		int total_prob = 0;
		for (int i = 0, max = refgachapool_list.Count; i < max; ++i)
		{
			total_prob += refgachapool_list[i].prob;
		}
		
		// The draw range covers only the weights of the CHAR entries kept above.
		int item_prob = UnityEngine.Random.Range(1, total_prob + 1);
		for (int i = 0, max = refgachapool_list.Count; i < max; ++i)
		{
			if (item_prob <= refgachapool_list[i].probs_by_id)
			{
				return refgachapool_list[i].ref_idx;
			}
		}
		
		// Returns 0 after logging when no kept entry's running total covers the draw.
		Debug.LogError(string.Format("Can't find index."));
		return 0;
	}
}
