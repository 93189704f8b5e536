/*
 * Drives the in-game top bar. Awake finds the child widgets once and attaches the counter and item
 * components to their objects. refresh then rebuilds the bar for the current play mode from the
 * play manager and user data. Only the counter that fits the mode is shown, and each counter
 * ignores updates while inactive, so the update_* forwarders change only the visible one. Score
 * changes go through a coroutine, so a later call cancels a pending delayed one, and a profile
 * picture is requested from the Facebook manager and filled in when its load event fires.
 */
using UnityEngine;

public class CGameTop : MonoBehaviour {
	/// <summary>
	/// Created in Awake on the "items" child and refreshed and shown by refresh.
	/// </summary>
	public CGameTopItems use_items { get; private set;}

	private UILocalize title_bestscore;
	private UILocalize title_score;

	private UILabel num_bestscore;
	private UILabel num_score;

	private CGameTopCountHomerun homerun_count;

	private UILabel bonus_txt;

	private CGameTopCountHomerun bonus_count;
	private CGameTopCountBall ball_count;
	private CGameTopCountStrike strike_count;

	private UITexture picture;

	/// <summary>
	/// The two buff widgets, taken in Awake from "buff1" and "buff2" and passed to the game manager
	/// in refresh.
	/// </summary>
	private Transform[] buffs = new Transform[2];

	private void Awake () {
		this.title_bestscore = this.transform.FindChild("title_bestscore").GetComponent<UILocalize> ();
		this.title_score = this.transform.FindChild("title_score").GetComponent<UILocalize> ();

		this.num_bestscore = this.transform.FindChild ("num_bestscore").GetComponent<UILabel> ();
		this.num_score = this.transform.FindChild ("num_score").GetComponent<UILabel> ();

		GameObject gameObject_homerun_count = this.transform.FindChild ("homerun").gameObject;
		// The counters are added at runtime rather than found, so each child gets a new component
		// whose own Awake collects that child's marks.
		this.homerun_count = gameObject_homerun_count.AddComponent<CGameTopCountHomerun> ();

		this.bonus_txt = this.transform.FindChild ("txt").GetComponent<UILabel> ();

		GameObject gameObject_bonus_count = this.transform.FindChild("bonus").gameObject;
		// The bonus row reuses the home run counter type on a different child.
		this.bonus_count = gameObject_bonus_count.AddComponent<CGameTopCountHomerun> ();

		GameObject gameObject_ball_count = this.transform.FindChild("ball").gameObject;
		this.ball_count = gameObject_ball_count.AddComponent<CGameTopCountBall> ();

		GameObject gameObject_strike_count = this.transform.FindChild("strike").gameObject;
		this.strike_count = gameObject_strike_count.AddComponent<CGameTopCountStrike> ();
		
		GameObject gameObject_items = this.transform.FindChild ("items").gameObject;
		this.use_items = gameObject_items.AddComponent<CGameTopItems> ();

		this.picture = this.transform.FindChild ("picture").GetComponent<UITexture> ();

		this.buffs[0] = this.transform.FindChild("buff1");
		this.buffs[1] = this.transform.FindChild("buff2");
	}

	public void refresh() {
		// Every counter and the bonus text start hidden; the mode switch below turns on only the
		// ones its mode uses.
		this.homerun_count.gameObject.SetActive (false);

		this.bonus_txt.gameObject.SetActive (false);
		this.bonus_count.gameObject.SetActive (false);

		this.ball_count.gameObject.SetActive (false);

		this.strike_count.gameObject.SetActive (false);

		// Each case sets localization keys and sends OnLocalize so the titles re-read their text,
		// then activates and resets its counter. Activation must come first, because reset goes
		// through the counter's refresh, which returns early while the counter is inactive. A mode
		// outside these three leaves the titles and best score unchanged, with every counter
		// hidden.
		switch (CSingletonMonobehaviour<CPlayManager>.Instance.mode) {
			case CPlayManager.GAME_MODE.CLASSIC:
				this.title_bestscore.key = "game_top_bestscore";
				this.title_bestscore.SendMessage ("OnLocalize");

				this.title_score.key = "game_top_score";
				this.title_score.SendMessage ("OnLocalize");

				this.homerun_count.gameObject.SetActive (true);
				this.homerun_count.reset ();

				// Bonus marks appear only for single play in classic mode.
				if (CSingletonMonobehaviour<CPlayManager>.Instance.type == CPlayManager.GAME_TYPE.SINGLE_PLAY) {
					this.bonus_txt.gameObject.SetActive (true);
					this.bonus_count.gameObject.SetActive (true);
					this.bonus_count.reset ();
				}

				// N0 gives a grouped integer with no decimals; for example, 1234567 shows as
				// 1,234,567 under an English culture.
				this.num_bestscore.text = CSingleton<CUserManager>.Instance.owner.best_score.ToString("N0");
			break;
			case CPlayManager.GAME_MODE.ONE_OUT:
				this.title_bestscore.key = "game_top_bestscore";
				this.title_bestscore.SendMessage ("OnLocalize");
						
				this.title_score.key = "game_score_homerun";
				this.title_score.SendMessage ("OnLocalize");

				this.strike_count.gameObject.SetActive (true);
				this.strike_count.reset ();

				this.num_bestscore.text = CSingleton<CUserManager>.Instance.owner.mode_one_out_high_score.ToString("N0");
			break;
			case CPlayManager.GAME_MODE.SPEED:
				this.title_bestscore.key = "game_top_bestscore";
				this.title_bestscore.SendMessage ("OnLocalize");
						
				this.title_score.key = "game_score_homerun";
				this.title_score.SendMessage ("OnLocalize");

				this.ball_count.gameObject.SetActive (true);
				this.ball_count.reset ();

				this.num_bestscore.text = CSingleton<CUserManager>.Instance.owner.mode_100_ball_high_score.ToString("N0");
			break;
		}

		this.num_score.text = CMirotraUtility.ZERO;
		
		this.use_items.refresh ();
		this.use_items.gameObject.SetActive (true);

		// The new-record title is hidden at the start of each round.
		this.transform.FindChild("title_newrecord_total").gameObject.SetActive(false);

		// The handler below unsubscribes itself after the first load, so each refresh adds one
		// subscription that lasts only until the next image arrives.
		if( CSingletonMonobehaviour<CFacebookManager>.Instance.is_logged_in() && 
			CSingletonMonobehaviour<CFacebookManager>.Instance.get_user_info () != null )
		{
			CSingletonMonobehaviour<CFacebookManager>.Instance.get_user_info().OnProfileImageLoaded += OnProfileImageLoadedComplete;
			CSingletonMonobehaviour<CFacebookManager>.Instance.get_user_info().LoadProfileImage(FB_ProfileImageSize.square);
		}

		CSingletonMonobehaviour<CGameManager>.Instance.update_ui_buff_info(this.buffs, true);
	}

	public void hide_buff_ui() {
		this.buffs[0].gameObject.SetActive(false);
		this.buffs[1].gameObject.SetActive(false);
	}

	public void update_best_score(long score) {
		this.num_bestscore.text = score.ToString("N0");
	}

	public void update_score(long score, float delay = 0) {
		// Stopping all coroutines on this component cancels any earlier delayed update still
		// waiting, so only the latest score is written.
		this.StopAllCoroutines ();
		this.StartCoroutine (this.routine_update_score (score, delay));
	}

	private System.Collections.IEnumerator routine_update_score(long score, float delay) {
		yield return new WaitForSeconds (delay);

		this.num_score.text = score.ToString ("N0");
				
		// Turning the label off and on again fires its disable and enable callbacks, so anything
		// the label starts on enable runs again for the new score.
		this.num_score.gameObject.SetActive (false);
		this.num_score.gameObject.SetActive (true);
	}

	/// <summary>
	/// Like the other forwarders, this changes nothing unless that counter's object is active,
	/// which depends on the mode chosen in refresh.
	/// </summary>
	public void update_homerun_count(int index, CGameTopCountHomerun.MARK_TYPE type) {
		this.homerun_count.refresh (index, type);
	}

	public void update_bonus_count(int index, CGameTopCountHomerun.MARK_TYPE type) {
		this.bonus_count.refresh (index, type);
	}

	public void update_mode_one_out_count(int index, CGameTopCountStrike.MARK_TYPE type) {
		this.strike_count.refresh (index, type);
	}

	public void update_mode_100_ball_count() {
		this.ball_count.refresh ();
	}

	void OnProfileImageLoadedComplete(FB_UserInfo user){
		this.picture.mainTexture = user.GetProfileImage(FB_ProfileImageSize.square); 
		// Unsubscribing here keeps repeated refresh calls from piling handlers onto the same user
		// info.
		CSingletonMonobehaviour<CFacebookManager>.Instance.get_user_info().OnProfileImageLoaded -= OnProfileImageLoadedComplete;
	}
}
