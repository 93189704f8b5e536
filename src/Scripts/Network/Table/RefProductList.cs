/*
 * One product row, parsed from a table Hashtable. get_buy_price looks up a product by idx and
 * returns 0 when the idx is unknown.
 */
using UnityEngine;
using System.Collections;

public class RefProductList
{
	public int idx{ get; private set; }
	public int ref_idx{ get; private set; }
	public string title{ get; private set; }
	public int amount{ get; private set; }
	public BUY_TYPE buy_type{ get; private set; }
	public int buy_price{ get; private set; }

	public RefProductList( Hashtable row )
	{
		idx = int.Parse( CTableManager.get_data( row, "idx" ).ToString() );
		ref_idx = int.Parse( CTableManager.get_data( row, "ref_idx" ).ToString() );
		title = CTableManager.get_data( row, "title" ).ToString();
		amount = int.Parse( CTableManager.get_data( row, "amount" ).ToString() );
		// The byte is cast straight to BUY_TYPE; a C# enum cast does not check that the value is a
		// defined member.
		buy_type = ( BUY_TYPE ) byte.Parse( CTableManager.get_data( row, "buy_type" ).ToString() );
		buy_price = int.Parse( CTableManager.get_data( row, "buy_price" ).ToString() );
	}

	public static int get_buy_price( int idx )
	{
		int ret = 0;

		if( CSingletonMonobehaviour<CTableManager>.Instance.product_list.ContainsKey( idx ) )
		{
			ret = CSingletonMonobehaviour<CTableManager>.Instance.product_list[ idx ].buy_price;
		}

		// Also 0 for a missing idx, so callers cannot tell it apart from a listed price of 0.
		return ret;
	}
}
