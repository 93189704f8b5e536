/*
 * Runs one pitch: on entering, it re-enables the hit point area, stops the camera follow and picks
 * a random pitch type. The type is replaced by a magic ball when the angry gauge is full or a
 * PlayerPrefs flag equals 1. After a delay, a coroutine counts the pitch, plays the pitcher or
 * machine animation, throws the ball and starts routine_check_strike. That coroutine calls a
 * strike once the ball passes CatcherPosition, while a swing with a visible ball and a timing
 * other than NONE switches to HIT.
 */
using UnityEngine;
using System.Collections;

// 투구 레디 상태.
// 투구판으로부터 공을 뿌려준다.
// 스윙하면 Hit 상태로 간다.
// 아니면 Strike로 간다.
public class CReadyState : MonoBehaviour, IPlayState
{
	void IPlayState.on_enter ()
	{
		CSingletonMonobehaviour<CPlayManager>.Instance.hitpoint_area.gameObject.SetActive(true);
		Camera.main.GetComponent<CHitCameraWorking>().stop();
		pitching();
		
		// Cleared on every pitch; it is set again only by a swing whose timing is NONE or
		// SECTOR_H.
		CSingletonMonobehaviour<CPlayManager>.Instance.swing_ball_position = 0;
	}
	
	void IPlayState.on_swing ()
	{
		CBall ball = CSingletonMonobehaviour<CPlayManager>.Instance.current_ball;
		
		// 공이 없을 때
		if (ball == null)
			return;
		
		// 공이 보이지 않을 때
		// CHitState에서 공이 안보이는 상태로 변경된다.
		if (ball.gameObject.activeSelf == false)
			return;
		
		// The same timing check that CHitState repeats on entry, taken from the ball's current
		// position.
		CHittingManager.HIT_TIMING hit_timing = CSingletonMonobehaviour<CHittingManager>.Instance.check_hitting_timing(ball.transform.position);
		
		if (hit_timing == CHittingManager.HIT_TIMING.NONE)
		{
			// A swing with no timing records where the ball was but stays in READY, so
			// routine_check_strike can still call the strike.
			on_fail();
			
			CSingletonMonobehaviour<CPlayManager>.Instance.swing_ball_position = CSingletonMonobehaviour<CPlayManager>.Instance.current_ball.transform.position.z;
			
			return;
		}
		else if (hit_timing == CHittingManager.HIT_TIMING.SECTOR_H)
		{
			CSingletonMonobehaviour<CPlayManager>.Instance.swing_ball_position = CSingletonMonobehaviour<CPlayManager>.Instance.current_ball.transform.position.z;
		}
		
		CSingletonMonobehaviour<CPlayManager>.Instance.change_state(CPlayManager.PLAY_STATE.HIT);
	}
	
	private void on_fail ()
	{
	}
	
	/// <summary>
	/// Invoked only by routine_check_strike; it shows the strike text, destroys the ball and moves
	/// to STRIKE.
	/// </summary>
	private void on_strike ()
	{
		CSingletonMonobehaviour<CUIManager>.Instance
			.get_component<CGame>()
			.text_effect
			.show_strike();
		
		CSingletonMonobehaviour<CUIManager>.Instance
			.get_component<CGame>()
			.text_effect
			.show_swing_message();
		
		CSingletonMonobehaviour<CPlayManager>.Instance.current_ball.destroy_now();
		
		CSingletonMonobehaviour<CPlayManager>.Instance.change_state(CPlayManager.PLAY_STATE.STRIKE);
	}
		
	private void pitching ()
	{
		// Both flags are reset per pitch so that CHitState counts magic or critical hits only for
		// this throw.
		CSingletonMonobehaviour<CPlayManager>.Instance.throw_magic_ball = false;
		CSingletonMonobehaviour<CPlayManager>.Instance.throw_critical = false;

		// The upper bound is exclusive, so 0–3 each map to one of the four ordinary types.
		int ball_type_index = Random.Range(0, 4);
		if(ball_type_index == 0)
		{
			CSingletonMonobehaviour<CPlayManager>.Instance.update_ball_type(CPlayManager.BALL_TYPE.fastball);
		}
		else if(ball_type_index == 1)
		{
			CSingletonMonobehaviour<CPlayManager>.Instance.update_ball_type(CPlayManager.BALL_TYPE.curve);	
		}
		else if(ball_type_index == 2)
		{
			CSingletonMonobehaviour<CPlayManager>.Instance.update_ball_type(CPlayManager.BALL_TYPE.slider);
		}
		else if(ball_type_index == 3)
		{
			CSingletonMonobehaviour<CPlayManager>.Instance.update_ball_type(CPlayManager.BALL_TYPE.folk);
		}

        CSingletonMonobehaviour<CPlayManager>.Instance.fired_random_critical();

		// angry_gauge가 맥스가 시 매직볼 설정
        if (CSingletonMonobehaviour<CPlayManager>.Instance.angry_gauge_manager.is_max_gauge() ||PlayerPrefs.GetInt("t_magu") == 1)
        {
			// A magic type picked here overwrites the ordinary type chosen above; 0, 1 or 2 select
			// one of the three variants.
			int ball_type = Random.Range(0, 3);
			if(ball_type == 0)
			{
				CSingletonMonobehaviour<CPlayManager>.Instance.update_ball_type(CPlayManager.BALL_TYPE.magic);
			}
			else if(ball_type == 1)
			{
				CSingletonMonobehaviour<CPlayManager>.Instance.update_ball_type(CPlayManager.BALL_TYPE.magic2);
			}
			else if(ball_type == 2)
			{
				CSingletonMonobehaviour<CPlayManager>.Instance.update_ball_type(CPlayManager.BALL_TYPE.magic3);
			}
            
			// The gauge is emptied and redrawn, with false as the second argument, as soon as a
			// magic ball is armed.
			CSingletonMonobehaviour<CPlayManager>.Instance.angry_gauge_manager.reset();

			CSingletonMonobehaviour<CEffectManager>.Instance.ref_pitcher_magic_ball_effect.play();
            
			CSingletonMonobehaviour<CUIManager>.Instance.get_component<CGame>().update_angry_gauge(
				CSingletonMonobehaviour<CPlayManager>.Instance.angry_gauge_manager.get_gauge_ratio(), false);
            
			CSingletonMonobehaviour<CUIManager>.Instance.get_component<CGame>().text_effect.show_magic_ball();
			
			CSingletonMonobehaviour<CPlayManager>.Instance.throw_magic_ball = true;
        }
		
		float pitching_delay = CSingletonMonobehaviour<CPlayManager>.Instance.get_pitching_delay_time();
		float ball_duration = CSingletonMonobehaviour<CPlayManager>.Instance.get_ball_duration();
		
		if (CSingletonMonobehaviour<CPlayManager>.Instance.mode == CPlayManager.GAME_MODE.SPEED)
		{
			// SPEED mode replaces the computed delay with its own fixed setting, but keeps the
			// computed ball duration.
			pitching_delay = CSingletonMonobehaviour<CPlayManager>.Instance.Mode_100_ball_PitchingDelay;
		}

		StartCoroutine(routine_delayed_pitching(pitching_delay, ball_duration));
	}
	
	private IEnumerator routine_delayed_pitching (float delay, float ball_duration)
	{
		// A zero or negative delay throws at once without waiting a frame.
		if (delay > 0)
		{
			yield return new WaitForSeconds(delay);
		}
		
		// The pitcher's magic effect plays only during the delay and is stopped before the throw.
		if(CSingletonMonobehaviour<CEffectManager>.Instance.ref_pitcher_magic_ball_effect.is_play())
		{
			CSingletonMonobehaviour<CEffectManager>.Instance.ref_pitcher_magic_ball_effect.stop();
		}
		
		if (CSingletonMonobehaviour<CPlayManager>.Instance.play_type == CPlayManager.PLAY_TYPE.NORMAL)
		{
		    // The count is increased before the throw, which is why CHitState marks slot
		    // pitch_count - 1.
		    CSingletonMonobehaviour<CPlayManager>.Instance.increase_pitching_count();
		}
		else
		{
			CSingletonMonobehaviour<CPlayManager>.Instance.increase_bonus_pitching_count();
		}

		CSingletonMonobehaviour<CUIManager>.Instance
			.get_component<CGameTop>().update_mode_100_ball_count();
		
		if (CSingletonMonobehaviour<CPlayManager>.Instance.mode == CPlayManager.GAME_MODE.CLASSIC ||
		    CSingletonMonobehaviour<CPlayManager>.Instance.mode == CPlayManager.GAME_MODE.ONE_OUT)
		{
			CSingletonMonobehaviour<CPlayManager>.Instance.pitcher.play_animation(ANIMATION_TYPE.IDEL_THROW_BEGEN_BALL_ON_TRACKING, 0);
			
			// CLASSIC and ONE_OUT wait 0.9 s for the pitcher's wind-up before the ball leaves.
			yield return new WaitForSeconds(0.9f);
			
			CSingletonMonobehaviour<CUIManager>.Instance.get_component<CGame>().text_effect.set_visible_all(false);
		}
		else if (CSingletonMonobehaviour<CPlayManager>.Instance.mode == CPlayManager.GAME_MODE.SPEED)
		{
			CSingletonMonobehaviour<CPlayManager>.Instance.pitching_machine.play_animation();
		}

		CSingletonMonobehaviour<CPlayManager>.Instance.throw_ball(ball_duration);

		CSingletonMonobehaviour<CPlayManager>.Instance.on_pitching_began();

		// Both calls use the name string because StopCoroutine with a string stops only coroutines
		// started by name. This keeps a single strike checker running per pitch.
		StopCoroutine("routine_check_strike");
		StartCoroutine("routine_check_strike");
	}
	
	/// <summary>
	/// Checks the ball every frame, starting the frame after the throw, until it ends the pitch as
	/// a strike.
	/// </summary>
	private IEnumerator routine_check_strike ()
	{
		while (true)
		{
			yield return null;
			
			// 볼이 보이지 않는 상황에는 체크하지 않는다.
            if (! CSingletonMonobehaviour<CPlayManager>.Instance.current_ball.gameObject.activeSelf)
            {	
                continue;
            }
            
			// 항상 볼은 위치가 InvisiblePosition보다 작으면 강제로 비활성화 시킨다.
			if (CSingletonMonobehaviour<CPlayManager>.Instance.current_ball.transform.position.z < CSingletonMonobehaviour<CPlayManager>.Instance.InvisiblePosition)
			{
				// Both thresholds are checked in the same frame, so a ball past both is hidden and
				// called a strike in one pass.
				CSingletonMonobehaviour<CPlayManager>.Instance.current_ball.set_visible(false);
			}
			
			// 포수 위치보다 작으면 스윙에 실패로 간주한다.
			if (CSingletonMonobehaviour<CPlayManager>.Instance.current_ball.transform.position.z < CSingletonMonobehaviour<CPlayManager>.Instance.CatcherPosition)
			{
				on_strike();

				// The loop ends after one strike, so on_strike runs at most once per started
				// checker.
				break;
			}
		}
	}
}
