/*
 * Holds one item row: type, slot, purchase type, display and resource names, three 1/0 flags
 * (pitcher, available, req_have), a product type and a required level. get_power reads the owner's
 * inventory level for an item and returns ten times that level.
 */
using System; // Enum
using System.Collections; // Hashtable
using UnityEngine; // Vector3

public class RefItem {
	public RefItem(Hashtable row) {
		this.idx = int.Parse(CTableManager.get_data(row, "idx").ToString());
		this.item_type = (ITEM_TYPE)CTableManager.find_matched_type(row, "item_type", ITEM_TYPE.CHAR);
		this.slot_num = int.Parse(CTableManager.get_data(row, "slot_num").ToString());
		// Parsed as a byte before the cast, so the column must fit 0 to 255.
		this.buy_type = (BUY_TYPE)byte.Parse(CTableManager.get_data(row, "buy_type").ToString());
		this.name = CTableManager.get_data(row, "name").ToString();
		this.resource_name = CTableManager.get_data(row, "resource_name").ToString();
		this.pitcher = int.Parse(CTableManager.get_data(row, "pitcher").ToString()) == 1 ?  true : false;
		this.available = int.Parse(CTableManager.get_data(row, "available").ToString()) == 1 ? true : false;
		this.product_type = byte.Parse(CTableManager.get_data(row, "product_type").ToString());
		this.require_have = int.Parse(CTableManager.get_data(row, "req_have").ToString()) == 1 ? true : false;
		// Parsed as a byte and then stored in an int property, so the column must fit 0 to 255.
		this.require_level = byte.Parse(CTableManager.get_data(row, "req_level").ToString());
	}
	public int idx { get; private set; }
	public ITEM_TYPE item_type { get; private set; }
	public int slot_num { get; private set; }
	public BUY_TYPE buy_type { get; private set; }
	public string name { get; private set; }
	public string resource_name { get; private set; }
	public bool pitcher { get; private set; }
	public bool available { get; private set; }
	public byte product_type { get; private set; }
	public bool require_have { get; private set; }
	public int require_level { get; private set; }

	//! 장착 여부에 관계없이 무조건 파워리턴.
	public static int get_power(int mount_idx) {
		// The level comes straight from the owner's inventory, indexed by mount_idx. A level of 3
		// gives a power of 30.
		int mount_item_level = CSingleton<CUserManager>.Instance.owner.item_manager.inventory.items[mount_idx];
		return (mount_item_level * 10);
	}
}
