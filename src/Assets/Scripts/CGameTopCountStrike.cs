/*
 * Holds one strike mark per child, in sibling order, for the one-out mode, and sets the marks by
 * index.
 */
using UnityEngine;
using System.Collections.Generic;

public class CGameTopCountStrike : MonoBehaviour {
	public enum MARK_TYPE : byte {
		NONE,
		STRIKE
	}
	
	private List<CGameTopCountStrikeMark> strike_count;
	
	private void Awake () {
		this.strike_count = new List<CGameTopCountStrikeMark>();
		this.strike_count.Clear();
		
		for(int i=0;i<this.transform.childCount;i++) {
			this.strike_count.Add(this.transform.GetChild(i).gameObject.AddComponent<CGameTopCountStrikeMark>());
		}
	}
	
	public void reset() {
		// Clearing takes effect only while active, since refresh returns early on a hidden object.
		for(int i=0,max=this.strike_count.Count;i<max;i++) {
			this.refresh(i, CGameTopCountStrike.MARK_TYPE.NONE);
		}
	}
	
	public void refresh(int index, CGameTopCountStrike.MARK_TYPE type) {
		// Dropped while hidden; an index at or beyond the child count throws.
		if (!this.gameObject.activeSelf) {
			return;
		}

		this.strike_count[index].refresh(type);
	}
}
