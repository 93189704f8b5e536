/*
 * The in-game HUD: homerun and best-distance counters, an anger gauge, quick buttons for camera
 * lock, pause, sound and vibration, a PvP leaderboard panel, and pooled floating coin labels.
 * Awake finds the child widgets, adds the helper components exposed as pvp, combo_count and
 * text_effect, registers the button handlers and builds the "adcoin" pool. refresh must then run
 * at the start of each game to reset these parts from the owner's saved options and the play type
 * and mode. Gameplay code pushes new values in through the update_ methods. Each option button
 * changes one owner setting and saves the whole owner record.
 */
using UnityEngine;
using System.Collections;

public class CGame : MonoBehaviour
{
	UILabel num_homerun;
	UILabel num_longest;
	UISlider angry_gauge;
	
	UIButton button_camera_lock;
	UIButton button_pause;
	UIButton button_sound;
	UIButton button_vibe;

	CSoundVolumeControl volume_control;

	Transform now;

	/// <summary>
	/// These components are added in Awake, so they exist only once Awake has run.
	/// </summary>
	public CIngamePvPLeaderboard pvp {get; private set;}
	public CIngameComboCount combo_count {get; private set;}
	public CIngameTextEffect text_effect {get; private set;}

	void Awake()
	{
		pvp = transform.FindChild("pvp").gameObject.AddComponent<CIngamePvPLeaderboard>();
		
		Transform score = transform.FindChild("score");
		num_homerun = score.FindChild("num_homerun").GetComponent<UILabel>();
		num_longest = score.FindChild("num_longest").GetComponent<UILabel>();
		combo_count = score.gameObject.AddComponent<CIngameComboCount>();

		angry_gauge = transform.FindChild("angry").GetComponent<UISlider>();

		text_effect = gameObject.AddComponent<CIngameTextEffect>();

		button_camera_lock = transform.FindChild("button_lock").GetComponent<UIButton>();
		button_pause = transform.FindChild("button_pause").GetComponent<UIButton>();
		button_sound = transform.FindChild("button_sound").GetComponent<UIButton>();
		button_vibe = transform.FindChild("button_vibe").GetComponent<UIButton>();
		volume_control = transform.FindChild("Control").gameObject.AddComponent<CSoundVolumeControl>();

		now = transform.FindChild("now");
		
		CUIManager.add_button_event(button_camera_lock.gameObject, gameObject, "on_quick_camera_lock");
		CUIManager.add_button_event(button_pause.gameObject, gameObject, "on_quick_pause");
		CUIManager.add_button_event(button_sound.gameObject, gameObject, "on_quick_sound");
		CUIManager.add_button_event(button_vibe.gameObject, gameObject, "on_quick_vibe");

		// The "ad" child is the template for a pool of 10 coin labels and is itself hidden.
		GameObject ad_object = transform.FindChild("ad").gameObject;
		ad_object.AddComponent<CObjectHUD>();
		CSingletonMonobehaviour<CMultipleUIObjectManager>.Instance.make_objectpool("adcoin", ad_object, 10);
		ad_object.SetActive(false);

	}

	public void refresh()
	{
		// Sets the UI root's rotation back to zero before the HUD is reset.
		CSingletonMonobehaviour<CUIManager>.Instance.transform.localEulerAngles = new Vector3(0,0,0);
		
		// Returns any coin labels still in use from the last game to the pool.
		CSingletonMonobehaviour<CMultipleUIObjectManager>.Instance.restore_all_to_pool("adcoin");
		
		num_longest.text = CSingleton<CUserManager>.Instance.owner.best_distance.ToString("N0");
		
		text_effect.refresh();
		combo_count.refresh();

		button_camera_lock.normalSprite = CSingleton<CUserManager>.Instance.owner.option_camera_working ? "lock" : "lock2";

		if(CSingleton<CUserManager>.Instance.owner.option_sound == true)
		{
			button_sound.normalSprite = "sound";
			volume_control.show();
		}
		else
		{
			button_sound.normalSprite = "sound2";
			volume_control.hide();
		}	

		// "vibe1" is the fallback for any vibration setting other than F or H.
		button_vibe.normalSprite = "vibe1";
		
		if(CSingleton<CUserManager>.Instance.owner.option_vibe == (byte)VIBE.F)
		{
			button_vibe.normalSprite = "vibe2";
		}
		else if(CSingleton<CUserManager>.Instance.owner.option_vibe == (byte)VIBE.H)
		{
			button_vibe.normalSprite = "vibe3";
		}

	
		// Other play types leave pvp and the pause button as they were.
		switch(CSingletonMonobehaviour<CPlayManager>.Instance.type)
		{
			case CPlayManager.GAME_TYPE.SINGLE_PLAY:
			
				pvp.gameObject.SetActive(false);
				button_pause.gameObject.SetActive(true);
				break;
			
			case CPlayManager.GAME_TYPE.MULTI_PLAY:
			
				pvp.gameObject.SetActive(true);
				pvp.initialize();
				button_pause.gameObject.SetActive(false);
				break;
		}
		
		// All three listed modes show the gauge empty; any other mode leaves it unchanged.
		switch(CSingletonMonobehaviour<CPlayManager>.Instance.mode)
		{
			case CPlayManager.GAME_MODE.CLASSIC:
				angry_gauge.gameObject.SetActive(true);
				angry_gauge.value = 0;
				break;
			
			case CPlayManager.GAME_MODE.ONE_OUT:
				angry_gauge.gameObject.SetActive(true);
				angry_gauge.value = 0;
				break;
				
			case CPlayManager.GAME_MODE.SPEED:
				angry_gauge.gameObject.SetActive(true);
				angry_gauge.value = 0;
				break;
		}
		
		set_visible_tutorial(false);
	}
	
	public void update_homerun(int homerun)
	{
		num_homerun.text = homerun.ToString();
		
		// Turning the label off and on fires its disable and enable callbacks again for each new
		// count.
		num_homerun.gameObject.SetActive(false);
		num_homerun.gameObject.SetActive(true);
	}
	
	public void update_best_homerun(int homerun)
	{
	}
	
	public void update_distance(int distance)
	{
	}
	
	public void update_best_distance(int distance)
	{
		// Stopping the pending update means only the newest distance is shown after the delay.
		StopCoroutine("routine_update_best_distance");
		StartCoroutine("routine_update_best_distance", distance);
	}

	IEnumerator routine_update_best_distance(int distance)
	{
		// The new record appears only after the play manager's DurationDistanceUp delay.
		yield return new WaitForSeconds(CSingletonMonobehaviour<CPlayManager>.Instance.DurationDistanceUp);

		num_longest.text = distance.ToString("N0");

		text_effect.title_newrecord_score.gameObject.SetActive(true);
	}
	
	public void update_combo(int combo)
	{
		combo_count.update_combo(combo);
	}
	
	public void update_best_combo(int combo)
	{
	}
	
	public void update_angry_gauge(float ratio, bool smooth)
	{
		// A running animation is stopped first, so it cannot overwrite a direct set or a newer
		// target.
		StopCoroutine("routine_smooth_gauge");

		if(smooth)
		{
			StartCoroutine("routine_smooth_gauge", ratio);
		}
		else
		{
			angry_gauge.value = ratio;
		}
	}
	
	IEnumerator routine_smooth_gauge(float to)
	{
		float duration = 0.5f;
		
		float begin = Time.time;
		
		float from = angry_gauge.value;
		
		// Runs for 0.5 s of game time; progress is elapsed time divided by duration, so 0.25 s in
		// gives 0.5, which easeOutCubic maps between from and to.
		while(Time.time-begin < duration)
		{
			angry_gauge.value = EasingUtil.easeOutCubic(from, to, (Time.time-begin)/duration);
			
			yield return null;
		}
	}
	
	void on_quick_camera_lock()
	{
		bool option_camera_working = !CSingleton<CUserManager>.Instance.owner.option_camera_working;
		
		CSingleton<CUserManager>.Instance.owner.update_option_camera_working(option_camera_working);

		// The whole owner record is turned into a string and saved each time an option changes.
		string save_string = CSingleton<CUserManager>.Instance.owner.ToString();
		CSingleton<CSaveFileManager>.Instance.save(save_string);

		button_camera_lock.normalSprite = CSingleton<CUserManager>.Instance.owner.option_camera_working ? "lock" : "lock2";
	}
	
	void on_quick_pause()
	{
		CSingletonMonobehaviour<CUIManager>.Instance.show(UI_STATE.POPUP_QUITGAME);
		CSingletonMonobehaviour<CUIManager>.Instance.get_component<CPopupQuitGame>().refresh();
	}

	void on_quick_sound()
	{
		CSingleton<CUserManager>.Instance.owner.update_option_sound(CSingleton<CUserManager>.Instance.owner.option_sound);
		
		string save_string = CSingleton<CUserManager>.Instance.owner.ToString();
		CSingleton<CSaveFileManager>.Instance.save(save_string);

		// With sound on, BGM and effect volume are set to full and the volume control is shown;
		// with sound off, both are muted and the control is hidden.
		if(CSingleton<CUserManager>.Instance.owner.option_sound == true)
		{
			CSingletonMonobehaviour<CSoundManager>.Instance.set_bgm_volume(1);
			CSingletonMonobehaviour<CSoundManager>.Instance.set_effect_volume(1);
			button_sound.normalSprite = "sound";	
			volume_control.show();
		}
		else
		{
			CSingletonMonobehaviour<CSoundManager>.Instance.set_bgm_volume(0);
			CSingletonMonobehaviour<CSoundManager>.Instance.set_effect_volume(0);
			button_sound.normalSprite = "sound2";	
			volume_control.hide();
		}
	}

	void on_quick_vibe()
	{
		// No value is passed, so the owner record decides the next vibration setting.
		CSingleton<CUserManager>.Instance.owner.update_option_vibe();
		
		string save_string = CSingleton<CUserManager>.Instance.owner.ToString();
		CSingleton<CSaveFileManager>.Instance.save(save_string);
		
		button_vibe.normalSprite = "vibe1";
		
		if(CSingleton<CUserManager>.Instance.owner.option_vibe == (byte)VIBE.F)
		{
			button_vibe.normalSprite = "vibe2";
		}
		else if(CSingleton<CUserManager>.Instance.owner.option_vibe == (byte)VIBE.H)
		{
			button_vibe.normalSprite = "vibe3";
		}
	}
	
	void on_backbutton()
	{
	}
	
	public void show_adpoint_effect(int coin, Color color, Transform hud_point, string sound_clip_name)
	{
		// Takes a label from the "adcoin" pool built in Awake; refresh returns all of them.
		GameObject ad_coin = CSingletonMonobehaviour<CMultipleUIObjectManager>.Instance.pop("adcoin");
		ad_coin.GetComponent<CObjectHUD>().set_transform(hud_point);
		// Toggling active makes a reused pooled label run its enable callbacks again.
		ad_coin.SetActive(false);
		ad_coin.SetActive(true);
		
		UILabel coin_label = ad_coin.GetComponentInChildren<UILabel>();
		coin_label.text = CMirotraUtility.convert_to_comma(coin);
		coin_label.color = color;
		
		// A null or empty clip name shows the label without sound.
		if(string.IsNullOrEmpty(sound_clip_name) == false)
		{
			CSingletonMonobehaviour<CSoundManager>.Instance.play(sound_clip_name);
		}
	}

	public void set_visible_tutorial(bool flag)
	{
		// refresh hides this at the start of every game.
		now.gameObject.SetActive(flag);
	}
}
