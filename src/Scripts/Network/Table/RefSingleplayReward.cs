/*
 * Trophy thresholds for single-player modes. get_trophy_amount scans the rows of the given mode
 * and returns the trophy of the first row whose threshold is reached, or 0 if none is.
 */
using UnityEngine;
using System.Collections;

public class RefSingleplayReward
{
	public byte idx{ get; private set; }
	public CPlayManager.GAME_MODE mode{ get; private set; }
	public int homerun_count{ get; private set; }
	public byte trophy{ get; private set; }

	public RefSingleplayReward( Hashtable row )
	{
		idx = byte.Parse( CTableManager.get_data( row, "idx" ).ToString() );
		mode = ( CPlayManager.GAME_MODE ) CTableManager.find_matched_type( row, "mode", CPlayManager.GAME_MODE.NONE );
		homerun_count = int.Parse( CTableManager.get_data( row, "homerun_count" ).ToString() );
		trophy = byte.Parse( CTableManager.get_data( row, "trophy" ).ToString() );
	}

	public static byte get_trophy_amount( CPlayManager.GAME_MODE mode, int homerun_count )
	{
		byte ret = 0;

		foreach( RefSingleplayReward item in CSingletonMonobehaviour<CTableManager>.Instance.singleplay_reward )
		{
			if( item.mode != mode )
			{
				continue;
			}

			// The result depends on row order. If rows for 30 then 10 homeruns come first, a count
			// of 15 skips 30 and takes the 10 row.
			if( item.homerun_count <= homerun_count )
			{
				ret = item.trophy;
				break;
			}
		}


		return ret;
	}
}
