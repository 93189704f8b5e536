/*
 * Loads the game's reference tables from JSON text assets under Resources/tables and holds them in
 * public collections for other code to read. Awake creates every collection empty, and initialize
 * then fills them. Each load_ method decodes one asset into an ArrayList of Hashtables and wraps
 * each row in its Ref type. Some loaders depend on earlier ones and on CUserManager: the shop
 * lists and the character-and-bat gacha pool are filtered by the owner's inventory and level, so
 * the owner must exist before initialize runs. refresh_gacha_pool rebuilds both gacha pools
 * against the owner's current state, and get_data and find_matched_type are static helpers for
 * reading row fields.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class CTableManager : CSingletonMonobehaviour<CTableManager> {

	/// <summary>
	/// Every item row, keyed by its idx column; load_gacha_pool_1 looks rows up here, so this must
	/// be filled first.
	/// </summary>
	public Dictionary<int, RefItem>				            items							    { get; private set; }
	public Dictionary<int, DefineConsumable>	            define_cunsumable				    { get; private set; }
	/// <summary>
	/// Free gift rows grouped by action type, one list per type, each list in table order.
	/// </summary>
	public Dictionary<RefFreeGift.ACTION_TYPE, List<RefFreeGift>>					        freegift						{ get; private set; }
	/// <summary>
	/// At most one reward per action type, taken from the first row of that type.
	/// </summary>
	public Dictionary<RefFreeGift.ACTION_TYPE, RefFreeGiftReward>					    freegift_reward					{ get; private set; }
    public List<RefFreeGiftList>                            freegift_list                   { get; private set; }

	public Dictionary<int, RefInappList>		            inapp_list						    { get; private set; }
	public Dictionary<int, RefProductList>		            product_list					    { get; private set; }

	/// <summary>
	/// The shop lists hold only items the owner already has or that are marked available.
	/// </summary>
	public List<RefItem>						            shop_character					    { get; private set; }
	public List<RefItem>						            shop_bat						    { get; private set; }
	public List<RefItem>						            shop_item						    { get; private set; }

	public List<RefGacha>						            gacha							    { get; private set; }
	/// <summary>
	/// Built from ref_gacha_pool_1 and filtered against the owner, while gacha_pool_item below
	/// takes every row of ref_gacha_pool_2.
	/// </summary>
	public List<RefGachaPool>					            gacha_pool_char_bat				    { get; private set; }
	public List<RefGachaPool>					            gacha_pool_item					    { get; private set; }

	public List<RefLevel>						            levels							    { get; private set; }
	public List<RefLevelItem>					            level_of_item					    { get; private set; }

	public List<RefSound>						            sound							    { get; private set; }

	public List<RefAchievement>					            achievement						    { get; private set; }
	public List<RefLeaderboard>					            leaderboard						    { get; private set; }

	public Dictionary<ANIMATION_TYPE, RefAnimation>		    animations						    { get; private set; }

	public List<RefBonusStage>					            bonus_stage						    { get; private set; }

	public Dictionary<int, RefEventDaily>		            event_daily						    { get; private set; }
    public Dictionary<int, RefNationFlag>                   nation_flag                         { get; private set; }

	public List<RefNetworkTier> 			                network_tier			            { get; private set; }
	public List<RefNetworkReward>			                network_reward			            { get; private set; }
    public Dictionary<int, RefCharacterSize>                character_size                      { get; private set; }
    public List<RefSingleplayReward>                        singleplay_reward                   { get; private set; }

	/// <summary>
	/// The collections are created here rather than in initialize, so they exist, empty, from Awake
	/// on, and the loaders only ever append to them.
	/// </summary>
	void Awake()
	{
		this.items					= new Dictionary<int, RefItem>();
		this.define_cunsumable		= new Dictionary<int, DefineConsumable> ();
		this.freegift				= new Dictionary<RefFreeGift.ACTION_TYPE, List<RefFreeGift>>();
		this.freegift_reward		= new Dictionary<RefFreeGift.ACTION_TYPE, RefFreeGiftReward>();
        this.freegift_list          = new List<RefFreeGiftList>();

		this.inapp_list				= new Dictionary<int, RefInappList>();
		this.product_list			= new Dictionary<int, RefProductList>();

		this.shop_character			= new List<RefItem>();
		this.shop_bat				= new List<RefItem>();
		this.shop_item				= new List<RefItem>();

		this.gacha					= new List<RefGacha>();
		this.gacha_pool_char_bat	= new List<RefGachaPool>();
		this.gacha_pool_item		= new List<RefGachaPool>();

		this.levels					= new List<RefLevel>();
		this.level_of_item			= new List<RefLevelItem>();

		this.sound					= new List<RefSound>();

		this.achievement           = new List<RefAchievement>();
		this.leaderboard		   = new List<RefLeaderboard>();

		this.animations		       = new Dictionary<ANIMATION_TYPE, RefAnimation>();

		this.bonus_stage		   = new List<RefBonusStage>();

		this.event_daily		   = new Dictionary<int, RefEventDaily>();
        this.nation_flag = new Dictionary<int, RefNationFlag>();

		this.network_tier		   = new List<RefNetworkTier>();
		this.network_reward		   = new List<RefNetworkReward>();

        this.character_size  = new Dictionary<int, RefCharacterSize>();
        this.singleplay_reward = new List<RefSingleplayReward>();
	}

	/// <summary>
	/// Order matters here: load_item must run before load_gacha_pool_1, which indexes items by
	/// ref_idx. A second call adds the same keys again, and Dictionary.Add throws on a duplicate
	/// key, so it fails at the first keyed table that is not empty.
	/// </summary>
	public void initialize()
	{
		load_item();
		load_define_consumable();
		load_freegift();
		load_freegift_reward();
        load_freegift_list();
		load_inapp_list();
		load_product_list();

		load_gacha();
		load_gacha_pool_1();
		load_gacha_pool_2();

		load_level();
		load_level_of_item();

		load_sound();
		load_achievement();

        load_leaderboard();
		load_animations();

		load_bonus_stage();

		load_event_daily();
        load_nation_flag();

		load_network_tier();
		load_network_reward();

        load_character_size();
        load_singleplay_reward();
	}

	/// <summary>
	/// Both pools are cleared first because the loaders only append. load_gacha_pool_1 then runs
	/// its filter again against the owner's current inventory and level, and the probability chain
	/// is rebuilt on the new lists.
	/// </summary>
	public void refresh_gacha_pool()
	{
		gacha_pool_char_bat.Clear();
		gacha_pool_item.Clear();
		
		load_gacha_pool_1();
		load_gacha_pool_2();
	}

	void load_item()
	{
		// Resources.Load returns null when the asset is missing, so each table must exist in a
		// Resources/tables folder. The same load, decode and loop pattern repeats in every loader
		// below.
		TextAsset data = Resources.Load<TextAsset> ("tables/define_item");
        ArrayList 	table = XUtil.MiniJSON.jsonDecode(data.text) as ArrayList;

		for(int i = 0, imax = table.Count; i < imax; i++)
		{
            Hashtable 	hash = table [i] as Hashtable;
			RefItem ref_item = new RefItem (hash);
			
			// idx is parsed from the row's text. A missing idx column makes get_data return "",
			// and int.Parse then throws; a repeated idx makes Dictionary.Add throw.
			int idx = int.Parse(get_data (table [i] as Hashtable, "idx").ToString ());
			items.Add (idx, ref_item);
				
			// Make shop data.
			if (CSingleton<CUserManager>.Instance.owner.item_manager.inventory.have(ref_item.idx) || ref_item.available)
			{
				// Reached only for items the owner has or that are available. Rows of any other
				// item type go into items but into no shop list.
				if(ref_item.item_type == ITEM_TYPE.CHARACTER)
				{
					shop_character.Add(ref_item);
				}
				else if(ref_item.item_type == ITEM_TYPE.BAT)
				{
					shop_bat.Add(ref_item);
				}
				else if(ref_item.item_type == ITEM_TYPE.ITEM)
				{
					shop_item.Add(ref_item);
				}
			}
		}

		// Only the character and bat lists are sorted by slot_num; shop_item keeps table order.
		// List.Sort is not stable, so rows with equal slot_num may swap places.
		shop_character.Sort((a1, a2) => a1.slot_num.CompareTo(a2.slot_num));
		shop_bat.Sort((a1, a2) => a1.slot_num.CompareTo(a2.slot_num));
	}

	void load_define_consumable()
	{
		TextAsset data = Resources.Load<TextAsset> ("tables/define_consumable");
		ArrayList 	table = XUtil.MiniJSON.jsonDecode(data.text) as ArrayList;
		
		for(int i = 0, imax = table.Count; i < imax; i++)
		{
			Hashtable hash = table [i] as Hashtable;
			DefineConsumable ref_define_consumable = new DefineConsumable (hash);
			
			int idx = int.Parse(get_data (table [i] as Hashtable, "idx").ToString ());
			// Keyed by idx like items, with the same rules for a missing or repeated idx.
			define_cunsumable.Add (idx, ref_define_consumable);
		}
	}


	void load_freegift()
	{
		TextAsset data = Resources.Load<TextAsset> ("tables/define_free_gift");
		ArrayList 	table = XUtil.MiniJSON.jsonDecode(data.text) as ArrayList;
		
		for(int i = 0, imax = table.Count; i < imax; i++)
		{
			Hashtable hash = table [i] as Hashtable;
			RefFreeGift ref_freegift = new RefFreeGift (hash);

			// The first row of an action type creates its list, and later rows append to it.
			if(!freegift.ContainsKey(ref_freegift.action_type))
			{
				freegift.Add (ref_freegift.action_type, new List<RefFreeGift>());
			}

			freegift[ref_freegift.action_type].Add (ref_freegift);
		}
	}

	void load_freegift_reward()
	{
		TextAsset data = Resources.Load<TextAsset> ("tables/free_gift_reward");
		ArrayList 	table = XUtil.MiniJSON.jsonDecode(data.text) as ArrayList;
		
		for(int i = 0, imax = table.Count; i < imax; i++)
		{
			Hashtable hash = table [i] as Hashtable;
			RefFreeGiftReward ref_freegift_reward = new RefFreeGiftReward (hash);

			// Later rows with an action type already seen are skipped instead of throwing, so the
			// first row of each type wins.
			if(!freegift_reward.ContainsKey(ref_freegift_reward.action_type))
			{
				freegift_reward.Add (ref_freegift_reward.action_type, ref_freegift_reward);
			}
		}
	}

    void load_freegift_list()
    {
        TextAsset data = Resources.Load<TextAsset>("tables/ref_free_gift_list");
        ArrayList table = XUtil.MiniJSON.jsonDecode(data.text) as ArrayList;

        for (int i = 0, imax = table.Count; i < imax; i++)
        {
            Hashtable hash = table[i] as Hashtable;
            RefFreeGiftList ref_freegift_list = new RefFreeGiftList(hash);

            freegift_list.Add(ref_freegift_list);
        }

        // This second pass runs once the list is complete. Each entry's update_prob receives the
        // probs_by_id of the entry before it, and the first entry gets none, so entries must be
        // handled in list order. With three rows, row 1 uses row 0's probs_by_id and row 2 uses
        // row 1's.
        for (int i = 0, imax = freegift_list.Count; i < imax; i++)
        {
            if (i == 0)
                freegift_list[i].update_prob();
            else
                freegift_list[i].update_prob(freegift_list[i - 1].probs_by_id);
        }
    }

	void load_inapp_list()
	{
		TextAsset data = Resources.Load<TextAsset> ("tables/ref_inapp_list");
		ArrayList 	table = XUtil.MiniJSON.jsonDecode(data.text) as ArrayList;

		for(int i = 0, imax = table.Count; i < imax; i++)
		{
			Hashtable hash = table [i] as Hashtable;
			RefInappList ref_inapp_list = new RefInappList (hash);
			// Keyed by idx; a missing or repeated idx throws as in load_item.
			int idx = int.Parse(get_data (table [i] as Hashtable, "idx").ToString ());
			inapp_list.Add (idx, ref_inapp_list);
		}
	}

	void load_product_list()
	{
		TextAsset data = Resources.Load<TextAsset> ("tables/ref_product_list");
		ArrayList 	table = XUtil.MiniJSON.jsonDecode(data.text) as ArrayList;

		for(int i = 0, imax = table.Count; i < imax; i++)
		{
			Hashtable hash = table [i] as Hashtable;
			RefProductList ref_product_list = new RefProductList (hash);
			int idx = int.Parse(get_data (table [i] as Hashtable, "idx").ToString ());
			product_list.Add (idx, ref_product_list);
		}
	}

	void load_gacha()
	{
		TextAsset data = Resources.Load<TextAsset> ("tables/define_gacha");
		ArrayList table = XUtil.MiniJSON.jsonDecode(data.text) as ArrayList;

		for(int i = 0, imax = table.Count; i < imax; i++)
		{
			Hashtable hash = table [i] as Hashtable;
			RefGacha ref_gacha = new RefGacha (hash);

			gacha.Add(ref_gacha);
		}

		// The same chained update_prob pass as in load_freegift_list, run over every gacha row in
		// table order.
		for (int i = 0, imax = gacha.Count; i < imax; i++){
			if(i == 0)
				gacha[i].update_prob();
			else
				gacha[i].update_prob(gacha[i-1].probs_by_id);
		}
	}

	void load_gacha_pool_1()
	{
		TextAsset data = Resources.Load<TextAsset> ("tables/ref_gacha_pool_1");
		ArrayList 	table = XUtil.MiniJSON.jsonDecode(data.text) as ArrayList;
		
		for(int i = 0, imax = table.Count; i < imax; i++)
		{
			Hashtable hash = table [i] as Hashtable;
			RefGachaPool ref_gacha_pool = new RefGachaPool (hash);
			
			// Items the owner already has always enter the pool; the checks below apply only to
			// items not yet owned.
			if(!CSingleton<CUserManager>.Instance.owner.item_manager.inventory.have(ref_gacha_pool.ref_idx))
			{
				// items[...] throws KeyNotFoundException if a pool row names an idx that
				// define_item does not contain.
				if(!items[ref_gacha_pool.ref_idx].available) continue;

				// Unowned items whose product_type is 1 or 2 are left out of the pool.
				if(items[ref_gacha_pool.ref_idx].product_type == 1) continue;
				if(items[ref_gacha_pool.ref_idx].product_type == 2) continue;

				// skip if prerequisite for lottery crieteria is not satisfied
				// it is either condition being satisfied either require_have or require_level
				if(items[ref_gacha_pool.ref_idx].require_have) continue;
				// For example, an unowned item with require_level 5 is skipped while the owner is
				// level 3 and enters the pool from level 5 on.
				if(items[ref_gacha_pool.ref_idx].require_level > CSingleton<CUserManager>.Instance.owner.level) continue;
			} 

			gacha_pool_char_bat.Add(ref_gacha_pool);
		}

		// The chain runs over the filtered list, so an entry's predecessor depends on which rows
		// passed the filter, and it can change after refresh_gacha_pool.
		for (int i = 0, imax = gacha_pool_char_bat.Count; i < imax; i++){
			if(i == 0)
				gacha_pool_char_bat[i].update_prob();
			else
				gacha_pool_char_bat[i].update_prob(gacha_pool_char_bat[i-1].probs_by_id);
		}
	}

	void load_gacha_pool_2()
	{
		TextAsset data = Resources.Load<TextAsset> ("tables/ref_gacha_pool_2");
		ArrayList 	table = XUtil.MiniJSON.jsonDecode(data.text) as ArrayList;
		
		for(int i = 0, imax = table.Count; i < imax; i++)
		{
			Hashtable hash = table [i] as Hashtable;
			RefGachaPool ref_gacha_pool = new RefGachaPool (hash);
			
			// Pool 2 rows are added with no owner check.
			gacha_pool_item.Add(ref_gacha_pool);
		}
		
		for (int i = 0, imax = gacha_pool_item.Count; i < imax; i++){
			if(i == 0)
				gacha_pool_item[i].update_prob();
			else
				gacha_pool_item[i].update_prob(gacha_pool_item[i-1].probs_by_id);
		}
	}

	/// <summary>
	/// Levels and the other list tables below keep the JSON row order and parse no idx.
	/// </summary>
	void load_level()
	{
		TextAsset data = Resources.Load<TextAsset> ("tables/define_level");
		ArrayList 	table = XUtil.MiniJSON.jsonDecode(data.text) as ArrayList;

		for(int i = 0, imax = table.Count; i < imax; i++)
		{
            Hashtable hash = table [i] as Hashtable;
			RefLevel ref_level = new RefLevel (hash);
			levels.Add (ref_level);
		}
	}

	void load_level_of_item()
	{
		TextAsset data = Resources.Load<TextAsset> ("tables/define_level_item");
        ArrayList table = XUtil.MiniJSON.jsonDecode(data.text) as ArrayList;

		for(int i = 0, imax = table.Count; i < imax; i++)
		{
            Hashtable hash = table [i] as Hashtable;
			RefLevelItem ref_level_use_item = new RefLevelItem (hash);
			level_of_item.Add (ref_level_use_item);
		}
	}

	void load_sound()
	{
		TextAsset data = Resources.Load<TextAsset> ("tables/define_sound");
		ArrayList 	table = XUtil.MiniJSON.jsonDecode(data.text) as ArrayList;

		for(int i = 0, imax = table.Count; i < imax; i++)
		{
            Hashtable hash = table [i] as Hashtable;
			RefSound ref_sound = new RefSound (hash);
			sound.Add (ref_sound);
		}
	}

	void load_achievement()
	{
		TextAsset data = Resources.Load<TextAsset> ("tables/define_achievement");
		ArrayList	table = XUtil.MiniJSON.jsonDecode (data.text) as ArrayList;

		for (int i = 0, imax = table.Count; i < imax; ++i)
		{
            Hashtable		hash    = table [i] as Hashtable;
			RefAchievement	element = new RefAchievement (hash);
			
			achievement.Add (element);
		}
	}

	void load_leaderboard()
	{
		TextAsset data = Resources.Load<TextAsset> ("tables/define_leaderboard");
		ArrayList	table = XUtil.MiniJSON.jsonDecode (data.text) as ArrayList;

		for (int i = 0, imax = table.Count; i < imax; ++i)
		{
            Hashtable		hash    = table [i] as Hashtable;
			RefLeaderboard	element = new RefLeaderboard (hash);
			
			leaderboard.Add (element);
		}
	}

	void load_animations()
	{
		TextAsset data = Resources.Load<TextAsset> ("tables/define_animation");
		ArrayList	table = XUtil.MiniJSON.jsonDecode(data.text) as ArrayList;

		for(int i = 0, imax = table.Count; i < imax; ++i)
		{
            Hashtable		hash    = table [i] as Hashtable;
			// A row whose animation_type text matches no enum name falls back to
			// ANIMATION_TYPE.NONE.
			ANIMATION_TYPE	type    = (ANIMATION_TYPE) find_matched_type(hash, "animation_type", ANIMATION_TYPE.NONE);
            
            // Several rows may share one type. The first row creates the RefAnimation, and later
            // rows call set_clips on it with their female, male and animal columns; a missing
            // column passes "".
            if (this.animations.ContainsKey(type)) 
            {
                this.animations[type].set_clips(get_data(hash, "female").ToString(),
                                                get_data(hash, "male").ToString(),
                                                get_data(hash, "animal").ToString());
            }
            else
            {
                this.animations.Add(type, new RefAnimation(hash));
            }
		}
	}

	void load_bonus_stage()
	{
		TextAsset data = Resources.Load<TextAsset> ("tables/ref_bonus_up_stage");
		ArrayList	table = XUtil.MiniJSON.jsonDecode(data.text) as ArrayList;
		
		for(int i = 0, imax = table.Count; i < imax; ++i)
		{
            Hashtable		hash    = table [i] as Hashtable;
			RefBonusStage	element	= new RefBonusStage(hash);
			
			bonus_stage.Add (element);
		}
	}

	void load_event_daily()
	{
		TextAsset data = Resources.Load<TextAsset> ("tables/define_event_daily");
		ArrayList 	table = XUtil.MiniJSON.jsonDecode(data.text) as ArrayList;
		
		for(int i = 0, imax = table.Count; i < imax; i++)
		{
			Hashtable hash = table [i] as Hashtable;
			RefEventDaily ref_event_daily = new RefEventDaily (hash);
			int idx = int.Parse(get_data (table [i] as Hashtable, "idx").ToString ());
			// Keyed by idx; a missing or repeated idx throws.
			event_daily.Add (idx, ref_event_daily);
		}
    }

    void load_nation_flag()
    {
        TextAsset data = Resources.Load<TextAsset>("tables/define_national_flag");
        ArrayList table = XUtil.MiniJSON.jsonDecode(data.text) as ArrayList;

        for (int i = 0, imax = table.Count; i < imax; i++)
        {
            Hashtable hash = table[i] as Hashtable;
            RefNationFlag ref_nation_flag = new RefNationFlag(hash);
            int idx = int.Parse(get_data(table[i] as Hashtable, "idx").ToString());
            // Keyed by idx like the other idx tables, so flag rows need unique idx values.
            nation_flag.Add(idx, ref_nation_flag);
        }
    }

	void load_network_tier()
	{
		TextAsset data = Resources.Load<TextAsset> ("tables/ref_network_tier");
		ArrayList 	table = XUtil.MiniJSON.jsonDecode(data.text) as ArrayList;
		
		for(int i = 0, imax = table.Count; i < imax; i++)
		{
			Hashtable hash = table [i] as Hashtable;
			RefNetworkTier ref_network_tier = new RefNetworkTier (hash);
			network_tier.Add (ref_network_tier);
		}
	}

	void load_network_reward()
	{
		TextAsset data = Resources.Load<TextAsset> ("tables/ref_network_reward");
		ArrayList 	table = XUtil.MiniJSON.jsonDecode(data.text) as ArrayList;
		
		for(int i = 0, imax = table.Count; i < imax; i++)
		{
			Hashtable hash = table [i] as Hashtable;
			RefNetworkReward ref_network_reward = new RefNetworkReward (hash);
			network_reward.Add (ref_network_reward);
		}
	}

    void load_character_size()
    {
        TextAsset data = Resources.Load<TextAsset>("tables/ref_character_size");
        ArrayList table = XUtil.MiniJSON.jsonDecode(data.text) as ArrayList;

        for (int i = 0, imax = table.Count; i < imax; i++)
        {
            Hashtable hash = table[i] as Hashtable;
            RefCharacterSize ref_character_size = new RefCharacterSize(hash);

            int idx = int.Parse(get_data(table[i] as Hashtable, "idx").ToString());

            // Keyed by idx; a repeated idx throws on Add.
            character_size.Add(idx, ref_character_size);
        }
    }
	
	void load_singleplay_reward()
	{
		TextAsset data = Resources.Load<TextAsset> ("tables/ref_singleplay_reward");
		ArrayList 	table = XUtil.MiniJSON.jsonDecode(data.text) as ArrayList;
		
		for(int i = 0, imax = table.Count; i < imax; i++)
		{
			Hashtable hash = table [i] as Hashtable;
			
			RefSingleplayReward ref_sp_reward= new RefSingleplayReward (hash);
            singleplay_reward.Add (ref_sp_reward);
		}
	}

	/// <summary>
	/// Returns "" instead of null when the key is absent or its value is null, because a Hashtable
	/// indexer gives null for a missing key. Callers can call ToString without a null check, but
	/// int.Parse of "" still throws.
	/// </summary>
	public static object get_data(Hashtable table, string key)
	{
		if (table [key] == null)
			return "";
		return table [key];
	}

	/// <summary>
	/// Compares the field's text with the name of each value of default_type's enum,
	/// case-sensitively, and returns the first match. Empty or unmatched text returns default_type;
	/// for example, a row with no animation_type column gives "", so load_animations gets
	/// ANIMATION_TYPE.NONE.
	/// </summary>
	public static Enum find_matched_type(Hashtable table, string key, Enum default_type)
	{
		string type_name = get_data(table, key).ToString();
		if(type_name.Length > 0)
		{
			// The enum type comes from the default value's runtime type, so the caller chooses
			// which enum to search by the default it passes.
			Array enum_types = Enum.GetValues(default_type.GetType());
			Enum temp_enum;
			int i, imax = enum_types.Length;
			for(i = 0; i < imax; i++)
			{
				temp_enum = (Enum)enum_types.GetValue(i);

				if(temp_enum.ToString() == type_name)
				{
					return temp_enum;
				}
			}
		}

		return default_type;
	}
}
