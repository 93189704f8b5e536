/*
 * Holds one daily-event row: title and description text, a numeric condition with its type
 * (PER_GAME or TOTAL), and a reward type (COIN or RUNE) with its amount. Both enums are nested in
 * the class and stored as byte.
 */
using System; // Enum
using System.Collections; // Hashtable

public class RefEventDaily {
    public RefEventDaily(Hashtable row) {
        this.idx = int.Parse(CTableManager.get_data(row, "idx").ToString());
        this.title = CTableManager.get_data(row, "title").ToString();
        this.desc = CTableManager.get_data(row, "desc").ToString();
        this.condition_type = (RefEventDaily.CONDITION_TYPE)CTableManager.find_matched_type(row, "condition_type", RefEventDaily.CONDITION_TYPE.PER_GAME);
        this.condition = int.Parse(CTableManager.get_data(row, "condition").ToString());
        this.reward_type = (RefEventDaily.REWARD_TYPE)CTableManager.find_matched_type(row, "reward_type", RefEventDaily.REWARD_TYPE.COIN);
        // The reward property is filled from the "reward_amount" column.
        this.reward = int.Parse(CTableManager.get_data(row, "reward_amount").ToString());
    }
    public int idx { get; private set; }
    public string title { get; private set; }
    public string desc { get; private set; }
    public RefEventDaily.CONDITION_TYPE condition_type { get; private set; }
    public int condition { get; private set; }
    public RefEventDaily.REWARD_TYPE reward_type { get; private set; }
    public int reward { get; private set; }

    /// <summary>
    /// Declaration order gives PER_GAME the value 0 and TOTAL the value 1.
    /// </summary>
    public enum CONDITION_TYPE : byte {
        PER_GAME,
        TOTAL,
    }

    /// <summary>
    /// COIN is 0 and RUNE is 1.
    /// </summary>
    public enum REWARD_TYPE : byte {
        COIN,
        RUNE,
    }
}
