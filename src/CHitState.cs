/*
 * Resolves a swing that connected: on entering, it reads the hit timing from the ball's position
 * and turns it into angles, a launch velocity and a landing target. It then classifies the shot as
 * foul, hit, fence collision or homerun, updates the counters and checks for a new longest
 * distance. A homerun in CLASSIC or ONE_OUT mode that sets a new longest distance or comes from
 * timing SECTOR_A or SECTOR_B first plays one of three random cinematics, and on_update runs only
 * when CCameraAnimation calls back on_hit_action_finished; every other case runs on_update at
 * once. on_update shows the effects and UI through on_hit_began and launches the ball, then
 * on_hit_finished waits a delay set by the mode before either ending the game or returning to
 * READY.
 */
using UnityEngine;
using System.Collections;

public class CHitState : MonoBehaviour, IPlayState
{
	/// <summary>
	/// Added once in Awake and reused on every entry; it classifies the shot and runs the adballoon
	/// test in on_update.
	/// </summary>
	private CTrajectoryLine trajectory_line;
	private CHittingManager.HIT_TIMING hit_timing;
	private float vertical_angle;
	private float horizon_angle;
	private Vector3 direction;
	private float speed_meter_per_sec;
	private Vector3 velocity;
	private Vector3 target;
	private bool hit_adballoon = false;
	private bool hit_sky = false;
	/// <summary>
	/// Length of the landing target vector, clamped to Int32.MaxValue and then truncated to int, so
	/// a target 123.7 away gives 123.
	/// </summary>
	private int dist;
	/// <summary>
	/// Starts as dist and is replaced by the collision distance for HOMERUN_INNER and
	/// COLLIDE_ON_FENSE. It is the value shown, scored and fed to effects and the angry gauge.
	/// </summary>
	private float flying_distance;
	private bool homerun = false;

	void Awake()
	{
		// Runs before any on_enter, so the trajectory helper exists by the time the first hit is
		// resolved.
		trajectory_line = gameObject.AddComponent<CTrajectoryLine>();
	}
	
	void IPlayState.on_enter ()
	{
		CSingletonMonobehaviour<CPlayManager>.Instance.hitpoint_area.gameObject.SetActive(false);

		CSingletonMonobehaviour<CUIManager>.Instance
			.get_component<CGame>()
			.text_effect
			.set_visible_newrecord(RECORD_TYPE.LONGEST, false, 0.0f);
		
		if (CSingletonMonobehaviour<CPlayManager>.Instance.mode == CPlayManager.GAME_MODE.SPEED)
		{
			CSingletonMonobehaviour<CUIManager>.Instance
				.get_component<CGame>()
				.text_effect
				.set_visible_all(false);
		}
		
		hit_timing = CSingletonMonobehaviour<CHittingManager>.Instance.check_hitting_timing(CSingletonMonobehaviour<CPlayManager>.Instance.current_ball.transform.position);
		vertical_angle = CSingletonMonobehaviour<CHittingManager>.Instance.get_vertical_angle(hit_timing);
		horizon_angle = CSingletonMonobehaviour<CHittingManager>.Instance.get_horizon_angle(hit_timing, -1, CSingletonMonobehaviour<CPlayManager>.Instance.current_ball.transform.position);
		// Quaternion.Euler applies the yaw (Y) and pitch (X) to the forward axis, giving a unit
		// vector. In Unity a positive X angle tips forward downward, so the sign of vertical_angle
		// decides whether the ball rises.
		direction = Quaternion.Euler(new Vector3(vertical_angle, horizon_angle, 0)) * Vector3.forward;
		speed_meter_per_sec = CSingletonMonobehaviour<CPlayManager>.Instance.calculate_hit_speed(hit_timing);
		// Because direction has unit length, velocity keeps the magnitude speed_meter_per_sec; for
		// example, 40 m/s gives a 40-long velocity vector.
		velocity = direction * speed_meter_per_sec;
		
		target = CTrajectoryUtility.calculate_position_to_arrive(velocity);
		dist = (int)System.Math.Min(target.magnitude, System.Int32.MaxValue);
		
		flying_distance = dist;
		
		homerun = false;
		
		// A foul skips classification and the hit counters, so homerun stays false and
		// flying_distance stays at dist.
		if (! CSingletonMonobehaviour<CPlayManager>.Instance.is_foul(horizon_angle))
		{
			HIT_RESULT_TYPE hit_result = trajectory_line.get_hit_result_type(velocity, CSingletonMonobehaviour<CPlayManager>.Instance.current_ball.transform.position);
			
			if (hit_result == HIT_RESULT_TYPE.HOMERUN)
			{
				homerun = true;
			}
			else if (hit_result == HIT_RESULT_TYPE.HOMERUN_INNER)
			{
				homerun = true;
				
				// For these results the shown distance is where the line met the fence geometry,
				// not the free-flight landing point.
				flying_distance = System.Math.Min(trajectory_line.collision_distance, System.Int32.MaxValue);
			}
			else if (hit_result == HIT_RESULT_TYPE.COLLIDE_ON_FENSE)
			{
				flying_distance = System.Math.Min(trajectory_line.collision_distance, System.Int32.MaxValue);
			}

			// Normal and bonus play keep separate hit counters, and the top bar below uses the
			// matching pitch count.
			if (CSingletonMonobehaviour<CPlayManager>.Instance.play_type == CPlayManager.PLAY_TYPE.NORMAL)
			{
				CSingletonMonobehaviour<CPlayManager>.Instance.increase_hit_count();
			}
			else
			{
				CSingletonMonobehaviour<CPlayManager>.Instance.increase_bonus_hit_count();
			}
			
			if (CSingletonMonobehaviour<CPlayManager>.Instance.throw_magic_ball == true)
			{
				CSingletonMonobehaviour<CPlayManager>.Instance.play_record.hit_magic_count++;
			}
			
			if (CSingletonMonobehaviour<CPlayManager>.Instance.throw_critical == true)
			{
				CSingletonMonobehaviour<CPlayManager>.Instance.play_record.hit_critical_count++;
			}
		}
		
		bool new_longest = false;
		
		// Both conditions must hold: the distance beats the owner's all-time best and also this
		// game's recorded distance. A second long shot in the same game therefore triggers only if
		// it is longer still.
		if (CSingleton<CUserManager>.Instance.owner.best_distance < flying_distance)
		{
			// 현재 게임의 기록에 갱신이 되었을 때만
			if (CSingletonMonobehaviour<CPlayManager>.Instance.play_record.distance < flying_distance)
			{
				new_longest = true;
			}
		}

		if (homerun)
		{
			if (new_longest ||
				hit_timing == CHittingManager.HIT_TIMING.SECTOR_A ||
				hit_timing == CHittingManager.HIT_TIMING.SECTOR_B)
			{
				if (CSingletonMonobehaviour<CPlayManager>.Instance.mode == CPlayManager.GAME_MODE.CLASSIC ||
					CSingletonMonobehaviour<CPlayManager>.Instance.mode == CPlayManager.GAME_MODE.ONE_OUT)
				{
					// The ball is hidden and its iTween flight removed so the cinematic can play.
					// Swinging stays blocked until on_hit_action_finished sets can_swing back to
					// true.
					CSingletonMonobehaviour<CPlayManager>.Instance.current_ball.set_visible(false);					
					
					// 날아가는 애니메이션을 도중에 끊는다.
					Destroy(CSingletonMonobehaviour<CPlayManager>.Instance.current_ball.GetComponent<iTween>());
					
					CSingletonMonobehaviour<CPlayManager>.Instance.can_swing = false;
					
					// The integer overload excludes the upper bound, so the index is 0, 1 or 2,
					// and exactly one of the three blocks below runs.
					int index = Random.Range(0, 3);
					
					if (index == 0)
					{
						CSingletonMonobehaviour<CPlayManager>.Instance.hitter.play_animation(ANIMATION_TYPE.HIT_HOMERUN_ON_TRACKING, 0);
						// The callback is set before the camera action starts so that the end of
						// the cinematic resumes the flow through on_update.
						CCameraAnimation.OnHitActionFinished = on_hit_action_finished;
						CSingletonMonobehaviour<CGameManager>.Instance.camera_animation(CCameraAnimation.CAMERA_ACTION.HOMERUN_001);
						CSingletonMonobehaviour<CSoundManager>.Instance.play("FX_HOMERUN_MOVIE_01");
						
						if (CSingleton<CUserManager>.Instance.owner.option_vibe == (int)CVibrate.OPTION_LEVEL.WEEK ||
						    CSingleton<CUserManager>.Instance.owner.option_vibe == (int)CVibrate.OPTION_LEVEL.STRONG)
						{
							CSingletonMonobehaviour<CGameManager>.Instance.camera_animation_vibrate(1.6f);
						}
					}
					
					if (index == 1)
					{
						CSingletonMonobehaviour<CPlayManager>.Instance.hitter.play_animation(ANIMATION_TYPE.HIT_HOMERUN_ON_TRACKING, 1);
						CCameraAnimation.OnHitActionFinished = on_hit_action_finished;
						CSingletonMonobehaviour<CGameManager>.Instance.camera_animation(CCameraAnimation.CAMERA_ACTION.HONERUN_002);
						CSingletonMonobehaviour<CSoundManager>.Instance.play("FX_HOMERUN_MOVIE_02");

						if (CSingleton<CUserManager>.Instance.owner.option_vibe == (int)CVibrate.OPTION_LEVEL.WEEK ||
						    CSingleton<CUserManager>.Instance.owner.option_vibe == (int)CVibrate.OPTION_LEVEL.STRONG)
						{
							// Three vibration calls with different arguments go with this
							// cinematic, while the other two use one call each.
							CSingletonMonobehaviour<CGameManager>.Instance.camera_animation_vibrate(0.01f);
							CSingletonMonobehaviour<CGameManager>.Instance.camera_animation_vibrate(0.8f);
							CSingletonMonobehaviour<CGameManager>.Instance.camera_animation_vibrate(1.4f);
						}
					}
					
					if (index == 2)
					{
						CSingletonMonobehaviour<CPlayManager>.Instance.hitter.play_animation(ANIMATION_TYPE.HIT_HOMERUN_ON_TRACKING, 2);
						CCameraAnimation.OnHitActionFinished = on_hit_action_finished;
						CSingletonMonobehaviour<CGameManager>.Instance.camera_animation(CCameraAnimation.CAMERA_ACTION.HONERUN_003);
						CSingletonMonobehaviour<CSoundManager>.Instance.play("FX_HOMERUN_MOVIE_03");
						
						if (CSingleton<CUserManager>.Instance.owner.option_vibe == (int)CVibrate.OPTION_LEVEL.WEEK ||
						    CSingleton<CUserManager>.Instance.owner.option_vibe == (int)CVibrate.OPTION_LEVEL.STRONG)
						{
							CSingletonMonobehaviour<CGameManager>.Instance.camera_animation_vibrate(2.4f);
						}
					}
					
					// Runs after whichever cinematic was picked, hiding any magic ball effect on
					// the hidden ball.
					CSingletonMonobehaviour<CEffectManager>.Instance.hide_magic_ball_effect(CSingletonMonobehaviour<CPlayManager>.Instance.current_ball);
				}
				else
				{
					on_update();
				}
			}
			else
			{
				on_update();
			}
		}
		else
		{
			on_update();
		}
	}
	
	void IPlayState.on_swing ()
	{	
	}
	
	/// <summary>
	/// Called either directly from on_enter or after a cinematic through on_hit_action_finished.
	/// The order is: UI and records, the adballoon test against the computed velocity, launching
	/// the ball, optional camera follow for homeruns, then scheduling the next state.
	/// </summary>
	private void on_update ()
	{
		on_hit_began(hit_timing, homerun, flying_distance, horizon_angle);
		
		hit_adballoon = trajectory_line.get_hit(velocity, CSingletonMonobehaviour<CPlayManager>.Instance.current_ball.transform.position, 50, "adballoon");
		
		if (hit_adballoon)
		{
			// hit_point and hit_object are read only when get_hit reported a hit for the adballoon
			// layer.
			float z = trajectory_line.hit_point.z;
			
			float radian = horizon_angle * Mathf.Deg2Rad;
			// Dividing the hit z by the forward (z) part of the velocity gives the flight time to
			// that depth, measured from z = 0. For example, z = 30, speed 30 and both angles 0
			// give 1.0.
			float distance_z = z / (speed_meter_per_sec * Mathf.Cos(vertical_angle * Mathf.Deg2Rad) * Mathf.Cos(radian));
			
			CSingletonMonobehaviour<CGameManager>.Instance.hit_adballoon(trajectory_line.hit_object, distance_z);
		}		

		CSingletonMonobehaviour<CPlayManager>.Instance.current_ball.on_hitted(hit_timing, homerun, velocity, vertical_angle, horizon_angle);
		
		if (CSingletonMonobehaviour<CPlayManager>.Instance.mode == CPlayManager.GAME_MODE.CLASSIC ||
		    CSingletonMonobehaviour<CPlayManager>.Instance.mode == CPlayManager.GAME_MODE.ONE_OUT)
		{
			// Camera follow happens only when the user option is on and the shot is a homerun.
			if (CSingleton<CUserManager>.Instance.owner.option_camera_working && homerun)
			{
				Camera.main.GetComponent<CHitCameraWorking>().start_camera_working(CSingletonMonobehaviour<CPlayManager>.Instance.current_ball.transform);
			}
		}
		
		on_hit_finished(homerun);
	}
	
	private void on_hit_action_finished ()
	{
		on_update();
		
		CSingletonMonobehaviour<CPlayManager>.Instance.hitter.play_animation(ANIMATION_TYPE.HIT_IDLE_ON_TRACKING);
		
		CSingletonMonobehaviour<CPlayManager>.Instance.can_swing = true;
	}
	
	/// <summary>
	/// The parameters carry the same values as the fields set in on_enter. Homeruns get effects,
	/// sounds, gauge and combo updates; non-homeruns show foul or hit marks and reset the combo.
	/// </summary>
	private void on_hit_began (CHittingManager.HIT_TIMING hit_timing, bool homerun, float flying_distance, float horizon_angle)
	{
		if (homerun)
		{
			if (CSingletonMonobehaviour<CPlayManager>.Instance.mode != CPlayManager.GAME_MODE.SPEED)
			{
				CSingletonMonobehaviour<CEffectManager>.Instance.show_hit_effect(flying_distance);
			}
			
			CSingletonMonobehaviour<CEffectManager>.Instance.show_tail_effect(flying_distance, CSingletonMonobehaviour<CPlayManager>.Instance.current_ball);
			CSingletonMonobehaviour<CEffectManager>.Instance.show_trajectory_line(flying_distance, CSingletonMonobehaviour<CPlayManager>.Instance.current_ball);
			
			string hitting_sound = CSingletonMonobehaviour<CEffectManager>.Instance.get_ball_hitting_sound(flying_distance);

			// The effect manager may return no sound for a given distance, and in that case
			// nothing is played.
			if (! string.IsNullOrEmpty(hitting_sound))
			{
				CSingletonMonobehaviour<CSoundManager>.Instance.play(hitting_sound);
			}
			
			string flying_sound = CSingletonMonobehaviour<CEffectManager>.Instance.get_ball_flying_sound(flying_distance);

			if (! string.IsNullOrEmpty(flying_sound))
			{
				CSingletonMonobehaviour<CSoundManager>.Instance.play(flying_sound);
			}


			// SPEED mode passes 0.8f as an extra argument, and other modes use the default
			// overload.
			if (CSingletonMonobehaviour<CPlayManager>.Instance.mode != CPlayManager.GAME_MODE.SPEED)
			{
				CSingletonMonobehaviour<CUIManager>.Instance
			    	.get_component<CGame>()
					.text_effect
					.show_timing_on_homerun(hit_timing);
			}
			else
			{
				CSingletonMonobehaviour<CUIManager>.Instance
			    	.get_component<CGame>()
					.text_effect
					.show_timing_on_homerun(hit_timing, 0.8f);
			}

			if (CSingletonMonobehaviour<CPlayManager>.Instance.play_type == CPlayManager.PLAY_TYPE.NORMAL)
			{
			    // The pitch count was already increased when the ball was thrown, so pitch_count -
			    // 1 is the slot of this pitch; the third pitch (count 3) marks slot 2.
			    CSingletonMonobehaviour<CUIManager>.Instance
					.get_component<CGameTop>().update_homerun_count(CSingletonMonobehaviour<CPlayManager>.Instance.play_record.pitch_count - 1, CGameTopCountHomerun.MARK_TYPE.HOMERUN);
			}
			else
			{
				CSingletonMonobehaviour<CUIManager>.Instance
			    	.get_component<CGameTop>().update_bonus_count(CSingletonMonobehaviour<CPlayManager>.Instance.play_record.bonus_pitch_count - 1, CGameTopCountHomerun.MARK_TYPE.HOMERUN);
			}

			CSingletonMonobehaviour<CPlayManager>.Instance.record_homerun(1);
			CSingletonMonobehaviour<CPlayManager>.Instance.set_latest_homerun(true);
			
			// Combo is set to 1 for a homerun here and to 0 for any other result further down.
			CSingletonMonobehaviour<CPlayManager>.Instance.record_combo(1);
			
			// 홈런 발생, 분노게이지 처리
			CSingletonMonobehaviour<CPlayManager>.Instance.angry_gauge_manager.increase_gauge(flying_distance);
			
			CSingletonMonobehaviour<CUIManager>.Instance.get_component<CGame>().update_angry_gauge(CSingletonMonobehaviour<CPlayManager>.Instance.angry_gauge_manager.get_gauge_ratio(), true);
			
			if (CSingleton<CUserManager>.Instance.owner.option_vibe == (int)CVibrate.OPTION_LEVEL.ON)
			{
				CVibrate.play();
			}
		}
		else
		{
			if (CSingletonMonobehaviour<CPlayManager>.Instance.is_foul(horizon_angle))
			{
				CSingletonMonobehaviour<CUIManager>.Instance
					.get_component<CGame>()
					.text_effect
					.show_foul();
				
				CSingletonMonobehaviour<CUIManager>.Instance
					.get_component<CGame>()
					.text_effect
					.show_swing_message();

				if (CSingletonMonobehaviour<CPlayManager>.Instance.play_type == CPlayManager.PLAY_TYPE.NORMAL)
				{
			    	CSingletonMonobehaviour<CUIManager>.Instance
						.get_component<CGameTop>().update_homerun_count(CSingletonMonobehaviour<CPlayManager>.Instance.play_record.pitch_count - 1, CGameTopCountHomerun.MARK_TYPE.FOUL);
					
					// A foul adds a strike only while fewer than two are counted, so it can never
					// make the third strike. At 1 the count goes to 2 and slot 1 is marked; at 2
					// nothing changes.
					if (CSingletonMonobehaviour<CPlayManager>.Instance.play_record.strike_count < 2)
					{
						CSingletonMonobehaviour<CPlayManager>.Instance.play_record.update_strike_count(1);
						
						CSingletonMonobehaviour<CUIManager>.Instance
							.get_component<CGameTop>()
							.update_mode_one_out_count(CSingletonMonobehaviour<CPlayManager>.Instance.play_record.strike_count - 1, CGameTopCountStrike.MARK_TYPE.STRIKE);
					}
				}
				else
				{
			    	CSingletonMonobehaviour<CUIManager>.Instance
						.get_component<CGameTop>().update_bonus_count(CSingletonMonobehaviour<CPlayManager>.Instance.play_record.bonus_pitch_count - 1, CGameTopCountHomerun.MARK_TYPE.FOUL);
				}
			}
			else
			{
				CSingletonMonobehaviour<CEffectManager>.Instance.show_tail_effect(flying_distance, CSingletonMonobehaviour<CPlayManager>.Instance.current_ball);
				
				CSingletonMonobehaviour<CEffectManager>.Instance.show_trajectory_line(flying_distance, CSingletonMonobehaviour<CPlayManager>.Instance.current_ball);
				
				CSingletonMonobehaviour<CUIManager>.Instance
					.get_component<CGame>()
					.text_effect
					.show_hit();

				if (CSingletonMonobehaviour<CPlayManager>.Instance.play_type == CPlayManager.PLAY_TYPE.NORMAL)
				{
			    	CSingletonMonobehaviour<CUIManager>.Instance
						.get_component<CGameTop>().update_homerun_count(CSingletonMonobehaviour<CPlayManager>.Instance.play_record.pitch_count - 1, CGameTopCountHomerun.MARK_TYPE.HIT);
				}
				else
				{
			    	CSingletonMonobehaviour<CUIManager>.Instance
						.get_component<CGameTop>().update_bonus_count(CSingletonMonobehaviour<CPlayManager>.Instance.play_record.bonus_pitch_count - 1, CGameTopCountHomerun.MARK_TYPE.HIT);
				}

			}
			
			CSingletonMonobehaviour<CPlayManager>.Instance.set_latest_homerun(false);
			CSingletonMonobehaviour<CPlayManager>.Instance.record_combo(0);
		}
		
		// Only fair balls show and record a distance; a foul just clears the previous distance
		// text.
		if (CSingletonMonobehaviour<CPlayManager>.Instance.is_foul(horizon_angle))
		{
			CSingletonMonobehaviour<CUIManager>.Instance.get_component<CGame>().text_effect.hide_homerun_distance();
		}
		else
		{
			StartCoroutine(routine_show_distance(flying_distance));
		}		
	}
	
	/// <summary>
	/// Clears the old distance, then waits 0.2 s in CLASSIC/ONE_OUT or the configured SPEED-mode
	/// delay. After that it shows the whole-number distance and records score and distance.
	/// </summary>
	private IEnumerator routine_show_distance (float flying_distance)
	{
		CSingletonMonobehaviour<CUIManager>.Instance.get_component<CGame>().text_effect.hide_homerun_distance();
		
		if (CSingletonMonobehaviour<CPlayManager>.Instance.mode == CPlayManager.GAME_MODE.CLASSIC ||
		    CSingletonMonobehaviour<CPlayManager>.Instance.mode == CPlayManager.GAME_MODE.ONE_OUT)
		{
			yield return new WaitForSeconds(0.2f);
		}
		else
		{
			yield return new WaitForSeconds(CSingletonMonobehaviour<CPlayManager>.Instance.Mode_100_ball_HitingDelay);
		}

		CSingletonMonobehaviour<CUIManager>.Instance.get_component<CGame>().text_effect.show_homerun_distance((int)flying_distance);
		
		CSingletonMonobehaviour<CPlayManager>.Instance.record_score(flying_distance);
		CSingletonMonobehaviour<CPlayManager>.Instance.record_distance(flying_distance);
	}
	
	/// <summary>
	/// The hit point area is stopped only if it is still assigned. Only CLASSIC, ONE_OUT and SPEED
	/// start a transition here.
	/// </summary>
	private void on_hit_finished (bool is_homerun)
	{
		if (CSingletonMonobehaviour<CPlayManager>.Instance.hitpoint_area != null)
		{
			CSingletonMonobehaviour<CPlayManager>.Instance.hitpoint_area.stop();
		}
		
		if (CSingletonMonobehaviour<CPlayManager>.Instance.mode == CPlayManager.GAME_MODE.CLASSIC ||
		    CSingletonMonobehaviour<CPlayManager>.Instance.mode == CPlayManager.GAME_MODE.ONE_OUT)
		{
			// A homerun waits the camera-working duration and any other result waits the normal
			// hitting delay.
			float duration = is_homerun ? CSingletonMonobehaviour<CPlayManager>.Instance.CameraWorkingDuration : CSingletonMonobehaviour<CPlayManager>.Instance.HitingDelay;
			
			StartCoroutine(routine_moveto_next_state(duration, is_homerun));
		}
		else if (CSingletonMonobehaviour<CPlayManager>.Instance.mode == CPlayManager.GAME_MODE.SPEED)
		{
			// SPEED mode uses one delay whether or not the shot was a homerun.
			float duration = CSingletonMonobehaviour<CPlayManager>.Instance.Mode_100_ball_HitingDelay;
			
			StartCoroutine(routine_moveto_next_state(duration, is_homerun));
		}
	}
	
	/// <summary>
	/// Waits, then checks the pitch limits per mode. yield break keeps a finished game from also
	/// switching back to READY.
	/// </summary>
	private IEnumerator routine_moveto_next_state (float duration, bool is_homerun)
	{
		yield return new WaitForSeconds(duration);
		
		if (CSingletonMonobehaviour<CPlayManager>.Instance.mode == CPlayManager.GAME_MODE.CLASSIC)
		{
			CSingletonMonobehaviour<CUIManager>.Instance.get_component<CGame>().text_effect.set_visible_all(false);
			
			if (CSingletonMonobehaviour<CPlayManager>.Instance.play_type == CPlayManager.PLAY_TYPE.NORMAL)
			{
				// CLASSIC ends the game by pitch count, with normal and bonus play each checked
				// against their own limit.
				if (CSingletonMonobehaviour<CPlayManager>.Instance.is_over_pitchingcount())
				{
					CSingletonMonobehaviour<CPlayManager>.Instance.gameover(1.0f);
					yield break;
				}
			}
			else
			{
				if (CSingletonMonobehaviour<CPlayManager>.Instance.is_over_bonus_pitchingcount())
				{
					CSingletonMonobehaviour<CPlayManager>.Instance.gameover(1.0f);
					yield break;
				}
			}
		}
		else if (CSingletonMonobehaviour<CPlayManager>.Instance.mode == CPlayManager.GAME_MODE.ONE_OUT)
		{
			// ONE_OUT only hides the text here and always goes back to READY.
			CSingletonMonobehaviour<CUIManager>.Instance.get_component<CGame>().text_effect.set_visible_all(false);
		}
		else if (CSingletonMonobehaviour<CPlayManager>.Instance.mode == CPlayManager.GAME_MODE.SPEED)
		{
			if (CSingletonMonobehaviour<CPlayManager>.Instance.play_type == CPlayManager.PLAY_TYPE.NORMAL)
			{
				// SPEED ends once the pitch count reaches the configured maximum; for example,
				// with a maximum of 100 the game ends after the 100th pitch resolves.
				if (CSingletonMonobehaviour<CPlayManager>.Instance.play_record.pitch_count >= CSingletonMonobehaviour<CPlayManager>.Instance.Mode_100_ball_MaxPitchingCount)
				{
					CSingletonMonobehaviour<CPlayManager>.Instance.gameover(1.0f);
					yield break;
				}
			}
			else
			{
				if (CSingletonMonobehaviour<CPlayManager>.Instance.play_record.bonus_pitch_count >= CSingletonMonobehaviour<CPlayManager>.Instance.Mode_100_ball_MaxBonusPitchingCount)
				{
					CSingletonMonobehaviour<CPlayManager>.Instance.gameover(1.0f);
					yield break;
				}
			}
		}
		
		// Reached only when no game-over branch applied, starting the next pitch.
		CSingletonMonobehaviour<CPlayManager>.Instance.change_state(CPlayManager.PLAY_STATE.READY);
	}
}
