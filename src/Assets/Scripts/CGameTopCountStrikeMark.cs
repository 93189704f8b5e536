/*
 * Turns a single strike marker, the object's first child, on or off.
 */
using UnityEngine;

public class CGameTopCountStrikeMark : MonoBehaviour {
	private GameObject strike;

	private void Awake () {
		// GetChild(0) throws if the object has no children.
		this.strike = this.transform.GetChild (0).gameObject;
	}
	
	public void refresh(CGameTopCountStrike.MARK_TYPE type) {
		if (type == CGameTopCountStrike.MARK_TYPE.NONE) {
			this.strike.SetActive (false);
		} else if (type == CGameTopCountStrike.MARK_TYPE.STRIKE) {
			this.strike.SetActive(true);
		}
	}
}
