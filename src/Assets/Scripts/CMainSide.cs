/*
 * Manages the side buttons of the main screen: a video-ad bonus, a free gift and a rate-us link.
 * Awake attaches a CFreeGiftButton to the first two and binds the rate-us click. refresh(TYPE)
 * updates one button or all of them, and the rate-us click opens a store page for the configured
 * billing type.
 */
using UnityEngine;
using System.Collections;
using System;

public class CMainSide : MonoBehaviour {
	
	public enum TYPE : byte{
		ALL = 0,
		BONUS,
		GIFT,
		RATE_US,
		/// <summary>
		/// Because both equal ALL, calling refresh with either one also re-checks the rate-us
		/// button.
		/// </summary>
		COIN = ALL, TROPHY = ALL,	// 무료 선물 보상 후: 광고/선물 버튼 모두 갱신
	};
	
	private CFreeGiftButton button_video_ad;
	private CFreeGiftButton button_free_gift;
	private GameObject rateus;
	
	void Awake(){
		button_video_ad = transform.FindChild("bonus").gameObject.AddComponent<CFreeGiftButton>();
		button_video_ad.initialize( RefFreeGift.ACTION_TYPE.AD );
		
		button_free_gift = transform.FindChild("gift").gameObject.AddComponent<CFreeGiftButton>();
		button_free_gift.initialize( RefFreeGift.ACTION_TYPE.FREE_GIFT );
		
		rateus = transform.FindChild("rateus").gameObject;
		CUIManager.add_button_event( rateus, gameObject, "on_rateus" );
	}
	
	public void refresh(){
		refresh( TYPE.ALL );
	}
	
	public void refresh(TYPE type){
		if( type == TYPE.ALL || type == TYPE.BONUS ){
			button_video_ad.refresh();
		}
		
		if( type == TYPE.ALL || type == TYPE.GIFT ){
			button_free_gift.refresh();
		}
		
		if( type == TYPE.ALL || type == TYPE.RATE_US ){
			// The rate-us button stays hidden once the owner has game_like set.
			if( CSingleton<CUserManager>.Instance.owner.game_like ){
				rateus.gameObject.SetActive(false);
			}else{
				rateus.gameObject.SetActive(true);
			}
		}
	}
	
	private void on_rateus(){
		// For the STORE billing type, the store page depends on the androidStore field of the
		// BillingMode text resource. Any error while loading or reading that resource falls back
		// to the Google Play page, and an unrecognized store name leaves url empty so nothing
		// opens.
		if( CSingletonMonobehaviour<CGameManager>.Instance.cso_game_settings.inapp_billing_type == CSOGameSettings.INAPP_BILLING_TYPE.STORE ){
			string url = string.Empty;
			string bundleID = "com.ixdara.homerunking";
			
			try{
				TextAsset	text_asset = Resources.Load("BillingMode") as TextAsset;
				Hashtable	table = XUtil.MiniJSON.jsonDecode(text_asset.text) as Hashtable;
				string		androidStore = table["androidStore"].ToString();
				switch (androidStore) {
					case "GooglePlay":
						url = "https://play.google.com/store/apps/details?id=" + bundleID;
						break;
					case "AmazonAppStore":
						url = "http://www.amazon.com/gp/mas/dl/android?p=" + bundleID;
						break;
					case "SamsungApps":
						url = "http://www.samsungapps.com/appquery/appDetail.as?appId=" + bundleID;
						break;
				}
			}catch( Exception ){
				url = "https://play.google.com/store/apps/details?id=" + bundleID;
			}
			if (url != string.Empty){
				Application.OpenURL( url );
			}
		}else if( CSingletonMonobehaviour<CGameManager>.Instance.cso_game_settings.inapp_billing_type == CSOGameSettings.INAPP_BILLING_TYPE.ONE_STORE ){
			Application.OpenURL("onestore://common/product/ONESTORE_APP_ID?view_type=1");
		}
		
		// Runs after either branch, even when no page was opened, so a single tap sets game_like,
		// saves it and hides the button from then on.
		CSingleton<CUserManager>.Instance.owner.game_like = true;
		string json = CSingleton<CUserManager>.Instance.owner.ToString();
		CSingleton<CSaveFileManager>.Instance.save( json );
		rateus.gameObject.SetActive( false );
	}
	
	void tween_reset_and_play(GameObject button){
		// Restarts every TweenPosition under the button from its starting point.
		TweenPosition[] tp_list = button.GetComponentsInChildren<TweenPosition>();
		foreach( TweenPosition tp in tp_list ){
			tp.ResetToBeginning();
			tp.Play(true);
		}
	}
}
