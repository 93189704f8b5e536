/*
 * Builds the main menu screen. MountInfo and MountInfoSlider wrap the labels and the experience
 * bar for an equipped item, and CMain holds one of each for the character and one for the bat,
 * plus the buff slots, class tier, flag and post widgets. The static show opens the five main UI
 * states and refreshes each of them. CMain.refresh reads the mounted item indexes from the
 * player's item manager, redraws the panels, sets cameras, sound and ads, and syncs with the
 * online service when connected. Button handlers bound in Awake open other screens and change the
 * camera culling mask.
 */
using UnityEngine;

public class MountInfo
{
	public UILabel name;
	public UILabel level;
	public UILabel power;
	
	/// <summary>
	/// Expects target to carry the name label itself, with the level label on a child named lv and
	/// the power label on a child named Label.
	/// </summary>
	public MountInfo( Transform target )
	{
		name = target.GetComponent< UILabel >();
		level = target.FindChild("lv").GetComponent< UILabel >();
		power = target.FindChild("Label").GetComponent< UILabel >();
		// Localization is turned off on the power label so it doesn't replace the composed text
		// that refresh writes.
		power.GetComponent< UILocalize >().enabled = false;
	}
	
	public MountInfo( UILabel name, UILabel level, UILabel power )
	{
		this.name = name;
		this.level = level;
		this.power = power;
		this.power.GetComponent< UILocalize >().enabled = false;
	}
	
	public void refresh(int idx)
	{
		string item_name = CSingletonMonobehaviour< CTableManager >.Instance.items[idx].name;
		// The level is read straight from the inventory's items table, so idx must be present
		// there.
		short item_level = CSingleton< CUserManager >.Instance.owner.item_manager.inventory.items[idx];
		int item_power = RefItem.get_power( idx );
		
		name.text = item_name;
		level.text = string.Format("LV {0}", item_level.ToString());
		// Example: power 12 gives the localized main_power text followed by "+12", wrapped in NGUI
		// colour markup ffde00 and closed by [-].
		power.text = string.Format("{0} [ffde00]+{1}[-]",Localization.Get("main_power"), item_power.ToString());
		
		// A zero or negative power hides the name label's object; with the Transform constructor,
		// the level and power labels are its children, so the whole block disappears.
		bool active_state = item_power <= 0? false : true;
		this.name.gameObject.SetActive( active_state );
	}
}

public class MountInfoSlider
{
	public UISlider exp_level_slider;
	public UILabel exp_level_txt;
	public Transform levelup;
	
	public MountInfoSlider( Transform target )
	{
		exp_level_slider = target.FindChild("level").GetComponent< UISlider>();
		exp_level_txt = target.FindChild("level").FindChild("txt").GetComponent< UILabel >();
		levelup = target.FindChild("levelup");
		
		initialize();
	}
	
	/// <summary>
	/// Hides the level-up marker. CMain.refresh calls this before each refresh, so the marker stays
	/// visible only if that refresh performs a level-up.
	/// </summary>
	public void initialize()
	{
		levelup.gameObject.SetActive( false );
	}
	
	public void refresh(int idx)
	{
		// An item the player doesn't own is treated as level 0.
		int item_level = 0;
		if( CSingleton< CUserManager >.Instance.owner.item_manager.inventory.have( idx ) )
		{
			item_level = CSingleton< CUserManager >.Instance.owner.item_manager.inventory.get_level( idx );
		}
		// At max level the bar is full and the text is blank, and no experience is read.
		if( item_level == RefLevelItem.get_max_level() )
		{
			exp_level_slider.value = 1.0f;
			exp_level_txt.text = string.Empty;
			return;
		}
		// Example of a level-up: 150 exp against 100 required passes 50 to the game manager as
		// carried-over exp and shows the marker. refresh is then called again to draw the new
		// level, and this repeats for as long as is_level_up keeps returning true.
		if( RefLevelItem.is_level_up( idx ) )
		{
			int current_exp = CSingleton< CUserManager >.Instance.owner.item_manager.item_option_container.get_option( idx, "exp" );
			int require_exp = RefLevelItem.get_require_exp( item_level );
			int remain_exp = current_exp - require_exp;
			
			CSingletonMonobehaviour< CGameManager >.Instance.level_up_of_item_mastery( idx, remain_exp );
			
			levelup.gameObject.SetActive( true );
			
			refresh( idx );
		}
		else
		{
			int current_exp = CSingleton< CUserManager >.Instance.owner.item_manager.item_option_container.get_option( idx, "exp" );
			int require_exp = RefLevelItem.get_require_exp( item_level );
			
			// Example: 30 of 120 exp fills the bar to 0.25; the N0 format adds group separators,
			// giving text such as 1,500/2,000.
			exp_level_slider.value = (float)current_exp / require_exp;
			exp_level_txt.text = string.Format("{0:N0}/{1:N0}", current_exp, require_exp );
		}
	}
}

public class CMain : MonoBehaviour {
	
	private MountInfo info_character;
	private MountInfo info_bat;
	
	private MountInfoSlider info_character_slider;
	private MountInfoSlider info_bat_slider;
	
	/// <summary>
	/// Two buff slot transforms, filled by the game manager during refresh.
	/// </summary>
	private Transform[] buffs;
	
	/// <summary>
	/// Built in Awake from the class child's txt, class_lv and rookie widgets; shown only when
	/// online and the player is level 5 or above.
	/// </summary>
	public CNetworkingTier tier;
	public UISprite nation;
	public Transform post;
	public CObjectRotator object_rotator;
	
	void Awake()
	{
		info_character = new MountInfo( transform.FindChild("info_character") );
		info_bat = new MountInfo( transform.FindChild("info_bat") );
		
		// The slider uses the same info_character transform as the MountInfo above; it reads the
		// level child, while the MountInfo reads lv and Label.
		info_character_slider = new MountInfoSlider( transform.FindChild("info_character") );
		info_bat_slider = new MountInfoSlider( transform.FindChild("info_bat") );
		
		buffs = new Transform[2];
		buffs[0] = transform.FindChild("buff1");
		buffs[1] = transform.FindChild("buff2");
		
		Transform class_text = transform.FindChild("class");
		tier = new CNetworkingTier( class_text.FindChild("txt"), class_text.FindChild("txt").FindChild("class_lv"), class_text.FindChild("rookie") );
		
		nation = transform.FindChild("info_character").FindChild("flag").GetComponent< UISprite >();
		nation.gameObject.SetActive( false );
		
		post = transform.FindChild("post");
		post.gameObject.SetActive( false );
		
		// Handlers are bound by method name as a string, so renaming a method below breaks its
		// button with no compile error.
		CUIManager.add_button_event( transform.FindChild("button_character").gameObject, gameObject, "on_character" );
		CUIManager.add_button_event( transform.FindChild("button_item").gameObject, gameObject, "on_item" );
		CUIManager.add_button_event( transform.FindChild("button_rank").gameObject, gameObject, "on_rank" );
		CUIManager.add_button_event( transform.FindChild("button_achive").gameObject, gameObject, "on_achive" );
		CUIManager.add_button_event( transform.FindChild("button_sound").gameObject, gameObject, "on_sound" );
		CUIManager.add_button_event( transform.FindChild("button_shop").gameObject, gameObject, "on_shop" );
		CUIManager.add_button_event( transform.FindChild("button_event").gameObject, gameObject, "on_event" );
		CUIManager.add_button_event( transform.FindChild("button_x2").gameObject, gameObject, "on_shop_x2" );
		CUIManager.add_button_event( transform.FindChild("post").gameObject, gameObject, "on_post" );
		CUIManager.add_button_event( transform.FindChild("button_trophy").gameObject, gameObject, "on_shop_trophy" );

		// Adds a child on layer 5, Unity's UI layer, with a 1000 by 600 box collider so the screen
		// area has a hit target, and attaches the object rotator to it.
		GameObject background = new GameObject( "background" );
		background.transform.parent = transform;
		background.transform.localPosition = Vector3.zero;
		background.transform.localEulerAngles = Vector3.zero;
		background.transform.localScale = Vector3.one;
		background.layer = 5;
		BoxCollider collider = background.AddComponent< BoxCollider >();
		collider.size = new Vector3( 1000, 600, 0 );
		object_rotator = background.AddComponent< CObjectRotator >();

    }
	
	public void refresh()
	{
		// Turns the UI root to -90 degrees about Y, the same angle the free gift effect uses, and
		// limits the main camera to the Char layer.
		CSingletonMonobehaviour< CUIManager >.Instance.transform.localEulerAngles = new Vector3(0,-90,0);
		
		string[] layers = new string[]{ "Char" };
		Camera.main.cullingMask = LayerMask.GetMask(layers);
		
		// The mounted item index for each slot drives both its text panel and its experience bar.
		int character_item_idx = CSingleton< CUserManager >.Instance.owner.item_manager.mount_items[ ITEM_TYPE.CHARACTER ];
		int bat_item_idx = CSingleton< CUserManager >.Instance.owner.item_manager.mount_items[ ITEM_TYPE.BAT ];
		
		// initialize runs before each slider refresh so a level-up marker from an earlier visit is
		// cleared first.
		info_character_slider.initialize();
		info_character_slider.refresh( character_item_idx );
		
		info_bat_slider.initialize();
		info_bat_slider.refresh( bat_item_idx );
		
		info_character.refresh( character_item_idx );
		info_bat.refresh( bat_item_idx );
		
		
		CSingletonMonobehaviour< CGameManager >.Instance.update_ui_buff_info( buffs, false );
		
		CCameraRoot_UI_3D.trans.gameObject.SetActive( false );
		CCameraRoot_UI_BACK.trans.gameObject.SetActive( true );
		
		// Background music is paused and the crowd loop started only when that loop isn't already
		// playing, so repeated refreshes don't restart it.
		if( !CSingletonMonobehaviour< CSoundManager >.Instance.is_playing( "BG_PEOPLE_PLAYING_02" ) )
		{
			CSingletonMonobehaviour< CSoundManager >.Instance.pause_bgm();
			CSingletonMonobehaviour< CSoundManager >.Instance.play( "BG_PEOPLE_PLAYING_02" );
		}
		// Counts games between ads: once two or more games have been played, the counter resets to
		// 0 and an interstitial is shown.
		if( CSingletonMonobehaviour< CGameManager >.Instance.game_play_count >= 2 )
		{
			CSingletonMonobehaviour< CGameManager >.Instance.game_play_count = 0;
			CSingletonMonobehaviour< CAdMobManager >.Instance.ShowInterstitial();
		}
		
		
		CSingletonMonobehaviour< CAdMobManager >.Instance.HideBanner();
		CSingletonMonobehaviour< CGameManager >.Instance.check_mission_completed();
		
		// Online-only work: the tier appears from level 5, game info is saved, and a flag number
		// of 0 opens CNetworkingFlag.
		if( CSingletonMonobehaviour< CApiUser >.Instance.is_connected() )
		{
			if( (int)CSingleton< CUserManager >.Instance.owner.level >= 5 )
				tier.show( CSingletonMonobehaviour< CApiUser >.Instance.rank );
			
			CSingletonMonobehaviour< CApiUser >.Instance.save_user_game_info();
        	
			var me_flag = 0;
		
			me_flag = CSingletonMonobehaviour< CApiUser >.Instance.flag_number;
		
			if( me_flag == 0 )
				CNetworkingFlag.show();
		}
		else
		{
			tier.hide();
		}
		
		CSingletonMonobehaviour< CPlayManager >.Instance.initialize();
	}
	
	public static void show()
	{
		// Every UI state is hidden first, and the five main states are all shown before any of
		// their components refresh.
		CSingletonMonobehaviour< CUIManager >.Instance.hide_all();
		CSingletonMonobehaviour< CUIManager >.Instance.show( UI_STATE.MAIN_TOP );
		CSingletonMonobehaviour< CUIManager >.Instance.show( UI_STATE.MAIN_SIDE );
		CSingletonMonobehaviour< CUIManager >.Instance.show( UI_STATE.MAIN );
		CSingletonMonobehaviour< CUIManager >.Instance.show( UI_STATE.MAIN_RECORDS );
		CSingletonMonobehaviour< CUIManager >.Instance.show( UI_STATE.MAIN_MODE );
		
		CSingletonMonobehaviour< CUIManager >.Instance.get_component< CMainTop >().refresh();
		CSingletonMonobehaviour< CUIManager >.Instance.get_component< CMainSide >().refresh();
		CSingletonMonobehaviour< CUIManager >.Instance.get_component< CMain >().refresh();
		CSingletonMonobehaviour< CUIManager >.Instance.get_component< CMainRecords >().refresh();
		CSingletonMonobehaviour< CUIManager >.Instance.get_component< CMainMode >().refresh();
		
		// The tutorial opens whenever the owner's game_tutorial flag is false.
		if( !CSingleton< CUserManager >.Instance.owner.game_tutorial )
			CTutorial.show();
		
		CustomDirectionalLightForShadow.shadow_on();
		
		CSingletonMonobehaviour<CCameraViewer>.Instance.show();
	}
	
	void on_video_ads()
	{
	}
	
	void on_like()
	{
	}	
	
	void on_play()
	{
		CMainMode.show ();
	}
	
	void on_character()
	{
		CItemSelect.show ( CItemSelect.SHOP_TYPE.CHARACTER );
		CCameraRoot_UI_3D.Instance.set_view( CCameraRoot_UI_3D.CameraView.INVENTORY );
		
		CCameraRoot_UI_3D.trans.gameObject.SetActive( true );
		CCameraRoot_UI_BACK.trans.gameObject.SetActive( true );
		
		// Replaces the Char-only culling mask that refresh sets, while the item screen is drawn
		// through the UI camera roots.
		string[] layers = new string[]{ string.Empty };
		Camera.main.cullingMask = LayerMask.GetMask(layers);
	}
	
	void on_bat()
	{
		CItemSelect.show ( CItemSelect.SHOP_TYPE.BAT );
		CCameraRoot_UI_3D.Instance.set_view( CCameraRoot_UI_3D.CameraView.INVENTORY );
		
		CCameraRoot_UI_3D.trans.gameObject.SetActive( true );
		CCameraRoot_UI_BACK.trans.gameObject.SetActive( true );
		
		string[] layers = new string[]{ string.Empty };
		Camera.main.cullingMask = LayerMask.GetMask(layers);
	}
	
	void on_item()
	{
		CItemPrize.show();
		CCameraRoot_UI_3D.Instance.set_view( CCameraRoot_UI_3D.CameraView.PRIZE );
		
		CCameraRoot_UI_3D.trans.gameObject.SetActive( true );
		CCameraRoot_UI_BACK.trans.gameObject.SetActive( true );
		
		string[] layers = new string[]{ string.Empty };
		Camera.main.cullingMask = LayerMask.GetMask(layers);
		
		// Unlike the other screen handlers, the prize screen also pauses background music.
		CSingletonMonobehaviour< CSoundManager >.Instance.pause_bgm();
	}
	
	void on_rank()
	{
		// When the player isn't signed in, this press only starts sign-in; the leaderboard isn't
		// opened in the same call.
		if( CSingletonMonobehaviour< CLeaderboardManager >.Instance.is_signed_in() )
		{
			CSingletonMonobehaviour< CLeaderboardManager >.Instance.show();
		}
		else
		{
			CSingletonMonobehaviour< CLeaderboardManager >.Instance.sign_in();
		}
	}
	
	void on_achive()
	{
		// Same flow as the leaderboard: a press that isn't signed in only starts sign-in.
		if( CSingletonMonobehaviour< CAchievementManager >.Instance.is_signed_in() )
		{
			CSingletonMonobehaviour< CAchievementManager >.Instance.show();
		}
		else
		{
			CSingletonMonobehaviour< CAchievementManager >.Instance.sign_in();
		}
	}
	
	void on_sound()
	{
		CMainOption.show();
		
		string[] layers = new string[]{ string.Empty };
		Camera.main.cullingMask = LayerMask.GetMask(layers);
	}
		
	void on_shop()
	{
		CShopEvent.show();
	}
	
	void on_event()
	{
		CPopupDaily.show();
	}
	
	void on_shop_x2()
	{
		CShopx2.show();
	}	
	
	void on_post()
	{
		CPopupGift.show();
	}
	
	void on_shop_trophy()
	{
		CShopUpgrade.show ();
	}
}
