/*
 * Maps inclusive rank ranges to tier icon names. get_resource_name returns the normal or small
 * icon of the first table row whose range holds the rank, and falls back to a fixed name for each
 * size when no row matches.
 */
using UnityEngine;
using System.Collections;

public class RefNetworkTier
{
	public int rank_min{ get; private set; }
	public int rank_max{ get; private set; }
	public string icon_normal{ get; private set; }
	public string icon_small{ get; private set; }

	public RefNetworkTier( Hashtable row )
	{
		rank_min = int.Parse( CTableManager.get_data( row, "rank_min" ).ToString() );
		rank_max = int.Parse( CTableManager.get_data( row, "rank_max" ).ToString() );
		icon_normal = CTableManager.get_data( row, "icon_normal" ).ToString();
		icon_small = CTableManager.get_data( row, "icon_small" ).ToString();
	}

	public static string get_resource_name( long my_rank, TIRE_SIZE size )
	{
		string ret = size == TIRE_SIZE.NORMAL ? "g_rookie" : "gs_09";

		foreach( RefNetworkTier item in CSingletonMonobehaviour<CTableManager>.Instance.network_tier )
		{
			// Both bounds are inclusive; with a range of 1..100, ranks 1 and 100 both match. When
			// ranges overlap, the earlier row wins.
			if( item.rank_min <= my_rank && my_rank <= item.rank_max )
			{
				ret = size == TIRE_SIZE.NORMAL ? item.icon_normal : item.icon_small;
				break;
			}
		}

		return ret;
	}

	public enum TIRE_SIZE
	{
		NORMAL,
		SMALL,
	}
}
