using UnityEngine;

public class CGameTopItems : MonoBehaviour {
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
		bool flag1 = CSingletonMonobehaviour<CPlayManager>.Instance.will_consume_item_idx.Contains(700002);
		this.item1.icon.gameObject.SetActive(flag1);
		if (flag1) {
			this.item1.percent.text = string.Format("{0}%", CSingletonMonobehaviour<CConsumableManager>.Instance.get_value(CONSUMABLE_TYPE.POWER).ToString());
		}
		
		bool flag2 = CSingletonMonobehaviour<CPlayManager>.Instance.will_consume_item_idx.Contains(700003);
		this.item2.icon.gameObject.SetActive(flag2);
		if (flag2) {
			this.item2.percent.text = string.Format("{0}%", CSingletonMonobehaviour<CConsumableManager>.Instance.get_value(CONSUMABLE_TYPE.CRITICAL_POWER).ToString());
		}
		
		bool flag3 = CSingletonMonobehaviour<CPlayManager>.Instance.will_consume_item_idx.Contains(700001);
		this.item3.icon.gameObject.SetActive(flag3);
		if (flag3) {
			this.item3.percent.text = string.Format("{0}%", CSingletonMonobehaviour<CConsumableManager>.Instance.get_value(CONSUMABLE_TYPE.ANGER_POWER).ToString());
		}
		
		bool flag4 = CSingletonMonobehaviour<CPlayManager>.Instance.will_consume_item_idx.Contains(700004);
		this.item4.icon.gameObject.SetActive(flag4);
		if (flag4) {
			this.item4.percent.text = string.Format("{0}%", CSingletonMonobehaviour<CConsumableManager>.Instance.get_value(CONSUMABLE_TYPE.POINT).ToString());
		}
	}
}
