/*
 * Keeps one mark per child, in sibling order, and sets the marks by index. Unlike
 * CGameTopCountHomerun, it does not check whether the object is active, so updates apply even
 * while it is hidden.
 */
using UnityEngine;
using System.Collections.Generic;

public class CHomerunCount : MonoBehaviour {
	public enum MARK_TYPE : byte {
		NONE,
		HOMERUN,
		HIT,
		STRIKE,
		FOUL
	}

	private List<CHomerunCountMark> homerun_count;

	private void Awake () {
		this.homerun_count = new List<CHomerunCountMark>();
		
		for(int i=0;i<this.transform.childCount;i++) {
			this.homerun_count.Add(this.transform.GetChild(i).gameObject.AddComponent<CHomerunCountMark>());
		}
	}

	public void reset() {
		for(int i=0,max=this.homerun_count.Count;i<max;i++) {
			this.refresh(i, CHomerunCount.MARK_TYPE.NONE);
		}
	}

	/// <summary>
	/// An index at or past the child count throws.
	/// </summary>
	public void refresh(int index, CHomerunCount.MARK_TYPE type) {
		this.homerun_count[index].refresh(type);
	}
}
