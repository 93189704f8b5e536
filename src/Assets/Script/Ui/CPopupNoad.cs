/*
 * Popup offering the no-ads purchase: OK starts the buy on CShopEvent's product_noads, while
 * cancel and the back button hide the popup. refresh has nothing to update.
 */
using UnityEngine;

[System.Serializable]
public class CPopupNoad : MonoBehaviour {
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
		CUIManager.Instance.show(UI_STATE.POPUP_NOAD);
		CUIManager.Instance.get_component<CPopupNoad>().refresh();
	}

	private void on_ok()
	{
		CUIManager.Instance.get_component<CShopEvent>().product_noads.on_buy();
	}

	private void on_cancel()
	{
		CUIManager.Instance.hide(UI_STATE.POPUP_NOAD);
	}
	private void on_backbutton(){on_cancel();}
}
