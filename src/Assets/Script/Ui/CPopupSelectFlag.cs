/*
 * Confirms the nation flag picked on the CNetworkingFlag screen and sends that choice to the
 * server. refresh shows the selected code's flag sprite and name from the nation_flag table. OK
 * sends a select_flag request and shows loading; its callback records the flag, closes the flag
 * screens and loading, and updates the main screen's nation sprite.
 */
using UnityEngine;

public class CPopupSelectFlag : MonoBehaviour {
	private Transform	nation;
	private UISprite	flag;
	/// <summary>
	/// This field hides the inherited Object.name, so in this class this.name is the label.
	/// </summary>
	private UILabel		name;
	
	private void Awake()
	{
		CUIManager.add_button_event(this.transform.FindChild("button_ok").gameObject, this.gameObject, "on_ok");
		CUIManager.add_button_event(this.transform.FindChild("button_cancel").gameObject, this.gameObject, "on_cancel");
		this.nation = this.transform.FindChild("nation");
		this.flag = this.nation.FindChild("flag").GetComponent<UISprite>();
		this.name = this.nation.FindChild("name").GetComponent<UILabel>();
	}
	
	public void refresh()
	{
		int code = CUIManager.Instance.get_component<CNetworkingFlag>().select_nation_code;
		RefNationFlag nation_flag = CTableManager.Instance.nation_flag[code];
		this.flag.spriteName = nation_flag.resource_name;
		this.name.text = nation_flag.text;
	}
	
	public static void show()
	{
		CUIManager.Instance.show(UI_STATE.POPUP_SELECT_FLAG);
		CUIManager.Instance.get_component<CPopupSelectFlag>().refresh();
	}

	private void on_ok()
	{
		// The code is read again on OK instead of being kept from refresh, so the current
		// selection is what gets sent.
		int code = CUIManager.Instance.get_component<CNetworkingFlag>().select_nation_code;
		CApiRequest req = CHKRequestMaker.select_flag(code, ((int flag) =>
		{
			CApiUser.Instance.on_select_flag_succeeded(flag);
			CUIManager.Instance.hide(UI_STATE.NETWORKING_FLAG);
			CUIManager.Instance.hide(UI_STATE.POPUP_SELECT_FLAG);
			CUIManager.Instance.hide(UI_STATE.POPUP_FLAG);
			CLoading.hide();
			CUIManager.Instance.get_component<CMain>().nation.spriteName = RefNationFlag.get_resources_name(flag);
		}));
		CMirotraApiManager.Instance.send(req, false);
		// Loading stays up while the request is in flight, and the callback hides it again.
		CLoading.show(0f);
	}
	
	private void on_cancel()
	{
		CUIManager.Instance.hide(UI_STATE.POPUP_SELECT_FLAG);
	}
	private void on_backbutton(){on_cancel();}
}
