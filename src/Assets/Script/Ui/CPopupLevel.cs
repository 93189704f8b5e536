/*
 * Shows the stats of the player's current level, looked up from their experience, in a popup over
 * the current screen. show opens it without hiding other UI, fills it through refresh and shows
 * the banner ad. The share and back buttons both close it through on_back.
 */
using UnityEngine;

public class CPopupLevel : MonoBehaviour {
	private	UILabel		level;
	private UILabel		power;
	private UILabel 	critical;
	private UILabel 	coin;
	private UISprite	rune_big;
	private UILabel 	rune_small;
	
	private void Awake()
	{
		this.level = this.transform.FindChild("level").FindChild("txt").GetComponent<UILabel>();
		this.power = this.transform.FindChild("powr_no").FindChild("txt").GetComponent<UILabel>();
		this.critical = this.transform.FindChild("critical_no").FindChild("txt").GetComponent<UILabel>();
		this.coin = this.transform.FindChild("coin_no").FindChild("txt").GetComponent<UILabel>();
		this.rune_big = this.transform.FindChild("100").GetComponent<UISprite>();
		this.rune_small = this.transform.FindChild("small_no").GetComponent<UILabel>();
		CUIManager.add_button_event(this.transform.FindChild("button_share").gameObject, this.gameObject, "on_back");
		CUIManager.add_button_event(this.transform.FindChild("button_back").gameObject, this.gameObject, "on_back");
	}

	public void refresh()
	{
		// RefLevel.get_level maps the owner's exp to a level row, and all the labels below read
		// from that row.
		RefLevel ref_level = RefLevel.get_level(CSingleton<CUserManager>.Instance.owner.exp);
		level.text = ref_level.level.ToString();
		power.text = ref_level.power.ToString("N0");
		// Critical ratio with one decimal and a percent sign, e.g. 12.5%.
		critical.text = string.Format("{0}%", ref_level.critical_ratio.ToString("F1"));
		coin.text = ref_level.coin.ToString("N0");
		
		// Starts from the big rune hidden and the small rune shown. A nonzero rune_big clears the
		// power label and shows the big rune, and a zero rune_small hides the small count, so both
		// runes can show at once.
		this.rune_big.gameObject.SetActive(false);
		this.rune_small.gameObject.SetActive(true);
		this.rune_small.text = ref_level.rune_small.ToString();
		if (ref_level.rune_big != 0){
			this.power.text = string.Empty;
			this.rune_big.gameObject.SetActive(true);
		}
		if (ref_level.rune_small == 0){
			this.rune_small.gameObject.SetActive(false);
		}
	}
	
	public static void show()
	{
		CUIManager.Instance.show(UI_STATE.POPUP_LEVEL);
		CUIManager.Instance.get_component<CPopupLevel>().refresh();
		CAdMobManager.Instance.ShowBanner();
	}

	private void on_back(){
		CUIManager.Instance.hide(UI_STATE.POPUP_LEVEL);
		// CMainTop is refreshed only if it is already active, so closing this popup over another
		// screen leaves CMainTop untouched.
		if (CUIManager.Instance.get_component<CMainTop>().gameObject.activeSelf){
			CUIManager.Instance.get_component<CMainTop>().refresh();
		}
		CAdMobManager.Instance.HideBanner();
	}

	
	private void on_backbutton(){on_back();}
}
