/*
 * Holds one consumable table row, parsed from a Hashtable. Static accessors read CTableManager's
 * define_cunsumable collection. Any non-numeric column makes the constructor's Parse calls throw.
 * The req_level, buy_type and buy_price getters shift the given index by one and clamp it to the
 * entry count. get_add_percent uses the index exactly as given.
 */
using System; // Enum
using System.Collections; // Hashtable

public class DefineConsumable {
	public DefineConsumable(Hashtable row) {
		this.idx = int.Parse(CTableManager.get_data(row, "idx").ToString());
		this.add_percent = int.Parse(CTableManager.get_data(row, "add_percent").ToString());
		this.req_level = int.Parse(CTableManager.get_data(row, "req_level").ToString());
		// The column is parsed as a byte before the cast, so values outside 0 to 255 throw.
		this.buy_type = (BUY_TYPE)byte.Parse(CTableManager.get_data(row, "buy_type").ToString());
		this.buy_price = int.Parse(CTableManager.get_data(row, "buy_price").ToString());
	}
	public int idx { get; private set; }
	public int add_percent { get; private set; }
	public int req_level { get; private set; }
	public BUY_TYPE buy_type { get; private set; }
	public int buy_price { get; private set; }

	static public int get_add_percent(int idx)
	{
		return CSingletonMonobehaviour<CTableManager>.Instance.define_cunsumable[idx].add_percent;
	}

	static public int get_req_level(int idx)
	{
		// Shift then clamp: with 5 entries, idx 2 becomes 3, and idx 6 becomes 7 and is clamped to
		// 5.
		idx += 1;
		if (get_max_level() < idx) { idx = get_max_level(); }
		return CSingletonMonobehaviour<CTableManager>.Instance.define_cunsumable[idx].req_level;
	}

	static public byte get_buy_type(int idx)
	{
		idx += 1;
		if (get_max_level() < idx)
		{
			idx = get_max_level();
		}
		return (byte)CSingletonMonobehaviour<CTableManager>.Instance.define_cunsumable[idx].buy_type;
	}
	
	static public int get_buy_price(int idx)
	{
		idx += 1;
		if (get_max_level() < idx)
		{
			idx = get_max_level();
		}
		return CSingletonMonobehaviour<CTableManager>.Instance.define_cunsumable[idx].buy_price;
	}
	
	static public int get_max_level()
	{
		// The entry count doubles as the highest index the shifted getters will use.
		return CSingletonMonobehaviour<CTableManager>.Instance.define_cunsumable.Count;
	}
}
