/*
 * Runs one batting round: it holds the tuned pitch and timing values, reads primary-button presses
 * in Update to trigger swings, and hands play to four state components that change_state switches
 * between. on_game_start calls reset and then start_pitching after 1.5 s. Pitches come from
 * throw_ball, with flight times from get_ball_duration. Hit speed comes from calculate_hit_speed,
 * which combines level, equipment, consumable, critical, magic-ball and combo bonuses. The
 * record_* methods feed play_record, refresh the HUD and raise new-record text. gameover either
 * offers a continue or runs routine_gameover, which pays rewards, saves, submits scores and shows
 * result popups; clear_resources then frees the round's objects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Scene-wide singleton. Other managers and the state components reach it through
/// CSingletonMonobehaviour&lt;CPlayManager&gt;.Instance, which is why its own methods often go
/// through Instance as well.
/// </summary>
public class CPlayManager : CSingletonMonobehaviour<CPlayManager>
{
	/// <summary>
	/// A seconds range for one pitch type. get_ball_duration draws a value between min and max with
	/// Random.Range, so min should not exceed max.
	/// </summary>
	[System.Serializable]
	public class Ball_Speed
	{
		public float min;
		public float max;
	}

	/// <summary>
	/// Read only through PitchingEaseType, so the tweens that move the ball pick up the easing
	/// curve set here.
	/// </summary>
	[SerializeField][Header("피칭 공식")]
	private iTween.EaseType pitching_easetype;

	/// <summary>
	/// One range per BALL_TYPE member. get_ball_duration picks the range that matches the current
	/// ball_type.
	/// </summary>
	[SerializeField][Header("직구 시간")]
	private Ball_Speed duration_fastball;
	[SerializeField][Header("커브 시간")]
	private Ball_Speed duration_curve;
	[SerializeField][Header("슬라이더 시간")]
	private Ball_Speed duration_slider;
	[SerializeField][Header("포크 시간")]
	private Ball_Speed duration_folk;
	[SerializeField][Header("마구 시간")]
	private Ball_Speed duration_magic;
	[SerializeField][Header("마구2 시간")]
	private Ball_Speed duration_magic_2;
	[SerializeField][Header("마구3 시간")]
	private Ball_Speed duration_magic_3;

	[SerializeField][Header("볼이 사라지는 위치")]
	private float invisible_position;

	/// <summary>
	/// Read-only views of inspector fields, so other classes can read the tuning without changing
	/// it.
	/// </summary>
	public iTween.EaseType PitchingEaseType { get { return pitching_easetype; } }
	public int MaxPitchingCount { get { return max_pitching_count; } }
	public int MaxBonusPitchingCount { get { return max_bonus_pitching_count; } }
	public float InvisiblePosition { get { return invisible_position; } }
	public float CatcherPosition { get { return catcher_position; } }
	public float HitingDelay { get { return hiting_delay; } }
	public float FontSizeDefault { get { return font_size_default; } }
	public float FontSizePlus { get { return font_size_plus; } }
	public float FontSizeMax { get { return font_size_max; } }
	public float CameraWorkingDuration { get { return camera_working_duration; } }
	public bool TraceMode { get { return trace_mode; } }
	public bool FixedMode { get { return fixed_mode; } }
	public int ReadyCount { get { return ready_count; } }
	public float DurationDistanceUp { get { return duration_distance_up; } }
	public float SwingPerSeconds { get { return swing_per_seconds; } }
	public float DelayAutoGacha { get { return delay_auto_gacha; } }
	public float GachaSpeed { get; set; }

	/// <summary>
	/// Values tuned for the SPEED mode. Update and record_homerun read some of them; the rest only
	/// pass the inspector values on.
	/// </summary>
	public int Mode_One_Out_MaxStrikeCount { get { return mode_one_out_max_strike_count; } }
	public int Mode_100_ball_MaxPitchingCount { get { return mode_100_ball_max_pitching_count; } }
	public int Mode_100_ball_MaxBonusPitchingCount { get { return mode_100_ball_max_bonus_pitching_count; } }
	public float Mode_100_ball_PitchingDelay { get { return mode_100_ball_pitching_delay; } }
	public float Mode_100_ball_MagicDelay { get { return mode_100_ball_magic_delay; } }
	public float Mode_100_ball_HitingDelay { get { return mode_100_ball_hiting_delay; } }
	public float Mode_100_SwingPerSeconds { get { return mode_100_swing_per_seconds; } }
	public float Mode_100_DurationDistanceUp { get { return mode_100_duration_distance_up; } }

	/// <summary>
	/// type and mode choose branches across gameover, routine_gameover, clear_resources and the
	/// swing cooldown. initialize sets both to NONE, and the on_game_select_* methods set them
	/// before a round.
	/// </summary>
	public GAME_TYPE type { get; private set; }
	public GAME_MODE mode { get; private set; }
	public PLAY_TYPE play_type { get; private set; }

	/// <summary>
	/// The ball last popped by throw_ball. Update, set_visible_aim, routine_continue and
	/// clear_resources read it, and it stays set after the ball returns to the pool.
	/// </summary>
	public CBall current_ball { get; private set; }
	/// <summary>
	/// Created in Start rather than Awake. on_game_start and on_continue read its gauge ratio, so
	/// they must run after Start.
	/// </summary>
	public CAngryGaugeManager angry_gauge_manager { get; private set; }
	/// <summary>
	/// Set by update_hitter. Update checks it for null before a normal swing, but the tutorial
	/// branch and the animation routines use it without a check.
	/// </summary>
	public CCharacter hitter { get; private set; }
	public CCharacter pitcher { get; private set; }
	public CPitchingMachine pitching_machine { get; private set; }
	public CHitPointArea hitpoint_area { get; private set; }
	public BALL_TYPE ball_type { get; private set; }
	public SPECIAL_PITCHING_TYPE special_pitching_type { get; private set; }

	/// <summary>
	/// Per-round counters, filled by the increase_* and record_* methods and read by the reward and
	/// result code. reset clears it through play_record.reset.
	/// </summary>
	public CPlayRecord play_record { get; private set; }
	/// <summary>
	/// New-record entries gathered at the end of a round. Only reset clears it, so it must run
	/// between rounds or entries pile up.
	/// </summary>
	public List<ResultData> user_result_data { get; private set; }
	/// <summary>
	/// Item indices checked with Contains by the bonus and reward calculations. Each listed index
	/// switches on one fixed bonus, and listing an index twice has no extra effect.
	/// </summary>
	public List<int> will_consume_item_idx { get; private set; }

	/// <summary>
	/// Added as a component in Awake. calculate_gold reads its prize_coin, and clear_resources
	/// hides its objects.
	/// </summary>
	public CBonusObjectManager bonus_object_manager { get; private set; }
	public bool throw_magic_ball { get; set; }
	public bool throw_critical { get; set; }
	/// <summary>
	/// Gate for normal swings in Update. reset sets it true; other code may clear it to block
	/// input.
	/// </summary>
	public bool can_swing { get; set; }
	public float swing_ball_position { get; set; }
	/// <summary>
	/// Compared in gameover: in ONE_OUT, a value below 1 sends the player back to the continue
	/// offer. reset sets it to 0.
	/// </summary>
	public int continue_count { get; set; }

	/// <summary>
	/// Builds the state table and per-round containers on this GameObject. Awake runs before Start,
	/// so everything here is ready before the cached swing rates are computed.
	/// </summary>
	private void Awake()
	{
		// The aim component is optional. When no object named "aim" exists, hitpoint_area stays
		// null and set_visible_aim does nothing.
		GameObject _go = GameObject.Find("aim");
		if (_go != null)
		{
			hitpoint_area = _go.GetComponent<CHitPointArea>();
		}

        // Each PLAY_STATE maps to a component added to this same GameObject. change_state enables
        // exactly one of them at a time.
        states = new Dictionary<PLAY_STATE, IPlayState>();
        states.Add(PLAY_STATE.READY, gameObject.AddComponent<CReadyState>());
        states.Add(PLAY_STATE.HIT, gameObject.AddComponent<CHitState>());
        states.Add(PLAY_STATE.STRIKE, gameObject.AddComponent<CStrikeState>());
        states.Add(PLAY_STATE.GAMEOVER, gameObject.AddComponent<CGameOverState>());

        // Starts every state disabled. The loop indexes the dictionary by each enum value, so a
        // PLAY_STATE member without a matching Add here throws KeyNotFoundException.
        foreach (PLAY_STATE state in System.Enum.GetValues(typeof(PLAY_STATE)))
        {
            ((MonoBehaviour)states[state]).enabled = false;
        }

        // Created in Awake so reset and record_* can use them before any round starts.
        play_record = new CPlayRecord();
        user_result_data = new List<ResultData>();
		latest_homerun = false;
		will_consume_item_idx = new List<int>();
		bonus_object_manager = gameObject.AddComponent<CBonusObjectManager>();
	}

	/// <summary>
	/// Caches seconds-per-swing from the rates. With swing_per_seconds 2 the gap is 0.5 s, and with
	/// mode_100_swing_per_seconds 2.5 it is 0.4 s. A rate of 0 gives positive infinity, so no swing
	/// passes the cooldown after the first. The values are read once, so later inspector edits do
	/// not reach the cooldown.
	/// </summary>
	private void Start()
	{
		angry_gauge_manager = new CAngryGaugeManager();

		next_swing_time = 0f;
		cache_swing_rate_1 = 1f / SwingPerSeconds;
		cache_swing_rate_2 = 1f / Mode_100_SwingPerSeconds;
    }

    /// <summary>
    /// Filled once in Awake. current_play_state is null until the first change_state, and on_swing
    /// checks for that.
    /// </summary>
    private Dictionary<PLAY_STATE, IPlayState> states;
    private IPlayState current_play_state;
    /// <summary>
    /// True when the last result was a home run, through set_latest_homerun. It decides whether
    /// record_combo adds to the combo or resets it, and whether get_combo_plus_value applies.
    /// </summary>
    private bool latest_homerun;
    [SerializeField][Header("1레벨 파워 수치")]
    private float test_level_power = 100f;
	[SerializeField][Header("1레벨 크리티컬 확률")]
	private float test_critical_ratio = 4.2f;
	/// <summary>
	/// Returned by get_speed_ratio as the last factor in calculate_hit_speed.
	/// </summary>
	[SerializeField][Header("속도 배율")]
	private float test_speed_ratio = 0.3f;
	/// <summary>
	/// Base bonus percent added by get_critical_plus_value, before any consumable value.
	/// </summary>
	[SerializeField][Header("크리티컬 플러스")]
	private float test_critical_plus = 20f;
	/// <summary>
	/// Base bonus percent added by get_magu_plus_value, before any consumable value.
	/// </summary>
	[SerializeField][Header("마구 플러스")]
	private float test_magu_plus = 20f;
	/// <summary>
	/// set_visible_aim turns the aim object on or off with this flag and starts aim motion only
	/// when it is true.
	/// </summary>
	[SerializeField][Header("에임 표시")]
	private bool show_aim = true;
	/// <summary>
	/// Compared with &gt;= in is_over_pitchingcount, so the round ends when pitch_count reaches
	/// this value. With 20, the 20th pitch trips the check.
	/// </summary>
	[SerializeField][Header("피칭 개수")]
    private int max_pitching_count = 20;
	[SerializeField][Header("보너스 피칭 개수")]
	private int max_bonus_pitching_count = 5;
	[SerializeField][Header("홈런 거리")]
    private float homerun_distance = 120f;
	/// <summary>
	/// Half-width of the fair zone in degrees. is_foul treats an angle outside [-45, 45] as foul;
	/// exactly ±45 is fair.
	/// </summary>
	[SerializeField][Header("홈런 각도(좌우)")]
	private float homerun_angle = 45f;
	[SerializeField][Header("포수 위치")]
	private float catcher_position = -0.3f;
	/// <summary>
	/// Returned by get_pitching_delay_time for the four ordinary ball types; the magic types use
	/// magic_delay.
	/// </summary>
	[SerializeField][Header("피칭 딜레이")]
	private float pitching_delay = 2.5f;
	[SerializeField][Header("마구 피칭 딜레이")]
	private float magic_delay = 3f;
	[SerializeField][Header("히트 후 딜레이")]
	private float hiting_delay = 1f;
	[Header("비거리 폰트 스케일(사이즈 아님) 기본값")]
	[SerializeField]
	private float font_size_default = 0.5f;
	[SerializeField][Header("비거리 폰트 스케일(사이즈 아님) 증가수치(100미터당)")]
	private float font_size_plus = 1.0f / 60.0f;
	[SerializeField][Header("비거리 폰트 최대 스케일(사이즈 아님)")]
	private float font_size_max = 1.1f;
	[SerializeField][Header("카메라 워킹 지속시간")]
	private float camera_working_duration = 1f;
	[SerializeField][Header("카메라 워킹 (추적 뷰)")]
	private bool trace_mode = false;
	[SerializeField][Header("카메라 워킹 (고정 뷰)")]
	private bool fixed_mode = true;
	[SerializeField][Header("레디 카운트")]
	private int ready_count = 5;
	[SerializeField][Header("비거리 표시 지속시간")]
	private float duration_distance_up = 1f;
	[SerializeField][Header("스윙 속도 (sec)")]
	private float swing_per_seconds = 2f;
	[SerializeField][Header("Auto 가챠 뽑기 후 Delay")]
	private float delay_auto_gacha = 0.5f;
	[SerializeField][Header("Autox10 가챠 뽑기 속도")]
	private float gacha_speed = 1f;
	[SerializeField][Header("One Out 모드 - 피칭 개수")]
	private int mode_one_out_max_strike_count = 3;
	[SerializeField][Header("100볼 모드 - 피칭 개수")]
	private int mode_100_ball_max_pitching_count = 100;
	[SerializeField][Header("100볼 모드 - 보너스 피칭 개수")]
	private int mode_100_ball_max_bonus_pitching_count = 10;
	[SerializeField][Header("100볼 모드 - 피칭 딜레이")]
	private float mode_100_ball_pitching_delay = 0.1f;
	[SerializeField][Header("100볼 모드 - 마구 피칭 딜레이")]
	private float mode_100_ball_magic_delay = 0.1f;
	[SerializeField][Header("100볼 모드 - 히트 후 딜레이")]
	private float mode_100_ball_hiting_delay = 0.5f;
	[SerializeField][Header("100볼 모드 - 스윙 속도 (sec)")]
	private float mode_100_swing_per_seconds = 2.5f;
	[SerializeField][Header("100볼 모드 - 비거리 표시 지속시간")]
	private float mode_100_duration_distance_up = 0.1f;

	/// <summary>
	/// reset sets these true and no shown code clears them. With them true, the new-record text in
	/// record_score, record_distance and record_combo fires on every improvement, not only the
	/// first one in a round.
	/// </summary>
	private bool always_show_newrecord_best_score;
	private bool always_show_newrecord_longest;
	private bool always_show_newrecord_combo;

	/// <summary>
	/// When true, show_result plays a video ad first and shows the result only from
	/// on_to_continue_callback. reset and that callback set it back to false.
	/// </summary>
	[HideInInspector]
	public bool must_see_ads;

	/// <summary>
	/// Time.time before which Update ignores presses. reset sets it to 0 so the first swing of a
	/// round is never blocked.
	/// </summary>
	private float next_swing_time;
	private float cache_swing_rate_1;
	private float cache_swing_rate_2;

	/// <summary>
	/// Member names matter: throw_ball passes type.ToString() to move_to_begin_position, so
	/// renaming a member changes that string. The last three members count as magic balls in
	/// is_magu and get_pitching_delay_time.
	/// </summary>
	public enum BALL_TYPE : byte
	{
		fastball,
		curve,
		slider,
		folk,
		magic,
		magic2,
		magic3,
	}

	/// <summary>
	/// Keys of the states dictionary. Awake adds a component for each member and then indexes by
	/// each value, so the two must stay in step.
	/// </summary>
	public enum PLAY_STATE : byte
	{
		READY,
		HIT,
		STRIKE,
		GAMEOVER,
	}

	/// <summary>
	/// BASIC is a first play and CONTINUE means the continue offer has been used. gameover switches
	/// between them.
	/// </summary>
	public enum PLAY_TYPE : byte
	{
		BASIC,
		CONTINUE,
		NORMAL = BASIC, STANDARD = BASIC, DEFAULT = BASIC,	// 이어하기가 아닌 기본 플레이
	}

	public enum SPECIAL_PITCHING_TYPE : byte
	{
		NONE,
		CRITICAL,
	}

	/// <summary>
	/// SINGLE_PLAY and MULTI_PLAY decide whether results go to the single-play server path or to
	/// networked room RPCs and the multiplayer score request.
	/// </summary>
	public enum GAME_TYPE : byte
	{
		NONE,
		SINGLE_PLAY,
		MULTI_PLAY,
	}

	/// <summary>
	/// CLASSIC and ONE_OUT share the pitcher and the first swing cooldown. SPEED uses the pitching
	/// machine, the second cooldown, and rewards cut to 20%.
	/// </summary>
	public enum GAME_MODE : byte
	{
		NONE,
		CLASSIC,
		ONE_OUT,
		SPEED,
	}

	/// <summary>
	/// Handles two input paths. While the owner's starter flag is set, only the tutorial branch
	/// runs. Otherwise a press swings when a round is playing, swinging is allowed, a hitter exists
	/// and the cooldown has passed.
	/// </summary>
	private void Update ()
	{
		// Tutorial path: the ball freezes near the plate until the first press, which clears the
		// starter flag and swings with a resumed ball.
		if (CSingleton<CUserManager>.Instance.owner.starter == true)
		{
			if (current_ball != null)
			{
				// Reacts once the ball's z falls below 1. Until then the ball flies normally, even
				// during the tutorial.
				if (current_ball.transform.position.z < 1f)
				{
					iTween.Pause(current_ball.gameObject);
                    CSingletonMonobehaviour<CUIManager>.Instance.get_component<CGame>().set_visible_tutorial(true);
					// Each frame while the ball is paused, its position is reset and scrolling is
					// turned off, so it holds in place until the press below.
					current_ball.reset_position(0.1701736f);
					current_ball.set_scrolling(false);

                    // The press resumes the tween state by resetting the ball to 0 and turning
                    // scrolling back on before the swing, so the swing meets a moving ball.
                    if (Input.GetMouseButtonDown(0) == true)
					{
						CSingleton<CUserManager>.Instance.owner.starter = false;
                        CSingletonMonobehaviour<CUIManager>.Instance.get_component<CGame>().set_visible_tutorial(false);
                        current_ball.reset_position(0f);
						current_ball.set_scrolling(true);
						hitter.play_animation(ANIMATION_TYPE.GAME_SWING, 0);
						// 스윙
						CSingletonMonobehaviour<CPlayManager>.Instance.on_swing();
						CSingletonMonobehaviour<CSoundManager>.Instance.play("FX_SWING_BAT_01");
						// Sets the cooldown the same way as the normal path. In NONE mode
						// next_swing_time is left unchanged.
						if (CSingletonMonobehaviour<CPlayManager>.Instance.mode == GAME_MODE.CLASSIC || CSingletonMonobehaviour<CPlayManager>.Instance.mode == GAME_MODE.ONE_OUT)
						{
							next_swing_time = Time.time + cache_swing_rate_1;
						}
						else if (CSingletonMonobehaviour<CPlayManager>.Instance.mode == GAME_MODE.SPEED)
						{
							next_swing_time = Time.time + cache_swing_rate_2;
						}
					}
				}
			}

			// Returns whether or not the tutorial press happened, so normal input is never read
			// while the starter flag is set.
			return;
		}

        // The guards run in order: game not playing, swinging disabled, no hitter. Any one of them
        // drops the press without starting a cooldown.
        if (Input.GetMouseButtonDown(0) == true)
        {
			if ( CSingletonMonobehaviour<CGameManager>.Instance.game_state == CGameManager.GAME_STATE.NOT_PLAYING )
            {
				return;
            }
			if (can_swing == false)
			{
				return;
			}
			if (hitter == null)
			{
				return;
			}
			// Strict less-than cooldown. With a 0.5 s gap, a swing at t = 10.0 blocks presses up
			// to and including t = 10.5.
			if (next_swing_time < Time.time)
			{
				hitter.play_animation(ANIMATION_TYPE.GAME_SWING, 0);
				CSingletonMonobehaviour<CPlayManager>.Instance.on_swing();
				CSingletonMonobehaviour<CSoundManager>.Instance.play("FX_SWING_BAT_01");
				// Picks the gap for the mode: 1/SwingPerSeconds for CLASSIC and ONE_OUT,
				// 1/Mode_100_SwingPerSeconds for SPEED.
				if (CSingletonMonobehaviour<CPlayManager>.Instance.mode == GAME_MODE.CLASSIC || CSingletonMonobehaviour<CPlayManager>.Instance.mode == GAME_MODE.ONE_OUT)
				{
					next_swing_time = Time.time + cache_swing_rate_1;
				}
				else if ( CSingletonMonobehaviour<CPlayManager>.Instance.mode == GAME_MODE.SPEED )
				{
					next_swing_time = Time.time + cache_swing_rate_2;
				}
			}
		}
	}

	/// <summary>
	/// Clears only type and mode. The round state is left to reset.
	/// </summary>
	public void initialize()
	{
		type = GAME_TYPE.NONE;
		mode = GAME_MODE.NONE;
	}

	/// <summary>
	/// Returns per-round data and flags to their start values. on_game_start and gameexit call it;
	/// on_continue does not, so a continued round keeps its record.
	/// </summary>
	public void reset ()
	{
		// Clears the record before the record_* calls, so those calls refresh the HUD with the
		// cleared values.
		play_record.reset();
		user_result_data.Clear();
		record_score(0);
        record_homerun(0);
        record_distance(0);
		record_combo(0);
		play_type = PLAY_TYPE.BASIC;
		latest_homerun = false;
		// Set true here so each improvement in the new round shows the new-record text.
		always_show_newrecord_best_score = true;
		always_show_newrecord_longest = true;
		always_show_newrecord_combo = true;
		throw_magic_ball = false;
		throw_critical = false;
		can_swing = true;
		next_swing_time = 0f;
		continue_count = 0;

        // Stops the pitcher's magic-ball effect if it is still playing from the last round.
        if (CSingletonMonobehaviour<CEffectManager>.Instance.ref_pitcher_magic_ball_effect.is_play())
        {
            CSingletonMonobehaviour<CEffectManager>.Instance.ref_pitcher_magic_ball_effect.stop();
        }

		must_see_ads = false;
    }

	/// <summary>
	/// Also points the main-menu rotator at the new hitter when CMain has one.
	/// </summary>
	public void update_hitter(CCharacter character)
	{
		hitter = character;
		if (CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMain>().object_rotator != null)
		{
			CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMain>().object_rotator.initialize(hitter.transform);
		}
	}

	/// <summary>
	/// Scale starts at 1.5 on every axis. When the size table has an entry for the index, it is
	/// multiplied by that entry's ratio; a ratio of 1.2 gives 1.8.
	/// </summary>
	public void update_hitter_size(int hitter_idx)
	{
		Vector3 _size = new Vector3(1.5f, 1.5f, 1.5f);
		if (CSingletonMonobehaviour<CTableManager>.Instance.character_size.ContainsKey(hitter_idx) == true)
		{
			_size *= CSingletonMonobehaviour<CTableManager>.Instance.character_size[hitter_idx].ratio;
		}

		hitter.transform.localScale = _size;
	}

	/// <summary>
	/// Stops all three hitter routines before starting the requested one, so only one animation
	/// loop drives the hitter at a time. Other types start nothing but still reset the facing.
	/// </summary>
	public void update_hitter_animation(ANIMATION_TYPE type)
	{
		// StopCoroutine by name only stops routines started with the string overload of
		// StartCoroutine, which is how this class starts them.
		StopCoroutine("routine_hitter_main_idle");
		StopCoroutine("routine_hitter_main_to_game");
		StopCoroutine("routine_hitter_game_to_main");
		if (type == ANIMATION_TYPE.MAIN_IDLE)
		{
			StartCoroutine("routine_hitter_main_idle");
		}
		else if (type == ANIMATION_TYPE.MAIN_TO_GAME)
		{
			StartCoroutine("routine_hitter_main_to_game");
		}
		else if (type == ANIMATION_TYPE.GAME_TO_MAIN)
		{
			StartCoroutine("routine_hitter_game_to_main");
		}

		// Faces the hitter 180 degrees around Y after any switch.
		hitter.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
	}

	/// <summary>
	/// Loops until stopped by name. It plays idle variant 0 for five clip lengths, then a random
	/// variant for one length.
	/// </summary>
	private IEnumerator routine_hitter_main_idle()
	{
		while ( true )
		{
			hitter.play_animation(ANIMATION_TYPE.MAIN_IDLE, 0);
			// Waits one frame so get_current_animator_state_info reports the clip just started,
			// not the one before it.
			yield return null;
			yield return new WaitForSeconds( hitter.get_current_animator_state_info().length * 5f );
			// Random.Range with int arguments excludes the maximum, so the variant is 1, 2, 3 or
			// 4.
			hitter.play_animation(ANIMATION_TYPE.MAIN_IDLE, Random.Range( 1, 5 ));
			yield return null;
			yield return new WaitForSeconds(hitter.get_current_animator_state_info().length);
		}
	}

	private IEnumerator routine_hitter_main_to_game()
	{
		hitter.play_animation(ANIMATION_TYPE.MAIN_TO_GAME, 0);
		yield return null;
	}

	private IEnumerator routine_hitter_game_to_main()
	{
		hitter.play_animation(ANIMATION_TYPE.GAME_TO_MAIN, 0);
		yield return null;
	}

	/// <summary>
	/// Sets the pitcher and puts it straight into the game idle animation. The overload below is
	/// used for SPEED, which pitches from a machine.
	/// </summary>
	public void update_pitcher(CCharacter character)
	{
		pitcher = character;
		pitcher.play_animation(ANIMATION_TYPE.GAME_IDLE, 0);
	}

	public void update_pitcher(CPitchingMachine machine)
	{
		pitching_machine = machine;
	}

	/// <summary>
	/// Stops the coroutines of the outgoing state and disables it before enabling the next one and
	/// calling on_enter. A state re-entering itself is stopped and started again.
	/// </summary>
	public void change_state(PLAY_STATE next_state)
	{
		if (current_play_state != null)
		{
			((MonoBehaviour)current_play_state).StopAllCoroutines();
			((MonoBehaviour)current_play_state).enabled = false;
		}

		// Throws KeyNotFoundException if next_state has no entry in states.
		current_play_state = states[next_state];
		((MonoBehaviour)current_play_state).enabled = true;
		current_play_state.on_enter();

		// Single play ends here. Multiplayer also reports its counters to the room after the
		// switch.
		if ( type != GAME_TYPE.MULTI_PLAY)
		{
			return;
		}
		if (next_state == PLAY_STATE.READY || next_state == PLAY_STATE.STRIKE || next_state == PLAY_STATE.GAMEOVER)
		{
			// Each counter is cast to byte, which keeps only the low 8 bits in an unchecked
			// context. A pitch_count of 300 is sent as 44.
			byte pitch_count = (byte)CSingletonMonobehaviour<CPlayManager>.Instance.play_record.pitch_count;
			byte homerun = (byte)CSingletonMonobehaviour<CPlayManager>.Instance.play_record.homerun;
			byte hit_perfect_count = (byte)CSingletonMonobehaviour<CPlayManager>.Instance.play_record.hit_perfect_count;
			byte hit_great_count = (byte)CSingletonMonobehaviour<CPlayManager>.Instance.play_record.hit_great_count;
			byte hit_nice_count = (byte)CSingletonMonobehaviour<CPlayManager>.Instance.play_record.hit_nice_count;
			CPhotonNetworkPlayer mine = PhotonNetwork.player.TagObject as CPhotonNetworkPlayer;
			mine.PunRPC_user_playdata( pitch_count, homerun, hit_perfect_count, hit_great_count, hit_nice_count );
		}
	}

	/// <summary>
	/// Item experience equals the home runs. SPEED keeps 20%, truncated: 7 home runs give (int)1.4
	/// = 1.
	/// </summary>
	private int calculate_item_exp()
	{
		int item_exp = 0;
		if (CSingletonMonobehaviour<CPlayManager>.Instance.mode == CPlayManager.GAME_MODE.SPEED)
		{
			item_exp = (int)(play_record.homerun * 0.2f);
		}
		else
		{
			item_exp = play_record.homerun;
		}

		return item_exp;
	}

	/// <summary>
	/// Experience is 2% of score, truncated. SPEED keeps 20% of that, and item 800002 in
	/// will_consume_item_idx doubles it. Score 12345 gives 246, then 49 in SPEED, then 98 with the
	/// item.
	/// </summary>
	private int calculate_exp()
	{
		int character_exp = (int)(play_record.score * 0.02f);
		if (CSingletonMonobehaviour<CPlayManager>.Instance.mode == CPlayManager.GAME_MODE.SPEED)
		{
			character_exp = (int)(character_exp * 0.2f);
		}

		if (will_consume_item_idx.Contains(800002) == true)
		{
			character_exp *= 2;
		}

		return character_exp;
	}

	/// <summary>
	/// Gold = (home-run gold + perfect gold + bonus coins) × consumable ratio, then ×2 during the
	/// local event and ×2 again with item 800001. Each step truncates to int.
	/// </summary>
	public int calculate_gold()
	{
		int gold = 0;
		int homerun_gold = 0;
		int perfect_gold = 0;
		// Both rewards are looked up from the level derived from the owner's exp.
		homerun_gold = play_record.homerun * RefLevel.get_level((long)CSingleton<CUserManager>.Instance.owner.exp).homerun_reward;
		perfect_gold = play_record.hit_perfect_count * RefLevel.get_level((long)CSingleton<CUserManager>.Instance.owner.exp).perfect_reward;
		// The SPEED cut applies to home-run and perfect gold only. Bonus coins are added
		// afterwards at full value.
		if (CSingletonMonobehaviour<CPlayManager>.Instance.mode == CPlayManager.GAME_MODE.SPEED)
		{
			homerun_gold = (int)(homerun_gold * 0.2f);
			perfect_gold = (int)(perfect_gold * 0.2f);
		}

		int _bonus_coin = bonus_object_manager.prize_coin;
		float _point_ratio = 1f;
		// The ratio is (100 + value) / 100. For a value of 20: 10 home runs × 5 + 4 perfects × 10
		// + 10 coins = 100, then 120, 240 in event time, and 480 with item 800001.
		if (will_consume_item_idx.Contains(700004) == true)
		{
			_point_ratio = (100 + CSingletonMonobehaviour<CConsumableManager>.Instance.get_value(CONSUMABLE_TYPE.POINT)) * 0.01f;
		}
		int _gold = (int) ((homerun_gold + perfect_gold + _bonus_coin) * _point_ratio);

		if (CSingletonMonobehaviour<CLocalEventTimeManager>.Instance.is_event_time() == true)
		{
			gold = _gold * 2;
		}
		else
		{
			gold = _gold;
		}

		if ( will_consume_item_idx.Contains(800001) )
		{
			gold *= 2;
		}

		return gold;
	}

	/// <summary>
	/// Forwards a swing to the active state. Before the first change_state it does nothing.
	/// </summary>
	public void on_swing()
	{
		if (current_play_state == null)
		{
			return;
		}

		current_play_state.on_swing();
	}

	/// <summary>
	/// Shows or hides the aim from show_aim. When shown, it starts the aim motion on current_ball,
	/// so throw_ball must have run first.
	/// </summary>
	private void set_visible_aim()
	{
		if (hitpoint_area == null)
		{
			return;
		}

		hitpoint_area.gameObject.SetActive(show_aim);
		if (show_aim == false)
		{
			return;
		}

		hitpoint_area.start_aim_motion(current_ball.transform);
	}

	/// <summary>
	/// Entry point for the start of a pitch. It only sets up the aim.
	/// </summary>
	public void on_pitching_began()
	{
        set_visible_aim();
    }

	/// <summary>
	/// Spawns the hitter from the mounted character and bat, places it, scales it from the size
	/// table, starts the idle loop and refreshes the stadium screen photo. The steps after
	/// update_hitter depend on hitter being set.
	/// </summary>
	public void instance_hitter()
    {
        int idx_char = CSingleton<CUserManager>.Instance.owner.item_manager.mount_items[ITEM_TYPE.CHAR];
        int idx_bat = CSingleton<CUserManager>.Instance.owner.item_manager.mount_items[ITEM_TYPE.BAT];
        CCharacter _chatacter = CSingletonMonobehaviour<CCharacterManager>.Instance.create_hitter(idx_char, idx_bat);

        _chatacter.transform.position = new Vector3(-1.05f, 0f, 1f - 0.95f);
        update_hitter(_chatacter);
        update_hitter_size(idx_char);
        update_hitter_animation(ANIMATION_TYPE.MAIN_IDLE);
		CSingletonMonobehaviour<CGameManager>.Instance.update_stadium_screen_photo();
    }

    /// <summary>
    /// The pitcher comes from create_random_pitcher and is placed 20 units down the z axis, toward
    /// the batter.
    /// </summary>
    public void instance_pitcher()
    {
		CCharacter _character = CSingletonMonobehaviour<CCharacterManager>.Instance.create_random_pitcher();
        _character.transform.position = new Vector3(0f, 0.1f, 20f);
        update_pitcher(_character);
    }

    /// <summary>
    /// Loads the machine prefab, adds CPitchingMachine to the new instance and registers it through
    /// the machine overload of update_pitcher.
    /// </summary>
    public void instance_pitching_machine()
    {
		CPitchingMachine machine = Instantiate(Resources.Load<GameObject>("prefabs/bg_prop_pitching_machine001")).AddComponent<CPitchingMachine>();
		machine.transform.position = new Vector3(0f, -0.25f, 21);
        update_pitcher(machine);
    }

    /// <summary>
    /// Ends the main-menu hitter routines so they stop driving the animator, enables the hitter and
    /// enters READY.
    /// </summary>
    public void start_pitching()
    {
		StopCoroutine("routine_hitter_main_idle");
		StopCoroutine("routine_hitter_main_to_game");
		StopCoroutine("routine_hitter_game_to_main");
        hitter.enabled = true;
        change_state(PLAY_STATE.READY);
    }

    public void increase_hit_count()
    {
        play_record.hit_count++;
    }

	public void increase_bonus_hit_count()
	{
		play_record.bonus_hit_count++;
	}

    public void increase_pitching_count()
    {
        play_record.pitch_count++;
    }

	public void increase_bonus_pitching_count()
	{
		play_record.bonus_pitch_count++;
	}

	/// <summary>
	/// Uses max_pitching_count in every mode. The check is &gt;=, so it turns true on the pitch
	/// that reaches the limit.
	/// </summary>
	public bool is_over_pitchingcount()
    {
        return play_record.pitch_count >= max_pitching_count;
    }

	public bool is_over_bonus_pitchingcount()
	{
		return play_record.bonus_pitch_count >= max_bonus_pitching_count;
	}

	public bool is_critical()
	{
		return special_pitching_type == SPECIAL_PITCHING_TYPE.CRITICAL;
	}

	/// <summary>
	/// Returns test_critical_plus plus the critical-power consumable value (item 700003) when the
	/// current pitch is critical, and 0 otherwise. With base 20 and value 10, a critical pitch
	/// gives 30.
	/// </summary>
	public float get_critical_plus_value()
	{
		int _plus_value = 0;
		if (will_consume_item_idx.Contains(700003) == true)
		{
			_plus_value = CSingletonMonobehaviour<CConsumableManager>.Instance.get_value(CONSUMABLE_TYPE.CRITICAL_POWER);
		}

		float _critical_plus_value = test_critical_plus + _plus_value;
		return (is_critical() == true) ? _critical_plus_value : 0;
	}

    /// <summary>
    /// True for magic, magic2 and magic3.
    /// </summary>
    public bool is_magu()
    {
		return (ball_type == BALL_TYPE.magic || ball_type == BALL_TYPE.magic2 || ball_type == BALL_TYPE.magic3);
    }

    /// <summary>
    /// Same pattern as the critical bonus: base plus the anger-power consumable value (item
    /// 700001), applied only when is_magu is true.
    /// </summary>
    public float get_magu_plus_value()
    {
		int _plus_value = 0;
		if (will_consume_item_idx.Contains(700001) == true)
		{
			_plus_value = CSingletonMonobehaviour<CConsumableManager>.Instance.get_value(CONSUMABLE_TYPE.ANGER_POWER);
		}

		float _magu_plus_value = test_magu_plus + _plus_value;
		return (is_magu() == true) ? _magu_plus_value : 0;
    }

	public bool is_combo()
	{
		return latest_homerun;
	}

	/// <summary>
	/// Combo counts toward hit speed only right after a home run, and never adds more than 100
	/// percent. A combo of 130 counts as 100.
	/// </summary>
	public int get_combo_plus_value()
	{
		int _combo_count = (is_combo() == true) ? play_record.combo : 0;
		return (_combo_count < 100) ? _combo_count : 100;
    }

    public float get_level_power()
    {
        return RefLevel.get_level((long)CSingleton<CUserManager>.Instance.owner.exp).power;
    }

	public float get_speed_ratio()
	{
		return test_speed_ratio;
	}

	/// <summary>
	/// Speed = (level power + character power + bat power) × (100 + item power)/100 × timing power
	/// × (100 + critical + magic + combo)/100 × speed ratio. For example, (100+50+50) × 1.0 × 1.0 ×
	/// 1.23 × 0.3 = 73.8 with critical 20, magic 0 and combo 3.
	/// </summary>
	public float calculate_hit_speed(CHittingManager.HIT_TIMING hit_timing)
	{
		int idx_char = CSingleton<CUserManager>.Instance.owner.item_manager.mount_items[ITEM_TYPE.CHAR];
		int idx_bat = CSingleton<CUserManager>.Instance.owner.item_manager.mount_items[ITEM_TYPE.BAT];
		int char_power = RefItem.get_power(idx_char);
		int bat_power = RefItem.get_power(idx_bat);
		float hitting_ratio = CSingletonMonobehaviour<CHittingManager>.Instance.get_power(hit_timing);
		int _item_plus_power = 0;
		// Item 700002 adds the consumable's power value as a percentage.
		if (will_consume_item_idx.Contains(700002) == true)
		{
			_item_plus_power = CSingletonMonobehaviour<CConsumableManager>.Instance.get_value(CONSUMABLE_TYPE.POWER);
		}

		float _critical_plus = get_critical_plus_value();
		float _magu_plus = get_magu_plus_value();
        int _combo_plus = get_combo_plus_value();
        float _calc_speed = (CSingletonMonobehaviour<CPlayManager>.Instance.get_level_power() + char_power + bat_power) * ((_item_plus_power + 100) * 0.01f) * hitting_ratio * ((_critical_plus + _magu_plus + _combo_plus + 100) * 0.01f) * get_speed_ratio();

		return _calc_speed;
	}

	/// <summary>
	/// Foul means the horizontal angle lies outside ±homerun_angle. With 45, an angle of 46 or -46
	/// is foul.
	/// </summary>
	public bool is_foul(float horizon_angle)
	{
		return (horizon_angle < -homerun_angle || horizon_angle > homerun_angle);
    }

	public void set_latest_homerun(bool homerun)
	{
		latest_homerun = homerun;
	}

    /// <summary>
    /// Draws a flight time for ball_type from its inspector range; an unmatched type keeps 1. For
    /// owners below level 10, in CLASSIC and ONE_OUT, ordinary balls use fixed ranges that tighten
    /// with level instead.
    /// </summary>
    public float get_ball_duration()
    {
        float _value = 1f;
        if (ball_type == BALL_TYPE.fastball)
        {
            _value = Random.Range(duration_fastball.min, duration_fastball.max);
        }
        else if ( ball_type == BALL_TYPE.curve)
        {
            _value = Random.Range(duration_curve.min, duration_curve.max);
        }
        else if (ball_type == BALL_TYPE.slider)
        {
            _value = Random.Range(duration_slider.min, duration_slider.max);
        }
        else if (ball_type == BALL_TYPE.folk)
        {
            _value = Random.Range(duration_folk.min, duration_folk.max);
        }
        else if (ball_type == BALL_TYPE.magic)
        {
            _value = Random.Range(duration_magic.min, duration_magic.max);
        }
		else if (ball_type == BALL_TYPE.magic2)
		{
			_value = Random.Range(duration_magic_2.min, duration_magic_2.max);
		}
		else if (ball_type == BALL_TYPE.magic3)
		{
			_value = Random.Range(duration_magic_3.min, duration_magic_3.max);
		}

		// The override covers only levels 1 to 9 and the four ordinary types. Magic balls and
		// SPEED keep the inspector ranges, and a level of 0 or less keeps the drawn value.
		if ((int)CSingleton<CUserManager>.Instance.owner.level < 10)
		{
			if (mode == GAME_MODE.CLASSIC || mode == GAME_MODE.ONE_OUT)
			{
				if (ball_type == BALL_TYPE.fastball || ball_type == BALL_TYPE.curve || ball_type == BALL_TYPE.slider || ball_type == BALL_TYPE.folk )
				{
					if ((int)CSingleton<CUserManager>.Instance.owner.level == 1)
					{
						// Level 1 always gets 1.6 s. From level 2 the ranges shift toward shorter
						// times, down to 1.0–1.3 s at level 9.
						_value = 1.6f;
					}
					else if ((int)CSingleton<CUserManager>.Instance.owner.level == 2)
					{
						_value = Random.Range(1.5f, 1.6f);
					}
					else if ((int)CSingleton<CUserManager>.Instance.owner.level == 3)
					{
						_value = Random.Range(1.4f, 1.6f);
					}
					else if ((int)CSingleton<CUserManager>.Instance.owner.level == 4)
					{
						_value = Random.Range(1.3f, 1.5f);
					}
					else if ((int)CSingleton<CUserManager>.Instance.owner.level == 5)
					{
						_value = Random.Range(1.2f, 1.5f);
					}
					else if ((int)CSingleton<CUserManager>.Instance.owner.level == 6)
					{
						_value = Random.Range(1.1f, 1.5f);
					}
					else if ((int)CSingleton<CUserManager>.Instance.owner.level == 7)
					{
						_value = Random.Range(1.0f, 1.5f);
					}
					else if ((int)CSingleton<CUserManager>.Instance.owner.level == 8)
					{
						_value = Random.Range(1.0f, 1.4f);
					}
					else if ((int)CSingleton<CUserManager>.Instance.owner.level == 9)
					{
						_value = Random.Range(1.0f, 1.3f);
					}
				}
			}
		}

		return _value;
    }

    public void update_ball_type(BALL_TYPE type)
    {
        ball_type = type;
    }

    /// <summary>
    /// Delay before the next pitch: pitching_delay for the four ordinary types, magic_delay for the
    /// three magic types.
    /// </summary>
    public float get_pitching_delay_time()
    {
        switch (ball_type)
        {
            case BALL_TYPE.fastball:
				return pitching_delay;
            case BALL_TYPE.curve:
				return pitching_delay;
            case BALL_TYPE.slider:
				return pitching_delay;
            case BALL_TYPE.folk:
				return pitching_delay;
            case BALL_TYPE.magic:
				return magic_delay;
			case BALL_TYPE.magic2:
				return magic_delay;
			case BALL_TYPE.magic3:
				return magic_delay;
			// Reached only by a byte value outside the declared members.
			default:
				return 1f;
		}
    }

    /// <summary>
    /// Rolls whether the next pitch is critical. It clears the previous result first, so each roll
    /// stands on its own; throw_critical is only ever set here and is cleared by reset.
    /// </summary>
    public void fired_random_critical()
    {
        special_pitching_type = SPECIAL_PITCHING_TYPE.NONE;
        // Random.Range with int arguments returns 0 to 99. A critical_ratio of 4.2 accepts 0
        // through 4, a 5-in-100 chance.
        float value = Random.Range(0, 100);
        // The level table is indexed by level minus 1, so the owner's level must be at least 1.
        float critical_ratio = CSingletonMonobehaviour<CTableManager>.Instance.levels[(int)CSingleton<CUserManager>.Instance.owner.level-1].critical_ratio;
        if (value < critical_ratio)
        {
            special_pitching_type = SPECIAL_PITCHING_TYPE.CRITICAL;
            CSingletonMonobehaviour<CUIManager>.Instance.get_component<CGame>().text_effect.show_critical();
			throw_critical = true;
        }
    }

    /// <summary>
    /// Throws using the stored ball_type, which update_ball_type sets.
    /// </summary>
    public void throw_ball(float ball_duration)
    {
		throw_ball(ball_duration, ball_type);
	}

	/// <summary>
	/// Takes a ball from the pool, starts its move with the type name, and clears tail, trajectory
	/// and magic effects before showing the magic effect for this type. The order means the ball
	/// keeps only the effect chosen for this pitch.
	/// </summary>
	public void throw_ball(float ball_duration, BALL_TYPE type)
    {
        current_ball = CSingletonMonobehaviour<CBallObjectPool>.Instance.pop().GetComponent<CBall>();

        current_ball.move_to_begin_position(type.ToString(), ball_duration);
        CSingletonMonobehaviour<CEffectManager>.Instance.hide_tail_effect(current_ball);
        CSingletonMonobehaviour<CEffectManager>.Instance.hide_trajectory_line(current_ball);
        CSingletonMonobehaviour<CEffectManager>.Instance.hide_magic_ball_effect(current_ball);
		CSingletonMonobehaviour<CEffectManager>.Instance.show_magic_ball_effect(type, current_ball);
		CSingletonMonobehaviour<CSoundManager>.Instance.play("FX_PITCH_THROW");
    }

    public void on_game_select_type(GAME_TYPE type)
    {
        this.type = type;
    }

    /// <summary>
    /// Selecting a mode also marks the game as not playing, so Update drops presses until
    /// on_game_start.
    /// </summary>
    public void on_game_select_mode(GAME_MODE mode)
    {
		CSingletonMonobehaviour<CGameManager>.Instance.game_state = CGameManager.GAME_STATE.NOT_PLAYING;
        this.mode = mode;
    }

    /// <summary>
    /// Marks the game as playing, resets the round and schedules start_pitching after 1.5 s. It
    /// then pushes the current angry-gauge ratio to the HUD without animation.
    /// </summary>
    public void on_game_start()
    {
		CSingletonMonobehaviour<CGameManager>.Instance.game_state = CGameManager.GAME_STATE.PLAYING;
		CSingletonMonobehaviour<CPlayManager>.Instance.reset();
        // Started by name so gameexit can cancel it with StopCoroutine before it fires.
        StartCoroutine("routine_start_pitching", 1.5f);
		CSingletonMonobehaviour<CUIManager>.Instance.get_component<CGame>().update_angry_gauge(CSingletonMonobehaviour<CPlayManager>.Instance.angry_gauge_manager.get_gauge_ratio(), false);
	}

	private IEnumerator routine_start_pitching( float delay )
	{
        yield return new WaitForSeconds(delay);

        CSingletonMonobehaviour<CPlayManager>.Instance.start_pitching();
    }

	/// <summary>
	/// Resumes after a continue without reset, so score and counters carry over. Pitching restarts
	/// after 1.5 s.
	/// </summary>
	public void on_continue()
	{
        CSingletonMonobehaviour<CGameManager>.Instance.game_state = CGameManager.GAME_STATE.PLAYING;
        StartCoroutine("routine_start_continue", 1.5f);
		CSingletonMonobehaviour<CSoundManager>.Instance.play("FX_CONTINUE_OK");
		CSingletonMonobehaviour<CUIManager>.Instance.get_component<CGame>().update_angry_gauge(CSingletonMonobehaviour<CPlayManager>.Instance.angry_gauge_manager.get_gauge_ratio(), false);
	}

	private IEnumerator routine_start_continue(float delay)
	{
        yield return new WaitForSeconds(delay);
        CSingletonMonobehaviour<CPlayManager>.Instance.start_pitching();
    }

    /// <summary>
    /// Abandons a round: cancels every pending routine by name, enters GAMEOVER, frees the round's
    /// objects and resets both managers. Single play then returns to the main screen; multiplayer
    /// shows loading and leaves the room.
    /// </summary>
    public void gameexit()
    {
        // Cancelling these first keeps a delayed continue popup, result screen or restart from
        // firing after the exit.
        StopCoroutine("routine_continue");
        StopCoroutine("routine_gameover");
        StopCoroutine("routine_start_pitching");
        StopCoroutine("routine_start_continue");
        change_state(PLAY_STATE.GAMEOVER);
		CSingletonMonobehaviour<CGameManager>.Instance.game_state = CGameManager.GAME_STATE.NOT_PLAYING;
        clear_resources();
        CSingletonMonobehaviour<CPlayManager>.Instance.reset();
        CSingletonMonobehaviour<CGameManager>.Instance.reset();
		// type is still set here, because reset does not clear it.
		if (CSingletonMonobehaviour<CPlayManager>.Instance.type == GAME_TYPE.SINGLE_PLAY )
        {
			CMain.show();
			int idx_char = CSingleton<CUserManager>.Instance.owner.item_manager.mount_items[ITEM_TYPE.CHAR];
			update_hitter_size( idx_char );
			update_hitter_animation(ANIMATION_TYPE.MAIN_IDLE);
			CSingletonMonobehaviour<CGameManager>.Instance.camera_animation(CCameraAnimation.CAMERA_ACTION.MAIN_VIEW);
		}
        else
        if (CSingletonMonobehaviour<CPlayManager>.Instance.type == GAME_TYPE.MULTI_PLAY )
        {
			CLoading.show( 0f );
			PhotonNetwork.LeaveRoom();
        }
    }

    /// <summary>
    /// Ends a round. In single play, the first gameover offers a continue after delay. The next
    /// one, after a continue, runs the result routine, except in ONE_OUT while continue_count is
    /// below 1. In multiplayer it reports GAMEOVER to the room and shows the wait panels.
    /// </summary>
    public void gameover(float delay = 1f)
    {
        change_state(PLAY_STATE.GAMEOVER);
		CSingletonMonobehaviour<CGameManager>.Instance.game_state = CGameManager.GAME_STATE.NOT_PLAYING;
        if (CSingletonMonobehaviour<CPlayManager>.Instance.type == GAME_TYPE.SINGLE_PLAY)
        {
            // The first gameover switches play_type to CONTINUE, so the next one takes the else
            // branch.
            if (play_type == PLAY_TYPE.BASIC)
            {
                play_type = PLAY_TYPE.CONTINUE;
                StopCoroutine("routine_continue");
                StartCoroutine("routine_continue", delay);
            }
            else
            {
                // Resets to BASIC and calls itself with no delay, which re-enters the branch above
                // and offers the continue popup again at once.
                if (CSingletonMonobehaviour<CPlayManager>.Instance.mode == GAME_MODE.ONE_OUT && continue_count < 1)
                {
                    play_type = PLAY_TYPE.BASIC;
                    gameover(0f);
                    return;
                }

                StopCoroutine("routine_gameover");
                StartCoroutine("routine_gameover", delay);
                CSingletonMonobehaviour<CGameManager>.Instance.game_play_count += 1;
            }
        }
        else
        {
            // mine is null when the player's TagObject is not a CPhotonNetworkPlayer; the RPC is
            // then skipped, but the wait UI still shows.
            CPhotonNetworkPlayer mine = PhotonNetwork.player.TagObject as CPhotonNetworkPlayer;
			if ( mine != null)
			{
				mine.PunRPC_user_change_state(CPhotonNetworkPlayer.NETWORK_PLAYER_STATE.GAMEOVER);
			}
			
            CSingletonMonobehaviour<CUIManager>.Instance.get_component<CGame>().pvp.set_visible_wait(true);
            CSingletonMonobehaviour<CUIManager>.Instance.get_component<CGame>().pvp.set_visible_ability_for_slots(true);
            CSingletonMonobehaviour<CGameManager>.Instance.game_play_count += 1;
        }
    }

    /// <summary>
    /// After the delay it parks the current ball at the origin, returns all pooled balls and
    /// "adcoin" objects, and opens the continue popup. Unlike clear_resources, it keeps the pitcher
    /// and the bonus objects.
    /// </summary>
    private IEnumerator routine_continue(float delay)
    {
        yield return new WaitForSeconds(delay);
		if (current_ball != null)
        {
            current_ball.transform.position = Vector3.zero;
        }

        CSingletonMonobehaviour<CBallObjectPool>.Instance.restore_all();
        CSingletonMonobehaviour<CMultipleUIObjectManager>.Instance.restore_all_to_pool("adcoin");
        CPopupContinue.show();
    }

	/// <summary>
	/// Builds one entry per room player in get_players_rank order. Position i becomes rank i + 1,
	/// so the first player is rank 1.
	/// </summary>
	private List<RequestParam_MultiplayResult_v2> make_score_param()
	{
		List<RequestParam_MultiplayResult_v2> datas = new List<RequestParam_MultiplayResult_v2>();
		List<CPhotonNetworkPlayer> players = CPhotonNetworkRoom.Instance.get_players_rank();
		for (int i = 0; i < players.Count; i++)
		{
			RequestParam_MultiplayResult_v2 score = new RequestParam_MultiplayResult_v2();
			score.homerun_count = players[i].play_data.homerun_count;
			score.rank = (byte)(i + 1);
			score.multiplay_rank = players[i].profile.rank;
			datas.Add(score);
		}
		return datas;
	}

	/// <summary>
	/// Applies gold, exp and item exp at once, updates the mode's bests, sends scores and saves.
	/// Only after delay does it free the round's objects, show the new-record or result popup and
	/// submit leaderboards. Everything before the wait happens even if the coroutine is stopped
	/// during it.
	/// </summary>
	public IEnumerator routine_gameover( float delay )
    {
		int gold= calculate_gold();
		int exp = calculate_exp();
		int item_exp = calculate_item_exp();
		CSingleton<CUserManager>.Instance.owner.update_gold(gold);
		CSingleton<CUserManager>.Instance.owner.update_exp(exp, true);
		int mount_char_idx = CSingleton<CUserManager>.Instance.owner.item_manager.mount_items[ITEM_TYPE.CHAR];
		int mount_bat_idx = CSingleton<CUserManager>.Instance.owner.item_manager.mount_items[ITEM_TYPE.BAT];
		CSingleton<CUserManager>.Instance.owner.update_item_option(mount_char_idx, "exp", item_exp);
		CSingleton<CUserManager>.Instance.owner.update_item_option(mount_bat_idx, "exp", item_exp);
		// Only CLASSIC records score, best score and total score. ONE_OUT and SPEED treat the
		// home-run count as their score.
		if (CSingletonMonobehaviour<CPlayManager>.Instance.mode == GAME_MODE.CLASSIC)
		{
			CSingleton<CUserManager>.Instance.owner.update_best_score(play_record.score);
			CSingleton<CUserManager>.Instance.owner.update_best_homerun(play_record.homerun);
			CSingleton<CUserManager>.Instance.owner.update_best_distance(play_record.distance);
			CSingleton<CUserManager>.Instance.owner.update_best_combo(play_record.best_combo, false);
			CSingleton<CUserManager>.Instance.owner.update_total_score(play_record.score);
			CSingletonMonobehaviour<CLocalEventDailyMissionManager>.Instance.daily_mission_data.Classic_mode_homerun = play_record.homerun;
			if ( type == GAME_TYPE.SINGLE_PLAY )
			{
				// The single-play server result and its trophies are applied only when the API is
				// connected and flag_number is nonzero. The leaderboard submission below runs
				// either way.
				if ( CSingletonMonobehaviour<CApiUser>.Instance.is_connected() == true && CSingletonMonobehaviour<CApiUser>.Instance.flag_number != 0 )
				{
					RequestParam_SingleplayResult param = new RequestParam_SingleplayResult()
					{
						mode = SINGLEPLAY_SERVER_GAME_MODE.CLASSIC,
						score = play_record.score,
					};
					CApiRequest request = CHKRequestMaker.save_singleplay_score(param, (long score) =>
					{

					});
					CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request, false);
					// Trophies are added locally from the reward table right after the request is
					// sent, without waiting for its empty callback.
					int _trophy = RefSingleplayReward.get_trophy_amount(mode, play_record.homerun);
					CSingleton<CUserManager>.Instance.owner.update_trophy(_trophy);
					CSingleton<CUserManager>.Instance.owner.update_trophy_total(_trophy);
				}

				CLeaderboardManager.sumbit_score(LEADERBOARD_TYPE.SINGLE_CLASSIC, play_record.score);
			}
			else
			if ( type == GAME_TYPE.MULTI_PLAY )
			{
				byte _my_rank = (byte)CPhotonNetworkRoom.Instance.get_my_rank();
				// The cached values are zeroed before sending, so code that reads them before the
				// callback sees 0, not the last match's result. The callback stores the server
				// values, adds the trophies and saves the user again.
				CSingletonMonobehaviour<CApiUser>.Instance.cache_win_point = 0;
				CSingletonMonobehaviour<CApiUser>.Instance.cache_trophy = 0;
				CApiRequest request = CHKRequestMaker.save_multiplay_score_v2( SERVER_GAME_MODE.CLASSIC, _my_rank, make_score_param(), (int win_point, int trophy) =>
				{
					CSingletonMonobehaviour<CApiUser>.Instance.cache_win_point = win_point;
					CSingletonMonobehaviour<CApiUser>.Instance.cache_trophy = trophy;
					CSingleton<CUserManager>.Instance.owner.update_trophy(CSingletonMonobehaviour<CApiUser>.Instance.cache_trophy);
					CSingleton<CUserManager>.Instance.owner.update_trophy_total(CSingletonMonobehaviour<CApiUser>.Instance.cache_trophy);
					CSingleton<CSaveFileManager>.Instance.save(CSingleton<CUserManager>.Instance.owner.ToString());
				});
				CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request, false);
				CSingletonMonobehaviour<CUIManager>.Instance.get_component<CGame>().pvp.set_visible_wait(false);
            }
        }
		else
		if (CSingletonMonobehaviour<CPlayManager>.Instance.mode == GAME_MODE.ONE_OUT)
		{
			// ONE_OUT stores its own high score from the home runs, alongside the shared bests.
			CSingleton<CUserManager>.Instance.owner.update_best_homerun(play_record.homerun);
			CSingleton<CUserManager>.Instance.owner.update_best_distance(play_record.distance);
			CSingleton<CUserManager>.Instance.owner.update_best_combo(play_record.best_combo, false);
			CSingleton<CUserManager>.Instance.owner.update_mode_one_out_high_score( play_record.homerun );
			CSingletonMonobehaviour<CLocalEventDailyMissionManager>.Instance.daily_mission_data.One_out_mode_homerun = play_record.homerun;

			if (type == GAME_TYPE.SINGLE_PLAY)
			{
				if (CSingletonMonobehaviour<CApiUser>.Instance.is_connected() == true && CSingletonMonobehaviour<CApiUser>.Instance.flag_number != 0)
				{
					RequestParam_SingleplayResult param = new RequestParam_SingleplayResult()
					{
						mode = SINGLEPLAY_SERVER_GAME_MODE.ONEOUT,
						score = play_record.homerun,
					};
					CApiRequest request = CHKRequestMaker.save_singleplay_score(param, (long score) =>
					{

					});
					CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request, false);
					int _trophy = RefSingleplayReward.get_trophy_amount(mode, play_record.homerun);
					CSingleton<CUserManager>.Instance.owner.update_trophy(_trophy);
					CSingleton<CUserManager>.Instance.owner.update_trophy_total(_trophy);
				}
				CLeaderboardManager.sumbit_score(LEADERBOARD_TYPE.SINGLE_ONEOUT, play_record.homerun);
			}
		}
		else if ( CSingletonMonobehaviour<CPlayManager>.Instance.mode == GAME_MODE.SPEED)
		{
			// SPEED keeps a separate best-homerun record, and in multiplayer sends with
			// SERVER_GAME_MODE.SPEED.
			CSingleton<CUserManager>.Instance.owner.update_best_homerun(play_record.homerun);
			CSingleton<CUserManager>.Instance.owner.update_best_distance(play_record.distance);
			CSingleton<CUserManager>.Instance.owner.update_best_combo(play_record.best_combo, false);
			CSingleton<CUserManager>.Instance.owner.update_mode_100_ball_best_homerun(play_record.homerun);
			CSingletonMonobehaviour<CLocalEventDailyMissionManager>.Instance.daily_mission_data.Speed_mode_homerun = play_record.homerun;

			if (type == GAME_TYPE.SINGLE_PLAY)
			{
				if (CSingletonMonobehaviour<CApiUser>.Instance.is_connected() == true && CSingletonMonobehaviour<CApiUser>.Instance.flag_number != 0)
				{
					RequestParam_SingleplayResult param = new RequestParam_SingleplayResult()
					{
						mode = SINGLEPLAY_SERVER_GAME_MODE.SPEED,
						score = play_record.homerun,
					};
					CApiRequest request = CHKRequestMaker.save_singleplay_score(param, (long score) =>
					{
						
					});
					CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request, false);
					int _trophy = RefSingleplayReward.get_trophy_amount(mode, play_record.homerun);
					CSingleton<CUserManager>.Instance.owner.update_trophy(_trophy);
					CSingleton<CUserManager>.Instance.owner.update_trophy_total(_trophy);
				}
				CLeaderboardManager.sumbit_score(LEADERBOARD_TYPE.SINGLE_100BALL, play_record.homerun);
			}
			else
			if (type == GAME_TYPE.MULTI_PLAY)
			{
				byte _my_rank = (byte)CPhotonNetworkRoom.Instance.get_my_rank();
				CSingletonMonobehaviour<CApiUser>.Instance.cache_win_point = 0;
				CSingletonMonobehaviour<CApiUser>.Instance.cache_trophy = 0;
				CApiRequest request = CHKRequestMaker.save_multiplay_score_v2( SERVER_GAME_MODE.SPEED, _my_rank, make_score_param(), (int win_point, int trophy) =>
                {
                    CSingletonMonobehaviour<CApiUser>.Instance.cache_win_point = win_point;
                    CSingletonMonobehaviour<CApiUser>.Instance.cache_trophy = trophy;
                    CSingleton<CUserManager>.Instance.owner.update_trophy(CSingletonMonobehaviour<CApiUser>.Instance.cache_trophy);
					CSingleton<CUserManager>.Instance.owner.update_trophy_total(CSingletonMonobehaviour<CApiUser>.Instance.cache_trophy);
                    CSingleton<CSaveFileManager>.Instance.save(CSingleton<CUserManager>.Instance.owner.ToString());
                });
				CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request, false);
				CSingletonMonobehaviour<CUIManager>.Instance.get_component<CGame>().pvp.set_visible_wait(false);
            }
        }
		// Lifetime totals are updated in every mode, after the mode-specific branch.
		CSingleton<CUserManager>.Instance.owner.update_total_homerun(play_record.homerun);
        CSingleton<CUserManager>.Instance.owner.update_total_distance(play_record.distance);
        CSingleton<CUserManager>.Instance.owner.update_total_combo(play_record.best_combo);
		CSingleton<CUserManager>.Instance.owner.update_total_perfect(play_record.hit_perfect_count);
		CSingleton<CUserManager>.Instance.owner.update_total_great(play_record.hit_great_count);
		CSingleton<CUserManager>.Instance.owner.update_total_nice(play_record.hit_nice_count);
		CSingleton<CUserManager>.Instance.owner.update_total_hit_magic_ball(play_record.hit_magic_count);
		CSingleton<CUserManager>.Instance.owner.update_total_hit_critical(play_record.hit_critical_count);
		// Saves the owner's serialized state once all updates above have been applied.
		string data = CSingleton<CUserManager>.Instance.owner.ToString();
        CSingleton<CSaveFileManager>.Instance.save(data);
		CSingletonMonobehaviour<CLocalEventDailyMissionManager>.Instance.daily_mission_data.Total_homerun += play_record.homerun;
		CSingletonMonobehaviour<CLocalEventDailyMissionManager>.Instance.daily_mission_data.Total_perfect += play_record.hit_perfect_count;
		CSingletonMonobehaviour<CLocalEventDailyMissionManager>.Instance.daily_mission_data.save();
		yield return new WaitForSeconds(delay);
        // Runs after the wait, so the last hit stays visible until the result appears.
        clear_resources();
        // Adds at most one BEST_SCORE entry, because CLASSIC and SPEED exclude each other. With
        // LONGEST and COMBO the list holds at most three entries, the counts show_new_record
        // handles.
        if (play_record.new_score == true && CSingletonMonobehaviour<CPlayManager>.Instance.mode == GAME_MODE.CLASSIC)
        {
            user_result_data.Add(new ResultData(RECORD_TYPE.BEST_SCORE, play_record.score));
        }
        if (play_record.new_homerun == true && CSingletonMonobehaviour<CPlayManager>.Instance.mode == GAME_MODE.SPEED)
        {
            user_result_data.Add(new ResultData(RECORD_TYPE.BEST_SCORE, play_record.homerun));
        }
        if (play_record.new_distance == true)
        {
            user_result_data.Add(new ResultData(RECORD_TYPE.LONGEST, play_record.distance));
        }

        if (play_record.new_combo == true)
        {
            user_result_data.Add(new ResultData(RECORD_TYPE.COMBO, play_record.best_combo));
        }

        // No new records goes straight to show_result. Otherwise the new-record popup is shown.
        if (user_result_data.Count == 0)
        {
            show_result();
        }
        else
        {
            show_new_record(user_result_data);
        }
        CLeaderboardManager.sumbit_score(LEADERBOARD_TYPE.ALL_HIGH_SCORE, CSingleton<CUserManager>.Instance.owner.best_score);
        CLeaderboardManager.sumbit_score(LEADERBOARD_TYPE.ALL_HIGH_DISTANCE, CSingleton<CUserManager>.Instance.owner.best_distance);
        CLeaderboardManager.sumbit_score(LEADERBOARD_TYPE.ALL_HIGH_COMBO, CSingleton<CUserManager>.Instance.owner.best_combo);
        CLeaderboardManager.sumbit_score(LEADERBOARD_TYPE.ALL_TOTAL_HOMERUN, CSingleton<CUserManager>.Instance.owner.total_homerun);
        CLeaderboardManager.sumbit_score(LEADERBOARD_TYPE.ALL_ACCUMULATE_DISTANCE, CSingleton<CUserManager>.Instance.owner.total_distance);
        CLeaderboardManager.sumbit_score(LEADERBOARD_TYPE.ALL_TOTAL_PERFECT, CSingleton<CUserManager>.Instance.owner.total_perfect);
        CLeaderboardManager.sumbit_score(LEADERBOARD_TYPE.ALL_TOTAL_GREAT, CSingleton<CUserManager>.Instance.owner.total_great);
        CLeaderboardManager.sumbit_score(LEADERBOARD_TYPE.ALL_TOTAL_NICE, CSingleton<CUserManager>.Instance.owner.total_nice);
        CLeaderboardManager.sumbit_score(LEADERBOARD_TYPE.ALL_TOTAL_HIT_MAGIC_BALL, CSingleton<CUserManager>.Instance.owner.total_hit_magic_ball);
        CLeaderboardManager.sumbit_score(LEADERBOARD_TYPE.ALL_TOTAL_HIT_CRITICAL, CSingleton<CUserManager>.Instance.owner.total_hit_critical);
		CLeaderboardManager.sumbit_score(LEADERBOARD_TYPE.ALL_HIGHEST_CHARACTER_LV, CSingleton<CUserManager>.Instance.owner.item_manager.inventory.get_highest_level(ITEM_TYPE.CHAR));
		CLeaderboardManager.sumbit_score(LEADERBOARD_TYPE.ALL_HIGHEST_BAT_LV, CSingleton<CUserManager>.Instance.owner.item_manager.inventory.get_highest_level(ITEM_TYPE.BAT));
		CLeaderboardManager.sumbit_score(LEADERBOARD_TYPE.ALL_HIGHEST_PLAYER_LV, (long)(int)CSingleton<CUserManager>.Instance.owner.level);
		CLeaderboardManager.sumbit_score(LEADERBOARD_TYPE.ALL_TOTAL_TROPHY, (long)(int)CSingleton<CUserManager>.Instance.owner.trophy_total);
		// Achievements are sent here only when option_low_quality is true; the record_* methods
		// send them during play only when it is false.
		if ( CSingleton<CUserManager>.Instance.owner.option_low_quality == true)
		{
			StartCoroutine(CAchievementManager.send_total_homerun());
			StartCoroutine(CAchievementManager.send_best_distance());
			StartCoroutine(CAchievementManager.send_total_distance());
			StartCoroutine(CAchievementManager.send_best_combo());
		}

		if (CSingletonMonobehaviour<CFacebookManager>.Instance.is_logged_in() == true)
        {
            CSingletonMonobehaviour<CFacebookManager>.Instance.submit_score(CSingleton<CUserManager>.Instance.owner.best_score);
        }

		// Re-checks daily missions after the totals were added and saved above.
		CSingletonMonobehaviour<CLocalEventDailyMissionManager>.Instance.check_mission_list();
	}

    /// <summary>
    /// Parks the current ball, returns pooled balls and "adcoin" objects, removes the pitcher
    /// (CLASSIC, ONE_OUT) or the machine (SPEED), hides bonus objects and the distance text, and
    /// stops camera animations. The pitcher or machine for the current mode must exist.
    /// </summary>
    public void clear_resources()
    {
        if (current_ball != null)
        {
            current_ball.transform.position = Vector3.zero;
        }

        CSingletonMonobehaviour<CBallObjectPool>.Instance.restore_all();
        if (CSingletonMonobehaviour<CPlayManager>.Instance.mode == GAME_MODE.CLASSIC || CSingletonMonobehaviour<CPlayManager>.Instance.mode == GAME_MODE.ONE_OUT)
        {
            CSingletonMonobehaviour<CCharacterManager>.Instance.destroy(pitcher.gameObject);
        }
        else
        if (CSingletonMonobehaviour<CPlayManager>.Instance.mode == GAME_MODE.SPEED)
        {
            pitching_machine.destroy();
        }
        CSingletonMonobehaviour<CMultipleUIObjectManager>.Instance.restore_all_to_pool("adcoin");
        bonus_object_manager.hide_all();
        // Unity's bool conversion on the component is false when it is missing or destroyed, so
        // hiding the text is skipped then.
        if (CSingletonMonobehaviour<CUIManager>.Instance.get_component<CGame>().text_effect)
        {
            CSingletonMonobehaviour<CUIManager>.Instance.get_component<CGame>().text_effect.hide_homerun_distance();
        }

        CSingletonMonobehaviour<CGameManager>.Instance.camera_animation_stop_all();
    }

    /// <summary>
    /// Chooses the popup by entry count, 1 to 3. The new-record sound plays for any count.
    /// </summary>
    private void show_new_record(List<ResultData> data)
    {
        if (data.Count == 1)
        {
            CPopupResultOne.show();
            CSingletonMonobehaviour<CUIManager>.Instance.get_component<CPopupResultOne>().refresh(data[0]);
        }
        else if (data.Count == 2)
        {
            CPopupResultTwo.show();
            CSingletonMonobehaviour<CUIManager>.Instance.get_component<CPopupResultTwo>().refresh(data[0], data[1]);
        }
        else if (data.Count == 3)
        {
            CPopupResultThree.show();
            CSingletonMonobehaviour<CUIManager>.Instance.get_component<CPopupResultThree>().refresh(data[0], data[1], data[2]);
        }
        CSingletonMonobehaviour<CSoundManager>.Instance.play("FX_RESULT_NEWRECORD");
    }

	/// <summary>
	/// Stops the hit camera work and shows the level-up popup when the exp crosses a level. It then
	/// shows the result, or plays a video ad first when must_see_ads is set.
	/// </summary>
	public void show_result()
	{
		Camera.main.GetComponent<CHitCameraWorking>().stop();

		int _level = (int)CSingleton<CUserManager>.Instance.owner.level;
		long _exp = (long)CSingleton<CUserManager>.Instance.owner.exp;
		if (RefLevel.is_level_up(_level, _exp) == true)
		{
			CSingletonMonobehaviour<CGameManager>.Instance.rewards_of_level_up();
			CPopupLevel.show();
		}
		if (must_see_ads == true)
		{
			// The static callback is replaced before the ad starts, so finishing this ad runs
			// on_to_continue_callback.
			CVideoAdManager.OnRewardedVideoFinished = on_to_continue_callback;
			CSingletonMonobehaviour<CVideoAdManager>.Instance.show_video_ad();
		}
		else
		{
			CGameResult.show();
			CSingletonMonobehaviour<CSoundManager>.Instance.play("FX_GAME_RESULT");
		}
	}

	private void on_to_continue_callback()
	{
		must_see_ads = false;
		CGameResult.show();
		CSingletonMonobehaviour<CSoundManager>.Instance.play("FX_GAME_RESULT");
	}

	/// <summary>
	/// Truncates toward zero before recording, so 99.9 becomes 99.
	/// </summary>
	public void record_score(float score)
	{
		record_score((long)score);
	}

	/// <summary>
	/// Passes the score to play_record.update_score. Only CLASSIC shows it on the top bar. When the
	/// owner's best is beaten, new_score is set and the new-record text shows in CLASSIC.
	/// </summary>
	public void record_score(long score)
	{
		play_record.update_score(score);
		if (CSingletonMonobehaviour<CPlayManager>.Instance.mode == GAME_MODE.CLASSIC)
		{
			CSingletonMonobehaviour<CUIManager>.Instance.get_component<CGameTop>().update_score(play_record.score, CSingletonMonobehaviour<CPlayManager>.Instance.DurationDistanceUp);
		}

		if (CSingleton<CUserManager>.Instance.owner.is_best_score(play_record.score))
		{
			// Fires on the first beat of the best score in a round, or on every beat while the
			// always-show flag is true.
			if (play_record.new_score == false || always_show_newrecord_best_score == true)
			{
				if (CSingletonMonobehaviour<CPlayManager>.Instance.mode == GAME_MODE.CLASSIC)
				{
					CSingletonMonobehaviour<CUIManager>.Instance.get_component<CGame>().text_effect.set_visible_newrecord(RECORD_TYPE.BEST_SCORE, true, DurationDistanceUp);
				}
				play_record.new_score = true;
			}

			if (CSingletonMonobehaviour<CPlayManager>.Instance.mode == GAME_MODE.CLASSIC)
			{
				CSingletonMonobehaviour<CUIManager>.Instance.get_component<CGameTop>().update_best_score(play_record.score);
			}
		}
	}

	/// <summary>
	/// Adds add_count home runs and refreshes the counter. In ONE_OUT and SPEED the top-bar score
	/// shows home runs, and a new mode best sets new_homerun and updates the best displays. reset
	/// calls it with 0 to refresh the HUD.
	/// </summary>
	public void record_homerun(int add_count)
    {
        play_record.homerun += add_count;
        CSingletonMonobehaviour<CUIManager>.Instance.get_component<CGame>().update_homerun(play_record.homerun);

		if (CSingletonMonobehaviour<CPlayManager>.Instance.mode == GAME_MODE.ONE_OUT)
		{
			CSingletonMonobehaviour<CUIManager>.Instance.get_component<CGameTop>().update_score(play_record.homerun, 0);

			if ( CSingleton<CUserManager>.Instance.owner.is_mode_one_out_high_score( play_record.homerun ) == true )
			{
				play_record.new_homerun = true;
				CSingletonMonobehaviour<CUIManager>.Instance.get_component<CGame>().text_effect.set_visible_newrecord(RECORD_TYPE.BEST_SCORE, true, DurationDistanceUp);

				CSingletonMonobehaviour<CUIManager>.Instance.get_component<CGame>().update_best_homerun(play_record.homerun);
				CSingletonMonobehaviour<CUIManager>.Instance.get_component<CGameTop>().update_best_score(play_record.homerun);
			}
		}
		else
		if (CSingletonMonobehaviour<CPlayManager>.Instance.mode == GAME_MODE.SPEED)
		{
			CSingletonMonobehaviour<CUIManager>.Instance.get_component<CGameTop>().update_score(play_record.homerun, 0);

			if (CSingleton<CUserManager>.Instance.owner.is_mode_100_ball_best_homerun(play_record.homerun) == true)
			{
				play_record.new_homerun = true;
				// SPEED uses its own, shorter display time for the new-record text.
				CSingletonMonobehaviour<CUIManager>.Instance.get_component<CGame>().text_effect.set_visible_newrecord(RECORD_TYPE.BEST_SCORE, true, Mode_100_DurationDistanceUp);

				CSingletonMonobehaviour<CUIManager>.Instance.get_component<CGame>().update_best_homerun(play_record.homerun);
				CSingletonMonobehaviour<CUIManager>.Instance.get_component<CGameTop>().update_best_score(play_record.homerun);
			}
		}

		// Sends achievements during play only when option_low_quality is false.
		if (CSingleton<CUserManager>.Instance.owner.option_low_quality == false)
		{
			StartCoroutine(CAchievementManager.send_total_homerun());
		}
	}

    /// <summary>
    /// Truncates toward zero, so 123.9 m is recorded as 123.
    /// </summary>
    public void record_distance(float distance)
    {
        record_distance((int)distance);
	}

	public void record_distance(int distance)
	{
		// The round keeps its longest distance, so a shorter hit leaves play_record.distance
		// unchanged.
		if ( play_record.distance < distance )
        {
            play_record.distance = distance;
        }
		CSingletonMonobehaviour<CUIManager>.Instance.get_component<CGame>().update_distance(play_record.distance);

        // A new longest must beat both the owner's stored best and the round's best. When it does,
        // the record flag, the best display and the stadium screen are updated.
        if (CSingleton<CUserManager>.Instance.owner.is_best_distance(play_record.distance) && play_record.is_best_distance(play_record.distance) == true )
        {
            if (play_record.new_distance == false || always_show_newrecord_longest == true )
            {
                CSingletonMonobehaviour<CUIManager>.Instance.get_component<CGame>().text_effect.set_visible_newrecord(RECORD_TYPE.LONGEST, true, DurationDistanceUp);
                play_record.new_distance = true;
            }

            CSingletonMonobehaviour<CUIManager>.Instance.get_component<CGame>().update_best_distance(play_record.distance);
			CSingletonMonobehaviour<CGameManager>.Instance.update_stadium_user_logest(play_record.distance);
            play_record.update_best_distance(distance);
        }

		if (CSingleton<CUserManager>.Instance.owner.option_low_quality == false )
		{
			StartCoroutine(CAchievementManager.send_best_distance());
			StartCoroutine(CAchievementManager.send_total_distance());
		}
	}

    /// <summary>
    /// Without a home run on the last result, the combo drops to 0 and the combo record text is
    /// hidden. After a home run it adds add_count and keeps best_combo as the round's maximum.
    /// </summary>
    public void record_combo(int add_count)
    {
        if (latest_homerun == false)
        {
            play_record.combo = 0;
            CSingletonMonobehaviour<CUIManager>.Instance.get_component<CGame>().update_combo(play_record.combo);
			CSingletonMonobehaviour<CUIManager>.Instance.get_component<CGame>().text_effect.set_visible_newrecord(RECORD_TYPE.COMBO, false, 0f);
            return;
        }
        //콤보는 무조건 누적되다가 만약 베스트 콤보를 기록했을 시 New 문구.
        play_record.combo += add_count;
        if (play_record.best_combo < play_record.combo)
        {
            play_record.best_combo = play_record.combo;
        }
        // A combo of 1 is counted but not shown. Three home runs in a row with add_count 1 show 2,
        // then 3.
        if (play_record.combo < 2)
        {
            return;
        }
        CSingletonMonobehaviour<CUIManager>.Instance.get_component<CGame>().update_combo(play_record.combo);

        // Same pattern as record_distance: the new-record text needs the best combo to beat both
        // the owner's best and the round's best.
        if (CSingleton<CUserManager>.Instance.owner.is_best_combo(play_record.best_combo) && play_record.is_best_combo(play_record.best_combo) == true )
        {
			if (play_record.new_combo == false || always_show_newrecord_combo == true )
			{
                CSingletonMonobehaviour<CUIManager>.Instance.get_component<CGame>().text_effect.set_visible_newrecord(RECORD_TYPE.COMBO, true, 0f);
				play_record.new_combo = true;
			}
			CSingletonMonobehaviour<CUIManager>.Instance.get_component<CGame>().update_best_combo(play_record.best_combo);
			play_record.update_best_combo(play_record.combo);
		}

		// Sends the best-combo achievement during play when low-quality mode is off.
		if (CSingleton<CUserManager>.Instance.owner.option_low_quality == false)
		{
			StartCoroutine(CAchievementManager.send_best_combo());
		}
    }
}
