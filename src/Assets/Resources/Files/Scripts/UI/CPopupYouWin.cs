/*
 * Popup shown after the player passes another Facebook user on the score list. refresh reads the
 * stored rank from the Facebook manager and shows the passed user one place below the player. It
 * then clears the stored rank values and posts a notification to that user through the Graph API.
 * show makes the popup visible before refresh runs, and OK or the back button hides it.
 */
using UnityEngine;

public class CPopupYouWin : MonoBehaviour {
#region Classes
	/// <summary>
	/// Holds the rank, picture, name and score widgets found under one slot root.
	/// </summary>
	public class Slot
	{
		public	UILabel		rank;
		public	UITexture	picture;
		public	UILabel		name;
		public	UILabel		score;
		
		public Slot( Transform root )
		{
			rank			= root.FindChild( "rank" ).GetComponent<UILabel>();
			picture			= root.FindChild( "picture" ).GetComponent<UITexture>();
			name			= root.FindChild( "name" ).GetComponent<UILabel>();
			score			= root.FindChild( "score" ).GetComponent<UILabel>();
		}
	}
#endregion

#region Private Variables
	private Slot		other;
	private Slot		mine;
#endregion

	void Awake() 
	{
		CUIManager.add_button_event( transform.FindChild( "button_ok" ).gameObject,	gameObject, "on_ok" );	
		
		other			= new Slot( transform.FindChild( "slot01" ) );
		mine			= new Slot( transform.FindChild( "slot02" ) );
	}

	public void refresh()
	{
		int			rank		= CSingletonMonobehaviour<CFacebookManager>.Instance.rank;
		// The stored rank is used as an index into the application score list, and that entry is
		// the user being shown as passed.
		FB_Score	info		= SA_Singleton<SPFacebook>.Instance.applicationScoreList[rank];
		
		// Ranks show 1-based: with a stored rank of 0, the player shows as 1 and the passed user
		// as 2.
		other.rank.text			= ( rank + 2 ).ToString();
		other.picture.mainTexture	= info.GetProfileImage( FB_ProfileImageSize.square );
		other.name.text			= info.UserName;
		other.score.text		= CSingletonMonobehaviour<CFacebookManager>.Instance.get_score_by_user_id( info.UserId ).ToString( "N0" );
		
		mine.rank.text			= ( rank + 1 ).ToString();
		mine.picture.mainTexture	= CSingletonMonobehaviour<CFacebookManager>.Instance.get_user_info().GetProfileImage( FB_ProfileImageSize.square );
		mine.name.text			= CSingletonMonobehaviour<CFacebookManager>.Instance.get_user_info().Name;
		mine.score.text			= CSingletonMonobehaviour<CFacebookManager>.Instance.get_score_by_user_id( CSingletonMonobehaviour<CFacebookManager>.Instance.get_user_id() ).ToString( "N0" );

		// Both values are cleared after use, so the stored rank is consumed once per show.
		CSingletonMonobehaviour<CFacebookManager>.Instance.rank			= 0;
		CSingletonMonobehaviour<CFacebookManager>.Instance.prev_rank	= 0;

		// The request posts to the passed user's notifications and tags the current player by user
		// id in the template; the reply goes to callback_you_win.
		SA_Singleton<SPFacebook>.Instance.FB.API( string.Format( "/{0}/notifications?access_token=YOUR_FACEBOOK_APP_ID|YOUR_FACEBOOK_APP_SECRET&template=@[{1}] just passed your high score" , info.UserId ,CSingletonMonobehaviour<CFacebookManager>.Instance.get_user_id() ) , FB_HttpMethod.POST , callback_you_win );
	}

	public static void show()
	{
		CSingletonMonobehaviour<CUIManager>.Instance.show( UI_STATE.POPUP_YOUWIN );
		CSingletonMonobehaviour<CUIManager>.Instance.get_component<CPopupYouWin>().refresh();
	}


	void on_ok()
	{
		CSingletonMonobehaviour<CUIManager>.Instance.hide( UI_STATE.POPUP_YOUWIN );
	}
	
	void on_backbutton()
	{
		on_ok();
	}

	void callback_you_win( FB_Result result )
	{

	}
}
