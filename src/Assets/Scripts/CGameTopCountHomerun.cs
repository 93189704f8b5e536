/*
 * Keeps one mark per child object, in sibling order, and sets the marks by index.
 */
using UnityEngine;
using System.Collections.Generic;

public class CGameTopCountHomerun : MonoBehaviour {
	public enum MARK_TYPE : byte {
		NONE,
		HOMERUN,
		HIT,
		STRIKE,
		FOUL
	}

	private List<CGameTopCountHomerunMark> homerun_count;

	private void Awake () {
		this.homerun_count = new List<CGameTopCountHomerunMark>();
		this.homerun_count.Clear();
		
		// List index i matches child i, so callers' indexes follow the hierarchy order of the
		// children.
		for(int i=0;i<this.transform.childCount;i++) {
			this.homerun_count.Add(this.transform.GetChild(i).gameObject.AddComponent<CGameTopCountHomerunMark>());
		}
	}

	public void reset() {
		// Clears every mark, but only while active, since refresh returns early otherwise.
		for(int i=0,max=this.homerun_count.Count;i<max;i++) {
			this.refresh(i, CGameTopCountHomerun.MARK_TYPE.NONE);
		}
	}

	public void refresh(int index, CGameTopCountHomerun.MARK_TYPE type) {
		// Calls made while the object is hidden are dropped; an index at or past the child count
		// throws.
		if (!this.gameObject.activeSelf) {
			return;
		}

		this.homerun_count[index].refresh(type);
	}
}
