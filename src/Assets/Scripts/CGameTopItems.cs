/*
 * Shows which consumable items will be used this round, one slot per item, with each used item's
 * percentage value taken from the consumable manager.
 */
using UnityEngine;

public class CGameTopItems : MonoBehaviour {
	/// <summary>
	/// Wraps one slot: its own sprite, the icon under it and the percent label under the icon. The
	/// constructor throws if either child is missing.
	/// </summary>
	public class UIUseItem {
		public UISprite item;
		public UISprite icon;
		public UILabel percent;

		public UIUseItem(Transform target) {
			this.item = target.GetComponent<UISprite>();
			this.icon = target.FindChild("icon").GetComponent<UISprite>();
			this.percent = target.FindChild("icon").FindChild("percent").GetComponent<UILabel>();
		}
	}

	private UIUseItem item1;
	private UIUseItem item2;
	private UIUseItem item3;
	private UIUseItem item4;

	private void Awake () {
		this.item1 = new UIUseItem(this.transform.FindChild("item1"));
		this.item2 = new UIUseItem(this.transform.FindChild("item2"));
		this.item3 = new UIUseItem(this.transform.FindChild("item3"));
		this.item4 = new UIUseItem(this.transform.FindChild("item4"));
	}

	public void refresh() {
		// Each slot checks a fixed item id in the play manager's pending-consumption list. item1
		// uses 700002 with POWER, item2 uses 700003 with CRITICAL_POWER, item3 uses 700001 with
		// ANGER_POWER, and item4 uses 700004 with POINT, so slot order does not follow id order.
		bool use_power = CSingletonMonobehaviour<CPlayManager>.Instance.will_consume_item_idx.Contains(700002);
		this.item1.icon.gameObject.SetActive(use_power);
		// Only the icon is toggled, and the percent text is rewritten only for used items, so a
		// hidden slot keeps its last text. A value of 15 shows as 15%.
		if (use_power) {
			this.item1.percent.text = string.Format("{0}%", CSingletonMonobehaviour<CConsumableManager>.Instance.get_value(CONSUMABLE_TYPE.POWER).ToString());
		}
		
		bool use_critical_power = CSingletonMonobehaviour<CPlayManager>.Instance.will_consume_item_idx.Contains(700003);
		this.item2.icon.gameObject.SetActive(use_critical_power);
		if (use_critical_power) {
			this.item2.percent.text = string.Format("{0}%", CSingletonMonobehaviour<CConsumableManager>.Instance.get_value(CONSUMABLE_TYPE.CRITICAL_POWER).ToString());
		}
		
		bool use_anger_power = CSingletonMonobehaviour<CPlayManager>.Instance.will_consume_item_idx.Contains(700001);
		this.item3.icon.gameObject.SetActive(use_anger_power);
		if (use_anger_power) {
			this.item3.percent.text = string.Format("{0}%", CSingletonMonobehaviour<CConsumableManager>.Instance.get_value(CONSUMABLE_TYPE.ANGER_POWER).ToString());
		}
		
		bool use_point = CSingletonMonobehaviour<CPlayManager>.Instance.will_consume_item_idx.Contains(700004);
		this.item4.icon.gameObject.SetActive(use_point);
		if (use_point) {
			this.item4.percent.text = string.Format("{0}%", CSingletonMonobehaviour<CConsumableManager>.Instance.get_value(CONSUMABLE_TYPE.POINT).ToString());
		}
	}
}
