/*
 * Rank reward rows for networked play. Both static helpers first apply a minimum homerun count:
 * CLASSIC needs at least 5 and SPEED at least 20, and other modes are not checked. They then
 * return the first row whose rank equals my_rank, or 0 if no row matches. For example, SPEED with
 * 19 homeruns gives 0, and with 20 it gives rank 3's value.
 */
using UnityEngine;
using System.Collections;


public class RefNetworkReward
{
	public byte rank{ get; private set; }
	public byte win_point{ get; private set; }
	public byte trophy{ get; private set; }

	public RefNetworkReward( Hashtable row )
	{
		// byte.Parse throws for values above 255 or below 0.
		rank = byte.Parse( CTableManager.get_data( row, "rank" ).ToString() );
		win_point = byte.Parse( CTableManager.get_data( row, "win_point" ).ToString() );
		trophy = byte.Parse( CTableManager.get_data( row, "trophy" ).ToString() );
	}

	public static byte get_win_point( CPlayManager.GAME_MODE mode, int homerun_count, int my_rank )
	{
		byte ret = 0;

		if( mode == CPlayManager.GAME_MODE.CLASSIC && homerun_count < 5 )
		{
			ret = 0;
			return ret;
		}

		if( mode == CPlayManager.GAME_MODE.SPEED && homerun_count < 20 )
		{
			ret = 0;
			return ret;
		}

		foreach( RefNetworkReward item in CSingletonMonobehaviour<CTableManager>.Instance.network_reward )
		{
			// my_rank is an int compared with a byte rank, so ranks above 255 never match and give
			// 0.
			if( item.rank == my_rank )
			{
				ret = item.win_point;
				break;
			}
		}

		return ret;
	}

	public static byte get_trophy_amount( CPlayManager.GAME_MODE mode, int homerun_count, int my_rank )
	{
		byte ret = 0;

		if( mode == CPlayManager.GAME_MODE.CLASSIC && homerun_count < 5 )
		{
			ret = 0;
			return ret;
		}

		if( mode == CPlayManager.GAME_MODE.SPEED && homerun_count < 20 )
		{
			ret = 0;
			return ret;
		}

		foreach( RefNetworkReward item in CSingletonMonobehaviour<CTableManager>.Instance.network_reward )
		{
			if( item.rank == my_rank )
			{
				ret = item.trophy;
				break;
			}
		}

		return ret;
	}
}
