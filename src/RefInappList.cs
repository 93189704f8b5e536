/*
 * Holds one in-app product row: product ids for each store, coin and rune rewards, and ad-removal
 * flags. CTableManager's inapp_list is keyed by idx. The reward getters return 0 for an unknown
 * idx, while find looks the idx up without a check. The product-id searches scan the list in
 * enumeration order and return the first matching idx, or 0.
 */
using System; // Enum
using System.Collections; // Hashtable
using System.Collections.Generic; // List

public class RefInappList {
	public RefInappList(Hashtable row) {
		this.idx = int.Parse(CTableManager.get_data(row, "idx").ToString());
		this.title = CTableManager.get_data(row, "title").ToString();
		this.product_id = CTableManager.get_data(row, "product_id").ToString();
		this.google_play = CTableManager.get_data(row, "google_play").ToString();
		this.ios_appstore = CTableManager.get_data(row, "ios_appstore").ToString();
		this.one_store = CTableManager.get_data(row, "one_store").ToString();
		this.amazon_appstore = CTableManager.get_data(row, "amazon_appstore").ToString();
		this.samsung_appstore = CTableManager.get_data(row, "samsung_appstore").ToString();
		this.reward_coin = int.Parse(CTableManager.get_data(row, "reward_coin").ToString());
		this.reward_rune = int.Parse(CTableManager.get_data(row, "reward_rune").ToString());
		// A flag is true only when the column holds exactly 1; 0, 2 or any other number gives
		// false.
		this.no_ad = int.Parse(CTableManager.get_data(row, "no_ad").ToString()) == 1 ? true : false;
		this.no_video_ad = int.Parse(CTableManager.get_data(row, "no_video_ad").ToString()) == 1 ? true : false;
	}
	public int idx { get; private set; }
	public string title { get; private set; }
	public string product_id { get; private set; }
	public string google_play { get; private set; }
	public string ios_appstore { get; private set; }
	public string one_store { get; private set; }
	public string amazon_appstore { get; private set; }
	public string samsung_appstore { get; private set; }
	public int reward_coin { get; private set; }
	public int reward_rune { get; private set; }
	public bool no_ad { get; private set; }
	public bool no_video_ad { get; private set; }
	/// <summary>
	/// This is the only property with a public setter, so its value comes from outside the
	/// constructor.
	/// </summary>
	public string localized_price_string { get; set; }
	
	public static int get_reward_gold(int idx)
	{
		int reward_gold = 0;
		// The key check keeps an unknown idx from reaching the indexer, so the coin reward stays
		// 0.
		if (CSingletonMonobehaviour<CTableManager>.Instance.inapp_list.ContainsKey(idx))
			reward_gold = CSingletonMonobehaviour<CTableManager>.Instance.inapp_list[idx].reward_coin;
		
		return reward_gold;
	}
	
	public static int get_reward_rune(int idx)
	{
		int reward_rune = 0;
		if (CSingletonMonobehaviour<CTableManager>.Instance.inapp_list.ContainsKey(idx))
			reward_rune = CSingletonMonobehaviour<CTableManager>.Instance.inapp_list[idx].reward_rune;
		
		return reward_rune;
	}
	
	public static RefInappList find(int idx)
	{
		// Unlike the reward getters, there is no key check before the lookup.
		return CSingletonMonobehaviour<CTableManager>.Instance.inapp_list[idx];
	}
	
	public static int get_idx_by_id(string product_id) {
		foreach (var row in CSingletonMonobehaviour<CTableManager>.Instance.inapp_list) {
			// Returns the first match found, or 0 when no row has this product_id.
			if(row.Value.product_id == product_id) { return row.Value.idx; }
		}
		return 0;
	}

	public static string[] get_product_ids_of_one_store() {
		List<string> one_store_product_ids = new List<string>();
		one_store_product_ids.Clear();
		foreach(var row in CSingletonMonobehaviour<CTableManager>.Instance.inapp_list) {
			// Adds one id per row, in the list's enumeration order.
			one_store_product_ids.Add(row.Value.one_store);
		}
		return one_store_product_ids.ToArray();
	}
	
	public static int get_idx_by_product_id_of_one_store(string product_id) {
		foreach (var row in CSingletonMonobehaviour<CTableManager>.Instance.inapp_list) {
			// Matches against the one_store column rather than product_id, and returns 0 when
			// nothing matches.
			if(row.Value.one_store == product_id) { return row.Value.idx; }
		}
		return 0;
	}
}
