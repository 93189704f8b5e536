/*
 * Holds labels for the score and for a remaining/total home run pair, with a switch that shows or
 * hides the pair and its divider.
 */
using UnityEngine;

public class CIngamePitchingCount : MonoBehaviour {
	private UILabel num_score;
	private UILabel num_homerun_rest;
	private UILabel num_homerun_mode;

	private UISprite img_divided;

	private void Awake () {
		this.num_score = this.transform.FindChild("num_score").GetComponent<UILabel>();
		this.num_homerun_rest = this.transform.FindChild ("num_homerun_rest").GetComponent<UILabel> ();
		this.num_homerun_mode = this.transform.FindChild ("num_homerun_mode").GetComponent<UILabel> ();

		this.img_divided = this.transform.FindChild ("img_divided").GetComponent<UISprite> ();
	}

	/// <summary>
	/// Writes only the score label.
	/// </summary>
	public void refresh(int score) {
		this.num_score.text = score.ToString();
	}

	/// <summary>
	/// Remaining and total go to separate labels; for example, 3 and 10 show as 3 and 10 on either
	/// side of the divider.
	/// </summary>
	public void refresh(int remain_count, int total_count) {
		this.num_homerun_rest.text = remain_count.ToString ();
		this.num_homerun_mode.text = total_count.ToString ();
	}

	/// <summary>
	/// The score label is not affected.
	/// </summary>
	public void set_visible(bool flag) {
		this.num_homerun_rest.gameObject.SetActive (flag);
		this.num_homerun_mode.gameObject.SetActive (flag);
		this.img_divided.gameObject.SetActive (flag);
	}
}
