/*
 * One row of the nation flag table. The static helpers look up an idx in CTableManager.nation_flag
 * and return the flag's resource name or text, or an empty string when the idx is absent.
 */
using UnityEngine;
using System.Collections;

public class RefNationFlag
{
	public int idx{ get; private set; }
	public string text{ get; private set; }
	public string resource_name{ get; private set; }

	public RefNationFlag( Hashtable row )
	{
		// int.Parse throws if the column is not an integer.
		idx = int.Parse( CTableManager.get_data( row, "idx" ).ToString() );
		// Holds the "text_code" column value, which get_country_name returns.
		text = CTableManager.get_data( row, "text_code" ).ToString();
		resource_name = CTableManager.get_data( row, "resource" ).ToString();
	}

	public static string get_resources_name( int idx )
	{
		string ret = string.Empty;

		if( CSingletonMonobehaviour<CTableManager>.Instance.nation_flag.ContainsKey( idx ) )
		{
			ret = CSingletonMonobehaviour<CTableManager>.Instance.nation_flag[ idx ].resource_name;
		}

		return ret;
	}

	public static string get_country_name(int idx)
	{
		string ret = string.Empty;

		if (CSingletonMonobehaviour<CTableManager>.Instance.nation_flag.ContainsKey(idx))
		{
			ret = CSingletonMonobehaviour<CTableManager>.Instance.nation_flag[idx].text;
		}

		return ret;
	}
}
