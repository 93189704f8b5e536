/*
 * Holds one character-size row: an integer idx and a float ratio, parsed with the current
 * culture's number format.
 */
using System; // Enum
using System.Collections; // Hashtable

public class RefCharacterSize {
	public RefCharacterSize(Hashtable row) {
		this.idx = int.Parse(CTableManager.get_data(row, "idx").ToString());
		this.ratio = float.Parse(CTableManager.get_data(row, "ratio").ToString());		
	}
	public int idx { get; private set; }
	public float ratio { get; private set; }
}
