/*
 * Handles a strike inside the play state machine. On entry it clears the latest-homerun flag and
 * the combo, and marks the strike on the game-top counters. In standard play it also raises the
 * strike count. It then hides the distance and new-record text and starts a coroutine. After a
 * delay that depends on the mode, the coroutine either ends the game through gameover or hides all
 * text effects and switches back to READY. A swing during this state only records the ball's z
 * position and shows the swing message.
 */
using System.Collections; // IEnumerator
using UnityEngine; // MonoBehaviour

public class CStrikeState : MonoBehaviour, IPlayState {
	void IPlayState.on_enter() {
		// The homerun flag is cleared and a combo of 0 is recorded before any counter is touched.
		CSingletonMonobehaviour<CPlayManager>.Instance.set_latest_homerun(false);
		CSingletonMonobehaviour<CPlayManager>.Instance.record_combo(0);

		if(CSingletonMonobehaviour<CPlayManager>.Instance.play_type == CPlayManager.PLAY_TYPE.STANDARD)
		{
			// The marker index is pitch_count minus one. With pitch_count at 3, the third marker
			// (index 2) is set to STRIKE.
			CSingletonMonobehaviour<CUIManager>.Instance.get_component<CGameTop>().update_homerun_count(CSingletonMonobehaviour<CPlayManager>.Instance.play_record.pitch_count - 1, CGameTopCountHomerun.MARK_TYPE.STRIKE);
			
			// The increment must happen before the next line, so that strike_count - 1 points at
			// the strike just added. The first strike gives a count of 1, which marks one-out slot
			// 0. The coroutine's ONE_OUT check also reads this updated count.
			CSingletonMonobehaviour<CPlayManager>.Instance.play_record.update_strike_count(1);
			CSingletonMonobehaviour<CUIManager>.Instance.get_component<CGameTop>().update_mode_one_out_count(CSingletonMonobehaviour<CPlayManager>.Instance.play_record.strike_count - 1, CGameTopCountStrike.MARK_TYPE.STRIKE);
		}
		else
		{
			// Non-standard play marks the bonus counter with the same minus-one offset and leaves
			// strike_count unchanged.
			CSingletonMonobehaviour<CUIManager>.Instance.get_component<CGameTop>().update_bonus_count(CSingletonMonobehaviour<CPlayManager>.Instance.play_record.bonus_pitch_count - 1, CGameTopCountHomerun.MARK_TYPE.STRIKE);
		}

		CSingletonMonobehaviour<CUIManager>.Instance.get_component<CGame>().text_effect.hide_homerun_distance();
		CSingletonMonobehaviour<CUIManager>.Instance.get_component<CGame>().text_effect.set_visible_newrecord(RECORD_TYPE.LONGEST, false, 0);
		// Started last, so every UI update above is already applied before the delay begins.
		StartCoroutine(routine_moveto_next_state());
	}

	//! 타격키를 입력받았을 경우 호출
	void IPlayState.on_swing() {
		// A swing here changes no state; it only stores the ball's current z position on
		// CPlayManager.
		CSingletonMonobehaviour<CPlayManager>.Instance.swing_ball_position = CSingletonMonobehaviour<CPlayManager>.Instance.current_ball.transform.position.z;
		CSingletonMonobehaviour<CUIManager>.Instance.get_component<CGame>().text_effect.show_swing_message();
	}

	/// <summary>
	/// Waits for a mode-dependent delay, then checks the end condition for the current mode and
	/// play type. Each game-ending branch calls gameover(1.0f) and leaves through yield break, so
	/// READY is entered only when no end condition holds.
	/// </summary>
	IEnumerator routine_moveto_next_state() {
		// The default of one second also covers any mode other than the three tested below.
		float duration = 1.0f;
		if (CSingletonMonobehaviour<CPlayManager>.Instance.mode == CPlayManager.GAME_MODE.CLASSIC || CSingletonMonobehaviour<CPlayManager>.Instance.mode == CPlayManager.GAME_MODE.ONE_OUT)
		{
			duration = 1.0f;
		}
		else if (CSingletonMonobehaviour<CPlayManager>.Instance.mode == CPlayManager.GAME_MODE.SPEED)
		{
			// Even with zero seconds, the yield suspends the coroutine once before the checks run.
			duration = 0.0f;
		}

		yield return new WaitForSeconds(duration);
		
		if (CSingletonMonobehaviour<CPlayManager>.Instance.mode == CPlayManager.GAME_MODE.CLASSIC)
		{
			if (CSingletonMonobehaviour<CPlayManager>.Instance.play_type == CPlayManager.PLAY_TYPE.STANDARD )
			{
				if (CSingletonMonobehaviour<CPlayManager>.Instance.is_over_pitchingcount()) {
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
                if (CSingletonMonobehaviour<CPlayManager>.Instance.play_type == CPlayManager.PLAY_TYPE.STANDARD)
                {
                    // Standard one-out play ends once the strike count reaches the maximum. With a
                    // maximum of 3, the third strike ends the game.
                    if (CSingletonMonobehaviour<CPlayManager>.Instance.play_record.strike_count >= CSingletonMonobehaviour<CPlayManager>.Instance.Mode_One_Out_MaxStrikeCount)
                    {
                        CSingletonMonobehaviour<CPlayManager>.Instance.gameover(1.0f);
                        yield break;
                    }
                }
                else
                {
                    // In non-standard one-out play, any strike ends the game with no count check.
                    CSingletonMonobehaviour<CPlayManager>.Instance.gameover(1.0f);
                    yield break;
                }
		}
		else if (CSingletonMonobehaviour<CPlayManager>.Instance.mode == CPlayManager.GAME_MODE.SPEED)
		{
			if (CSingletonMonobehaviour<CPlayManager>.Instance.play_type == CPlayManager.PLAY_TYPE.STANDARD)
			{
				// Speed mode ends standard play when pitch_count reaches
				// Mode_100_ball_MaxPitchingCount. Bonus play is checked against bonus_pitch_count
				// and its own maximum.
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

		// This is reached only when no end condition held. All text effects are hidden before
		// returning to READY.
		CSingletonMonobehaviour<CUIManager>.Instance.get_component<CGame>().text_effect.set_visible_all(false);
		CSingletonMonobehaviour<CPlayManager>.Instance.change_state(CPlayManager.PLAY_STATE.READY);
	}
}
