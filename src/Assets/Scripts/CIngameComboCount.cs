/*
 * Shows the current combo count and a localized power bonus line, and hides all three labels
 * whenever the combo is zero or less.
 */
using UnityEngine;
using System.Collections;

public class CIngameComboCount : MonoBehaviour {
	private UILabel txt_combo;
	private UILabel num_combo;
	private UILabel num_combo_power;

	private void Awake() {
		this.txt_combo = this.transform.FindChild("txt_combo").GetComponent<UILabel>();
		this.num_combo = this.transform.FindChild("num_combo").GetComponent<UILabel>();
		this.num_combo_power = this.transform.FindChild("num_combo_power").GetComponent<UILabel>();
		// The localize component on the power label is disabled so that the text composed in
		// update_combo stays in place.
		this.num_combo_power.GetComponent<UILocalize>().enabled = false;
	}

	public void refresh() {
		// Resets to a zero combo, which hides the labels.
		this.update_combo (0);
	}

	public void update_combo(int count) {
		this.num_combo.text = count.ToString ();
		// Both labels are written even for zero; a count of 5 gives the localized power text
		// followed by +5%.
		this.num_combo_power.text = string.Format("{0} +{1}%", Localization.Get("game_score_power"), count.ToString());
		if (count <= 0) {
			this.set_visible(false);
			return;
		}
		// Switching off and then on fires the disable and enable callbacks again, so effects that
		// start on enable replay for each new positive count.
		this.set_visible (false);
		this.set_visible (true);
	}
	
	private IEnumerator routine_play_tween() {
		this.set_visible (true);
		yield return new WaitForSeconds(1.0f);
		this.set_visible (false);
	}

	private void set_visible(bool flag) {
		this.txt_combo.gameObject.SetActive(flag);
		this.num_combo.gameObject.SetActive(flag);
		this.num_combo_power.gameObject.SetActive (flag);
	}
}
