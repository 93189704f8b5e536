/*
 * Popup that sends the player to the app's store page or closes itself. The store is chosen from
 * the billing type in the game settings. Awake wires the two buttons to handlers by method name.
 * show makes the popup visible first and then refreshes it.
 */
using UnityEngine;

public class CPopupUpdate : MonoBehaviour {
	void Awake() 
	{
		CUIManager.add_button_event( transform.FindChild( "button_ok" ).gameObject,		gameObject, "on_ok" );
		CUIManager.add_button_event( transform.FindChild( "button_cancel" ).gameObject,		gameObject, "on_cancel" );
	}

	public void refresh()
	{

	}

	public static void show()
	{
		CSingletonMonobehaviour<CUIManager>.Instance.show( UI_STATE.POPUP_UPDATE );
		CSingletonMonobehaviour<CUIManager>.Instance.get_component<CPopupUpdate>().refresh();
	}


	void on_ok()
	{
		// With a billing type that matches neither branch, OK does nothing and the popup stays
		// open.
		if (CSingletonMonobehaviour<CGameManager>.Instance.cso_game_settings.inapp_billing_type == CSOGameSettings.INAPP_BILLING_TYPE.GOOGLE) { 
			Application.OpenURL("https://play.google.com/store/apps/details?id=com.ixdara.homerunking");
		} else if (CSingletonMonobehaviour<CGameManager>.Instance.cso_game_settings.inapp_billing_type == CSOGameSettings.INAPP_BILLING_TYPE.ONE_STORE) {
			Application.OpenURL("onestore://common/product/OA00707412?view_type=1");
		}
	}

	void on_cancel()
	{
		CSingletonMonobehaviour<CUIManager>.Instance.hide( UI_STATE.POPUP_UPDATE );
	}
	
	void on_backbutton()
	{
		on_cancel();
	}		
}
