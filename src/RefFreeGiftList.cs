/*
 * A weighted table of coin rewards. Each row has a coin amount and an integer weight. probs_by_id
 * holds the running total of weights up to that row and must be filled through update_prob before
 * a draw. get_random_get_coin sums the weights, draws a number in that range and returns the coin
 * amount of the first row whose running total covers it.
 */
using System; // Enum
using System.Collections; // Hashtable
using UnityEngine; // Random.

public class RefFreeGiftList {
	public RefFreeGiftList(Hashtable row) {
		this.idx = int.Parse(CTableManager.get_data(row, "idx").ToString());
		this.get_coin = int.Parse(CTableManager.get_data(row, "get_coin").ToString());
		this.prob = int.Parse(CTableManager.get_data(row, "prob").ToString());
	}
	public int idx { get; private set; }
	public int get_coin { get; private set; }
	public int prob { get; private set; }
	public int probs_by_id { get; private set; }
	public void update_prob() { this.update_prob(0); } //!< for programmer.
	public void update_prob(int prev_prob) {
		// Each row passes the previous row's total. Weights 50, 30 and 20 give totals 50, 80 and
		// 100.
		this.probs_by_id = this.prob + prev_prob;
	}


	public static int get_random_get_coin()
	{
		int total_prob = 0;

		for (int i = 0, max = CSingletonMonobehaviour<CTableManager>.Instance.freegift_list.Count; i < max; ++i)
		{
			total_prob += CSingletonMonobehaviour<CTableManager>.Instance.freegift_list[i].prob;
		}
		
		// The draw runs from 1 to the total inclusive. With the totals above, 65 selects the
		// second row.
		int random_prob = UnityEngine.Random.Range(1, total_prob + 1);
		for (int i = 0, max = CSingletonMonobehaviour<CTableManager>.Instance.freegift_list.Count; i < max; ++i)
		{
			if (random_prob <= CSingletonMonobehaviour<CTableManager>.Instance.freegift_list[i].probs_by_id)
			{
				return CSingletonMonobehaviour<CTableManager>.Instance.freegift_list[i].get_coin;
			}
		}
		
		// This is reached only when no running total covers the draw; it logs an error and gives 0
		// coins.
		Debug.LogError(string.Format("Can't find index."));
		return 0;
	}
}
