/*
 * Runs the options screen: toggles for sound, graphics quality and vibration, plus entries for
 * language, flag, Facebook logout, purchase restore, support mail and cloud upload or download.
 * Awake finds the buttons and binds each click by method name to a handler here. show hides the
 * other UI, shows this screen, calls refresh to match every button to the owner's saved options,
 * and shows the banner ad, which on_back hides again. Each toggle handler calls the owner's update
 * method, saves the owner's string form through CSaveFileManager, and then applies the stored
 * value to the game and to the label.
 */
using UnityEngine;
using System;

public class CMainOption : MonoBehaviour {
	
	private GameObject button_facebook;
	private GameObject button_restore;
	private GameObject button_contact;
	private GameObject button_flag;

	/// <summary>
	/// Localized labels: the key is swapped, then an OnLocalize message makes the label show the
	/// new text.
	/// </summary>
	private UILocalize label_button_sound;
	private UILocalize label_button_quality;
	
	void Awake(){
		button_facebook = transform.FindChild("button_facebook").gameObject;
		button_restore = transform.FindChild("button_restore").gameObject;
		button_contact = transform.FindChild("button_contact").gameObject;
		button_flag = transform.FindChild("button_flag").gameObject;
		
		label_button_sound = transform.FindChild("button_sound").FindChild("txt").GetComponent<UILocalize>();
		label_button_quality = transform.FindChild("button_quality").FindChild("txt").GetComponent<UILocalize>();
		
		CUIManager.add_button_event( transform.FindChild("button_language").gameObject, gameObject, "on_language" );
		CUIManager.add_button_event( transform.FindChild("button_sound").gameObject, gameObject, "on_sound" );
		CUIManager.add_button_event( transform.FindChild("button_quality").gameObject, gameObject, "on_quality" );
		CUIManager.add_button_event( button_facebook, gameObject, "on_facebook" );
		CUIManager.add_button_event( button_restore, gameObject, "on_restore" );
		CUIManager.add_button_event( button_contact, gameObject, "on_contact" );
		CUIManager.add_button_event( button_flag, gameObject, "on_flag" );
		CUIManager.add_button_event( transform.FindChild("button_upload").gameObject, gameObject, "on_upload" );
		CUIManager.add_button_event( transform.FindChild("button_download").gameObject, gameObject, "on_download" );
		CUIManager.add_button_event( transform.FindChild("button_vibe").gameObject, gameObject, "on_vibe" );
		CUIManager.add_button_event( transform.FindChild("button_back").gameObject, gameObject, "on_back" );
	}
	
	public void refresh(){
		// Facebook
		button_facebook.SetActive( CSingletonMonobehaviour<CFacebookManager>.Instance.is_logged_in() );
		// Restore is offered only on iPhone and macOS players.
		button_restore.SetActive( Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer ? true : false );
		
		// Button State
		if( CSingleton<CUserManager>.Instance.owner.option_sound ) {
			label_button_sound.key = "option_sound_off";
			label_button_sound.SendMessage( "OnLocalize" );
		} else {
			label_button_sound.key = "option_sound_on";
			label_button_sound.SendMessage( "OnLocalize" );
		}
		
		if( CSingleton<CUserManager>.Instance.owner.option_low_quality ) {
			label_button_quality.key = "option_lowquality";
			label_button_quality.SendMessage( "OnLocalize" );
		} else {
			label_button_quality.key = "option_highquality";
			label_button_quality.SendMessage( "OnLocalize" );
		}
		
		// Both checkmarks are cleared first. An option_vibe of 1 shows check_perfect, 2 shows
		// check_all, and any other value leaves both hidden.
		transform.FindChild("button_vibe").FindChild("check_perfect").gameObject.SetActive(false);
		transform.FindChild("button_vibe").FindChild("check_all").gameObject.SetActive(false);
		if( CSingleton<CUserManager>.Instance.owner.option_vibe == 1 ) {
			transform.FindChild("button_vibe").FindChild("check_perfect").gameObject.SetActive(true);
		} else if ( CSingleton<CUserManager>.Instance.owner.option_vibe == 2 ) {
			transform.FindChild("button_vibe").FindChild("check_all").gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Show this instance.
	/// </summary>
	public static void show(){
		CSingletonMonobehaviour<CUIManager>.Instance.hide_all();
		CSingletonMonobehaviour<CUIManager>.Instance.show( UI_STATE.MAIN_OPTION );
		CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainOption>().refresh();
		CSingletonMonobehaviour<CAdMobManager>.Instance.ShowBanner();
	}
	
	private void on_language(){
		CMainOptionLanguage.show();
	}
	
	private void on_sound(){
		// The update call receives the current value. The branch below reads option_sound again
		// after the call, so it follows whatever value the owner holds by then.
		CSingleton<CUserManager>.Instance.owner.update_option_sound( CSingleton<CUserManager>.Instance.owner.option_sound );
		string json = CSingleton<CUserManager>.Instance.owner.ToString();
		CSingleton<CSaveFileManager>.Instance.save( json );
		
		// Sound on sets both background music and effects to full volume 1; sound off sets both to
		// 0.
		if( CSingleton<CUserManager>.Instance.owner.option_sound ) {
			CSingletonMonobehaviour<CSoundManager>.Instance.set_bgm_volume(1f);
			CSingletonMonobehaviour<CSoundManager>.Instance.set_effect_volume(1f);
			label_button_sound.key = "option_sound_off";
			label_button_sound.SendMessage( "OnLocalize" );
		} else {
			CSingletonMonobehaviour<CSoundManager>.Instance.set_bgm_volume(0f);
			CSingletonMonobehaviour<CSoundManager>.Instance.set_effect_volume(0f);
			label_button_sound.key = "option_sound_on";
			label_button_sound.SendMessage( "OnLocalize" );
		}
	}
	
	private void on_quality(){
		// Follows the same steps as on_sound: update, save, then apply and relabel using the value
		// read after the update.
		CSingleton<CUserManager>.Instance.owner.update_option_low_quality( CSingleton<CUserManager>.Instance.owner.option_low_quality );
		string json = CSingleton<CUserManager>.Instance.owner.ToString();
		CSingleton<CSaveFileManager>.Instance.save( json );
		
		if( CSingleton<CUserManager>.Instance.owner.option_low_quality ) {
			// Passing true asks CQualityManager for the low-quality setup.
			CSingletonMonobehaviour<CQualityManager>.Instance.initialize(true);
			label_button_quality.key = "option_lowquality";
			label_button_quality.SendMessage( "OnLocalize" );
		} else {
			CSingletonMonobehaviour<CQualityManager>.Instance.initialize(false);
			label_button_quality.key = "option_highquality";
			label_button_quality.SendMessage( "OnLocalize" );
		}
	}
	
	private void on_facebook(){
		if (CSingletonMonobehaviour<CFacebookManager>.Instance.is_logged_in()){
			// The handler is added before logout is requested, so it is in place when the
			// completion event fires.
			SPFacebook.OnLogOut += OnLogoutCompleted;
			CSingletonMonobehaviour<CFacebookManager>.Instance.logout();
		}
	}
	
	void OnLogoutCompleted(){
		// Unsubscribes at once, so each subscription handles a single logout. It then resets the
		// SPFacebook instance and hides the logout button.
		SPFacebook.OnLogOut -= OnLogoutCompleted;
		SA_Singleton<SPFacebook>.Instance.reset();
		button_facebook.SetActive( false );
	}
	
	private void on_restore(){
		CSingletonMonobehaviour<CUnityServiceManager>.Instance.inapp.RestorePurchases();
	}
	
	private void on_contact(){
		// The mail body starts with blank lines for the user's message, followed by a block of
		// diagnostic fields: title, local time, the Google Play player id when connected, app
		// version, device model and OS version.
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		sb.Length = 0;
		sb.Append("\n\n\n\n\n");
		sb.Append("------------- Do Not Delete ------------").Append("\r\n");
		sb.Append("Title : ").Append("HOMERUNKING").Append("\r\n");
		sb.Append("Time : ").Append(DateTime.Now.ToString()).Append("\r\n");
		if( SA_Singleton<GooglePlayConnection>.Instance.IsConnected ) {
			sb.Append("PlayerID : ").Append(SA_Singleton<GooglePlayManager>.Instance.player.playerId).Append("\r\n");
		}
		
		sb.Append("App Version : ").Append(Application.version).Append("\r\n");
		sb.Append("Device : ").Append(SystemInfo.deviceModel).Append("\r\n");
		sb.Append("OS Version : ").Append(SystemInfo.operatingSystem).Append("\r\n");
		sb.Append("-------------------------------------------");		
		
		string email = "support@mail.example";
		// EscapeURL encodes spaces as plus signs, which a mailto link does not read as spaces, so
		// they are rewritten as %20.
		string subject = WWW.EscapeURL("HOMERUNKING").Replace("+","%20");
		string body = WWW.EscapeURL(sb.ToString()).Replace("+","%20");
		Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
	}
	
	private void on_flag(){
		CPopupFlag.show();
	}
	
	private void on_upload(){
		// When Google Play is not connected, the tap only starts the connection; the user must tap
		// again after connecting to reach the popup.
		if ( !SA_Singleton<GooglePlayConnection>.Instance.IsConnected ) {
			SA_Singleton<GooglePlayConnection>.Instance.Connect();
			return;
		}
		
		CPopupCloudUpload.show();
	}
	
	private void on_download(){
		if ( !SA_Singleton<GooglePlayConnection>.Instance.IsConnected ) {
			SA_Singleton<GooglePlayConnection>.Instance.Connect();
			return;
		}
		
		CPopupCloudDownload.show();
	}
	
	private void on_vibe(){
		// After the owner's update call and the save, the checkmarks are rebuilt from the stored
		// value using the same rule as refresh.
		CSingleton<CUserManager>.Instance.owner.update_option_vibe();
		string json = CSingleton<CUserManager>.Instance.owner.ToString();
		CSingleton<CSaveFileManager>.Instance.save( json );
		
		transform.FindChild("button_vibe").FindChild("check_perfect").gameObject.SetActive(false);
		transform.FindChild("button_vibe").FindChild("check_all").gameObject.SetActive(false);
		if( CSingleton<CUserManager>.Instance.owner.option_vibe == 1 ) {
			transform.FindChild("button_vibe").FindChild("check_perfect").gameObject.SetActive(true);
		} else if ( CSingleton<CUserManager>.Instance.owner.option_vibe == 2 ) {
			transform.FindChild("button_vibe").FindChild("check_all").gameObject.SetActive(true);
		}
	}
	
	private void on_back(){
		// Leaving the screen hides the banner that show displayed.
		CMain.show();
		CSingletonMonobehaviour<CAdMobManager>.Instance.HideBanner();
	}
	
	private void on_backbutton(){
		// Takes the same path as the back button.
		on_back();
	}
}
