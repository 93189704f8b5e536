/*
 * Holds one leaderboard row: idx, type and an id taken from the "google" column.
 */
using System; // Enum
using System.Collections; // Hashtable

public class RefLeaderboard {
	public RefLeaderboard(Hashtable row) {
		this.idx = int.Parse(CTableManager.get_data(row, "idx").ToString());
		this.leaderboard_type = (LEADERBOARD_TYPE)CTableManager.find_matched_type(row, "leaderboard_type", LEADERBOARD_TYPE.BEST_SCORE);
		this.id = CTableManager.get_data(row, "google").ToString();
	}
	public int idx { get; private set; }
	public LEADERBOARD_TYPE leaderboard_type { get; private set; }
	public string id { get; private set; }
}
