/*
 * Holds one gacha pool entry: the referenced item's idx, a name and a weight. probs_by_id is the
 * running weight total, set by update_prob from the previous entry's total. The parameterless
 * overload starts the total at this entry's own weight.
 */
using System; // Enum
using System.Collections; // Hashtable

[Serializable]
public class RefGachaPool {
	public RefGachaPool(Hashtable row) {
		this.ref_idx = int.Parse(CTableManager.get_data(row, "idx").ToString());
		this.name = CTableManager.get_data(row, "name").ToString();
		this.prob = int.Parse(CTableManager.get_data(row, "get_prob").ToString());
	}
	public int ref_idx { get; private set; }
	public string name { get; private set; }
	public int prob { get; private set; }
	public int probs_by_id { get; private set; }
	public void update_prob() { this.update_prob(0); } //!< for programmer.
	public void update_prob(int prev_prob) {
		this.probs_by_id = this.prob + prev_prob;
	}
}
