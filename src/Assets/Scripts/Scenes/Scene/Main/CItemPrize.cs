/*
 * Runs the item prize screen, where gold is spent on draws. show() swaps the UI to this screen and
 * calls refresh. on_prize deducts a fixed cost, animates the coin label down, hides the last
 * result and asks CGachaManager to draw, registering on_prize_callback as the finish handler. The
 * callback shows the drawn entry's name, level and power, then either re-enables the prize button
 * or waits and draws again when an auto mode is on. The two auto toggles are mutually exclusive;
 * they set GachaSpeed to 1 or 15, which divides the wait between automatic draws.
 */
using UnityEngine;
using System.Collections;

public class CItemPrize : MonoBehaviour {
	/// <summary>
	/// Wraps the labels of one result panel; the single-label constructor fills only name, so that
	/// form is used only with set_visible.
	/// </summary>
	public class PrizeInfo {
		public UILabel	name;
		public UILabel	level;
		public UILabel	power;
		public PrizeInfo(UILabel txt) {
			name	= txt;
		}
		public PrizeInfo(Transform target) {
			name	= target.FindChild("txt").GetComponent<UILabel>();
			level	= target.FindChild("lv").GetComponent<UILabel>();
			power	= target.FindChild("title").GetComponent<UILabel>();
			power.GetComponent<UILocalize>().enabled = false;
		}
		public void refresh(int idx) {
			// idx picks both the table entry and the inventory entry, so both lists share one
			// index order.
			name.text = CSingletonMonobehaviour<CTableManager>.Instance.items[idx].name;
			string 	lev = CSingleton<CUserManager>.Instance.owner.item_manager.inventory.items[idx].ToString();
			string	power_value = RefItem.get_power(idx).ToString();
			level.text = "LV " + lev;
			// The power value is wrapped in NGUI colour markup, with [-] closing the colour.
			power.text = Localization.Get("item_prize_power") + " [ffde00]+" + power_value + "[-]";
		}
		public void set_visible(bool flag) {
			// Hides or shows the label's parent, so the whole panel toggles together.
			name.transform.parent.gameObject.SetActive(flag);
		}
	}

	private PrizeInfo		name;
	private PrizeInfo		name_lv;
	private UILabel			num_coin;
	private GameObject		button_prize;
	private UISprite		button_auto;
	private UISprite		button_auto10;
	private readonly int	gacha_cost	= 300;
	public	bool			is_auto		{get; private set;}
	public	bool			is_auto10	{get; private set;}

	// Use this for initialization
	void Awake () {
		name		= new PrizeInfo(transform.FindChild("name").FindChild("txt").GetComponent<UILabel>());
		name_lv		= new PrizeInfo(transform.FindChild("name_lv"));
		num_coin	= transform.FindChild("num_coin").GetComponent<UILabel>();
		button_prize	= transform.FindChild("button_prize").gameObject;
		button_auto	= transform.FindChild("button_auto").GetComponent<UISprite>();
		button_auto10	= transform.FindChild("button_auto10").GetComponent<UISprite>();
		// Each button is wired to a method on this object by name, so renaming on_prize, on_auto,
		// on_auto10 or on_back breaks the link.
		CUIManager.add_button_event(button_prize,		gameObject, "on_prize");
		CUIManager.add_button_event(button_auto.gameObject,		gameObject, "on_auto");
		CUIManager.add_button_event(button_auto10.gameObject,	gameObject, "on_auto10");
		CUIManager.add_button_event(transform.FindChild("button_back").gameObject,	gameObject, "on_back");
	}
	
	public void refresh() {
		button_prize.SetActive(true);
		CSingletonMonobehaviour<CGachaManager>.Instance.set_visible(true);
		CSingletonMonobehaviour<CGachaManager>.Instance.refresh();
		name.set_visible(false);
		name_lv.set_visible(false);
		num_coin.text	= CSingleton<CUserManager>.Instance.owner.gold.ToString("N0");
		// Every refresh clears both auto modes and resets the speed to 1, so opening the screen
		// always starts in manual mode.
		is_auto			= false;
		button_auto.spriteName	= !is_auto	? "auto" : "auto2";
 		is_auto10		= false;
		button_auto10.spriteName	= !is_auto10	? "auto10" : "auto102";
		CSingletonMonobehaviour<CPlayManager>.Instance.GachaSpeed = 1;
		CSingletonMonobehaviour<CAdMobManager>.Instance.HideBanner();
	}

	public static void show() {
		CSingletonMonobehaviour<CUIManager>.Instance.hide_all();
		CSingletonMonobehaviour<CUIManager>.Instance.show(UI_STATE.ITEM_PRIZE);
		CSingletonMonobehaviour<CUIManager>.Instance.get_component<CItemPrize>().refresh();
		CustomDirectionalLightForShadow.shadow_off();
		CSingletonMonobehaviour<CCameraViewer>.Instance.hide();
	}
	void on_prize () {
		// With too little gold a fail sound plays and refresh runs; that clears the auto flags,
		// which ends an auto chain here.
		if((int)CSingleton<CUserManager>.Instance.owner.gold < gacha_cost) {
			CSingletonMonobehaviour<CSoundManager>.Instance.play("FX_UI_BYTTON_FAIL");
			refresh();
			return;
		}
		CSingletonMonobehaviour<CSoundManager>.Instance.play("FX_UI_BUTTON_BUY");
		CSingleton<CUserManager>.Instance.owner.update_gold(-gacha_cost);
		// Stops a coin count still running from the previous draw before starting a new one.
		// Example: with 1000 gold, the label counts from 1000 down to 700 over one second.
		StopAllCoroutines();
		StartCoroutine(routine_label_count((int)CSingleton<CUserManager>.Instance.owner.gold + gacha_cost, (int)CSingleton<CUserManager>.Instance.owner.gold, 1.0f));
		button_prize.SetActive(false);
		CSingletonMonobehaviour<CGachaManager>.Instance.set_visible(true);
		CSingletonMonobehaviour<CGachaManager>.Instance.refresh();
		name.set_visible(false);
		name_lv.set_visible(false);
		// The finish handler is registered before prize() is called, so it is in place when the
		// draw ends.
		CGachaManager.OnGachaFinished = on_prize_callback;
		CSingletonMonobehaviour<CGachaManager>.Instance.prize();
	}
	private void on_prize_callback (int idx) {
		// Name, level and power appear only for entries whose type is not ITEM.
		if( CSingletonMonobehaviour<CTableManager>.Instance.items[idx].item_type != ITEM_TYPE.ITEM ) {
			name_lv.refresh(idx);
			name_lv.set_visible(true);
		}
		if( is_auto || is_auto10 ) {
			StartCoroutine(routine_auto());
		} else {
			button_prize.SetActive(true);
		}
	}
	void on_auto() {
		// Turning auto on forces auto10 off and sets speed 1; turning it off hides the banner.
		is_auto			= !is_auto;
		button_auto.spriteName	= !is_auto	? "auto" : "auto2";
		if(is_auto) {
			CSingletonMonobehaviour<CPlayManager>.Instance.GachaSpeed = 1;
			if( is_auto10 ) {
				is_auto10 = false;
				button_auto10.spriteName = !is_auto10 ? "auto10" : "auto102";
			}
		} else {
			CSingletonMonobehaviour<CAdMobManager>.Instance.HideBanner();
		}
	}
	void on_auto10() {
		is_auto10		= !is_auto10;
		button_auto10.spriteName	= !is_auto10	? "auto10" : "auto102";
		if(is_auto10) {
			// Speed 15 divides DelayAutoGacha, so automatic draws come 15 times sooner than in
			// plain auto mode.
			CSingletonMonobehaviour<CPlayManager>.Instance.GachaSpeed = 15;
			if( is_auto ) {
				is_auto = false;
				button_auto.spriteName	= !is_auto	? "auto" : "auto2";
			}
		} else {
			CSingletonMonobehaviour<CPlayManager>.Instance.GachaSpeed = 1;
			CSingletonMonobehaviour<CAdMobManager>.Instance.HideBanner();
		}	
	}
	private IEnumerator routine_auto() {
		// Example: if DelayAutoGacha were 3, the wait would be 3 s at speed 1 and 0.2 s at speed
		// 15.
		yield return new WaitForSeconds(CSingletonMonobehaviour<CPlayManager>.Instance.DelayAutoGacha / CSingletonMonobehaviour<CPlayManager>.Instance.GachaSpeed);
		// The flags are read again after the wait because either toggle may have changed
		// meanwhile; this only switches the banner, and the next draw is still attempted.
		if( is_auto || is_auto10 ) {
			CSingletonMonobehaviour<CAdMobManager>.Instance.ShowBanner();
		} else {
			CSingletonMonobehaviour<CAdMobManager>.Instance.HideBanner();
		}
		on_prize();
	}
	IEnumerator routine_label_count (int from_value, int to_value, float duration) {
		float begin = Time.time;
		while (Time.time - begin < duration) {
			int value = (int)EasingUtil.linear(from_value, to_value, (Time.time - begin) / duration);
			num_coin.text = value.ToString("N0");
			yield return null;
		}
		num_coin.text = to_value.ToString("N0");
	}
	void on_back () {
		// Leaving is ignored while a draw is still playing.
		if(CSingletonMonobehaviour<CGachaManager>.Instance.is_playing) {
			return;
		}
		CSingletonMonobehaviour<CGachaManager>.Instance.set_visible(false);
		CMain.show();
	}
	void on_backbutton() {
		on_back();
	}
}
