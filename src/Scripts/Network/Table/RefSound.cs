/*
 * One sound table row, giving a clip name, a sound type and a loop flag.
 */
using UnityEngine;
using System.Collections;

public class RefSound
{
	public int idx{ get; private set; }
	public SOUND_TYPE sound_type{ get; private set; }
	public string clip_name{ get; private set; }
	public bool loop{ get; private set; }

	public RefSound( Hashtable row )
	{
		idx = int.Parse( CTableManager.get_data( row, "idx" ).ToString() );
		sound_type = ( SOUND_TYPE )CTableManager.find_matched_type( row, "sound_type", SOUND_TYPE.BG );
		clip_name = CTableManager.get_data( row, "clip_name" ).ToString();
		// True only when the column parses to exactly 1; any other integer means no loop.
		loop = int.Parse( CTableManager.get_data( row, "loop" ).ToString() ) == 1 ? true : false; 
	}
}
