/*
 * Fills in and runs the end-of-game result panel. Awake caches the panel's labels and sprites by
 * child name and wires its buttons. The static show makes the panel visible and then calls
 * refresh, which writes the last play's record, coin rewards and trophies for single or multi
 * play. Update keeps the event-only parts and the multi-play point labels current every frame. Two
 * rewarded-video buttons share the static CVideoAdManager.OnRewardedVideoFinished slot, so the
 * button pressed last decides whether gold is doubled or trophies are tripled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class  CGameResult : MonoBehaviour
{
	/// <summary>
	/// Localize component of the score title; refresh switches its key between score and homerun
	/// wording by mode.
	/// </summary>
	private UILocalize score_title;
	private UILabel  score;
	/// <summary>
	/// "New record" mark, shown only when play_record flags a new score or a new homerun count,
	/// depending on mode.
	/// </summary>
	private UISprite score_new;
	private UILabel  longest;
	/// <summary>
	/// Shown only when play_record.new_distance is set in single play.
	/// </summary>
	private UISprite longest_new;
	private UILabel  homerun;
	private UILabel  homerun_total;
	private UILabel  perfect;
	private UILabel  great;
	private UILabel  nice;
	private UILabel  magic;
	private UILabel  magic_total;
	private UILabel  critical;
	private UILabel  critical_total;
	private UILabel  coin_homerun;
	private UILabel  coin_perfect;
	private UILabel  coin_bonus;
	/// <summary>
	/// Event coin marker, visible only while CLocalEventTimeManager reports event time; Update
	/// hides it once that ends.
	/// </summary>
	private UISprite coin_event;
	private UILabel  coin_total;

	/// <summary>
	/// Item marker and percent label on the coin total; shown when will_consume_item_idx contains
	/// 700004, with the percent taken from CConsumableManager's POINT value.
	/// </summary>
	private UISprite coin_total_item;
	private UILabel  coin_total_item_plus;
	/// <summary>
	/// Buff sprite on the coin total, shown when will_consume_item_idx contains 800001.
	/// </summary>
	private UISprite coin_total_buff;

	/// <summary>
	/// Gold-doubling ad button; its callback hides it after one reward and each refresh shows it
	/// again.
	/// </summary>
	private GameObject button_x2;

	private EventView       event_view;
	/// <summary>
	/// Item panel added as a component in Awake; during event time it takes the place of CGameTop's
	/// item panel.
	/// </summary>
	private CGameTopItems   use_items;
	/// <summary>
	/// Two buff slots filled by CGameManager.update_ui_buff_info during event time and hidden
	/// otherwise.
	/// </summary>
	private Transform[]     buffs;
	/// <summary>
	/// Trophy-tripling ad button; hidden after one reward and shown again by each refresh.
	/// </summary>
	private GameObject      trophy_x3;

	/// <summary>
	/// Three rank markers; marker i is shown only when the player's room rank is i + 1.
	/// </summary>
	private Transform[] pvp_rank;
	/// <summary>
	/// Multi play shows the homerun count here as the score.
	/// </summary>
	private UILabel    pvp_score;
	private UILabel    pvp_win_point;
	/// <summary>
	/// Trophy row; in single play it appears only when a positive trophy amount was earned.
	/// </summary>
	private Transform   trophy;
	private UILabel    trophy_point;

	/// <summary>
	/// Every lookup assumes the named children exist under this object or under "background".
	/// FindChild returns null for a missing name, so the following .gameObject or GetComponent call
	/// would throw and leave the later fields unset. Buttons call methods of this component by
	/// name.
	/// </summary>
	void Awake()
	{
		var background = transform.FindChild("background");
		
		CUIManager.add_button_event(transform.FindChild("button_home").gameObject, gameObject, "on_home");
		CUIManager.add_button_event(transform.FindChild("button_ok").gameObject, gameObject, "on_ok");
		CUIManager.add_button_event(background.FindChild("button_x2").gameObject, gameObject, "on_x2");
		CUIManager.add_button_event(transform.FindChild("button_event").gameObject, gameObject, "on_event");

		button_x2 = background.FindChild("button_x2").gameObject;

		var score_panel = background.FindChild("score");
		
		score_title = score_panel.FindChild("title").GetComponent<UILocalize>();
		score = score_panel.FindChild("no").GetComponent<UILabel>();
		score_new = score_panel.FindChild("new").GetComponent<UISprite>();
		
		var longest_panel = background.FindChild("longest");

		longest = longest_panel.FindChild("no").GetComponent<UILabel>();
		longest_new = longest_panel.FindChild("new").GetComponent<UISprite>();

		var homerun_panel = background.FindChild("homerun");
		
		homerun = homerun_panel.FindChild("no").GetComponent<UILabel>();
		homerun_total = homerun_panel.FindChild("no_total").GetComponent<UILabel>();

		var perfect_panel = background.FindChild("perfect");

		perfect = perfect_panel.FindChild("no").GetComponent<UILabel>();

		var great_panel = background.FindChild("great");
		
		great = great_panel.FindChild("no").GetComponent<UILabel>();

		var nice_panel = background.FindChild("nice");

		nice = nice_panel.FindChild("no").GetComponent<UILabel>();

		var magic_panel = background.FindChild("magic");
		
		magic = magic_panel.FindChild("no").GetComponent<UILabel>();
		magic_total = magic_panel.FindChild("no_total").GetComponent<UILabel>();

		var critical_panel = background.FindChild("critical");
		
		critical = critical_panel.FindChild("no").GetComponent<UILabel>();
		critical_total = critical_panel.FindChild("no_total").GetComponent<UILabel>();

		var coin_panel = background.FindChild("coin");
		
		// Each coin row keeps its number in a "no" child; coin_event has no number, so the row's
		// own sprite is kept.
		coin_homerun = coin_panel.FindChild("coin_homerun").transform.FindChild("no").GetComponent<UILabel>();
		coin_perfect = coin_panel.FindChild("coin_perfect").transform.FindChild("no").GetComponent<UILabel>();
		coin_bonus = coin_panel.FindChild("coin_bonus").transform.FindChild("no").GetComponent<UILabel>();
		coin_event = coin_panel.FindChild("coin_event").GetComponent<UISprite>();
		coin_total = coin_panel.FindChild("coin_total").transform.FindChild("no").GetComponent<UILabel>();
		
		coin_total_item      = coin_panel.FindChild("coin_total").FindChild("item").GetComponent<UISprite>();
		coin_total_item_plus = coin_panel.FindChild("coin_total").FindChild("item").FindChild("plus").GetComponent<UILabel>();
		coin_total_buff      = coin_panel.FindChild("coin_total").FindChild("Sprite").GetComponent<UISprite>();

		// EventView wraps the "event" child; Update reads its obj and time members.
		event_view = new EventView(transform.FindChild("event"));
		
		// CGameTopItems is added at runtime rather than found, so the "items" child gets a fresh
		// component each time Awake runs.
		use_items = transform.FindChild("items").gameObject.AddComponent<CGameTopItems>();

		buffs    = new Transform[2];
		buffs[0] = transform.FindChild("buff1");
		buffs[1] = transform.FindChild("buff2");
		
		// Buff slots start hidden; only refresh during event time fills and shows them.
		buffs[0].gameObject.SetActive(false);
		buffs[1].gameObject.SetActive(false);

		var pvp_panel = background.FindChild("pvp");

		pvp_rank    = new Transform[3];
		pvp_rank[0] = pvp_panel.FindChild("rank1");
		pvp_rank[1] = pvp_panel.FindChild("rank2");
		pvp_rank[2] = pvp_panel.FindChild("rank3");

		pvp_score     = pvp_panel.FindChild("score").FindChild("no").GetComponent<UILabel>();
		pvp_win_point = pvp_panel.FindChild("point").FindChild("no").GetComponent<UILabel>();

		trophy       = background.FindChild("trophy");
		trophy_point = trophy.FindChild("point").GetComponent<UILabel>();
		trophy_x3    = trophy.FindChild("x3").gameObject;
		
		// The x3 button is wired only here, after trophy_x3 has been found, because its GameObject
		// is passed in directly.
		CUIManager.add_button_event(trophy_x3, gameObject, "on_pvp_trophy_x3");
	}

	/// <summary>
	/// Each event guard below returns as soon as it hides something. So when event time ends, the
	/// three cleanups run on successive frames, and the rest of Update is skipped on those frames.
	/// </summary>
	void Update()
	{
		if (event_view.obj.activeSelf == true)
		{
			if (CSingletonMonobehaviour<CLocalEventTimeManager>.Instance.is_event_time() == false)
			{
				event_view.obj.SetActive(false);
				return;
			}
			else
			{
				// While the event view is visible, the remaining event time is rewritten every
				// frame.
				event_view.time.text = CSingletonMonobehaviour<CLocalEventTimeManager>.Instance.get_remain_end_date_time().ToString("HH:mm:ss");
			}
		}
		
		if (coin_event.gameObject.activeSelf)
		{
			if (CSingletonMonobehaviour<CLocalEventTimeManager>.Instance.is_event_time() == false)
			{
				coin_event.gameObject.SetActive(false);
				return;
			}
		}

		// If the event ends while the result is open, item display goes back to CGameTop and this
		// panel's buff slots are cleared, the same as the non-event branch of refresh.
		if (use_items.gameObject.activeSelf)
		{
			if (CSingletonMonobehaviour<CLocalEventTimeManager>.Instance.is_event_time() == false)
			{
				use_items.gameObject.SetActive(false);
			
				CSingletonMonobehaviour<CUIManager>.Instance.get_component<CGameTop>().use_items.gameObject.SetActive(true);
				CSingletonMonobehaviour<CUIManager>.Instance.get_component<CGameTop>().refresh();

				hide_buff_ui();
				return;
			}
		}
		
		bool is_complete = CSingletonMonobehaviour<CLocalEventDailyMissionManager>.Instance.current_mission_clear;
		
		// The event button follows the daily mission clear flag every frame, not only on refresh.
		transform.FindChild("button_event").gameObject.SetActive(is_complete);
		
		if (CSingletonMonobehaviour<CPlayManager>.Instance.type == CPlayManager.GAME_TYPE.MULTI_PLAY)
		{
			// In multi play, the point and trophy labels follow CApiUser's cached values every
			// frame; a value of 0 shows as an empty label rather than "0".
			pvp_win_point.text = CSingletonMonobehaviour<CApiUser>.Instance.cache_win_point == 0 ? "" : CSingletonMonobehaviour<CApiUser>.Instance.cache_win_point.ToString();
			trophy_point.text = CSingletonMonobehaviour<CApiUser>.Instance.cache_trophy == 0 ? "" : CSingletonMonobehaviour<CApiUser>.Instance.cache_trophy.ToString();
		}
	}

	/// <summary>
	/// Writes every stat of the finished play and relies on Awake having cached all the fields.
	/// Only CLASSIC, ONE_OUT and SPEED set the score and homerun_total labels, so any other mode
	/// leaves them as they were.
	/// </summary>
	public void refresh()
	{
		if (CSingletonMonobehaviour<CPlayManager>.Instance.type == CPlayManager.GAME_TYPE.SINGLE_PLAY)
		{
			transform.FindChild("background").FindChild("score").gameObject.SetActive(true);
			transform.FindChild("background").FindChild("longest").gameObject.SetActive(true);
			transform.FindChild("background").FindChild("pvp").gameObject.SetActive(false);
			trophy.gameObject.SetActive(false);

			if (CSingletonMonobehaviour<CPlayManager>.Instance.mode == CPlayManager.GAME_MODE.CLASSIC)
			{
				score_title.key = "game_result_score";
				// Changing the key alone does not retranslate; sending OnLocalize makes the
				// UILocalize rewrite its label with the new key.
				score_title.SendMessage("OnLocalize");

				// "N0" adds group separators and no decimals; for example, 12345 shows as "12,345"
				// in a culture that uses commas.
				score.text = CSingletonMonobehaviour<CPlayManager>.Instance.play_record.score.ToString("N0");
				score_new.gameObject.SetActive(CSingletonMonobehaviour<CPlayManager>.Instance.play_record.new_score);

				homerun_total.text = CSingletonMonobehaviour<CPlayManager>.Instance.MaxPitchingCount.ToString();
			}
			else
			if (CSingletonMonobehaviour<CPlayManager>.Instance.mode == CPlayManager.GAME_MODE.ONE_OUT)
			{
				score_title.key = "game_result_homerun";
				score_title.SendMessage("OnLocalize");
				
				score.text = CSingletonMonobehaviour<CPlayManager>.Instance.play_record.homerun.ToString("N0");
				score_new.gameObject.SetActive(CSingletonMonobehaviour<CPlayManager>.Instance.play_record.new_homerun);

				// In ONE_OUT the total next to the homerun count is left empty.
				homerun_total.text = "";
			}
			else
			if (CSingletonMonobehaviour<CPlayManager>.Instance.mode == CPlayManager.GAME_MODE.SPEED)
			{
				score_title.key = "game_result_homerun";
				score_title.SendMessage("OnLocalize");
				
				score.text = CSingletonMonobehaviour<CPlayManager>.Instance.play_record.homerun.ToString("N0");
				score_new.gameObject.SetActive(CSingletonMonobehaviour<CPlayManager>.Instance.play_record.new_homerun);

				homerun_total.text = CSingletonMonobehaviour<CPlayManager>.Instance.Mode_100_ball_MaxPitchingCount.ToString();
			}

			longest.text = CSingletonMonobehaviour<CPlayManager>.Instance.play_record.distance.ToString("N0");
			longest_new.gameObject.SetActive(CSingletonMonobehaviour<CPlayManager>.Instance.play_record.new_distance);

			// The trophy amount depends only on mode and homerun count. The label is written even
			// for 0, but the row is shown only for a positive amount.
			int get_trophy = RefSingleplayReward.get_trophy_amount(CSingletonMonobehaviour<CPlayManager>.Instance.mode, CSingletonMonobehaviour<CPlayManager>.Instance.play_record.homerun);

			trophy_point.text = get_trophy.ToString();

			if (0 < get_trophy)
			{
				trophy.gameObject.SetActive(true);
			}
		}
		else
		if (CSingletonMonobehaviour<CPlayManager>.Instance.type == CPlayManager.GAME_TYPE.MULTI_PLAY)
		{
			transform.FindChild("background").FindChild("score").gameObject.SetActive(false);
			transform.FindChild("background").FindChild("longest").gameObject.SetActive(false);
			transform.FindChild("background").FindChild("pvp").gameObject.SetActive(true);

			// Multi play always shows the trophy row; Update then keeps its number in step with
			// CApiUser.cache_trophy.
			trophy.gameObject.SetActive(true);

			if (CSingletonMonobehaviour<CPlayManager>.Instance.mode == CPlayManager.GAME_MODE.CLASSIC)
			{
				homerun_total.text = CSingletonMonobehaviour<CPlayManager>.Instance.MaxPitchingCount.ToString();
			}
			else
			if (CSingletonMonobehaviour<CPlayManager>.Instance.mode == CPlayManager.GAME_MODE.ONE_OUT)
			{
				homerun_total.text = "";
			}
			else
			if (CSingletonMonobehaviour<CPlayManager>.Instance.mode == CPlayManager.GAME_MODE.SPEED)
			{
				homerun_total.text = CSingletonMonobehaviour<CPlayManager>.Instance.Mode_100_ball_MaxPitchingCount.ToString();
			}

			// The rank is used as 1-based: rank 2 turns on pvp_rank[1] only, and a rank of 0 or
			// above 3 leaves all three markers hidden.
			int my_rank = CPhotonNetworkRoom.Instance.get_my_rank();

			for (int i = 0, j = pvp_rank.Length; i < j; i++)
			{
				bool is_active = (i == (my_rank - 1)) ? true : false;

				pvp_rank[i].gameObject.SetActive(is_active);
			}
			
			pvp_score.text = CSingletonMonobehaviour<CPlayManager>.Instance.play_record.homerun.ToString();
		}

	
		// The rows from here on are shared by both play types.
		homerun.text = CSingletonMonobehaviour<CPlayManager>.Instance.play_record.homerun.ToString();
		perfect.text = CSingletonMonobehaviour<CPlayManager>.Instance.play_record.hit_perfect_count.ToString();
		great.text = CSingletonMonobehaviour<CPlayManager>.Instance.play_record.hit_great_count.ToString();
		nice.text = CSingletonMonobehaviour<CPlayManager>.Instance.play_record.hit_nice_count.ToString();
		magic.text = CSingletonMonobehaviour<CPlayManager>.Instance.play_record.hit_magic_count.ToString();
		magic_total.text = CSingletonMonobehaviour<CPlayManager>.Instance.play_record.pitch_magic_count.ToString();
		critical.text = CSingletonMonobehaviour<CPlayManager>.Instance.play_record.hit_critical_count.ToString();
		critical_total.text = CSingletonMonobehaviour<CPlayManager>.Instance.play_record.pitch_critical_count.ToString();

		int gain_gold_homerun = 0;
		int gain_gold_perfect = 0;

		// Gold per homerun and per perfect hit comes from the level entry for the owner's current
		// exp; for example, 7 homeruns at a homerun_reward of 10 gives 70.
		gain_gold_homerun = CSingletonMonobehaviour<CPlayManager>.Instance.play_record.homerun * RefLevel.get_level(CSingleton<CUserManager>.Instance.owner.exp).homerun_reward;
		gain_gold_perfect = CSingletonMonobehaviour<CPlayManager>.Instance.play_record.hit_perfect_count * RefLevel.get_level(CSingleton<CUserManager>.Instance.owner.exp).perfect_reward;

		// SPEED mode pays a fifth, truncated by the int cast: 70 becomes 14, and 13 becomes 2 (2.6
		// truncated).
		if (CSingletonMonobehaviour<CPlayManager>.Instance.mode == CPlayManager.GAME_MODE.SPEED)
		{
			gain_gold_homerun = (int)(gain_gold_homerun * 0.2f);
			gain_gold_perfect = (int)(gain_gold_perfect * 0.2f);
		}

		coin_homerun.text = gain_gold_homerun.ToString();
		coin_perfect.text = string.Format("+{0}", gain_gold_perfect.ToString());
		coin_bonus.text = string.Format("+{0}", CSingletonMonobehaviour<CPlayManager>.Instance.bonus_object_manager.prize_coin.ToString("N0"));
		// The total comes from calculate_gold, not from the rows above, and the same call is the
		// base that the x2 reward counts up from.
		coin_total.text = CSingletonMonobehaviour<CPlayManager>.Instance.calculate_gold().ToString("N0");

		bool is_active_item = CSingletonMonobehaviour<CPlayManager>.Instance.will_consume_item_idx.Contains(700004);
		
		coin_total_item.gameObject.SetActive(is_active_item);

		if (is_active_item)
		{
			coin_total_item_plus.text = string.Format("+{0}%", CSingletonMonobehaviour<CConsumableManager>.Instance.get_value(CONSUMABLE_TYPE.POINT).ToString());
		}
		
		coin_total_buff.gameObject.SetActive(CSingletonMonobehaviour<CPlayManager>.Instance.will_consume_item_idx.Contains(800001));

		CSingletonMonobehaviour<CGameManager>.Instance.camera_animation(CCameraAnimation.CAMERA_ACTION.GAME_002);

		// Event time decides which panel shows the usable items. While the event runs, this
		// panel's use_items and buff slots are shown and CGameTop's are hidden. Otherwise
		// CGameTop's items come back and this panel's buff slots are cleared.
		if (CSingletonMonobehaviour<CLocalEventTimeManager>.Instance.is_event_time() == true)
		{
			event_view.obj.SetActive(true);
			coin_event.gameObject.SetActive(true);
			
			use_items.gameObject.SetActive(true);
			use_items.refresh();
			
			CSingletonMonobehaviour<CUIManager>.Instance.get_component<CGameTop>().use_items.gameObject.SetActive(false);
			CSingletonMonobehaviour<CUIManager>.Instance.get_component<CGameTop>().hide_buff_ui();

			CSingletonMonobehaviour<CGameManager>.Instance.update_ui_buff_info(buffs, true);
		}
		else
		{
			event_view.obj.SetActive(false);
			coin_event.gameObject.SetActive(false);
			use_items.gameObject.SetActive(false);
			
			CSingletonMonobehaviour<CUIManager>.Instance.get_component<CGameTop>().use_items.gameObject.SetActive(true);
			CSingletonMonobehaviour<CUIManager>.Instance.get_component<CGameTop>().refresh();

			hide_buff_ui();
		}

		// Both ad buttons are restored on every refresh, since their callbacks hide them after one
		// reward.
		button_x2.SetActive(true);
		trophy_x3.SetActive(true);
	}

	/// <summary>
	/// Hides both buff slots; used by refresh and Update when event time is not running.
	/// </summary>
	public void hide_buff_ui()
	{
		buffs[0].gameObject.SetActive(false);
		buffs[1].gameObject.SetActive(false);
	}

	/// <summary>
	/// The result panel is shown before refresh is called on the component that CUIManager holds
	/// for it. The game screen and all three result popups are hidden first.
	/// </summary>
	public static void show()
	{
		CSingletonMonobehaviour<CUIManager>.Instance.hide(UI_STATE.GAME);
		CSingletonMonobehaviour<CUIManager>.Instance.hide(UI_STATE.POPUP_RESULT_ONE);
		CSingletonMonobehaviour<CUIManager>.Instance.hide(UI_STATE.POPUP_RESULT_TWO);
		CSingletonMonobehaviour<CUIManager>.Instance.hide(UI_STATE.POPUP_RESULT_THREE);
		
		CSingletonMonobehaviour<CUIManager>.Instance.show(UI_STATE.GAME_TOP);
		CSingletonMonobehaviour<CUIManager>.Instance.show(UI_STATE.GAME_RESULT);
		CSingletonMonobehaviour<CUIManager>.Instance.get_component<CGameResult>().refresh();
		CSingletonMonobehaviour<CAdMobManager>.Instance.ShowBanner();
	}
	
	/// <summary>
	/// Single play, and multi play without a Photon connection, both return to the main screen,
	/// reset the hitter to the mounted bat's size and idle animation, and move the camera to the
	/// main view. A connected multi play only hides the result and disconnects, without showing the
	/// main screen here. The banner is hidden in every case.
	/// </summary>
	private void on_home()
	{
		if (CSingletonMonobehaviour<CPlayManager>.Instance.type == CPlayManager.GAME_TYPE.SINGLE_PLAY)
		{
			CMain.show();

			int mount_bat_item_value = CSingleton<CUserManager>.Instance.owner.item_manager.mount_items[ITEM_TYPE.BAT];
			
			CSingletonMonobehaviour<CPlayManager>.Instance.update_hitter_size(mount_bat_item_value);
			CSingletonMonobehaviour<CPlayManager>.Instance.update_hitter_animation(ANIMATION_TYPE.MAIN_IDLE);
			
			CSingletonMonobehaviour<CGameManager>.Instance.camera_animation(CCameraAnimation.CAMERA_ACTION.MAIN_VIEW);
		}
		else
		if (CSingletonMonobehaviour<CPlayManager>.Instance.type == CPlayManager.GAME_TYPE.MULTI_PLAY)
		{
			if (true == PhotonNetwork.connected)
			{
				CSingletonMonobehaviour<CUIManager>.Instance.hide(UI_STATE.GAME_RESULT);
				PhotonNetwork.Disconnect();
			}
			else
			{
				CMain.show();

				int mount_bat_item_value = CSingleton<CUserManager>.Instance.owner.item_manager.mount_items[ITEM_TYPE.BAT];
				
				CSingletonMonobehaviour<CPlayManager>.Instance.update_hitter_size(mount_bat_item_value);
				CSingletonMonobehaviour<CPlayManager>.Instance.update_hitter_animation(ANIMATION_TYPE.MAIN_IDLE);
				
				CSingletonMonobehaviour<CGameManager>.Instance.camera_animation(CCameraAnimation.CAMERA_ACTION.MAIN_VIEW);
			}
		}

		CSingletonMonobehaviour<CAdMobManager>.Instance.HideBanner();
	}

	/// <summary>
	/// In single play with a connected CApiUser and a nonzero flag_number, this goes back through
	/// the main screen to the networking lobby with the same mode; otherwise it restarts the game
	/// directly. In multi play it shows loading, then leaves the Photon room if connected or
	/// reconnects with the configured version if not.
	/// </summary>
	private void on_ok()
	{
		if (CSingletonMonobehaviour<CPlayManager>.Instance.type == CPlayManager.GAME_TYPE.SINGLE_PLAY)
		{
			if (CSingletonMonobehaviour<CApiUser>.Instance.is_connected() &&
			    CSingletonMonobehaviour<CApiUser>.Instance.flag_number    != 0)
			{
				// The mode is read before the main screen and hitter calls and selected again
				// afterwards, so the lobby opens on the mode just played whatever those calls
				// change.
				CPlayManager.GAME_MODE cache_mode = CSingletonMonobehaviour<CPlayManager>.Instance.mode;

				CMain.show();

				int mount_bat_item_value = CSingleton<CUserManager>.Instance.owner.item_manager.mount_items[ITEM_TYPE.BAT];
				
				CSingletonMonobehaviour<CPlayManager>.Instance.update_hitter_size(mount_bat_item_value);
				CSingletonMonobehaviour<CPlayManager>.Instance.update_hitter_animation(ANIMATION_TYPE.MAIN_IDLE);
				
				CSingletonMonobehaviour<CGameManager>.Instance.camera_animation(CCameraAnimation.CAMERA_ACTION.MAIN_VIEW);

				CSingletonMonobehaviour<CPlayManager>.Instance.on_game_select_type(CPlayManager.GAME_TYPE.SINGLE_PLAY);
				CSingletonMonobehaviour<CPlayManager>.Instance.on_game_select_mode(cache_mode);
				
				CNetworkingLobby.show();
			}
			else
			{
				CSingletonMonobehaviour<CGameManager>.Instance.camera_animation(CCameraAnimation.CAMERA_ACTION.GAME_001);
				CMainStart.show();

				// The restart path sets the main camera's culling mask to the union of these named
				// layers, replacing whatever mask it had.
				int layer = LayerMask.GetMask (new string[]{"Default", "TransparentFX", "Ignore Raycast", "Water", "ball", "Char", "BG_a", "homerun", "fense", "adballoon"});
				Camera.main.cullingMask = layer;
			}
		}
		else
		if (CSingletonMonobehaviour<CPlayManager>.Instance.type == CPlayManager.GAME_TYPE.MULTI_PLAY)
		{
			CLoading.show(0);

			if (true == PhotonNetwork.connected)
			{
				PhotonNetwork.LeaveRoom();
			}
			else
			{
				string  version = CSingletonMonobehaviour<CGameManager>.Instance.cso_game_settings.photon_connect_version;
				PhotonNetwork.ConnectUsingSettings( version );
			}
		}
	}

	/// <summary>
	/// The handler assigns the static OnRewardedVideoFinished delegate instead of adding to it, so
	/// only the callback of the last pressed ad button runs. With no ad ready, the sorry popup is
	/// shown and nothing is granted.
	/// </summary>
	private void on_x2()
	{
		if (CSingletonMonobehaviour<CVideoAdManager>.Instance.is_ready())
		{
			CVideoAdManager.OnRewardedVideoFinished = new CVideoAdManager.RewardedVideoDelegate(on_coin_x2_callback);
			CSingletonMonobehaviour<CVideoAdManager>.Instance.show_video_ad();
		}
		else
		{
			CPopupSorry.show();
		}
	}

	/// <summary>
	/// If the panel was closed before the ad finished, nothing is granted. Otherwise the button is
	/// hidden, so the reward can be taken once per refresh. Then another calculate_gold() amount is
	/// added to the owner and saved, and the total label counts from that amount to double it, e.g.
	/// 500 to 1000 over one second.
	/// </summary>
	private void on_coin_x2_callback()
	{
		if (!gameObject.activeSelf)
		{
			return;
		}
		
		button_x2.SetActive(false);

		CSingleton<CUserManager>.Instance.owner.update_gold(CSingletonMonobehaviour<CPlayManager>.Instance.calculate_gold());
		
		string save_body = CSingleton<CUserManager>.Instance.owner.ToString();
		// The owner is serialized through ToString and written right after the gold change, so the
		// save file holds the new gold.
		CSingleton<CSaveFileManager>.Instance.save(save_body);

		int from_value = CSingletonMonobehaviour<CPlayManager>.Instance.calculate_gold();
		int to_value   = CSingletonMonobehaviour<CPlayManager>.Instance.calculate_gold() * 2;

		// Stopping all coroutines ends any count animation still running on this component, so
		// only one animation writes a label at a time.
		StopAllCoroutines();
		StartCoroutine(routine_label_count(coin_total, from_value, to_value, 1.0f));

		// The analytics event is tagged by play type and, in single play, by mode; any other
		// single-play mode sends nothing.
		if (CSingletonMonobehaviour<CPlayManager>.Instance.type == CPlayManager.GAME_TYPE.SINGLE_PLAY)
		{
			if (CSingletonMonobehaviour<CPlayManager>.Instance.mode == CPlayManager.GAME_MODE.CLASSIC) 
			{
				CSingletonMonobehaviour<CUnityServiceManager>.Instance.analytics.send_event("video_ads",
				                                                                            new Dictionary<string, object> { {"type", "coin (Classic)"} });
			}
			else
			if (CSingletonMonobehaviour<CPlayManager>.Instance.mode == CPlayManager.GAME_MODE.ONE_OUT)
			{
				CSingletonMonobehaviour<CUnityServiceManager>.Instance.analytics.send_event("video_ads",
				                                                                            new Dictionary<string, object> { {"type", "coin (One out)"} });
			}
			else
			if (CSingletonMonobehaviour<CPlayManager>.Instance.mode == CPlayManager.GAME_MODE.SPEED)
			{
				CSingletonMonobehaviour<CUnityServiceManager>.Instance.analytics.send_event("video_ads",
				                                                                            new Dictionary<string, object> { {"type", "coin (Speed)"} });
			}
		}
		else
		{
			CSingletonMonobehaviour<CUnityServiceManager>.Instance.analytics.send_event("video_ads",
			                                                                            new Dictionary<string, object> { {"type", "coin (PvP)"} });
		}
	}

	/// <summary>
	/// Each frame sets the label to EasingUtil.linear at the elapsed fraction, truncated to int;
	/// for example, 0.25 s into a 1 s run uses 0.25. The loop stops before the fraction reaches 1,
	/// so the last line writes to_value exactly. A duration of 0 or less skips the loop and writes
	/// to_value at once.
	/// </summary>
	IEnumerator routine_label_count(UILabel target, int from_value, int to_value, float duration)
	{
		float begin_time = Time.time;

		while ((Time.time - begin_time) < duration)
		{
			int label_value = (int)EasingUtil.linear(from_value, to_value, (Time.time - begin_time) / duration);
			
			target.text = label_value.ToString("N0");
			yield return null;
		}

		target.text = to_value.ToString("N0");
	}

	/// <summary>
	/// The event button, shown only after the daily mission is cleared, opens the daily popup.
	/// </summary>
	private void on_event()
	{
		CPopupDaily.show();
	}

	private void on_pvp_trophy_x3()
	{
		if (CSingletonMonobehaviour<CVideoAdManager>.Instance.is_ready())
		{
			CVideoAdManager.OnRewardedVideoFinished = new CVideoAdManager.RewardedVideoDelegate(on_pvp_trophy_x3_callback);
			CSingletonMonobehaviour<CVideoAdManager>.Instance.show_video_ad();
		}
		else
		{
			CPopupSorry.show();
		}
	}

	/// <summary>
	/// Like the gold callback, this grants nothing if the panel is inactive, and hides its button
	/// after one use.
	/// </summary>
	private void on_pvp_trophy_x3_callback()
	{
		if (!gameObject.activeSelf)
		{
			return;
		}
		
		trophy_x3.SetActive(false);

		if (CSingletonMonobehaviour<CPlayManager>.Instance.type == CPlayManager.GAME_TYPE.SINGLE_PLAY)
		{
			// Single play adds twice the trophy amount to both the current and total counts, and
			// the label counts from the amount to three times it; for example, 4 trophies adds 8
			// and counts from 4 to 12.
			int update_amount = RefSingleplayReward.get_trophy_amount(CSingletonMonobehaviour<CPlayManager>.Instance.mode, CSingletonMonobehaviour<CPlayManager>.Instance.play_record.homerun) * 2;
			
			CSingleton<CUserManager>.Instance.owner.update_trophy(update_amount);
			CSingleton<CUserManager>.Instance.owner.update_trophy_total(update_amount);

			string save_body = CSingleton<CUserManager>.Instance.owner.ToString();
			CSingleton<CSaveFileManager>.Instance.save(save_body);

			int from_value = RefSingleplayReward.get_trophy_amount(CSingletonMonobehaviour<CPlayManager>.Instance.mode, CSingletonMonobehaviour<CPlayManager>.Instance.play_record.homerun);
			int to_value   = RefSingleplayReward.get_trophy_amount(CSingletonMonobehaviour<CPlayManager>.Instance.mode, CSingletonMonobehaviour<CPlayManager>.Instance.play_record.homerun) * 3;

			StopAllCoroutines();
			StartCoroutine(routine_label_count(trophy_point, from_value, to_value, 1.0f));
		}
		else
		if (CSingletonMonobehaviour<CPlayManager>.Instance.type == CPlayManager.GAME_TYPE.MULTI_PLAY)
		{
			// Multi play adds twice CApiUser.cache_trophy to the owner, then triples cache_trophy
			// itself, so Update's per-frame write shows the tripled value from then on. from_value
			// has to be read before that multiply.
			int update_amount = CSingletonMonobehaviour<CApiUser>.Instance.cache_trophy * 2;

			CSingleton<CUserManager>.Instance.owner.update_trophy(update_amount);
			CSingleton<CUserManager>.Instance.owner.update_trophy_total(update_amount);

			string save_body = CSingleton<CUserManager>.Instance.owner.ToString();
			CSingleton<CSaveFileManager>.Instance.save(save_body);

			int from_value = CSingletonMonobehaviour<CApiUser>.Instance.cache_trophy;

			CSingletonMonobehaviour<CApiUser>.Instance.cache_trophy *= 3;

			int to_value   = CSingletonMonobehaviour<CApiUser>.Instance.cache_trophy;

			StopAllCoroutines();
			StartCoroutine(routine_label_count(trophy_point, from_value, to_value, 1.0f));
		}

		
		// Analytics tagging mirrors the gold callback, with "trophy" in place of "coin".
		if (CSingletonMonobehaviour<CPlayManager>.Instance.type == CPlayManager.GAME_TYPE.SINGLE_PLAY)
		{
			if (CSingletonMonobehaviour<CPlayManager>.Instance.mode == CPlayManager.GAME_MODE.CLASSIC) 
			{
				CSingletonMonobehaviour<CUnityServiceManager>.Instance.analytics.send_event("video_ads",
				                                                                            new Dictionary<string, object> { {"type", "trophy (Classic)"} });
			}
			else
			if (CSingletonMonobehaviour<CPlayManager>.Instance.mode == CPlayManager.GAME_MODE.ONE_OUT)
			{
				CSingletonMonobehaviour<CUnityServiceManager>.Instance.analytics.send_event("video_ads",
				                                                                            new Dictionary<string, object> { {"type", "trophy (One out)"} });
			}
			else
			if (CSingletonMonobehaviour<CPlayManager>.Instance.mode == CPlayManager.GAME_MODE.SPEED)
			{
				CSingletonMonobehaviour<CUnityServiceManager>.Instance.analytics.send_event("video_ads",
				                                                                            new Dictionary<string, object> { {"type", "trophy (Speed)"} });
			}
		}
		else
		{
			CSingletonMonobehaviour<CUnityServiceManager>.Instance.analytics.send_event("video_ads",
			                                                                            new Dictionary<string, object> { {"type", "trophy (PvP)"} });
		}
	}

	/// <summary>
	/// Back acts exactly like the home button.
	/// </summary>
	private void on_backbutton()
	{
		on_home();
	}
}
