/*
 * Asks whether to leave the current game or quit the app. Outside multi-play, refresh freezes the
 * game state and the time scale until cancel restores them; in multi-play, time keeps running.
 */
using UnityEngine;

public class CPopupQuitGame : MonoBehaviour {
	private void Awake()
	{
		CUIManager.add_button_event(this.transform.FindChild("button_cancel").gameObject, this.gameObject, "on_cancel");
		CUIManager.add_button_event(this.transform.FindChild("button_ok").gameObject, this.gameObject, "on_ok");
	}

	public void refresh()
	{
		if (CPlayManager.Instance.type != CPlayManager.GAME_TYPE.MULTI_PLAY)
		{
			CGameManager.Instance.game_state = CGameManager.GAME_STATE.NOT_PLAYING;
			Time.timeScale = 0f;
		}
		
		CAdMobManager.Instance.ShowBanner();
	}
	 
	private void on_cancel()
	{
		if (CPlayManager.Instance.type != CPlayManager.GAME_TYPE.MULTI_PLAY)
		{
			Time.timeScale = 1f;
			// game_state returns to PLAYING only while the CGame screen is up; elsewhere only the
			// time scale is restored.
			if(CUIManager.Instance.get_component<CGame>().gameObject.activeSelf)
			{
				CGameManager.Instance.game_state = CGameManager.GAME_STATE.PLAYING;
			}
		}
		
		CUIManager.Instance.hide(UI_STATE.POPUP_QUITGAME);
		CAdMobManager.Instance.HideBanner();
	}
	
	private void on_ok(){
		// In single play, OK exits through gameexit when inside a game and quits the app
		// otherwise. In multi-play it exits only while in a Photon room; outside a room the popup
		// stays open.
		if (CPlayManager.Instance.type != CPlayManager.GAME_TYPE.MULTI_PLAY) 
		{
			Time.timeScale = 1f;
			if(CUIManager.Instance.get_component<CGame>().gameObject.activeSelf)
			{
				CUIManager.Instance.hide(UI_STATE.POPUP_QUITGAME);
				CPlayManager.Instance.gameexit();
			}
			else
			{
				CMirotraUtility.quit();
			}
		} else {
			if (CPlayManager.Instance.type == CPlayManager.GAME_TYPE.MULTI_PLAY && PhotonNetwork.inRoom)
			{
				CUIManager.Instance.hide(UI_STATE.POPUP_QUITGAME);
				CPlayManager.Instance.gameexit();
			}
		}
		
		CAdMobManager.Instance.HideBanner();
	}
	private void on_backbutton(){on_cancel();}
}
