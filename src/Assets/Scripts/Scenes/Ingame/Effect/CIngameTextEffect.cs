/*
 * A UI component that finds its child labels and sprites once in Awake and then shows or hides the
 * in-game result texts: strike, hit, foul, homerun grade, SLOW/FAST, critical, magic ball and the
 * new-record titles. It also plays the matching sounds. A homerun distance is shown by four
 * coroutines started in the same frame over one shared duration: one counts the number up, one
 * grows the font, one steps the colour by distance band, and one repeats a tick sound. Several
 * show methods also increment counters on the play manager's play_record, so each call adds to the
 * stats. Awake must run before any other method, because it assigns every field; refresh returns
 * the display to all-hidden.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class CIngameTextEffect : MonoBehaviour {
	private UILabel critical;
	private UILabel magic_ball;
	private UILabel homerun_distance;
	private Transform homerun_distance_root;
	private UILabel txt_strike;
	private UILabel txt_hit;
	private UILabel txt_foul;
	private UISprite txt_homerun;
	private UILabel txt_speed;
	private UILabel grade_a;
	private UILabel grade_b;
	private UILabel grade_c;
	private UISprite title_newrecord;
	private UISprite title_newrecord_combo;
	private UISprite title_newrecord_total;
	/// <summary>
	/// Readable from outside; inside this class only refresh touches it, hiding it directly because
	/// set_visible_newrecord has no case that reaches it.
	/// </summary>
	public	UISprite title_newrecord_score						{get; private set;}
	/// <summary>
	/// Seven colours, one per distance band; apply_font_color picks an entry by band index 0 to 6,
	/// so the order of the Adds must match those bands.
	/// </summary>
	private	List<Color> font_colors	= null;

	// Use this for initialization
	void Awake () {
		critical					= transform.FindChild("critical").GetComponent<UILabel>();
		magic_ball					= transform.FindChild("magic_ball").GetComponent<UILabel>();
		homerun_distance			= transform.FindChild("homerun_distance_root").FindChild("homerun_distance").GetComponent<UILabel>();
		// The root is kept separately because showing and hiding the distance is done by
		// activating this parent, not the label itself; it starts hidden until
		// show_homerun_distance.
		homerun_distance_root		= transform.FindChild("homerun_distance_root");
		homerun_distance_root.gameObject.SetActive(false);
		txt_strike					= transform.FindChild("txt_strike").GetComponent<UILabel>();
		txt_hit						= transform.FindChild("txt_hit").GetComponent<UILabel>();
		txt_foul					= transform.FindChild("txt_foul").GetComponent<UILabel>();
		txt_homerun					= transform.FindChild("txt_homerun").GetComponent<UISprite>();
		txt_speed					= transform.FindChild("txt_speed").GetComponent<UILabel>();
		grade_a						= transform.FindChild("grade_a").GetComponent<UILabel>();
		grade_b						= transform.FindChild("grade_b").GetComponent<UILabel>();
		grade_c						= transform.FindChild("grade_c").GetComponent<UILabel>();
		title_newrecord				= transform.FindChild("title_newrecord").GetComponent<UISprite>();
		title_newrecord_combo		= transform.FindChild("title_newrecord_combo").GetComponent<UISprite>();
		// Unlike the other fields, this sprite is not under this transform but under the GAME_TOP
		// UI object, so that object must already exist when Awake runs.
		title_newrecord_total		= CSingletonMonobehaviour<CUIManager>.Instance.get_object(UI_STATE.GAME_TOP).transform.FindChild("title_newrecord_total").GetComponent<UISprite>();
		title_newrecord_score		= transform.FindChild("score").FindChild("title_newrecord").GetComponent<UISprite>();

		// With UILocalize off, the text that show_critical and show_magic_ball build from
		// Localization.Get plus a percentage is kept rather than replaced by the component's own
		// localized text.
		critical.GetComponent<UILocalize>().enabled = false;
		magic_ball.GetComponent<UILocalize>().enabled = false;

		font_colors = new List<Color>();
		font_colors.Add(CMirotraUtility.hexToColor("ffffff"));	//0m
		font_colors.Add(CMirotraUtility.hexToColor("2b9eff"));	//1000m
		font_colors.Add(CMirotraUtility.hexToColor("c6ff00"));	//2000m
		font_colors.Add(CMirotraUtility.hexToColor("ffe400"));	//5000m
		font_colors.Add(CMirotraUtility.hexToColor("ff9c00"));	//10000m
		font_colors.Add(CMirotraUtility.hexToColor("ff5a00"));	//100000m
		font_colors.Add(CMirotraUtility.hexToColor("ff0000"));	//1000000m
	}
	
	public void refresh() {
		// These hides go through the coroutine with zero delay, so they are applied after a
		// WaitForSeconds(0) rather than within this call; no new-record sound plays because flag
		// is false.
		set_visible_newrecord(RECORD_TYPE.LONGEST, false);
		set_visible_newrecord(RECORD_TYPE.COMBO, false);
		set_visible_newrecord(RECORD_TYPE.BEST_SCORE, false);
		title_newrecord_score.gameObject.SetActive(false);
		set_visible_all(false);
	}

	public void show_homerun_distance (int distance) {
		homerun_distance_root.gameObject.SetActive(true);
		// The tweener stays off while the number counts up and is turned back on by
		// routine_apply_font_size once its duration ends.
		homerun_distance_root.GetComponent<UITweener>().enabled = false;
		// Modes other than CLASSIC, ONE_OUT and SPEED keep this one-second default.
		float duration = 1;
		if( CSingletonMonobehaviour<CPlayManager>.Instance.mode == CPlayManager.GAME_MODE.CLASSIC
		 || CSingletonMonobehaviour<CPlayManager>.Instance.mode == CPlayManager.GAME_MODE.ONE_OUT ) {
			duration = CSingletonMonobehaviour<CPlayManager>.Instance.DurationDistanceUp;
		} else if( CSingletonMonobehaviour<CPlayManager>.Instance.mode == CPlayManager.GAME_MODE.SPEED ) {
			duration = CSingletonMonobehaviour<CPlayManager>.Instance.Mode_100_DurationDistanceUp;
		}
		// Each coroutine takes its own start time from Time.time, but all four start in the same
		// frame, so the count, size, colour and ticks stay in step over the same duration.
		StartCoroutine(routine_distance_up(distance, duration));
		StartCoroutine(routine_apply_font_size(distance, duration));
		StartCoroutine(routine_apply_font_color(distance, duration));
		StartCoroutine(routine_apply_sound(distance, duration));
	}

	private IEnumerator routine_distance_up (int distance, float duration) {
		float from = 0;
		float begin = Time.time;
		StringBuilder dist = new StringBuilder();
		while(Time.time - begin < duration) {
			// The displayed value is eased from 0 toward distance by the fraction of duration
			// elapsed, then truncated to an int.
			int current_distance = (int)EasingUtil.linear(from, distance, (Time.time - begin) / duration);

			// The builder is reused across frames by resetting its length instead of allocating a
			// new one on each pass.
			dist.Length = 0;
			dist.Append(current_distance.ToString("N0"));
			homerun_distance.text = dist.ToString();
			
			yield return null;
		}
		// The loop exits before the fraction reaches 1, so the exact final distance is written
		// once it ends.
		homerun_distance.text = distance.ToString("N0");
	}

	private IEnumerator routine_apply_font_size (int distance, float duration) {
		float from = 0;
		float begin = Time.time;
		while(Time.time - begin < duration) {
			int current_distance = (int)EasingUtil.linear(from, distance, (Time.time - begin) / duration);
			apply_font_size(current_distance);
			// Size is updated about 60 times per second rather than on every frame.
			yield return new WaitForSeconds(1.0f / 60.0f);
		}
		// Turning the tweener back on here and applying the final size happen only after the
		// count-up, so any tween starts from the full-size label.
		homerun_distance_root.GetComponent<UITweener>().enabled = true;
		apply_font_size(distance);
	}
	private IEnumerator routine_apply_font_color (int distance, float duration) {
		float from = 0;
		float begin = Time.time;
		while(Time.time - begin < duration) {
			int current_distance = (int)EasingUtil.linear(from, distance, (Time.time - begin) / duration);
			apply_font_color(current_distance);
			// Colour is only re-evaluated every 0.1 s, which is enough because it changes only at
			// band boundaries.
			yield return new WaitForSeconds(0.1f);
		}
		apply_font_color(distance);
	}
	private IEnumerator routine_apply_sound (int distance, float duration) {
		// No ticks play below 1000, and a zero duration ends the routine at once.
		if( distance < 1000 || duration == 0 ) {
			yield break;
		}
		// One tick per 100 of distance: 3000 over 1 s gives 30 ticks, 0.0333 s apart. With 10000
		// over 1 s, the 100 ticks would be 0.01 s apart, so the delay is clamped to 1/30 s;
		// because the loop ends on time rather than on count, only about 30 ticks play.
		int		loop = (int)(distance * 0.01f);
		float	delay = duration / loop;
		delay = delay < 1.0f / 30.0f ? 1.0f / 30.0f : delay;
		float	start_time = Time.time;
		while(true) {
			CSingletonMonobehaviour<CSoundManager>.Instance.play("FX_NO");
			yield return new WaitForSeconds(delay);
			// The check comes after the wait, so one tick always plays first and the last one may
			// fall slightly past duration.
			if( start_time + duration < Time.time ) {
				yield break;
			}
		}
	}
	private void apply_font_size(int distance) {
		// Size grows one point per 100 of distance from a base of 30: 2000 gives 50, and anything
		// from 5000 up is capped at 80.
		int size		= (int)(30 + (distance / 100.0f) * 1);
		homerun_distance.fontSize	= Mathf.Min(size, 80);
	}
	private void apply_font_color(int distance) {
		int c		= 0;
		// Bands are half-open: 999 gives index 0, 1000 gives 1, and 7500 falls in the 5000 to
		// 10000 band, giving index 3.
		if(distance < 1000)					c = 0;
		else if(1000 <= distance && distance < 2000)	c = 1;
		else if(2000 <= distance && distance < 5000)	c = 2;
		else if(5000 <= distance && distance < 10000)	c = 3;
		else if(10000 <= distance && distance < 100000)	c = 4;
		else if(100000 <= distance && distance < 1000000)	c = 5;
		else								c = 6;
		homerun_distance.color	= font_colors[c];
	}

	public void hide_homerun_distance () {
		homerun_distance_root.gameObject.SetActive(false);
	}

	public void show_timing_on_homerun(CHittingManager.HIT_TIMING hit_timing, float delay) {
		StartCoroutine(routine_show_timing_on_homerun(hit_timing, delay));
	}
	/// <summary>
	/// Shows the grade at once, then after delay seconds hides the homerun text and all three grade
	/// labels, leaving the other texts alone.
	/// </summary>
	private IEnumerator routine_show_timing_on_homerun(CHittingManager.HIT_TIMING hit_timing, float delay) {
		show_timing_on_homerun(hit_timing);
		yield return new WaitForSeconds(delay);
		txt_homerun.gameObject.SetActive(false);
		grade_a.gameObject.SetActive(false);
		grade_b.gameObject.SetActive(false);
		grade_c.gameObject.SetActive(false);
	}

	/// <summary>
	/// Always plays the homerun sound and shows the homerun text; the sector then decides which
	/// grade label appears, which play_record counter is incremented and which cheer plays.
	/// </summary>
	public void show_timing_on_homerun(CHittingManager.HIT_TIMING hit_timing) {
		CSingletonMonobehaviour<CSoundManager>.Instance.play("FX_HOMERUN");
		txt_homerun.gameObject.SetActive(true);
		switch(hit_timing) {
			// SECTOR_A and SECTOR_B are handled identically: both show grade_a and count as a
			// perfect hit.
			case CHittingManager.HIT_TIMING.SECTOR_A:
				grade_a.gameObject.SetActive(true);
				CSingletonMonobehaviour<CPlayManager>.Instance.play_record.hit_perfect_count++;
				CSingletonMonobehaviour<CSoundManager>.Instance.play("FX_CHEER_GOOD");
				break;
			case CHittingManager.HIT_TIMING.SECTOR_B:
				grade_a.gameObject.SetActive(true);
				CSingletonMonobehaviour<CPlayManager>.Instance.play_record.hit_perfect_count++;
				CSingletonMonobehaviour<CSoundManager>.Instance.play("FX_CHEER_GOOD");
				break;
			case CHittingManager.HIT_TIMING.SECTOR_C:
				grade_b.gameObject.SetActive(true);
				CSingletonMonobehaviour<CPlayManager>.Instance.play_record.hit_great_count++;
				CSingletonMonobehaviour<CSoundManager>.Instance.play("FX_CHEER_GOOD");
				break;
			case CHittingManager.HIT_TIMING.SECTOR_D:
				grade_c.gameObject.SetActive(true);
				CSingletonMonobehaviour<CPlayManager>.Instance.play_record.hit_nice_count++;
				CSingletonMonobehaviour<CSoundManager>.Instance.play("FX_CHEER_NORMAL");
				break;
			// SECTOR_E to SECTOR_G only play a cheer, showing no grade and counting nothing;
			// SECTOR_H does neither.
			case CHittingManager.HIT_TIMING.SECTOR_E:
				CSingletonMonobehaviour<CSoundManager>.Instance.play("FX_CHEER_NORMAL");
				break;
			case CHittingManager.HIT_TIMING.SECTOR_F:
				CSingletonMonobehaviour<CSoundManager>.Instance.play("FX_CHEER_NORMAL");
				break;
			case CHittingManager.HIT_TIMING.SECTOR_G:
				CSingletonMonobehaviour<CSoundManager>.Instance.play("FX_CHEER_NORMAL");
				break;
			case CHittingManager.HIT_TIMING.SECTOR_H:
				break;
			// An unlisted timing hides all three grade labels while the homerun text stays shown.
			default:
				grade_a.gameObject.SetActive(false);
				grade_b.gameObject.SetActive(false);
				grade_c.gameObject.SetActive(false);
				break;
		}
	}

	public void show_swing_message() {
		if( CSingletonMonobehaviour<CPlayManager>.Instance.mode == CPlayManager.GAME_MODE.CLASSIC
		 || CSingletonMonobehaviour<CPlayManager>.Instance.mode == CPlayManager.GAME_MODE.ONE_OUT ) {
			// Once the speed text is showing, later swings leave it untouched until something
			// hides it.
			if( txt_speed.gameObject.activeSelf ) {
				return;
			}
			txt_speed.text = string.Empty;
			// A negative swing_ball_position shows SLOW and a positive one FAST; at exactly 0 the
			// text is cleared and the label stays hidden.
			if( CSingletonMonobehaviour<CPlayManager>.Instance.swing_ball_position < 0 ) {
				txt_speed.text = "SLOW";
				txt_speed.gameObject.SetActive(false);
				txt_speed.gameObject.SetActive(true);
			}
			else if( 0 < CSingletonMonobehaviour<CPlayManager>.Instance.swing_ball_position ) {
				txt_speed.text = "FAST";
				txt_speed.gameObject.SetActive(false);
				txt_speed.gameObject.SetActive(true);
			}
		}
	}
	
	/// <summary>
	/// Only CLASSIC and ONE_OUT show the strike text; other modes give sound only, with the mitt
	/// sound played through play_range using 0.2f.
	/// </summary>
	public void show_strike() {
		if( CSingletonMonobehaviour<CPlayManager>.Instance.mode == CPlayManager.GAME_MODE.CLASSIC
		 || CSingletonMonobehaviour<CPlayManager>.Instance.mode == CPlayManager.GAME_MODE.ONE_OUT ) {
			txt_strike.gameObject.SetActive(true);
			CSingletonMonobehaviour<CSoundManager>.Instance.play("FX_STRIKE_BOO");
			CSingletonMonobehaviour<CSoundManager>.Instance.play("FX_STRIKE_MITT");
		} else {
			CSingletonMonobehaviour<CSoundManager>.Instance.play("FX_STRIKE_BOO");
			CSingletonMonobehaviour<CSoundManager>.Instance.play_range("FX_STRIKE_MITT", 0.2f);
		}
	}

	/// <summary>
	/// The text appears only in CLASSIC and ONE_OUT, but both sounds play in every mode.
	/// </summary>
	public void show_hit() {
		if( CSingletonMonobehaviour<CPlayManager>.Instance.mode == CPlayManager.GAME_MODE.CLASSIC
		 || CSingletonMonobehaviour<CPlayManager>.Instance.mode == CPlayManager.GAME_MODE.ONE_OUT ) {
			txt_hit.gameObject.SetActive(true);
		}
		CSingletonMonobehaviour<CSoundManager>.Instance.play("FX_HIT_BAD_01");
		CSingletonMonobehaviour<CSoundManager>.Instance.play("FX_CHEER_BAD");
	}
	
	public void show_foul() {
		if( CSingletonMonobehaviour<CPlayManager>.Instance.mode == CPlayManager.GAME_MODE.CLASSIC
		 || CSingletonMonobehaviour<CPlayManager>.Instance.mode == CPlayManager.GAME_MODE.ONE_OUT ) {
			txt_foul.gameObject.SetActive(true);
		}
		CSingletonMonobehaviour<CSoundManager>.Instance.play("FX_HIT_BAD_01");
		CSingletonMonobehaviour<CSoundManager>.Instance.play("FX_CHEER_BAD");
		CSingletonMonobehaviour<CSoundManager>.Instance.play("FX_FOUL");
	}

	/// <summary>
	/// The label reads the localized word, " +", the play manager's critical value and "%"; each
	/// call also adds one to pitch_critical_count.
	/// </summary>
	public void show_critical() {
		critical.gameObject.SetActive(true);
		critical.text = Localization.Get("game_critical") + " +" + CSingletonMonobehaviour<CPlayManager>.Instance.get_critical_plus_value().ToString() + "%";
		CSingletonMonobehaviour<CSoundManager>.Instance.play("FX_ON_CRITICAL");
		
		CSingletonMonobehaviour<CPlayManager>.Instance.play_record.pitch_critical_count++;
	}

	/// <summary>
	/// Built the same way as show_critical, from the magic key and get_magu_plus_value, and adds
	/// one to pitch_magic_count.
	/// </summary>
	public void show_magic_ball() {
		magic_ball.gameObject.SetActive(true);
		magic_ball.text = Localization.Get("game_magic") + " +" + CSingletonMonobehaviour<CPlayManager>.Instance.get_magu_plus_value().ToString() + "%";
		CSingletonMonobehaviour<CSoundManager>.Instance.play("FX_ON_RAGE");

		CSingletonMonobehaviour<CPlayManager>.Instance.play_record.pitch_magic_count++;
	}

	/// <summary>
	/// delay defaults to 0, so the change still waits for WaitForSeconds(0) before it applies.
	/// </summary>
	public void set_visible_newrecord(RECORD_TYPE type, bool flag, float delay=0) {
		StartCoroutine(routine_set_visible_newrecord(type, flag, delay));
	}
	private IEnumerator routine_set_visible_newrecord(RECORD_TYPE type, bool flag, float delay) {
		yield return new WaitForSeconds(delay);
		switch(type) {
			case RECORD_TYPE.LONGEST:
				// The new-record sound plays only when the title goes from hidden to shown, so
				// repeated true calls stay silent.
				if( !title_newrecord.gameObject.activeSelf && flag ) {
					CSingletonMonobehaviour<CSoundManager>.Instance.play("FX_HIT_NEWRECORD");
				}
				title_newrecord.gameObject.SetActive(flag);
				break;
			case RECORD_TYPE.COMBO:
				if( !title_newrecord_combo.gameObject.activeSelf && flag ) {
					CSingletonMonobehaviour<CSoundManager>.Instance.play("FX_HIT_NEWRECORD");
				}
				title_newrecord_combo.gameObject.SetActive(flag);
				break;
			case RECORD_TYPE.BEST_SCORE:
				if( !title_newrecord_total.gameObject.activeSelf && flag ) {
					CSingletonMonobehaviour<CSoundManager>.Instance.play("FX_HIT_NEWRECORD");
				}
				title_newrecord_total.gameObject.SetActive(flag);
				break;
		}
	}

	/// <summary>
	/// Covers the per-play texts only; the homerun distance root and the new-record titles are not
	/// touched here.
	/// </summary>
	public void set_visible_all(bool flag) {
		critical.gameObject.SetActive(flag);
		magic_ball.gameObject.SetActive(flag);
		txt_strike.gameObject.SetActive(flag);
		txt_hit.gameObject.SetActive(flag);
		txt_foul.gameObject.SetActive(flag);
		txt_homerun.gameObject.SetActive(flag);
		txt_speed.gameObject.SetActive(flag);
		grade_a.gameObject.SetActive(flag);
		grade_b.gameObject.SetActive(flag);
		grade_c.gameObject.SetActive(flag);
	}
	
	/// <summary>
	/// Reports whether the magic-ball label is currently active, which show_magic_ball turns on and
	/// set_visible_all(false) turns off.
	/// </summary>
	public bool is_magic_ball() {
		return magic_ball.gameObject.activeSelf;
	}

	public bool is_critical() {
		return critical.gameObject.activeSelf;
	}
}
