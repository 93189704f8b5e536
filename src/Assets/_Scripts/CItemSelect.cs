/*
 * Drives the shop screen where the player browses, buys, levels and equips characters or bats
 * shown on a cover-flow strip. The static show opens the screen; set_shop_type then calls
 * on_sort_all, which clears the strip and starts routine_sort_product_list to clone one slot per
 * table item and recenter. Each frame Update compares the cover flow's centred object with
 * current_slot, and refresh redraws the panels and buttons for the newly centred item. Purchase
 * and equip handlers change the owner's inventory through the user manager, save the owner as a
 * string, and then redraw the counters.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CItemSelect : MonoBehaviour
{
	public enum SORT_TYPE : byte
	{
		ALL = 0,
		NEW,
		NO_HAVE,
		TROPHY,
		STAR,
	}

	public enum SHOP_TYPE : byte
	{
		CHARACTER = 0,
		BAT,
		ITEM,
	}

	/// <summary>
	/// Chooses which shop table the sort handlers read and which item type set_mount equips; set
	/// only through set_shop_type.
	/// </summary>
	private SHOP_TYPE shop_type = SHOP_TYPE.CHARACTER;
	private SORT_TYPE sort_type = SORT_TYPE.ALL;

	private UIScrollView scroll_view;
	private UIGrid root;
	private GameObject original_slot;
	/// <summary>
	/// Slot whose item the side panels were last drawn for; Update compares it with the cover
	/// flow's centred object to tell when a redraw is due.
	/// </summary>
	private GameObject current_slot;
	private GameObject button_play;
	private GameObject button_buy;
	private GameObject button_trophy;
	private GameObject button_trophy_only;
	private GameObject button_levelup;
	private GameObject button_levelchange;
	private GameObject button_character;
	private GameObject button_bat;


	private UILabel number_all;
	private UILabel number_no;

	private UILabel num_trophy;
	private UILabel num_rune;

	/// <summary>
	/// Panel for unowned items whose in-app entry grants gold: shows the item name and the granted
	/// amount.
	/// </summary>
	public class CItemSelectCoin 
	{
		public GameObject go;
		public UILabel item_name;
		public UILabel rewarded_coin;

		public CItemSelectCoin(Transform target)
		{
			go = target.gameObject;
			item_name = target.FindChild("txt").GetComponent<UILabel>();
			rewarded_coin = target.FindChild("no").GetComponent<UILabel>();
		}

		/// <summary>
		/// The table's items and inapp_list are both indexed by the same item idx. With "N0" a
		/// reward of 12000 becomes "+ 12,000", with grouping that depends on the current culture.
		/// </summary>
		public void refresh(int idx)
		{
			string name = CSingletonMonobehaviour<CTableManager>.Instance.items[idx].name;
			string txt_rewarded_coin = string.Format("+ {0}", CSingletonMonobehaviour<CTableManager>.Instance.inapp_list[idx].reward_coin.ToString("N0"));

			item_name.text = name;
			rewarded_coin.text = txt_rewarded_coin;
		}

		public void set_visible(bool flag)
		{
			go.SetActive(flag);
		}
	}
	private CItemSelectCoin coin;
	
	/// <summary>
	/// Name-only panel for unowned items that grant no gold; its background sprite is chosen by
	/// ownership.
	/// </summary>
	public class CItemSelectName
	{
		public GameObject go;
		public UISprite   name;
		public UILabel    item_name;

		public CItemSelectName(Transform target)
		{
			go       = target.gameObject;
			name     = target.GetComponent<UISprite>();
			item_name= target.FindChild("txt").GetComponent<UILabel>();
		}

		public void refresh(int idx)
		{
			string txt_name = CSingletonMonobehaviour<CTableManager>.Instance.items[idx].name;
			item_name.text = txt_name;

			// Uses "back_name" by default and switches to "back_name4" when the inventory reports
			// the item as owned.
			string sprite_name = "back_name";
			if (CSingleton<CUserManager>.Instance.owner.item_manager.inventory.have(idx))
				sprite_name = "back_name4";
			name.spriteName = sprite_name;
		}

		public void set_visible(bool flag)
		{
			go.SetActive(flag);
		}
	}
	private CItemSelectName name;
	
	/// <summary>
	/// Panel for owned items: name, level, power, a star badge and an experience bar.
	/// </summary>
	public class CItemSelectNameLv
	{
		public GameObject go;
		public UILabel    item_name;
		public UILabel    level;
		public UILabel    power;
		public UISprite   star;
		public UISlider   exp_level_slider;
		public UILabel    exp_level_txt;

		public CItemSelectNameLv(Transform target)
		{
			go = target.gameObject;
			item_name = target.FindChild("txt").GetComponent<UILabel>();
			level     = target.FindChild("lv").GetComponent<UILabel>();
			power     = target.FindChild("title").GetComponent<UILabel>();
			star      = target.FindChild("star").GetComponent<UISprite>();
			exp_level_slider = target.FindChild("level").GetComponent<UISlider>();
			exp_level_txt = target.FindChild("level").FindChild("txt").GetComponent<UILabel>();
			

			// Turns off the power label's UILocalize, so the localization component won't
			// overwrite the text that refersh builds by hand.
			power.GetComponent<UILocalize>().enabled = false;
		}

		/// <summary>
		/// The level reads "MAX" when it equals MAX_ITEM_QUANTITY, and its colour comes from the
		/// inventory's colour for that level. The star shows only when the item is owned and its
		/// level equals the highest level among items of its type. The experience bar then fills
		/// from the item's "exp" option against the requirement for its level.
		/// </summary>
		public void refersh(int idx)
		{
			string txt_name = CSingletonMonobehaviour<CTableManager>.Instance.items[idx].name;
			int current_level = CSingleton<CUserManager>.Instance.owner.item_manager.inventory.items[idx];
			int item_power = RefItem.get_power(idx);

			item_name.text = txt_name;
			
			if (current_level == CSingleton<CUserManager>.Instance.owner.item_manager.inventory.MAX_ITEM_QUANTITY)
			{
				level.text = "MAX";
			}
			else
			{
				level.text = string.Format("LV  {0}", current_level.ToString());
			}
			level.color = CMirotraUtility.hexToColor( CSingleton<CUserManager>.Instance.owner.item_manager.inventory.get_level_to_color(current_level) );
			// The [ffde00]...[-] pair is NGUI colour markup, so only the "+power" part is drawn in
			// that colour.
			power.text = string.Format("{0} [ffde00]+{1}[-]", Localization.Get("item_select_power"), item_power.ToString());
			// Hidden first, so an item that fails the check below never keeps the star left over
			// from an earlier item.
			star.gameObject.SetActive(false);
			
			RefItem ref_item = CSingletonMonobehaviour<CTableManager>.Instance.items[idx];
			
			if (CSingleton<CUserManager>.Instance.owner.item_manager.inventory.have(ref_item.idx) == true)
			{
				int level_current = CSingleton<CUserManager>.Instance.owner.item_manager.inventory.get_level(ref_item.idx);
				
				int level_high = CSingleton<CUserManager>.Instance.owner.item_manager.inventory.get_highest_level(ref_item.item_type);
				
				if (level_high == level_current)
				{
					star.gameObject.SetActive(true);
				}
			}

			// EXP

			int lv = 0;

			// An unowned item counts as level 0 for the bar.
			if (CSingleton<CUserManager>.Instance.owner.item_manager.inventory.have(idx))
				lv = CSingleton<CUserManager>.Instance.owner.item_manager.inventory.get_level(idx);

			// max level
			if (lv == RefLevelItem.get_max_level())
			{
				// At the top level there is no next requirement, so the bar is drawn full with no
				// text and the method returns before reading any experience.
				exp_level_slider.value = 1.0f;
				exp_level_txt.text = string.Empty;
				return;
			}

			// level
			int option_exp = CSingleton<CUserManager>.Instance.owner.item_manager.item_option_container.get_option(idx, "exp");
			int exp_require = RefLevelItem.get_require_exp(lv);
			
			// The float cast keeps the fraction: 150 exp against a requirement of 600 gives 0.25
			// and the text "150/600". Integer division would give 0.
			exp_level_slider.value = (float)option_exp / exp_require;
			exp_level_txt.text = string.Format("{0:N0}/{1:N0}", option_exp, exp_require);
		}

		public void set_visible(bool flag)
		{
			go.SetActive(flag);
		}
	}
	private CItemSelectNameLv name_lv;

	/// <summary>
	/// Strip of slots; get_current_object returns the centred slot (or null) that Update and
	/// refresh follow.
	/// </summary>
	public CCoverFlow coverflow { get; private set; }

	/// <summary>
	/// Parent of the cloned slots. It is captured in Awake before the template slot is moved away.
	/// </summary>
	private Transform scroll_root;
	/// <summary>
	/// Slots built for the current character list, in display order. They are filled by
	/// routine_sort_product_list and emptied by hide_all.
	/// </summary>
	public List<CCoverFlowSlot> slots_character { get; private set; }
	public List<CCoverFlowSlot> slots_bat { get; private set; }

	/// <summary>
	/// Template for the per-slot level HUD; it is cloned once for each slot and kept inactive
	/// itself.
	/// </summary>
	private GameObject original_level;
	private GameObject item_shadow;
	private UISprite   product_type_new;
	private UISprite   product_type_limited;
	private UISprite   product_type_levelup;
	private Transform  bar_level;

	private Transform open_level_root;
	private UILabel   open_level;

	private Transform open_buy_root;

	/// <summary>
	/// Finds every child widget by its fixed name and binds each button to a handler method on this
	/// object. It also sets the grid spacing and prepares the two templates that later get cloned.
	/// </summary>
	void Awake ()
	{
		// buttons
		button_play = transform.FindChild("button_play").gameObject;
		button_buy  = transform.FindChild("button_buy").gameObject;
		button_trophy = transform.FindChild("button_trophy").gameObject;
		button_trophy_only = transform.FindChild("button_trophy_only").gameObject;
		button_levelup  = transform.FindChild("button_levelup").gameObject;
		button_levelchange = transform.FindChild("button_levelchange").gameObject;
		button_character = transform.Find("button_character").gameObject;
		button_bat = transform.Find("button_bat").gameObject;

		number_all = transform.FindChild("number").FindChild("all").GetComponent<UILabel>();
		number_no = transform.FindChild("number").FindChild("no").GetComponent<UILabel>();

		num_trophy = transform.FindChild("num_trophy").GetComponent<UILabel>();
		num_rune = transform.FindChild("num_rune").GetComponent<UILabel>();

		coin = new CItemSelectCoin(transform.FindChild("coin"));
		name = new CItemSelectName(transform.FindChild("name"));
		name_lv = new CItemSelectNameLv(transform.FindChild("name_lv"));

		CUIManager.add_button_event(button_play,  gameObject, "on_play");
		CUIManager.add_button_event(button_buy,   gameObject, "on_buy");
		// Both trophy buttons use the same purchase handler: button_trophy appears next to the
		// money button, and button_trophy_only appears by itself.
		CUIManager.add_button_event(button_trophy,gameObject, "on_buy_trophy");
		CUIManager.add_button_event(button_trophy_only, gameObject, "on_buy_trophy");

		CUIManager.add_button_event(transform.FindChild("button_levelup").gameObject,  gameObject, "on_levelup");
		CUIManager.add_button_event(transform.FindChild("button_levelchange").gameObject,  gameObject, "on_levelchange");

		CUIManager.add_button_event(transform.Find("button_character").gameObject,  gameObject, "on_character_shop");
		CUIManager.add_button_event(transform.Find("button_bat").gameObject,  gameObject, "on_bat_shop");
		
		CUIManager.add_button_event(transform.FindChild("b_all").gameObject,  gameObject, "on_sort_all");
		CUIManager.add_button_event(transform.FindChild("b_have").gameObject,  gameObject, "on_sort_have");
		CUIManager.add_button_event(transform.FindChild("b_nohave").gameObject,  gameObject, "on_sort_nohave");
		CUIManager.add_button_event(transform.FindChild("b_star").gameObject,  gameObject, "on_sort_star");
		CUIManager.add_button_event(transform.FindChild("b_new").gameObject,  gameObject, "on_sort_new");
		CUIManager.add_button_event(transform.FindChild("b_trophy").gameObject,  gameObject, "on_sort_trophy");

		CUIManager.add_button_event(transform.FindChild("button_back").gameObject,  gameObject, "on_back");

		scroll_view = gameObject.GetComponentInChildren<UIScrollView>();
		root =  gameObject.GetComponentInChildren<UIGrid>();
		// The 200 spacing must match the 200 * i placement in routine_sort_product_list and the
		// focus maths in set_scroll_focus.
		root.cellWidth = 200.0f;
		root.GetComponent<UICenterOnChild>().springStrength = 4.0f;

		coverflow = gameObject.GetComponentInChildren<CCoverFlow>();
		original_slot = gameObject.GetComponentInChildren<CCoverFlowSlot>().gameObject;

		product_type_new = transform.FindChild("new").GetComponent<UISprite>();
		product_type_limited = transform.FindChild("limited").GetComponent<UISprite>();
		product_type_levelup = transform.FindChild("levelup").GetComponent<UISprite>();
		bar_level = transform.FindChild("bar_level");

		Transform scroll_zone = transform.FindChild("Scroll Zone");
		scroll_zone.GetComponent<BoxCollider>().size = new Vector3(800, 800);

		slots_character = new List<CCoverFlowSlot>();
		slots_bat = new List<CCoverFlowSlot>();

		item_shadow = Resources.Load<GameObject>("prefabs/ui_shadow");
		original_level = transform.FindChild("level").gameObject;

		// Must come before the template is reparented below. Afterwards its parent would be the
		// scroll view, and clones would no longer land in the grid.
		scroll_root = original_slot.transform.parent;

		// The template stays inactive, and it sits outside scroll_root so it is never counted as a
		// slot. Each clone is activated explicitly.
		original_slot.SetActive(false);
		original_slot.transform.parent = scroll_view.transform;

		original_level.SetActive(false);

		open_level_root = transform.FindChild("level_open");
		open_level = open_level_root.FindChild("level").GetComponent<UILabel>();

		open_buy_root = transform.FindChild("level_open_buy");
	}

	/// <summary>
	/// Redraws only when the centred object changes. refresh stores the new object in current_slot,
	/// so each change triggers one redraw; while both are null nothing runs.
	/// </summary>
	void Update()
	{
		// current controller has not been changed
		if (current_slot == coverflow.get_current_object())
			return;

		refresh();
	}
	
	/// <summary>
	/// Fills the trophy and rune counters. The static show calls it after set_shop_type.
	/// </summary>
	public void initialize()
	{
		update_trophy_count();
		update_rune_count();
    }
	
	/// <summary>
	/// Hides every conditional widget first, then turns on only the ones that fit the centred item,
	/// so nothing shown for the previous item survives. Ownership picks between two layouts. Owned
	/// items get the level panel, level-up, play, and level-change when their level is below the
	/// highest level of that type. Unowned items get a coin or name panel, lock notices, and
	/// purchase buttons chosen by buy_type.
	/// </summary>
	public void refresh()
	{
		// hide all
		coin.set_visible(false);
		name.set_visible(false);
		name_lv.set_visible(false);
		product_type_new.gameObject.SetActive(false);
		product_type_limited.gameObject.SetActive(false);
		product_type_levelup.gameObject.SetActive(false);
		bar_level.gameObject.SetActive(false);

		button_play.SetActive(false);
		button_buy.SetActive(false);
		button_trophy.SetActive(false);
		button_trophy_only.SetActive(false);
		button_levelup.SetActive(false);
		button_levelchange.SetActive(false);

		open_level_root.gameObject.SetActive(false);
		open_buy_root.gameObject.SetActive(false);

		// clear before select
		if (current_slot != null)
		{
			// Puts the previously selected slot back to its normal look and shows its HUD again
			// before the selection moves on.
			current_slot.GetComponent<CCoverFlowSlot>().refresh();
			current_slot.transform.FindChild("select_hud").GetComponent<CItemSelectHUD>().show();
		}

		// set current slot
		current_slot = coverflow.get_current_object();

		// null check
		if (current_slot == null)
			return;

		// hide hud once
		current_slot.transform.FindChild("select_hud").GetComponent<CItemSelectHUD>().hide_once();

		// product_type 1 shows the "new" badge and 2 shows the "limited" badge; any other value
		// shows no badge.
		RefItem ref_item = current_slot.GetComponent<CCoverFlowSlot>().ref_item;

		if (ref_item.product_type == 1)
			product_type_new.gameObject.SetActive(true);

		else if (ref_item.product_type == 2)
			product_type_limited.gameObject.SetActive(true);

		// have ? check 
		bool have = CSingleton<CUserManager>.Instance.owner.item_manager.inventory.items.ContainsKey(ref_item.idx);
		// Ownership here is key presence in the inventory's items map, the same test that on_buy
		// and on_buy_trophy use.
		if (have == true)
		{
			name_lv.refersh(ref_item.idx);
			name_lv.set_visible(true);

			button_levelup.SetActive(true);

			int cur_level = CSingleton<CUserManager>.Instance.owner.item_manager.inventory.get_level(ref_item.idx);
			int arrow_level = CSingleton<CUserManager>.Instance.owner.item_manager.inventory.get_highest_level(ref_item.item_type);
			
			// Example: if the item is level 2 and the best owned item of its type is level 4, the
			// level-change button appears. At level 4 it stays hidden.
			if(cur_level < arrow_level)
			{
				button_levelchange.SetActive(true);
			}

			// equip check
			button_play.SetActive(true);
		}
		else
		{
			// show coin or name
			if (RefInappList.get_reward_gold(ref_item.idx) > 0)
			{
				// The coin panel wins when the in-app list grants gold for this item; otherwise
				// the plain name panel is used.
				coin.refresh(ref_item.idx);
				coin.set_visible(true);
			}
			else
			{
				name.refresh(ref_item.idx);
				name.set_visible(true);
			}

			if (ref_item.require_have == true)
				open_buy_root.gameObject.SetActive(true);

			if (ref_item.require_level > 0)
			{
				// The level lock notice shows only when a level is required and the owner's level
				// is still below it. It displays the required level.
				if (ref_item.require_level > (int)CSingleton<CUserManager>.Instance.owner.level)
				{
					open_level_root.gameObject.SetActive(true);
					open_level.text = ref_item.require_level.ToString();
				}
			}

			// % button setting % 
			// inapp item
			if (ref_item.buy_type == BUY_TYPE.INAPP)
			{
				// The price comes from the in-app list's localized price string.
				button_buy.SetActive(true);

				CSingletonMonobehaviour<CUIManager>.Instance.hide(UI_STATE.POPUP_UPGRADE);

				string txt_price = CSingletonMonobehaviour<CTableManager>.Instance.inapp_list[ref_item.idx].localized_price_string;
				button_buy.transform.FindChild("txt").GetComponent<UILabel>().text = txt_price;

				// An empty price string means the price isn't known yet. The button is disabled
				// and its label swapped for the loading indicator. Once a price arrives, a later
				// refresh re-enables the button.
				if (string.IsNullOrEmpty(txt_price) == true)
				{
					button_buy.GetComponent<UIButton>().isEnabled = false;
					button_buy.transform.FindChild("txt").gameObject.SetActive(false);
					button_buy.transform.FindChild("loading").gameObject.SetActive(true);
				}
				else
				{
					button_buy.GetComponent<UIButton>().isEnabled = true;
					button_buy.transform.FindChild("txt").gameObject.SetActive(true);
					button_buy.transform.FindChild("loading").gameObject.SetActive(false);
				}
			}
			// trophy item
			else if (ref_item.buy_type == BUY_TYPE.TROPHY)
			{
				// Trophy-only items show the trophy price from the product list, formatted with
				// grouping, for example 1500 as "1,500".
				string txt_buy_amount = RefProductList.get_buy_price(ref_item.idx).ToString("N0");
				button_trophy_only.transform.FindChild("txt").GetComponent<UILabel>().text = txt_buy_amount;
				button_trophy_only.SetActive(true);
			}
			else if (ref_item.buy_type == BUY_TYPE.INAPP_TROPHY)
			{
				// This buy type shows both the money button (same handling as INAPP) and the
				// trophy button with its price.
				button_buy.SetActive(true);
				
				CSingletonMonobehaviour<CUIManager>.Instance.hide(UI_STATE.POPUP_UPGRADE);
				
				string txt_price = CSingletonMonobehaviour<CTableManager>.Instance.inapp_list[ref_item.idx].localized_price_string;
				button_buy.transform.FindChild("txt").GetComponent<UILabel>().text = txt_price;
				
				if (string.IsNullOrEmpty(txt_price) == true)
				{
					button_buy.GetComponent<UIButton>().isEnabled = false;
					button_buy.transform.FindChild("txt").gameObject.SetActive(false);
					button_buy.transform.FindChild("loading").gameObject.SetActive(true);
				}
				else
				{
					button_buy.GetComponent<UIButton>().isEnabled = true;
					button_buy.transform.FindChild("txt").gameObject.SetActive(true);
					button_buy.transform.FindChild("loading").gameObject.SetActive(false);
				}

				string txt_buy_amount = RefProductList.get_buy_price(ref_item.idx).ToString("N0");

				button_trophy.transform.FindChild("txt").GetComponent<UILabel>().text = txt_buy_amount;
				button_trophy.SetActive(true);
			}
		}
		
		
		// Redraws the newly centred slot after hide_once, then plays the select sound and updates
		// the rune counter.
		current_slot.GetComponent<CCoverFlowSlot>().refresh();
		
		CSingletonMonobehaviour<CSoundManager>.Instance.play("FX_UI_ITEM_SELECT");

		update_rune_count();
	}
	
	/// <summary>
	/// Switches the UI to this screen and fetches the component from the UI manager. set_shop_type
	/// runs before initialize, so the strip rebuild starts before the counters are filled. Scene
	/// shadows and the camera viewer are turned off.
	/// </summary>
	public static void show(SHOP_TYPE type)
	{
		CSingletonMonobehaviour<CUIManager>.Instance.hide_all();
		CSingletonMonobehaviour<CUIManager>.Instance.show(UI_STATE.ITEM_SELECT);
		
		CSingletonMonobehaviour<CUIManager>.Instance.get_component<CItemSelect>().set_shop_type(type);
		CSingletonMonobehaviour<CUIManager>.Instance.get_component<CItemSelect>().initialize();

		CustomDirectionalLightForShadow.shadow_off();

		CSingletonMonobehaviour<CCameraViewer>.Instance.hide();
	}
	
	/// <summary>
	/// Stopping by name before starting restarts the badge sequence, so a second level-up within
	/// the second resets the one-second timer. Stopping by name only matches coroutines started by
	/// name, as this one is.
	/// </summary>
	public void show_level_up(int idx)
	{
		StopCoroutine ("routine_show_level_up");
		StartCoroutine("routine_show_level_up", idx);
	}
	
	/// <summary>
	/// Shows the level-up badge and the level bar for one second, then hides both. The new level
	/// reads "MAX" at MAX_ITEM_QUANTITY and is coloured the way the level panel is.
	/// </summary>
	IEnumerator routine_show_level_up(int idx)
	{
		product_type_new.gameObject.SetActive(false);
		product_type_limited.gameObject.SetActive(false);
		product_type_levelup.gameObject.SetActive(false);
		
		product_type_levelup.gameObject.SetActive(true);
		// Turning the bar off and then on puts it through a full disable/enable cycle, even if a
		// previous run left it showing.
		bar_level.gameObject.SetActive(false);
		bar_level.gameObject.SetActive(true);
		
		int idx_level = CSingleton<CUserManager>.Instance.owner.item_manager.inventory.get_level(idx);
		
		if(idx_level == CSingleton<CUserManager>.Instance.owner.item_manager.inventory.MAX_ITEM_QUANTITY)
		{
			bar_level.FindChild("txt").GetComponent<UILabel>().text = "MAX";
		}
		else
		{
			bar_level.FindChild("txt").GetComponent<UILabel>().text = idx_level.ToString();
		}
		bar_level.FindChild("txt").GetComponent<UILabel>().color = CMirotraUtility.hexToColor( CSingleton<CUserManager>.Instance.owner.item_manager.inventory.get_level_to_color(idx_level) );
		
		yield return new WaitForSeconds(1.0f);
		
		product_type_levelup.gameObject.SetActive(false);
		bar_level.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Moves the scroll panel so that slot slot_num is centred. The panel shifts left by cellWidth
	/// * slot_num while the clip offset shifts right by the same amount, so the visible window
	/// lands on that slot. Example: slot 3 gives focus 600, position x -600 and clip offset 600.
	/// Zero or negative input, such as -1 from a failed FindIndex, leaves focus at 0.
	/// </summary>
	void set_scroll_focus(int slot_num)
	{
		float focus = 0.0f;

		if (0 < slot_num)
		{
			focus = root.cellWidth * slot_num;
		}

		scroll_view.transform.localPosition = new Vector3(-1 * focus, 0.0f, 0.0f);
		scroll_view.GetComponent<UIPanel>().clipOffset = new Vector2( focus, 0.0f);
	}
	
	/// <summary>
	/// Rebuilds the strip with every item of the new type, then shows only the button that switches
	/// to the other shop. SHOP_TYPE.ITEM matches neither branch, so both buttons keep their
	/// previous state.
	/// </summary>
	public void set_shop_type(SHOP_TYPE type)
	{
		shop_type = type;
		on_sort_all();
		
		// character
		if (type == SHOP_TYPE.CHARACTER)
		{
			button_character.SetActive(false);
			button_bat.SetActive(true);
		}
		// bat
		else if (type == SHOP_TYPE.BAT)
		{
			button_character.SetActive(true);
			button_bat.SetActive(false);
		}
	}
	
	/// <summary>
	/// "all" is the number of slots currently built, so after a filter it counts only the filtered
	/// items. "no" is how many items of the type the owner has.
	/// </summary>
	public void update_have_count()
	{
		if (shop_type == SHOP_TYPE.CHARACTER)
		{
			number_all.text = slots_character.Count.ToString();
			number_no.text = CSingleton<CUserManager>.Instance.owner.item_manager.inventory.have_count(ITEM_TYPE.CHAR).ToString();
		}
		else
		{
			number_all.text = slots_bat.Count.ToString();
			number_no.text = CSingleton<CUserManager>.Instance.owner.item_manager.inventory.have_count(ITEM_TYPE.BAT).ToString();
		}
	}
	
	public void update_trophy_count()
	{
		num_trophy.text = CSingleton<CUserManager>.Instance.owner.trophy.ToString("N0");
	}
	
	public void update_rune_count()
	{
		// Integer division: a rune value of 10 shows as 2.
		num_rune.text = ((int)CSingleton<CUserManager>.Instance.owner.rune/4).ToString("N0");
	}
	
	/// <summary>
	/// Does nothing for unowned items. Otherwise it destroys the current hitter, equips the item
	/// for the current shop type, creates the hitter again, and saves the owner. With
	/// SHOP_TYPE.ITEM the hitter is rebuilt without any equip change.
	/// </summary>
	public void set_mount(int idx)
	{
		if (!CSingleton<CUserManager>.Instance.owner.item_manager.inventory.items.ContainsKey(idx))
			return;
		
		CSingletonMonobehaviour<CCharacterManager>.Instance.destroy(CSingletonMonobehaviour<CPlayManager>.Instance.hitter.gameObject);
		
		if (shop_type == SHOP_TYPE.CHARACTER)
		{
			CSingleton<CUserManager>.Instance.owner.item_manager.equip(ITEM_TYPE.CHAR, idx);
		}
		else if (shop_type == SHOP_TYPE.BAT)
		{
			CSingleton<CUserManager>.Instance.owner.item_manager.equip(ITEM_TYPE.BAT, idx);
		}
		
		CSingletonMonobehaviour<CPlayManager>.Instance.instance_hitter();
		CSingleton<CSaveFileManager>.Instance.save(CSingleton<CUserManager>.Instance.owner.ToString());
	}
	
	/// <summary>
	/// Destroys every cloned slot of both shops and empties both lists. The template is untouched
	/// because it was never added to a list.
	/// </summary>
	void hide_all()
	{
		foreach (CCoverFlowSlot slot in slots_character)
		{
			Destroy(slot.gameObject);
		}
		
		foreach (CCoverFlowSlot slot in slots_bat)
		{
			Destroy(slot.gameObject);
		}
		
		slots_character.Clear();
		slots_bat.Clear();
	}
	
	/// <summary>
	/// Equips the centred item (owned only, because set_mount checks) and goes back to the main
	/// screen.
	/// </summary>
	void on_play()
	{
		RefItem ref_item = coverflow.get_current_object().GetComponent<CCoverFlowSlot>().ref_item;
		set_mount(ref_item.idx);

		CMain.show();
	}
	
	/// <summary>
	/// Starts a store purchase for the centred item's product id. Items already owned, or with no
	/// in-app entry, are ignored. Granting the item is not done here.
	/// </summary>
	void on_buy()
	{
		RefItem ref_item = coverflow.get_current_object().GetComponent<CCoverFlowSlot>().ref_item;
		
		if (CSingleton<CUserManager>.Instance.owner.item_manager.inventory.items.ContainsKey(ref_item.idx) == true)
			return;
		
		string product_id = string.Empty;
		if (CSingletonMonobehaviour<CTableManager>.Instance.inapp_list.ContainsKey(ref_item.idx))
		{
			product_id = CSingletonMonobehaviour<CTableManager>.Instance.inapp_list[ref_item.idx].product_id;
			CSingletonMonobehaviour<CInAppPurchaseManager>.Instance.buy_product_id(product_id);
		}
	}
	
	/// <summary>
	/// Order matters. The handler rejects owned items and unaffordable prices, then grants the item
	/// at quantity 1 and deducts the trophies. It saves only after both changes. refresh then runs
	/// even though the selection hasn't moved, so the now-owned layout replaces the purchase
	/// buttons. The leaderboard receives the count of owned trophy-bought items.
	/// </summary>
	void on_buy_trophy()
	{
		RefItem ref_item = coverflow.get_current_object().GetComponent<CCoverFlowSlot>().ref_item;
		
		if (CSingleton<CUserManager>.Instance.owner.item_manager.inventory.items.ContainsKey(ref_item.idx) == true)
			return;
		
		int amount = RefProductList.get_buy_price(ref_item.idx);
		
		if (!CSingleton<CUserManager>.Instance.owner.is_enough_trophy(amount))
		{
			return;
		}
		
		CSingleton<CUserManager>.Instance.owner.item_manager.set_item(ref_item.idx, 1);
		
		// DECREASE TROPHY
		CSingleton<CUserManager>.Instance.owner.update_trophy(-amount);
		
		string user_json = CSingleton<CUserManager>.Instance.owner.ToString();
		CSingleton<CSaveFileManager>.Instance.save(user_json);
		
		
		refresh();
		update_have_count();
		update_trophy_count();

		CLeaderboardManager.sumbit_score(LEADERBOARD_TYPE.ITEM_COUNT_TROPHY, CSingleton<CUserManager>.Instance.owner.item_manager.inventory.have_count_of_buy_type(BUY_TYPE.TROPHY));
	}

	/// <summary>
	/// Opens the upgrade popup only while the item's level is below MAX_ITEM_QUANTITY. An unowned
	/// item counts as level 0, so it passes this check.
	/// </summary>
	void on_levelup()
	{
		RefItem ref_item = coverflow.get_current_object().GetComponent<CCoverFlowSlot>().ref_item;
		
		int my_level = 0;
		if (CSingleton<CUserManager>.Instance.owner.item_manager.inventory.have(ref_item.idx))
		{
			my_level  = CSingleton<CUserManager>.Instance.owner.item_manager.inventory.get_level(ref_item.idx);
		}
		
		if (my_level < CSingleton<CUserManager>.Instance.owner.item_manager.inventory.MAX_ITEM_QUANTITY)
		{
			CPopupUpgrade.show();
		}
		
	}
	
	void on_levelchange()
	{
		CPopupChangeLevel.show();
	}
	
	void on_character_shop()
	{
		set_shop_type(SHOP_TYPE.CHARACTER);

		CSingletonMonobehaviour<CUIManager>.Instance.hide(UI_STATE.POPUP_UPGRADE);
	}
	
	void on_bat_shop()
	{
		set_shop_type(SHOP_TYPE.BAT); 

		CSingletonMonobehaviour<CUIManager>.Instance.hide(UI_STATE.POPUP_UPGRADE);
	}
	
	void on_back()
	{
		CMain.show();
	}
	
	void on_backbutton()
	{
		on_back();
	}
	
	/// <summary>
	/// The only filter that keeps every item. It focuses the strip on the currently mounted item of
	/// the shop type. The table's own list is handed to the routine, which only reads it.
	/// </summary>
	void on_sort_all()
	{
		hide_all();
		
		List<RefItem> sorted_items = new List<RefItem>();
		sorted_items.Clear();
		
		if (shop_type == SHOP_TYPE.CHARACTER)
		{
			sorted_items = CSingletonMonobehaviour<CTableManager>.Instance.shop_character;
		}
		else if (shop_type == SHOP_TYPE.BAT)
		{
			sorted_items = CSingletonMonobehaviour<CTableManager>.Instance.shop_bat;
		}
		
		int mount_focus = 0;
		
		if (shop_type == SHOP_TYPE.CHARACTER)
		{
			int mount_item = CSingleton<CUserManager>.Instance.owner.item_manager.mount_items[ITEM_TYPE.CHAR];
			// FindIndex returns -1 when the mounted item isn't in the shop list; set_scroll_focus
			// then treats that as slot 0.
			mount_focus = CSingletonMonobehaviour<CTableManager>.Instance.shop_character.FindIndex( x => x.idx == mount_item); 
			
		}
		else if (shop_type == SHOP_TYPE.BAT)
		{
			int mount_item = CSingleton<CUserManager>.Instance.owner.item_manager.mount_items[ITEM_TYPE.BAT];
			mount_focus = CSingletonMonobehaviour<CTableManager>.Instance.shop_bat.FindIndex( x => x.idx == mount_item); 
		}

		// Cancels a rebuild still waiting for end of frame, so two quick sort taps can't both add
		// slots. This also stops a running routine_show_level_up.
		StopAllCoroutines();
		StartCoroutine (routine_sort_product_list(shop_type, sorted_items, mount_focus));
	}
	
	
	/// <summary>
	/// Keeps the items the owner has, in table order, and focuses the first one.
	/// </summary>
	void on_sort_have()
	{
		hide_all();
		
		List<RefItem> sorted_items = new List<RefItem>();
		sorted_items.Clear();
		
		if (shop_type == SHOP_TYPE.CHARACTER)
		{
			foreach (RefItem item in CSingletonMonobehaviour<CTableManager>.Instance.shop_character)
			{
				if (CSingleton<CUserManager>.Instance.owner.item_manager.inventory.have(item.idx) == true)
				{
					sorted_items.Add(item);
				}
			}
		}
		else if (shop_type == SHOP_TYPE.BAT)
		{
			foreach (RefItem item in CSingletonMonobehaviour<CTableManager>.Instance.shop_bat)
			{
				if (CSingleton<CUserManager>.Instance.owner.item_manager.inventory.have(item.idx) == true)
				{
					sorted_items.Add(item);
				}
			}
		}
		
		StopAllCoroutines();
		StartCoroutine (routine_sort_product_list(shop_type, sorted_items, 0));
	}
	
	/// <summary>
	/// The inverse of on_sort_have: keeps only the items the owner lacks.
	/// </summary>
	void on_sort_nohave()
	{
		hide_all();
		
		List<RefItem> sorted_items = new List<RefItem>();
		sorted_items.Clear();
		
		if (shop_type == SHOP_TYPE.CHARACTER)
		{
			foreach (RefItem item in CSingletonMonobehaviour<CTableManager>.Instance.shop_character)
			{
				if (CSingleton<CUserManager>.Instance.owner.item_manager.inventory.have(item.idx) == true)
				{
					continue;
				}
				
				sorted_items.Add(item);
			}
		}
		else if (shop_type == SHOP_TYPE.BAT)
		{
			foreach (RefItem item in CSingletonMonobehaviour<CTableManager>.Instance.shop_bat)
			{
				if (CSingleton<CUserManager>.Instance.owner.item_manager.inventory.have(item.idx) == true)
				{
					continue;
				}
				
				sorted_items.Add(item);
			}
		}
		
		StopAllCoroutines();
		StartCoroutine (routine_sort_product_list(shop_type, sorted_items, 0));
	}
	
	/// <summary>
	/// Keeps owned items whose level equals the highest level owned for that type. These are the
	/// items that get the star badge.
	/// </summary>
	void on_sort_star()
	{
		hide_all();
		
		List<RefItem> sorted_items = new List<RefItem>();
		sorted_items.Clear();
		
		if (shop_type == SHOP_TYPE.CHARACTER)
		{
			int level_high = CSingleton<CUserManager>.Instance.owner.item_manager.inventory.get_highest_level(ITEM_TYPE.CHAR);
			
			foreach (RefItem item in CSingletonMonobehaviour<CTableManager>.Instance.shop_character)
			{
				if (CSingleton<CUserManager>.Instance.owner.item_manager.inventory.have(item.idx) == true)
				{
					if (CSingleton<CUserManager>.Instance.owner.item_manager.inventory.get_level(item.idx) == level_high)
					{
						sorted_items.Add(item);
					}
				}
			}
		}
		else if (shop_type == SHOP_TYPE.BAT)
		{
			int level_high = CSingleton<CUserManager>.Instance.owner.item_manager.inventory.get_highest_level(ITEM_TYPE.BAT);
			
			foreach (RefItem item in CSingletonMonobehaviour<CTableManager>.Instance.shop_bat)
			{
				if (CSingleton<CUserManager>.Instance.owner.item_manager.inventory.have(item.idx) == true)
				{
					if (CSingleton<CUserManager>.Instance.owner.item_manager.inventory.get_level(item.idx) == level_high)
					{
						sorted_items.Add(item);
					}
				}
			}
		}
		
		StopAllCoroutines();
		StartCoroutine (routine_sort_product_list(shop_type, sorted_items, 0));
	}
	
	/// <summary>
	/// Keeps items with a non-zero product_type, which includes both the "new" and the "limited"
	/// badges that refresh shows.
	/// </summary>
	void on_sort_new()
	{
		hide_all();
		
		List<RefItem> sorted_items = new List<RefItem>();
		sorted_items.Clear();
		
		if (shop_type == SHOP_TYPE.CHARACTER)
		{
			foreach (RefItem item in CSingletonMonobehaviour<CTableManager>.Instance.shop_character)
			{
				if(item.product_type == 0)
					continue;
				
				sorted_items.Add(item);
			}
		}
		else if (shop_type == SHOP_TYPE.BAT)
		{
			foreach (RefItem item in CSingletonMonobehaviour<CTableManager>.Instance.shop_bat)
			{
				if(item.product_type == 0)
					continue;

				sorted_items.Add(item);
			}
		}
		
		StopAllCoroutines();
		StartCoroutine (routine_sort_product_list(shop_type, sorted_items, 0));
	}
	
	/// <summary>
	/// Keeps items that can be bought with trophies, whether trophy-only or trophy-or-money.
	/// </summary>
	void on_sort_trophy()
	{
		hide_all();
		
		List<RefItem> sorted_items = new List<RefItem>();
		sorted_items.Clear();
		
		if (shop_type == SHOP_TYPE.CHARACTER)
		{
			foreach (RefItem item in CSingletonMonobehaviour<CTableManager>.Instance.shop_character)
			{
				if (item.buy_type != BUY_TYPE.TROPHY && item.buy_type != BUY_TYPE.INAPP_TROPHY)
				{
					continue;
				}
				
				sorted_items.Add(item);
			}
		}
		else if (shop_type == SHOP_TYPE.BAT)
		{
			foreach (RefItem item in CSingletonMonobehaviour<CTableManager>.Instance.shop_bat)
			{
				if (item.buy_type != BUY_TYPE.TROPHY && item.buy_type != BUY_TYPE.INAPP_TROPHY)
				{
					continue;
				}
				
				sorted_items.Add(item);
			}
		}
		
		StopAllCoroutines();
		StartCoroutine (routine_sort_product_list(shop_type, sorted_items, 0));
	}
	
	/// <summary>
	/// Clones one slot and one level HUD per list entry, 200 units apart, to match the grid
	/// cellWidth. The shop type sets the name prefix, offsets and scale. All slots are enabled and
	/// drawn in a second pass once the whole list exists. It then waits for the end of frame before
	/// resetting and recentering the scroll view, and finally redraws the selection and counters.
	/// </summary>
	IEnumerator routine_sort_product_list(SHOP_TYPE type, List<RefItem> list, int focus_num)
	{
		if (type == SHOP_TYPE.CHARACTER)
		{
			for (int i = 0, count = list.Count; i < count; ++i)
			{
				GameObject instance_slot = (GameObject)Instantiate (original_slot);
				instance_slot.transform.SetParent(scroll_root);
				
				instance_slot.transform.localPosition = new Vector3(200.0f * i, 0.0f, 0.0f);
				instance_slot.transform.localEulerAngles = Vector3.zero;
				instance_slot.transform.localScale = Vector3.one;
				instance_slot.name = string.Format("char_{0}", i);
				instance_slot.SetActive(true);
				
				CCoverFlowSlot slot = instance_slot.GetComponent<CCoverFlowSlot>();
				Vector3 coin_offset = new Vector3(0.0f, -40.0f, 0.0f);
				Vector3 name_offset = new Vector3(0.0f, -90.0f, 0.0f);
				// Base model scale for characters, multiplied by the table's per-character ratio
				// when one exists. A ratio of 1.5 gives 300 on each axis.
				Vector3 scale = new Vector3(200.0f, 200.0f, 200.0f);

				if (CSingletonMonobehaviour<CTableManager>.Instance.character_size.ContainsKey(list[i].idx))
				{
					scale *= CSingletonMonobehaviour<CTableManager>.Instance.character_size[list[i].idx].ratio;
				}

				slot.set_offset(coin_offset, name_offset, scale);

				slot.set_item(list[i], item_shadow);

				slots_character.Add(slot);


				// The HUD must be named "select_hud": refresh and the second loop find it on each
				// slot by that name.
				CItemSelectHUD select_hud = ((GameObject)Instantiate(original_level)).AddComponent<CItemSelectHUD>();

				select_hud.transform.SetParent(instance_slot.transform);
				
				select_hud.transform.localPosition = new Vector3(0.0f, 128.0f, 0.0f);
				select_hud.transform.localEulerAngles = Vector3.zero;
				select_hud.transform.localScale = Vector3.one;
				select_hud.name = "select_hud";
				select_hud.gameObject.SetActive(true);

				select_hud.initialize(list[i].idx);
			}

			for (int i = 0, count = slots_character.Count; i < count; ++i)
			{
				slots_character[i].set_enable(true);
				slots_character[i].refresh();
				slots_character[i].transform.FindChild("select_hud").GetComponent<CItemSelectHUD>().show();
			}
		}
		else if (type == SHOP_TYPE.BAT)
		{
			for (int i = 0, count = list.Count; i < count; ++i)
			{
				GameObject instance_slot = (GameObject)Instantiate (original_slot);
				instance_slot.transform.SetParent(scroll_root);
				
				instance_slot.transform.localPosition = new Vector3(200.0f * i, 0.0f, 0.0f);
				instance_slot.transform.localEulerAngles = Vector3.zero;
				instance_slot.transform.localScale = Vector3.one;
				instance_slot.name = string.Format("bat_{0}", i);
				instance_slot.SetActive(true);
				
				CCoverFlowSlot slot = instance_slot.GetComponent<CCoverFlowSlot>();

				slot.set_offset(new Vector3(-145.0f, -177.0f, -70.0f), new Vector3(10.0f, 35.0f, -13.0f), new Vector3(272.0f, 272.0f, 272.0f));

				slot.set_item(list[i], item_shadow);
				
				slots_bat.Add(slot);


				CItemSelectHUD select_hud = ((GameObject)Instantiate(original_level)).AddComponent<CItemSelectHUD>();
				
				select_hud.transform.SetParent(instance_slot.transform);
				
				select_hud.transform.localPosition = new Vector3(0.0f, 140.0f, 32.0f);
				select_hud.transform.localEulerAngles = Vector3.zero;
				select_hud.transform.localScale = Vector3.one;
				select_hud.name = "select_hud";
				select_hud.gameObject.SetActive(true);
				
				select_hud.initialize(list[i].idx);
			}

			for (int i = 0, count = slots_bat.Count; i < count; ++i)
			{
				slots_bat[i].set_enable(true);
				slots_bat[i].refresh();
				slots_bat[i].transform.FindChild("select_hud").GetComponent<CItemSelectHUD>().show();
			}
		}
		
		// Unity finishes Destroy calls before the frame ends, so the slots removed by hide_all are
		// gone by the time the cover flow recenters on the new ones.
		yield return new WaitForEndOfFrame();
		
		scroll_view.transform.localPosition = Vector3.zero;
		scroll_view.GetComponent<UIPanel>().clipOffset = Vector2.zero;
		
		// set_scroll_focus starts from the position and clip offset reset just above, so its shift
		// isn't added to a stale offset.
		set_scroll_focus(focus_num);

		coverflow.recenter();

		// refresh picks up whatever slot the recenter settled on, and update_have_count counts the
		// slots just built.
		refresh();
		update_have_count();
	}
}
