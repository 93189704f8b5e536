/*
 * Fills one of five share-image layouts with the player's data. Three record layouts hold one, two
 * or three result rows, and the other two show level and character stats. Awake builds each layout
 * from its named child. refresh(type) hides every layout, then shows and fills only the one
 * matching the share type. Each layout reads the owner's data from the user manager, along with
 * the mounted character and bat items.
 */
using UnityEngine;
using System.Collections.Generic;

public class CScreenshot : MonoBehaviour {
#region Inspector Interface
	/// <summary>
	/// These fields are assigned in Awake, which replaces whatever the inspector held.
	/// </summary>
	[SerializeField]
	private ScreenshotRecord		sc_one;
	[SerializeField]
	private ScreenshotRecord		sc_two;
	[SerializeField]
	private ScreenshotRecord		sc_three;
	[SerializeField]
	private ScreenshotLevel			sc_lv;
	[SerializeField]
	private ScreenshotCharacter		sc_ch;
#endregion

#region Class
	/// <summary>
	/// Layout with a fixed number of result rows plus mounted character and bat info.
	/// </summary>
	[System.Serializable]
	public class ScreenshotRecord
	{
		public	Transform			root	{ get; private set; }

		private ResultSlot[]		record;
		
		private	MountInfo			info_character;
		private	MountInfo			info_bat;
		
		public ScreenshotRecord( Transform target, int record_count )
		{
			this.root	= target;
		
			Transform			box			= target.FindChild( "box" );
			
			// Only counts 1, 2 and 3 build rows; for any other count no row is built.
			record		= new ResultSlot[record_count];
			
			// Rows are found by numbered child names: count 2 uses img01, title01, score01 and
			// img02, title02, score02.
			if(record_count == 1)
			{
				record[0]	= new ResultSlot( box.FindChild( "img01" ).GetComponent<UISprite>(), box.FindChild( "title01" ).FindChild( "txt" ).GetComponent<UILabel>(), box.FindChild( "score01" ).FindChild( "txt" ).GetComponent<UILabel>() );
			}
			
			if(record_count == 2)
			{
				record[0]	= new ResultSlot( box.FindChild( "img01" ).GetComponent<UISprite>(), box.FindChild( "title01" ).FindChild( "txt" ).GetComponent<UILabel>(), box.FindChild( "score01" ).FindChild( "txt" ).GetComponent<UILabel>() );
				record[1]	= new ResultSlot( box.FindChild( "img02" ).GetComponent<UISprite>(), box.FindChild( "title02" ).FindChild( "txt" ).GetComponent<UILabel>(), box.FindChild( "score02" ).FindChild( "txt" ).GetComponent<UILabel>() );
			}
			
			if(record_count == 3)
			{
				record[0]	= new ResultSlot( box.FindChild( "img01" ).GetComponent<UISprite>(), box.FindChild( "title01" ).FindChild( "txt" ).GetComponent<UILabel>(), box.FindChild( "score01" ).FindChild( "txt" ).GetComponent<UILabel>() );
				record[1]	= new ResultSlot( box.FindChild( "img02" ).GetComponent<UISprite>(), box.FindChild( "title02" ).FindChild( "txt" ).GetComponent<UILabel>(), box.FindChild( "score02" ).FindChild( "txt" ).GetComponent<UILabel>() );
				record[2]	= new ResultSlot( box.FindChild( "img03" ).GetComponent<UISprite>(), box.FindChild( "title03" ).FindChild( "txt" ).GetComponent<UILabel>(), box.FindChild( "score03" ).FindChild( "txt" ).GetComponent<UILabel>() );
			}
			info_character			= new	MountInfo( target.FindChild( "info_character" ) );
			info_bat				= new	MountInfo( target.FindChild( "info_bat" ) );
		}
		
		public	void	refresh()
		{
			// Rows are filled only when the result list has exactly as many entries as the layout
			// has rows. Otherwise the rows keep their previous content, while the mounted item
			// info is still refreshed.
			List<ResultData> data_list = CSingletonMonobehaviour<CPlayManager>.Instance.user_result_data;
			
			if(record.Length == 1 && data_list.Count == 1)
			{
				record[0].refresh( data_list[0].get_img_name(), data_list[0].get_title(), data_list[0].get_value() );	
			}
			else if(record.Length == 2 && data_list.Count == 2)
			{
				record[0].refresh( data_list[0].get_img_name(), data_list[0].get_title(), data_list[0].get_value() );	
				record[1].refresh( data_list[1].get_img_name(), data_list[1].get_title(), data_list[1].get_value() );
			}
			else if(record.Length == 3 && data_list.Count == 3)
			{
				record[0].refresh( data_list[0].get_img_name(), data_list[0].get_title(), data_list[0].get_value() );	
				record[1].refresh( data_list[1].get_img_name(), data_list[1].get_title(), data_list[1].get_value() );
				record[2].refresh( data_list[2].get_img_name(), data_list[2].get_title(), data_list[2].get_value() );
			}

			// Mounted item indices for the character and the bat are looked up by item type.
			int						mount_item_idx_character	= CSingleton<CUserManager>.Instance.owner.item_manager.mount_items[ ITEM_TYPE.CHARACTER ];
			info_character.refresh( mount_item_idx_character );

			int						mount_item_idx_bat			= CSingleton<CUserManager>.Instance.owner.item_manager.mount_items[ ITEM_TYPE.BAT ];
			info_bat.refresh( mount_item_idx_bat );
		}
	}

	/// <summary>
	/// Layout showing level, total power and critical ratio beside the mounted items.
	/// </summary>
	[System.Serializable]
	public class ScreenshotLevel
	{
		public	Transform			root	{ get; private set; }
		
		private	UILabel				level;
		private	UILabel				power;
		private	UILabel				critical;

		private	MountInfo			info_character;
		private	MountInfo			info_bat;
		
		public ScreenshotLevel( Transform target )
		{
			this.root	= target;
		
			Transform			box		= target.FindChild( "box" );
		
			level		= box.FindChild( "lv" ).FindChild( "txt" ).GetComponent<UILabel>();
			power		= box.FindChild( "power" ).FindChild( "no" ).GetComponent<UILabel>();
			critical	= box.FindChild( "critical" ).FindChild( "no" ).GetComponent<UILabel>();

			info_character			= new	MountInfo( target.FindChild( "info_character" ) );
			info_bat				= new	MountInfo( target.FindChild( "info_bat" ) );
		}
		
		public	void	refresh()
		{
			// The level table entry is picked from the owner's experience, while the label shows
			// the owner's level field.
			RefLevel	level_ref	= RefLevel.get_level( CSingleton<CUserManager>.Instance.owner.exp );

			level.text		=   CSingleton<CUserManager>.Instance.owner.level.ToString();

			int						mount_item_idx_character	= CSingleton<CUserManager>.Instance.owner.item_manager.mount_items[ ITEM_TYPE.CHARACTER ];
			int						mount_item_idx_bat			= CSingleton<CUserManager>.Instance.owner.item_manager.mount_items[ ITEM_TYPE.BAT ];
			int						character_power	= RefItem.get_power( mount_item_idx_character );
			int						bat_power		= RefItem.get_power( mount_item_idx_bat );
			// Total power adds the level's base power to the powers of both mounted items: level
			// 100, character 20 and bat 30 show as 150.
			int						total_power		= level_ref.power + character_power + bat_power;

			power.text		=	total_power.ToString( "N0" );
			// The critical ratio shows one decimal and a percent sign, so 12.34 becomes "12.3%".
			critical.text	= 	string.Format( "{0}%", level_ref.critical_ratio.ToString( "F1" ) );

			info_character.refresh( mount_item_idx_character );

			info_bat.refresh( mount_item_idx_bat );
		}
	}

	/// <summary>
	/// Layout showing the mounted items with the owner's best score, longest distance, total home
	/// runs and best combo.
	/// </summary>
	[System.Serializable]
	public class ScreenshotCharacter
	{
		public	Transform			root	{ get; private set; }
		
		private	MountInfo			info_character;
		private	MountInfo			info_bat;
		
		private	UILabel				no_bestscore;
		private	UILabel				no_longest;
		private	UILabel				no_homerun;
		private	UILabel				no_combo;
		
		public ScreenshotCharacter( Transform target )
		{
			this.root	= target;
			
			info_character			= new	MountInfo( target.FindChild( "info_character" ) );
			info_bat				= new	MountInfo( target.FindChild( "info_bat" ) );
			
			no_bestscore	= target.FindChild( "no_bestscore" ).GetComponent<UILabel>();
			no_longest		= target.FindChild( "no_longest" ).GetComponent<UILabel>();
			no_homerun		= target.FindChild( "no_homerun" ).GetComponent<UILabel>();
			no_combo		= target.FindChild( "no_combo" ).GetComponent<UILabel>();
		}
		
		public	void	refresh()
		{
			int						mount_item_idx_character	= CSingleton<CUserManager>.Instance.owner.item_manager.mount_items[ ITEM_TYPE.CHARACTER ];
			info_character.refresh( mount_item_idx_character );

			int						mount_item_idx_bat			= CSingleton<CUserManager>.Instance.owner.item_manager.mount_items[ ITEM_TYPE.BAT ];
			info_bat.refresh( mount_item_idx_bat );

			no_bestscore.text	= CSingleton<CUserManager>.Instance.owner.best_score.ToString( "N0" );
			no_longest.text		= CSingleton<CUserManager>.Instance.owner.best_distance.ToString( "N0" );
			no_homerun.text		= CSingleton<CUserManager>.Instance.owner.total_homerun.ToString( "N0" );
			no_combo.text		= CSingleton<CUserManager>.Instance.owner.best_combo.ToString( "N0" );
		}
	}
#endregion	

	void Awake() 
	{
		// The number passed sets how many result rows each record layout builds.
		sc_one				= new ScreenshotRecord( transform.FindChild( "sc_one" ), 1 );
		sc_two				= new ScreenshotRecord( transform.FindChild( "sc_two" ), 2 );
		sc_three			= new ScreenshotRecord( transform.FindChild( "sc_three" ), 3 );
		sc_lv				= new ScreenshotLevel( transform.FindChild( "sc_lv" ) );
		sc_ch				= new ScreenshotCharacter( transform.FindChild( "sc_ch" ) );
	}

	public void refresh( SHARE_TYPE type )
	{
		// Hiding all five first leaves at most one layout visible; a type with no matching case
		// leaves all of them hidden.
		sc_one.root.gameObject.SetActive( false );
		sc_two.root.gameObject.SetActive( false );
		sc_three.root.gameObject.SetActive( false );
		sc_lv.root.gameObject.SetActive( false );
		sc_ch.root.gameObject.SetActive( false );

		switch( type )
		{
			case SHARE_TYPE.NEW_RECORD_1:
				sc_one.root.gameObject.SetActive( true );
				sc_one.refresh();
				break;

			case SHARE_TYPE.NEW_RECORD_2:
				sc_two.root.gameObject.SetActive( true );
				sc_two.refresh();
				break;

			case SHARE_TYPE.NEW_RECORD_3:
				sc_three.root.gameObject.SetActive( true );
				sc_three.refresh();
				break;

			case SHARE_TYPE.LEVEL_UP:
				sc_lv.root.gameObject.SetActive( true );
				sc_lv.refresh();
				break;

			case SHARE_TYPE.CHARACTER:
				sc_ch.root.gameObject.SetActive( true );
				sc_ch.refresh();
				break;
		}
	}

	public static void show( SHARE_TYPE type )
	{
		
	}
}
