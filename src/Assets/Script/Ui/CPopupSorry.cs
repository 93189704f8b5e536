/*
 * Message popup with the banner ad: show opens it and shows the banner, and OK, cancel and back
 * all hide the popup and the banner the same way. refresh has nothing to update.
 */
using UnityEngine;

public class CPopupSorry : MonoBehaviour {
	private void Awake()
	{
		CUIManager.add_button_event(this.transform.FindChild("button_ok").gameObject, this.gameObject, "on_ok");
		CUIManager.add_button_event(this.transform.FindChild("button_cancel").gameObject, this.gameObject, "on_cancel");
	}
	
	public void refresh()
	{
	}
	
	public static void show()
	{
		CUIManager.Instance.show(UI_STATE.POPUP_SORRY);
		CUIManager.Instance.get_component<CPopupSorry>().refresh();
		CAdMobManager.Instance.ShowBanner();
	}
	
	private void on_ok()
	{
		CUIManager.Instance.hide(UI_STATE.POPUP_SORRY);
		CAdMobManager.Instance.HideBanner();
	}
	
	private void on_cancel()
	{
		CUIManager.Instance.hide(UI_STATE.POPUP_SORRY);
		CAdMobManager.Instance.HideBanner();
	}
	
	private void on_backbutton(){on_cancel();}
}
