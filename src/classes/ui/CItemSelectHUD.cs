/*
 * Drives one item tile's overlay: a level label, a star, and "new" or "limited" badges drawn over
 * a root sprite. Awake binds the child widgets by name. initialize stores the item index and picks
 * a badge from the item table's product type. show and hide switch the overlay according to the
 * player's inventory. show ends by calling refresh, which sets the level text, its colour and the
 * star, and switches to hide when the item isn't owned; refresh therefore relies on initialize
 * having set idx first.
 */
using UnityEngine;

public class CItemSelectHUD : MonoBehaviour
{
	/// <summary>
	/// Table index of the item this tile stands for; a value of 0 makes refresh return without
	/// changing anything.
	/// </summary>
	private int idx;
	
	private UISprite root;
	private UILabel level;
	
	private UISprite star;
	
	private UISprite product_type_new;
	private UISprite product_type_limited;
	
	void Awake()
	{
		root = transform.GetComponent<UISprite>();
		// Children named Label, star, new and limited must exist under this tile, or the
		// GetComponent chain fails.
		level = transform.FindChild("Label").GetComponent<UILabel>();
		star = transform.FindChild("star").GetComponent<UISprite>();
		product_type_new = transform.FindChild("new").GetComponent<UISprite>();
		product_type_limited = transform.FindChild("limited").GetComponent<UISprite>();
	}
	
	public void initialize( int idx )
	{
		this.idx = idx;
		
		// Both badges are cleared first so a reused tile never keeps the previous item's badge;
		// product type 1 shows new, 2 shows limited, and any other value shows neither.
		product_type_new.gameObject.SetActive( false );
		product_type_limited.gameObject.SetActive( false );
		
		int product_type = CSingletonMonobehaviour< CTableManager >.Instance.items[idx].product_type;
		
		if( product_type == 1 )
		{
			product_type_new.gameObject.SetActive( true );
		}
		else if( product_type == 2 )
		{
			product_type_limited.gameObject.SetActive( true );
		}
	}
	
	void refresh()
	{
		if( idx == 0)
		{
			return;
		}
		// An unowned item has no level to show, so the tile takes its hidden look instead and the
		// rest is skipped.
		if( !CSingleton< CUserManager >.Instance.owner.item_manager.inventory.have( idx ) )
		{
			hide ();
			return;
		}
		RefItem item = CSingletonMonobehaviour< CTableManager >.Instance.items[idx];
		
		int item_level = 0;
		if( CSingleton< CUserManager >.Instance.owner.item_manager.inventory.have( item.idx ) )
			item_level = CSingleton< CUserManager >.Instance.owner.item_manager.inventory.get_level(idx);
		
		// Example: level 3 gives "LV 3", while a level equal to the inventory's MAX_ITEM_QUANTITY
		// gives "MAX".
		if( item_level == CSingleton< CUserManager >.Instance.owner.item_manager.inventory.MAX_ITEM_QUANTITY )
			level.text = "MAX";
		else
			level.text = string.Format("LV {0}",item_level.ToString());
		
		level.color = CMirotraUtility.hexToColor ( CSingleton< CUserManager >.Instance.owner.item_manager.inventory.get_level_to_color( item_level ) );
		
		// The star marks a tile whose level matches the highest level the player holds for this
		// item type, so tiles tied at that level all light their star.
		if( CSingleton< CUserManager >.Instance.owner.item_manager.inventory.get_highest_level(item.item_type) == item_level )
			star.gameObject.SetActive( true );
		else
			star.gameObject.SetActive( false );
	}
	
	public void show()
	{
		root.enabled = true;
		
		level.gameObject.SetActive( true );
		// The star is switched on here only as a default; the refresh call at the end sets its
		// final state.
		star.gameObject.SetActive( true );
		product_type_new.gameObject.SetActive( false );
		product_type_limited.gameObject.SetActive( false );
		
		// Once shown, a badge appears only for items the player doesn't own yet, whereas
		// initialize ignores ownership.
		if( CSingletonMonobehaviour< CTableManager >.Instance.items[idx].product_type == 1 &&
			!CSingleton< CUserManager >.Instance.owner.item_manager.inventory.have( idx ) )
		{
			product_type_new.gameObject.SetActive( true );
		}
		if( CSingletonMonobehaviour< CTableManager >.Instance.items[idx].product_type == 2 &&
			!CSingleton< CUserManager >.Instance.owner.item_manager.inventory.have( idx ) )
		{
			product_type_limited.gameObject.SetActive( true );
		}
		
		refresh();
	}
	
	public void hide()
	{
		// Hides the frame, level and star, but still shows the new or limited badge for an unowned
		// item; hide_once below clears the badges as well.
		root.enabled = false;
		
		level.gameObject.SetActive( false );
		star.gameObject.SetActive( false );
		if( CSingletonMonobehaviour< CTableManager >.Instance.items[idx].product_type == 1 &&
			!CSingleton< CUserManager >.Instance.owner.item_manager.inventory.have( idx ) )
		{
			product_type_new.gameObject.SetActive( true );
		}
		if( CSingletonMonobehaviour< CTableManager >.Instance.items[idx].product_type == 2 &&
			!CSingleton< CUserManager >.Instance.owner.item_manager.inventory.have( idx ) )
		{
			product_type_limited.gameObject.SetActive( true );
		}
	}
	
	public void hide_once()
	{
		root.enabled = false;
		
		level.gameObject.SetActive( false );
		star.gameObject.SetActive( false );
		
		product_type_new.gameObject.SetActive( false );
		product_type_limited.gameObject.SetActive( false );
	}	
}
