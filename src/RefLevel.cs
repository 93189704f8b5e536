/*
 * Holds one account-level row: an inclusive experience range, power, critical ratio, and coin,
 * rune and homerun/perfect rewards. The static helpers rely on CTableManager's levels list being
 * ordered ascending. is_level_up also relies on level n sitting at index n - 1.
 */
using System; // Enum
using System.Collections; // Hashtable

public class RefLevel {
	public RefLevel(Hashtable row) {
		this.level = byte.Parse(CTableManager.get_data(row, "Lv").ToString());
		this.exp_min = long.Parse(CTableManager.get_data(row, "EXP_Min").ToString());
		this.exp_max = long.Parse(CTableManager.get_data(row, "EXP_Max").ToString());
		this.power = int.Parse(CTableManager.get_data(row, "Power").ToString());
		this.critical_ratio = float.Parse(CTableManager.get_data(row, "Critical").ToString());
		this.coin = int.Parse(CTableManager.get_data(row, "Coin").ToString());
		this.rune_small = int.Parse(CTableManager.get_data(row, "Rune_small").ToString());
		// The column is multiplied by 4 at load, so a value of 5 is stored as 20.
		this.rune_big = int.Parse(CTableManager.get_data(row, "Rune_big").ToString()) * 4;
		this.homerun_reward = int.Parse(CTableManager.get_data(row, "homerun_rwd").ToString());
		this.perfect_reward = int.Parse(CTableManager.get_data(row, "perfect_rwd").ToString());
	}
	public byte level { get; private set; }
	public long exp_min { get; private set; }
	public long exp_max { get; private set; }
	public int power { get; private set; }
	public float critical_ratio { get; private set; }
	public int coin { get; private set; }
	public int rune_small { get; private set; }
	public int rune_big { get; private set; }
	public int homerun_reward { get; private set; }
	public int perfect_reward { get; private set; }

	public static RefLevel get_level(long exp) {
		for(int i = 0, imax = CSingletonMonobehaviour<CTableManager>.Instance.levels.Count; i < imax; ++i) {
			RefLevel ret = CSingletonMonobehaviour<CTableManager>.Instance.levels[i];
			// Both range ends are inclusive. Experience outside every range, such as above
			// get_max_exp, makes the method return null.
			if(ret.exp_min <= exp && exp <= ret.exp_max) { return ret; }
		}
		return null;
	}


	public static bool is_level_up(int current_level, long current_exp) {
		// Level 1 reads row 0. Leveling up requires experience strictly above exp_max, so with
		// exp_max 100, an exp of 100 gives false and 101 gives true.
		RefLevel ret = CSingletonMonobehaviour<CTableManager>.Instance.levels[current_level - 1];
		return ret.exp_max < current_exp ? true : false;
	}

	public static int get_max_level()
	{
		//! 레벨테이블의 마지막 세팅만을
		//!		테이블 정렬을 없애고, 오름차순으로만 작성한 경우 달라질 수 있으니
		//!		테이블 작성은 오름차순으로 하는 것을 원칙으로 한다.
		int last_index = CSingletonMonobehaviour<CTableManager>.Instance.levels.Count - 1;
		// The maximum is taken from the last row, not from the largest level value.
		return CSingletonMonobehaviour<CTableManager>.Instance.levels[last_index].level;
	}

	public static long get_max_exp()
	{
		//! 레벨테이블의 마지막 세팅만을
		//!		테이블 정렬을 없애고, 오름차순으로만 작성한 경우 달라질 수 있으니
		//!		테이블 작성은 오름차순으로 하는 것을 원칙으로 한다.
		int last_index = CSingletonMonobehaviour<CTableManager>.Instance.levels.Count - 1;
		return CSingletonMonobehaviour<CTableManager>.Instance.levels[last_index].exp_max;
	}
}
