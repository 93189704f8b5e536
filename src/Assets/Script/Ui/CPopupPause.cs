/*
 * Pause popup: refresh freezes play with NOT_PLAYING and Time.timeScale 0 and shows the banner ad,
 * and OK or back resumes play at timeScale 1.
 */
using UnityEngine;

public class CPopupPause : MonoBehaviour {
	private void Awake()
	{
		CUIManager.add_button_event(this.transform.FindChild("button_ok").gameObject, this.gameObject, "on_ok");
	}

	public void refresh()
	{
		CGameManager.Instance.game_state = CGameManager.GAME_STATE.NOT_PLAYING;
		Time.timeScale = 0f;
		CAdMobManager.Instance.ShowBanner();
	}
	 
	private void on_ok()
	{
		CGameManager.Instance.game_state = CGameManager.GAME_STATE.PLAYING;
		Time.timeScale = 1f;
		// Play resumes in every case, but the popup is hidden only while the CGame screen is
		// active.
		if(CUIManager.Instance.get_component<CGame>().gameObject.activeSelf)
		{
			CUIManager.Instance.hide(UI_STATE.POPUP_PAUSE);
		}
		
		CAdMobManager.Instance.HideBanner();
	}
	
	private void on_backbutton(){on_ok();}
}
