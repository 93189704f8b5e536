/*
 * Holds one reward rule per free-gift action type: a base amount, a per-click offset and a cap.
 * calculate_reward grows the reward linearly with the click count and clamps it to the cap. find
 * returns the row for an action type.
 */
using System; // Enum
using System.Collections;

public class RefFreeGiftReward {
	public RefFreeGiftReward(Hashtable row) {
		this.action_type = (RefFreeGift.ACTION_TYPE)CTableManager.find_matched_type(row, "type", RefFreeGift.ACTION_TYPE.AD);
		this.reward_type = (REWARD_TYPE)CTableManager.find_matched_type(row, "reward_type", REWARD_TYPE.COIN);
		this.base_reward = int.Parse(CTableManager.get_data(row, "base").ToString());
		this.offset_reward = int.Parse(CTableManager.get_data(row, "offset").ToString());
		this.max_reward = int.Parse(CTableManager.get_data(row, "max").ToString());
	}
	public RefFreeGift.ACTION_TYPE action_type { get; private set; }
	public REWARD_TYPE reward_type { get; private set; }
	public int base_reward { get; private set; }
	public int offset_reward { get; private set; }
	public int max_reward { get; private set; }

	public static int calculate_reward(RefFreeGift.ACTION_TYPE action_type, int click_count) {
		RefFreeGiftReward free_gift_reward = CSingletonMonobehaviour<CTableManager>.Instance.freegift_reward[action_type];
		// Example with base 100, offset 20 and max 200. Three clicks give 160. Seven clicks give
		// 240, which is clamped to 200.
		return Math.Min(free_gift_reward.max_reward, free_gift_reward.base_reward + (click_count * free_gift_reward.offset_reward));
	}

	public static RefFreeGiftReward find(RefFreeGift.ACTION_TYPE action_type) {
		return CSingletonMonobehaviour<CTableManager>.Instance.freegift_reward[action_type];
	}

	/// <summary>
	/// COIN is 0 and TROPHY is 1.
	/// </summary>
	public enum REWARD_TYPE : byte {
		COIN,
		TROPHY,
	}
}
