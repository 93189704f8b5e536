/*
 * Shows the remaining pitch count for the ball-limited mode, reading the limits and counts from
 * the play manager on each refresh.
 */
using UnityEngine;

public class CGameTopCountBall : MonoBehaviour {
	private UILabel count;

	private void Awake() {
		this.count = this.transform.FindChild ("no").GetComponent<UILabel> ();
	}

	public void reset() {
		// Before any pitch, the label shows the full limit.
		this.count.text = CSingletonMonobehaviour<CPlayManager>.Instance.Mode_100_ball_MaxPitchingCount.ToString ();
	}

	public void refresh() {
		// Ignored while hidden, so calls made in other modes change nothing.
		if (!this.gameObject.activeSelf) {
			return;
		}

		int remain_count = 0;
		// Default play counts down from the normal limit, and any other play type uses the bonus
		// limit and bonus pitches; for example, a limit of 100 with 37 pitches shows 63. Nothing
		// clamps the result, so a count above the limit shows a negative number.
		if (CSingletonMonobehaviour<CPlayManager>.Instance.play_type == CPlayManager.PLAY_TYPE.DEFAULT) {
			remain_count = CSingletonMonobehaviour<CPlayManager>.Instance.Mode_100_ball_MaxPitchingCount - CSingletonMonobehaviour<CPlayManager>.Instance.play_record.pitch_count;
		} else {
			remain_count = CSingletonMonobehaviour<CPlayManager>.Instance.Mode_100_ball_MaxBonusPitchingCount - CSingletonMonobehaviour<CPlayManager>.Instance.play_record.bonus_pitch_count;
		}

		this.count.text = remain_count.ToString ();
	}
}
