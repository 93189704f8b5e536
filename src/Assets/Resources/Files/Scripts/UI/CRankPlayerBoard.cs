/*
 * Board of three player-ranking rows that open a player's profile when tapped. Awake builds one
 * Slot per "ranking" child, wires each row root to its own handler and caches the loading
 * indicator. A row's refresh stores the UserRankInfo it displays. The tap handler later reads that
 * stored info to request the user's game info from the server. On success it passes both the game
 * info and the stored info to the user info screen.
 */
using UnityEngine;

public class CRankPlayerBoard : MonoBehaviour {
#region Classes
	[System.Serializable]
	public class	Slot
	{		
		UISprite slot;
		UISprite grade;
		UISprite nation;
		UILabel	rank;
		UILabel	user_name;
		UILabel	score;
		UISprite platform;
		UILabel	level;

		/// <summary>
		/// Row root; it is also the tap target wired in Awake.
		/// </summary>
		public UnityEngine.Transform	root	{	get;	private set;	}
		/// <summary>
		/// The last info passed to refresh. It is null until refresh runs, and the tap handlers
		/// read its user_idx.
		/// </summary>
		public 	UserRankInfo			user_rank_info		{	get;	private set;	}

		public Slot( Transform root )
		{
			this.root	= root;

			slot		= root.GetComponent<UISprite>();
			grade		= root.FindChild( "grade" ).GetComponent<UISprite>();
			nation		= root.FindChild( "flag" ).GetComponent<UISprite>();
			rank		= root.FindChild( "rank" ).GetComponent<UILabel>();
			user_name	= root.FindChild( "name" ).GetComponent<UILabel>();
			score		= root.FindChild( "point" ).GetComponent<UILabel>();
			platform	= root.FindChild( "icon" ).GetComponent<UISprite>();
			level		= root.FindChild( "level" ).GetComponent<UILabel>();
		}

		public void initialize()
		{
			slot.gameObject.SetActive( false );
		}

		/// <summary>
		/// Both game types fill the same labels and differ only in the tier grade: single play uses
		/// multiplay_rank, multi play uses rank. For any other game type the labels keep their old
		/// text, but the info is still stored and the row shown. Top-three rows keep their own
		/// background and score colour.
		/// </summary>
		public	void refresh( CPlayManager.GAME_TYPE game_type, UserRankInfo info, bool top3 = false)
		{
			if(game_type == CPlayManager.GAME_TYPE.SINGLE_PLAY)
			{
				score.text			= info.score.ToString( "N0" );
				rank.text			= info.rank.ToString();
				user_name.text		= info.nickname;
				// Platform 1 shows the Android icon; any other value shows the iOS icon.
				platform.spriteName	= info.platform == 1 ? "icon_and" : "icon_ios";
				nation.spriteName	= RefNationFlag.get_resources_name( info.flag_number );
				grade.spriteName	= RefNetworkTier.get_resource_name( info.multiplay_rank, RefNetworkTier.TIRE_SIZE.SMALL );
				grade.MakePixelPerfect();
				// An account level of 0 leaves the level label empty.
				level.text			= (info.account_level != 0) ? info.account_level.ToString() : string.Empty;
			}
			else if(game_type == CPlayManager.GAME_TYPE.MULTI_PLAY)
			{
				score.text			= info.score.ToString( "N0" );
				rank.text			= info.rank.ToString();
				user_name.text		= info.nickname;
				platform.spriteName	= info.platform == 1 ? "icon_and" : "icon_ios";
				nation.spriteName	= RefNationFlag.get_resources_name( info.flag_number );
				grade.spriteName	= RefNetworkTier.get_resource_name( info.rank, RefNetworkTier.TIRE_SIZE.SMALL );
				grade.MakePixelPerfect();
				level.text			= (info.account_level != 0) ? info.account_level.ToString() : string.Empty;
			}

			user_rank_info		= info;

			if( top3 == false )
			{
				slot.spriteName	= info.me == 1 ? "back_rank_blue" : "back_flag";
				
				score.color		= info.me == 1 ? CMirotraUtility.hexToColor( "00D2FFFF" ) : CMirotraUtility.hexToColor( "9F9F9FFF" );
			}

			// With no level shown, the platform icon sits at y 0; otherwise it is raised to y 5.
			if(info.account_level == 0)
			{
				platform.transform.localPosition = new Vector3(100f, 0f, 0f);
			}
			else
			{
				platform.transform.localPosition = new Vector3(100f, 5f, 0f);
			}

			// Levels of 100 and above are drawn red, lower ones grey.
			level.color			= (info.account_level < 100) ? CMirotraUtility.hexToColor( "999999FF" ) : CMirotraUtility.hexToColor( "E20000FF" );

			slot.gameObject.SetActive( true );
		}
	}
#endregion
	
	public Slot[]	slot
	{
		get;
		private set;
	}
	
	private Transform	loading;

#region	Initialize
	void Awake()
	{		
		slot	= new Slot[3];
		slot[0]	= new Slot( transform.FindChild( "ranking1" ) );
		slot[1]	= new Slot( transform.FindChild( "ranking2" ) );
		slot[2]	= new Slot( transform.FindChild( "ranking3" ) );

		loading	= transform.FindChild( "loading" );
		
		CUIManager.add_button_event( slot[0].root.gameObject,		gameObject, "on_show_user_info_1" );
		CUIManager.add_button_event( slot[1].root.gameObject,		gameObject, "on_show_user_info_2" );
		CUIManager.add_button_event( slot[2].root.gameObject,		gameObject, "on_show_user_info_3" );
	}
#endregion

	public	void	show_loading( bool active )
	{
		loading.gameObject.SetActive( active );
	}

	/// <summary>
	/// Shows the loading overlay while the server request runs. The callback hides it whether or
	/// not the call succeeded, and only a result of 0 opens the user info screen. The second and
	/// third handlers do the same for their own slot.
	/// </summary>
	void on_show_user_info_1()
	{
		CLoading.show();
		// slot[0] is read again inside the callback. If the row was refreshed before the reply
		// arrived, its new info is what reaches the user info screen.
		CSingletonMonobehaviour<CApiUser>.Instance.load_user_game_info( slot[0].user_rank_info.user_idx, delegate( int result, UserGameInfo user_info ) 
		{
			if(result == 0)
			{
				CSingletonMonobehaviour<CUIManager>.Instance.get_component<CUserInfo>().update_user_game_info( user_info );
				CSingletonMonobehaviour<CUIManager>.Instance.get_component<CUserInfo>().update_user_rank_info( slot[0].user_rank_info );
				CUserInfo.show();
			}

			CLoading.hide();
		});
	}

	void on_show_user_info_2()
	{
		CLoading.show();
		CSingletonMonobehaviour<CApiUser>.Instance.load_user_game_info( slot[1].user_rank_info.user_idx, delegate( int result, UserGameInfo user_info ) 
		{
			if(result == 0)
			{
				CSingletonMonobehaviour<CUIManager>.Instance.get_component<CUserInfo>().update_user_game_info( user_info );
				CSingletonMonobehaviour<CUIManager>.Instance.get_component<CUserInfo>().update_user_rank_info( slot[1].user_rank_info );
				CUserInfo.show();
			}
			
			CLoading.hide();
		});
	}

	void on_show_user_info_3()
	{
		CLoading.show();
		CSingletonMonobehaviour<CApiUser>.Instance.load_user_game_info( slot[2].user_rank_info.user_idx, delegate( int result, UserGameInfo user_info )
		{
			if(result == 0)
			{
				CSingletonMonobehaviour<CUIManager>.Instance.get_component<CUserInfo>().update_user_game_info( user_info );
				CSingletonMonobehaviour<CUIManager>.Instance.get_component<CUserInfo>().update_user_rank_info( slot[2].user_rank_info );
				CUserInfo.show();
			}
			
			CLoading.hide();
		});
	}
}
