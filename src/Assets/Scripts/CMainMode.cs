/*
 * Runs the game-mode selection screen, which has four mode buttons: three start single-play modes
 * and one starts a networked match. Awake wraps each child node in a CMainModeButton and binds its
 * click, by method name, to a handler here. Update copies the player's stored scores into the
 * buttons every frame. show hides the other UI, shows this screen and calls refresh, which sets up
 * the networked button's loading and level notices and requests fresh single-play data. A
 * single-play click goes through CMainModeButton.on_select_mode, while the networked click must
 * pass a chain of checks before it connects.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CMainMode : MonoBehaviour {
	
	/// <summary>
	/// Each wrapper holds a button sprite and a score label found under one child node, plus the
	/// mode that its click selects.
	/// </summary>
	private CMainModeButton mode_classic;
	private CMainModeButton mode_infinite_combo;
	private CMainModeButton mode_100_ball;
	private CMainModeButton mode_pvp;
	/// <summary>
	/// Overlays for the networked button: a loading marker stays up until the player is connected,
	/// and a notice appears when the player's level is below 5.
	/// </summary>
	private Transform mode4_loading;
	private Transform mode4_lv5;
	
	void Awake(){
		mode_classic = new CMainModeButton(transform.FindChild("mode1"), CPlayManager.GAME_MODE.CLASSIC);
		mode_infinite_combo = new CMainModeButton(transform.FindChild("mode2"), CPlayManager.GAME_MODE.ONE_OUT);
		mode_100_ball = new CMainModeButton(transform.FindChild("mode3"), CPlayManager.GAME_MODE.SPEED);
		mode_pvp = new CMainModeButton(transform.FindChild("mode4"), CPlayManager.GAME_MODE.NONE);
		mode4_loading = transform.FindChild("mode4_loading");
		mode4_lv5 = transform.FindChild("mode4_lv5");
		
		// Handlers are bound by method name as a string, so renaming an on_select_ method means
		// changing its string here too.
		CUIManager.add_button_event(mode_classic.button.gameObject, gameObject, "on_select_mode_classic");
		CUIManager.add_button_event(mode_infinite_combo.button.gameObject, gameObject, "on_select_mode_infinite_combo");
		CUIManager.add_button_event(mode_100_ball.button.gameObject, gameObject, "on_select_mode_100_ball");
		CUIManager.add_button_event(mode_pvp.button.gameObject, gameObject, "on_select_mode_pvp");
	}
	
	void Update(){
		// A rank of 0 counts as no single-play record, and the label then keeps the empty text set
		// at construction. Otherwise the score is shown with digit grouping, e.g. 12345 becomes
		// 12,345 under a culture that groups with commas.
		if( CSingletonMonobehaviour<CApiUser>.Instance.singleplay_classic_my_rank != 0 ){
			mode_classic.score.text = CSingletonMonobehaviour<CApiUser>.Instance.singleplay_classic_my_score.ToString("N0");
		}
		
		if( CSingletonMonobehaviour<CApiUser>.Instance.singleplay_oneout_my_rank != 0 ){
			mode_infinite_combo.score.text = CSingletonMonobehaviour<CApiUser>.Instance.singleplay_oneout_my_score.ToString("N0");
		}
		
		if( CSingletonMonobehaviour<CApiUser>.Instance.singleplay_speed_my_rank != 0 ){
			mode_100_ball.score.text = CSingletonMonobehaviour<CApiUser>.Instance.singleplay_speed_my_score.ToString("N0");
		}
		
		// The networked score is tested on its own value rather than on a rank, so a score of 0
		// also leaves the label empty.
		if( CSingletonMonobehaviour<CApiUser>.Instance.multiplay_score != 0 ){
			mode_pvp.score.text = CSingletonMonobehaviour<CApiUser>.Instance.multiplay_score.ToString("N0");
		}
	}
	
	/// <summary>
	/// Refresh this instance.
	/// </summary>
	public void refresh(){
		// Starts from the waiting state: button visible, loading shown, level notice hidden. While
		// the player is not connected, nothing below changes this.
		mode_pvp.button.gameObject.SetActive(true);
		mode4_loading.gameObject.SetActive(true);
		mode4_lv5.gameObject.SetActive(false);
		if (CSingletonMonobehaviour<CApiUser>.Instance.is_connected()){
			mode4_loading.gameObject.SetActive(false);
			// Level 5 or above keeps the button; below 5 the button is replaced by the notice, so
			// level 4 hides it.
			if(CSingleton<CUserManager>.Instance.owner.level >= 5){
			}else{
				mode_pvp.button.gameObject.SetActive(false);
				mode4_lv5.gameObject.SetActive(true);
			}
			
			// Requested on every refresh while connected; Update later reads the returned data
			// into the labels.
			CSingletonMonobehaviour<CApiUser>.Instance.get_singleplay_data();
		}else{
		}
	}
	
	
	private void on_request_permission_result( ResultEventArgs args ){
		CMain.show();
	}

	/// <summary>
	/// Show this instance.
	/// </summary>
	public static void show(){
		// The screen is shown before its component is looked up and refreshed, so refresh runs on
		// the visible screen.
		CSingletonMonobehaviour<CUIManager>.Instance.hide_all();
		CSingletonMonobehaviour<CUIManager>.Instance.show( UI_STATE.MAIN_MODE );
		CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainMode>().refresh();
	}
	
	private void on_select_mode_classic(){
		mode_classic.on_select_mode();
		CSingletonMonobehaviour<CUnityServiceManager>.Instance.analytics.send_event( "game_mode", new Dictionary<string, object>() { { "type", "classic" } } );
	}
	
	private void on_select_mode_infinite_combo(){
		mode_infinite_combo.on_select_mode();
		CSingletonMonobehaviour<CUnityServiceManager>.Instance.analytics.send_event( "game_mode", new Dictionary<string, object>() { { "type", "infinite combo" } } );
	}
	
	private void on_select_mode_100_ball(){
		mode_100_ball.on_select_mode();
		CSingletonMonobehaviour<CUnityServiceManager>.Instance.analytics.send_event( "game_mode", new Dictionary<string, object>() { { "type", "100 ball" } } );
	}
	
	private void on_select_mode_pvp(){
		// The checks run in this order and each one ends the click: no connection does nothing, a
		// needed app update shows the update popup, a state of 1 shows CPopupHack, and a
		// flag_number of 0 shows CNetworkingFlag.
		if( !CSingletonMonobehaviour<CApiUser>.Instance.is_connected() ){
			return;
		}
		if (CSingletonMonobehaviour<CGameManager>.Instance.check_need_app_update()){
			CPopupUpdate.show();
			return;
		}
		
		int state = CSingletonMonobehaviour<CApiUser>.Instance.state;
		if(state == 1){
			CPopupHack.show();
			return;
		}
		
		int flag_number = CSingletonMonobehaviour<CApiUser>.Instance.flag_number;
		if(flag_number == 0){
			CNetworkingFlag.show();
			return;
		}
		
		// The multi-play type, the NONE mode and a hitter size of 0 are stored only after every
		// check has passed.
		CSingletonMonobehaviour<CPlayManager>.Instance.on_game_select_type( CPlayManager.GAME_TYPE.MULTI_PLAY );
		CSingletonMonobehaviour<CPlayManager>.Instance.on_game_select_mode( CPlayManager.GAME_MODE.NONE );
		CSingletonMonobehaviour<CPlayManager>.Instance.update_hitter_size(0);
		
		// If Photon is already connected, the lobby is joined directly; otherwise it connects
		// using the version string from the game settings.
		if( PhotonNetwork.connected ) {
			PhotonNetwork.JoinLobby();
		}else{
			string photon_connect_version = CSingletonMonobehaviour<CGameManager>.Instance.cso_game_settings.photon_connect_version;
			PhotonNetwork.ConnectUsingSettings( photon_connect_version );
		}
		
		// The loading screen is shown on both connection paths.
		CLoading.show(0f);
		CSingletonMonobehaviour<CUnityServiceManager>.Instance.analytics.send_event( "game_mode", new Dictionary<string, object>() { { "type", "multi play" } } );
	}
	
	[Serializable]
	public class CMainModeButton {
		public UISprite button{ get; private set; }
		public UILabel score{ get; private set; }
		private CPlayManager.GAME_MODE	game_mode;
		
		/// <summary>
		/// Expects target to have a child button_item carrying a UISprite, and button_item to have
		/// a child score carrying a UILabel.
		/// </summary>
		public CMainModeButton( Transform target, CPlayManager.GAME_MODE game_mode ){
			Transform button_item = target.FindChild("button_item");
			button = button_item.GetComponent<UISprite>();
			score = button_item.FindChild("score").GetComponent<UILabel>();
			this.game_mode = game_mode;
			initialize();
		}
		
		public void initialize(){
			score.text = string.Empty;
		}
		
		public void on_select_mode(){
			CSingletonMonobehaviour<CPlayManager>.Instance.on_game_select_type( CPlayManager.GAME_TYPE.SINGLE_PLAY );
			CSingletonMonobehaviour<CPlayManager>.Instance.on_game_select_mode( game_mode );
			CSingletonMonobehaviour<CPlayManager>.Instance.update_hitter_size(0);
			
			// Connected players with a nonzero flag_number go to the lobby. Everyone else starts
			// locally, with the camera animation, the start screen and a camera culling mask
			// limited to the listed layers.
			if (CSingletonMonobehaviour<CApiUser>.Instance.is_connected() && CSingletonMonobehaviour<CApiUser>.Instance.flag_number != 0){
				CNetworkingLobby.show();
			}else{
				CSingletonMonobehaviour<CGameManager>.Instance.camera_animation(CCameraAnimation.CAMERA_ACTION.GAME_001);
				CMainStart.show();
				string[] layerNames = { "Default", "TransparentFX", "Ignore Raycast", "Water", "ball", "Char", "BG_a", "homerun", "fense", "adballoon" };
				Camera.main.cullingMask = LayerMask.GetMask(layerNames);
			}
		}
	}
}
