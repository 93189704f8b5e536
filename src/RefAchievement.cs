/*
 * Holds one achievement row: integer idx and condition, a type matched through find_matched_type,
 * and an id read from the "key" column.
 */
using System; // Enum
using System.Collections; // Hashtable

public class RefAchievement {
	public RefAchievement(Hashtable row) {
		this.idx = int.Parse(CTableManager.get_data(row, "idx").ToString());
		this.achievement_type = (ACHIEVEMENT_TYPE)CTableManager.find_matched_type(row, "achievement_type", ACHIEVEMENT_TYPE.NONE);
		this.condition = int.Parse(CTableManager.get_data(row, "condition").ToString());
		this.id = CTableManager.get_data(row, "key").ToString();
	}
	public int idx { get; private set; }
	public ACHIEVEMENT_TYPE achievement_type { get; private set; }
	public int condition { get; private set; }
	public string id { get; private set; }
}
