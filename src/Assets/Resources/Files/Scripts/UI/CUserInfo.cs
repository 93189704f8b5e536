using UnityEngine;

/// <summary>
/// 다른 유저 정보 (랭킹 보드에서 선택)
/// </summary>
public class CUserInfo : MonoBehaviour
{
	UILabel		user_name;
	UILabel		rank;
	UILabel		score;
	UISprite	flag;
	UISprite	grade;
	UILabel		level;
	UILabel		character;
	UILabel		bat;
	UILabel		best_character_level;
	UILabel		best_bat_level;
	UILabel		total_homerun;

	void Awake()
	{
		user_name				= transform.FindChild( "name" ).GetComponent<UILabel>();
		rank					= transform.FindChild( "rank" ).GetComponent<UILabel>();
		score					= transform.FindChild( "point" ).GetComponent<UILabel>();
		flag					= transform.FindChild( "flag" ).GetComponent<UISprite>();
		grade					= transform.FindChild( "grade" ).GetComponent<UISprite>();
		level					= transform.FindChild( "level" ).GetComponent<UILabel>();
		character				= transform.FindChild( "character" ).GetComponent<UILabel>();
		bat						= transform.FindChild( "bat" ).GetComponent<UILabel>();
		best_character_level	= transform.FindChild( "best_character_level" ).GetComponent<UILabel>();
		best_bat_level			= transform.FindChild( "best_bat_level" ).GetComponent<UILabel>();
		total_homerun			= transform.FindChild( "total_homerun" ).GetComponent<UILabel>();

		CUIManager.add_button_event( transform.FindChild( "button_back" ).gameObject, gameObject, "on_back" );
	}

	public void update_user_game_info( UserGameInfo info )
	{
		level.text					= info.account_level.ToString();
		character.text				= item_text( info.current_char_idx, info.current_char_level );
		bat.text					= item_text( info.current_bat_idx, info.current_bat_level );
		best_character_level.text	= info.best_char_level.ToString();
		best_bat_level.text			= info.best_bat_level.ToString();
		total_homerun.text			= info.total_homerun_count.ToString( "N0" );
	}

	public void update_user_rank_info( UserRankInfo info )
	{
		user_name.text	= info.nickname;
		rank.text		= info.rank.ToString();
		score.text		= info.score.ToString( "N0" );
		flag.spriteName	= RefNationFlag.get_resources_name( info.flag_number );
		grade.spriteName	= RefNetworkTier.get_resource_name( info.multiplay_rank, RefNetworkTier.TIRE_SIZE.SMALL );
	}

	public static void show()
	{
		CSingletonMonobehaviour<CUIManager>.Instance.show( UI_STATE.USER_INFO );
	}

	string item_text( int idx, int item_level )
	{
		if( !CSingletonMonobehaviour<CTableManager>.Instance.items.ContainsKey( idx ) )
			return string.Empty;

		return string.Format( "{0} Lv.{1}", CSingletonMonobehaviour<CTableManager>.Instance.items[ idx ].name, item_level );
	}

	void on_back()
	{
		CSingletonMonobehaviour<CUIManager>.Instance.hide( UI_STATE.USER_INFO );
	}

	void on_backbutton()
	{
		on_back();
	}
}
