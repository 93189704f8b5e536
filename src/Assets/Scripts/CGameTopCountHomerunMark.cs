/*
 * Shows one result mark by switching its homerun, out and hit children on and off.
 */
using UnityEngine;

public class CGameTopCountHomerunMark : MonoBehaviour {
	private GameObject homerun;
	private GameObject outs;
	private GameObject hit;

	private void Awake () {
		this.homerun = this.transform.FindChild("homerun").gameObject;
		this.outs = this.transform.FindChild ("out").gameObject;
		this.hit = this.transform.FindChild ("hit").gameObject;
	}

	public void refresh(CGameTopCountHomerun.MARK_TYPE type) {
		// Only NONE turns anything off; the other types switch one child on and leave the rest as
		// they were, so marks add up until the next NONE. STRIKE and FOUL both light the out
		// child.
		if (type == CGameTopCountHomerun.MARK_TYPE.NONE) {
			this.homerun.SetActive (false);
			this.outs.SetActive (false);
			this.hit.SetActive (false);
		} else if (type == CGameTopCountHomerun.MARK_TYPE.HOMERUN) {
			this.homerun.SetActive(true);
		} else if (type == CGameTopCountHomerun.MARK_TYPE.STRIKE) {
			this.outs.SetActive(true);
		} else if (type == CGameTopCountHomerun.MARK_TYPE.HIT) {
			this.hit.SetActive (true);
		} else if (type == CGameTopCountHomerun.MARK_TYPE.FOUL) {
			this.outs.SetActive(true);
		}
	}
}
