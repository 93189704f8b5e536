/*
 * Shows four of the owner's lifetime records as grouped numbers: best score, longest distance,
 * total home runs and best combo. For example, 1500 appears as 1,500 under a culture that groups
 * with commas. Awake caches the labels, and refresh must come after it; each refresh reads the
 * values again.
 */
using UnityEngine;

public class CMainRecords : MonoBehaviour {
	
	private UILabel no_bestscore;
	private UILabel no_longest;
	private UILabel no_homerun;
	private UILabel no_combo;
	
	void Awake(){
		no_bestscore = transform.FindChild("no_bestscore").GetComponent<UILabel>();
		no_longest = transform.FindChild("no_longest").GetComponent<UILabel>();
		no_homerun = transform.FindChild("no_homerun").GetComponent<UILabel>();
		no_combo = transform.FindChild("no_combo").GetComponent<UILabel>();
	}
	
	public void refresh(){
		no_bestscore.text = CSingleton<CUserManager>.Instance.owner.best_score.ToString("N0");
		no_longest.text = CSingleton<CUserManager>.Instance.owner.best_distance.ToString("N0");
		no_homerun.text = CSingleton<CUserManager>.Instance.owner.total_homerun.ToString("N0");
		no_combo.text = CSingleton<CUserManager>.Instance.owner.best_combo.ToString("N0");
	}
}
