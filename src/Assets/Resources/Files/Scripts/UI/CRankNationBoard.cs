/*
 * Board of three nation-ranking rows and a loading indicator. Awake builds one Slot per "ranking"
 * child. Callers fill rows through the public slot array and toggle the indicator with
 * show_loading.
 */
using UnityEngine;

public class CRankNationBoard : MonoBehaviour {
#region Classes
	public class Slot
	{
		public UISprite		slot;
		public	UISprite	nation;
		public	UILabel		rank;
		public	UILabel		country_name;
		public	UILabel		point;
		
		public Slot( Transform root )
		{			
			slot		= root.GetComponent<UISprite>();
			nation		= root.FindChild( "flag" ).GetComponent<UISprite>();
			rank		= root.FindChild( "rank" ).GetComponent<UILabel>();
			country_name	= root.FindChild( "name" ).GetComponent<UILabel>();
			point		= root.FindChild( "point" ).GetComponent<UILabel>();
		}

		/// <summary>
		/// Hides the row until a refresh fills it.
		/// </summary>
		public void initialize()
		{
			slot.gameObject.SetActive( false );
		}

		public	void refresh( int nation, long rank, string country_name, long point )
		{
			// Passes 255, so the row keeps its current background and point colour.
			refresh( nation, rank, country_name, point, 255);
		}
		/// <summary>
		/// A me value of 255 leaves the background and point colour as they are. A value of 1 marks
		/// the row in blue, and any other value uses the grey style. Every call fills the labels
		/// and shows the row.
		/// </summary>
		public	void refresh( int nation, long rank, string country_name, long point, byte me )
		{
			if( me != 255)
			{
				slot.spriteName = me == 1 ? "back_rank_blue" : "back_flag";
				
				this.point.color	= me == 1 ? CMirotraUtility.hexToColor( "00D2FFFF" ) : CMirotraUtility.hexToColor( "9F9F9FFF" );
			}
			this.nation.spriteName		= RefNationFlag.get_resources_name( nation );
			this.rank.text				= rank.ToString();
			this.country_name.text		= country_name;
			this.point.text				= point.ToString( "N0" );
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

	void Awake()
	{		
		slot	= new Slot[3];
		slot[0]	= new Slot( transform.FindChild( "ranking1" ) );
		slot[1]	= new Slot( transform.FindChild( "ranking2" ) );
		slot[2]	= new Slot( transform.FindChild( "ranking3" ) );

		loading	= transform.FindChild( "loading" );
	}

	public	void	show_loading( bool active )
	{
		loading.gameObject.SetActive( active );
	}
}
