/*
 * Popup that spends runes to upgrade the item currently centred in the item-select coverflow.
 * Awake caches two labels under the "levelup" child and wires the buttons, and show makes the
 * popup visible before refresh fills the labels. on_ok hands the item to the upgrade manager. The
 * callback it sets refreshes this popup and the item-select screen, then plays the level-up
 * display for that item.
 */
using UnityEngine;

public class CPopupUpgrade : MonoBehaviour {
#region Private Variables
	private UILabel	big_no;
	private UILabel	small_no;
#endregion	
	
	void Awake() 
	{
		Transform		root = transform.FindChild( "levelup" );
	
		big_no					= root.FindChild( "big_no" ).GetComponent<UILabel>();
		small_no				= root.FindChild( "small_no" ).GetComponent<UILabel>();

		CUIManager.add_button_event( root.FindChild( "button_ok" ).gameObject,		gameObject, "on_ok" );
		CUIManager.add_button_event( root.FindChild( "button_cancel" ).gameObject,		gameObject, "on_cancel" );
		// Tapping the panel root itself closes the popup, the same as cancel.
		CUIManager.add_button_event( root.gameObject,		gameObject, "on_cancel" );
	}

	public void refresh()
	{
		int			user_rune = CSingleton<CUserManager>.Instance.owner.rune;
		
		// Runes are shown in groups of four: 10 runes show as 2 full groups with 2 left over.
		int			user_rune_big = user_rune / 4;
		int			user_rune_small = user_rune % 4;
		
		big_no.text			= user_rune_big.ToString("N0");
		small_no.text		= user_rune_small.ToString("N0");
	}

	public static void show()
	{
		CSingletonMonobehaviour<CUIManager>.Instance.show( UI_STATE.POPUP_UPGRADE );
		CSingletonMonobehaviour<CUIManager>.Instance.get_component<CPopupUpgrade>().refresh();
	}


	void on_ok()
	{
		// An upgrade needs four runes; with fewer, the tap is ignored.
		if(CSingleton<CUserManager>.Instance.owner.is_enough_rune(4)	== false)
		{
			return;
		}

		RefItem	target	= CSingletonMonobehaviour<CUIManager>.Instance.get_component<CItemSelect>().coverflow.get_current_object().GetComponent<CCoverFlowSlot>().ref_item;
		int		level	= 0;
		// An item the inventory doesn't hold counts as level 0.
		if(CSingleton<CUserManager>.Instance.owner.item_manager.inventory.have(target.idx))
			level	= CSingleton<CUserManager>.Instance.owner.item_manager.inventory.get_level(target.idx);

		// An item already at MAX_ITEM_QUANTITY is not sent for upgrade.
		if(level == CSingleton<CUserManager>.Instance.owner.item_manager.inventory.MAX_ITEM_QUANTITY)
			return;

		// The callback sits in one static slot, so it replaces any earlier one. It captures
		// target, so the level-up display names the item chosen at tap time.
		CUpgradeManager.OnUpgradeFinished	=	delegate(){

			refresh();
			CSingletonMonobehaviour<CUIManager>.Instance.get_component<CItemSelect>().refresh();

			CSingletonMonobehaviour<CUIManager>.Instance.get_component<CItemSelect>().show_level_up( target.idx );
		};

		CSingletonMonobehaviour<CUpgradeManager>.Instance.upgrade( target );
	}

	void on_cancel()
	{
		CSingletonMonobehaviour<CUIManager>.Instance.hide( UI_STATE.POPUP_UPGRADE );
	}
	
	void on_backbutton()
	{
		on_cancel();
	}
}
