/*
 * Runs one gacha draw. prize picks an item idx, grants and saves it, shows it on CGachaObject,
 * then plays a timed coroutine that ends by calling OnGachaFinished. is_playing blocks overlapping
 * draws while the coroutine runs, and refresh resets the visuals and asks CTableManager to rebuild
 * its gacha pool. The owner's first draw uses the character-only pick.
 */
using UnityEngine;
using System.Collections;

public class CGachaManager : CSingletonMonobehaviour< CGachaManager > 
{
	public delegate void OnGachaDelegate( int idx );
	/// <summary>
	/// Called with no null check, so a handler must be assigned before any draw finishes.
	/// </summary>
	public static OnGachaDelegate OnGachaFinished;

	[SerializeField]
	private CGachaObject gacha_object;
	
	public bool is_playing{ get; private set; }
	private bool is_done = false;

	// Use this for initialization
	void Awake() 
	{
		// Replaces any serialized reference with a new instance loaded from Resources.
		gacha_object = GameObject.Instantiate( Resources.Load<GameObject>( "prefabs/ui/CGachaObject" ) ).GetComponent<CGachaObject>();
		gacha_object.transform.localEulerAngles = new Vector3( 0.0f, -90.0f, 0.0f );
		set_visible( false );
	}

	public void refresh()
	{
		StopAllCoroutines();

		gacha_object.set_visible_dummy( true );
		gacha_object.set_visible_effect( false );
		gacha_object.play( "ui_item_mot_001" );

		is_playing = false;
		is_done = false;

		CSingletonMonobehaviour<CTableManager>.Instance.refresh_gacha_pool();
	}

	public void set_visible( bool flag )
	{
		gacha_object.gameObject.SetActive( flag );
	}

	public void initialize()
	{
	}

	// 뽑기 시작
	public void prize()
	{
		// routine_prize sets is_playing before its first yield, so the flag is already true when
		// prize returns.
		if( is_playing )
		{
			return;
		}

		int idx = 0;

		if( !CSingleton<CUserManager>.Instance.owner.game_gacha )
		{
			idx = RefGacha.get_item_idx_char_only();
			// The flag is stored by the save in set_prize_data once an item is found.
			CSingleton<CUserManager>.Instance.owner.game_gacha = true;
		}
		else
		{
			idx = RefGacha.get_random_item_idx();
		}

		RefItem ref_item = null;
		if( CSingletonMonobehaviour<CTableManager>.Instance.items.ContainsKey( idx ) )
		{
			ref_item = CSingletonMonobehaviour<CTableManager>.Instance.items[ idx ];
		}

		// With an unknown idx, nothing is granted or shown.
		if( ref_item == null ) return;

		// The item is granted and saved before the animation starts, so it is kept even if the
		// animation is cut short.
		set_prize_data( ref_item );

		gacha_object.set_item( idx );

		StopAllCoroutines();
		StartCoroutine( routine_prize( ref_item ) );
	}

	private void set_prize_data( RefItem item )
	{
		CSingleton<CUserManager>.Instance.owner.item_manager.set_item( item.idx, 1 );

		string user_dat = CSingleton<CUserManager>.Instance.owner.ToString();
		CSingleton<CSaveFileManager>.Instance.save( user_dat );
	}

	private IEnumerator routine_prize( RefItem ref_item )
	{
		is_playing = true;

		gacha_object.play( "ui_item_mot_002" );

		// In auto10 mode the first wait and the effect are skipped.
		if( !CSingletonMonobehaviour<CUIManager>.Instance.get_component<CItemPrize>().is_auto10 )
		{
			// Divided by GachaSpeed; at speed 2 this waits 0.5 seconds.
			yield return new WaitForSeconds( 1.0f / CSingletonMonobehaviour<CPlayManager>.Instance.GachaSpeed );
			gacha_object.set_visible_effect( true );
		}

		gacha_object.set_visible_dummy( false );

		CSingletonMonobehaviour<CSoundManager>.Instance.play( "FX_UI_SHOP_GET_ITEM" );

		gacha_object.play( "ui_item_mot_003" );

		// At speed 2 this waits 0.75 seconds.
		yield return new WaitForSeconds( 1.5f / CSingletonMonobehaviour<CPlayManager>.Instance.GachaSpeed );

		gacha_object.set_visible_effect( false );
		gacha_object.play( "ui_item_mot_004" );

		OnGachaFinished( ref_item.idx );

		is_playing = false;
		is_done = true;
	}
}
