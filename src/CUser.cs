/*
 * Holds one player's saved profile (level, exp, currencies, records, options, items and social
 * data) and moves it to and from a JSON string. initialize either loads a save string or fills
 * new-player defaults. The update_ methods then change fields with caps, and the is_ methods
 * compare against stored values. ToString writes every field plus each freegift manager's entries
 * under a version number, and update_from_json_string reads it back through a chain of per-version
 * loaders, each calling the previous one before reading its own newer keys. item_manager and
 * facebook_data are created once and kept for the object's life, while freegift_manager is rebuilt
 * by load_freegift_progress.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using XUtil;

public class CUser
{
	/// <summary>
	/// Written into every save as "version"; update_from_json_string compares a save's number with
	/// it to pick a loader and to decide whether old records are reset.
	/// </summary>
	private int DATA_VERSION = 9;

	private readonly string key_version = "version";

	private readonly string key_level = "level";

	private readonly string key_exp = "exp";

	private readonly string key_gold = "gold";

	private readonly string key_rune = "rune";

	private readonly string key_trophy = "trophy";

	private readonly string key_trophy_total = "trophy_total";

	private readonly string key_freegift_count = "freegift_count";

	private readonly string key_freegift_cooldown_time = "freegift_cooldown_time";

	private readonly string key_user_mount_info = "user_mount_info";

	private readonly string key_user_inventory = "user_inventory";

	private readonly string key_user_item_container = "user_item_container";

	private readonly string key_facebook_invite_user_ids = "facebook_invite_user_ids";

	private readonly string key_facebook_item_send_time = "facebook_item_send_time";

	private readonly string key_option_camera_working = "option_camera_working";

	private readonly string key_option_sound = "option_sound";

	private readonly string key_option_low_quality = "option_low_quality";

	private readonly string key_option_vibe = "option_vibe";

	private readonly string key_best_score = "best_score";

	private readonly string key_best_homerun = "best_homerun";

	private readonly string key_best_distance = "best_distance";

	private readonly string key_best_combo = "best_combo";

	private readonly string key_total_score = "total_score";

	private readonly string key_total_homerun = "total_homerun";

	private readonly string key_total_distance = "total_distance";

	private readonly string key_total_combo = "total_combo";

	private readonly string key_total_perfect = "total_perfect";

	private readonly string key_total_great = "total_great";

	private readonly string key_total_nice = "total_nice";

	private readonly string key_total_hit_magic_ball = "total_hit_magic_ball";

	/// <summary>
	/// The stored key is "hit_critical", not the field name, so saves have to keep using that text.
	/// </summary>
	private readonly string key_total_hit_critical = "hit_critical";

	private readonly string key_game_like = "game_like";

	private readonly string key_game_tutorial = "game_tutorial";

	private readonly string key_game_gacha = "game_gacha";

	private readonly string key_game_noad = "game_noad";

	private readonly string key_game_noad_video = "game_noad_video";

	private readonly string key_mode_one_out_high_score = "mode_one_out_high_score";

	private readonly string key_mode_100_ball_high_score = "mode_100_ball_high_score";

	/// <summary>
	/// Level, exp and the currencies use ObscuredTypes; ToString casts them to plain int or long
	/// before they go into the JSON table.
	/// </summary>
	public ObscuredInt level { get; private set; }

	public ObscuredLong exp { get; private set; }

	public ObscuredInt gold { get; private set; }

	public ObscuredInt rune { get; private set; }

	public ObscuredInt trophy { get; private set; }

	public ObscuredInt trophy_total { get; private set; }

	public int freegift_count { get; private set; }

	public long freegift_cooldown_time { get; private set; }

	/// <summary>
	/// One manager per RefFreeGift.ACTION_TYPE value, filled in the constructor and rebuilt by
	/// load_freegift_progress.
	/// </summary>
	public Dictionary<RefFreeGift.ACTION_TYPE, CUserFreegiftManager> freegift_manager { get; private set; }

	public CUserItemManager item_manager { get; private set; }

	public CUserFacebookData facebook_data { get; private set; }

	public bool option_camera_working { get; private set; }

	public bool option_sound { get; private set; }

	public bool option_low_quality { get; private set; }

	/// <summary>
	/// Cycles through 0, 1 and 2 via update_option_vibe.
	/// </summary>
	public byte option_vibe { get; private set; }

	public long best_score { get; private set; }

	public int best_homerun { get; private set; }

	public int best_distance { get; private set; }

	public int best_combo { get; private set; }

	public long total_score { get; private set; }

	public int total_homerun { get; private set; }

	public int total_distance { get; private set; }

	public int total_combo { get; private set; }

	public int total_perfect { get; private set; }

	public int total_great { get; private set; }

	public int total_nice { get; private set; }

	public int total_hit_magic_ball { get; private set; }

	public int total_hit_critical { get; private set; }

	public int mode_one_out_high_score { get; private set; }

	public int mode_100_ball_high_score { get; private set; }

	public bool game_like { get; set; }

	public bool game_tutorial { get; set; }

	public bool game_gacha { get; set; }

	public bool game_noad { get; set; }

	public bool game_noad_video { get; set; }

	/// <summary>
	/// Set true only when initialize builds a new profile; the load path leaves it false.
	/// </summary>
	public bool starter { get; set; }

	/// <summary>
	/// Creating a manager for every enum value up front means lookups by action type find an entry
	/// even before any save is loaded.
	/// </summary>
	public CUser()
	{
		item_manager = new CUserItemManager();
		facebook_data = new CUserFacebookData();
		freegift_manager = new Dictionary<RefFreeGift.ACTION_TYPE, CUserFreegiftManager>();
		Array values = Enum.GetValues(typeof(RefFreeGift.ACTION_TYPE));
		foreach (RefFreeGift.ACTION_TYPE action_type in values)
		{
			freegift_manager.Add(action_type, new CUserFreegiftManager(action_type));
		}
	}

	/// <summary>
	/// A null or empty string means no save exists, so the new-player branch runs. When a save is
	/// loaded, only the fields its version carries are read; fields added in later versions keep
	/// whatever they held before, since this path does not reset them.
	/// </summary>
	public void initialize(string load_data)
	{
		starter = false;
		item_manager.clear();
		// Emptying the invite list and send times first keeps a loaded save from merging with the
		// previous profile's entries.
		facebook_data.clear();
		if (!string.IsNullOrEmpty(load_data))
		{
			update_from_json_string(load_data);
		}
		else
		{
			// Starter profile: 1000 gold, items 101009 and 500001 owned and equipped as CHAR and
			// BAT, and every record and total at zero.
			starter = true;
			level = 1;
			exp = 0L;
			gold = 1000;
			rune = 0;
			trophy = 0;
			trophy_total = 0;
			freegift_count = 0;
			freegift_cooldown_time = 0L;
			item_manager.set_item(101009, 1);
			item_manager.set_item(500001, 1);
			item_manager.equip(ITEM_TYPE.CHAR, 101009);
			item_manager.equip(ITEM_TYPE.BAT, 500001);
			option_camera_working = true;
			option_sound = true;
			option_low_quality = false;
			option_vibe = 0;
			best_score = 0L;
			best_homerun = 0;
			best_distance = 0;
			best_combo = 0;
			total_score = 0L;
			total_homerun = 0;
			total_distance = 0;
			total_combo = 0;
			total_perfect = 0;
			total_great = 0;
			total_nice = 0;
			total_hit_magic_ball = 0;
			total_hit_critical = 0;
			game_like = false;
			game_tutorial = false;
			game_gacha = false;
			game_noad = false;
			game_noad_video = false;
			mode_one_out_high_score = 0;
			mode_100_ball_high_score = 0;
			
			// Picks the UI language from the device: each listed SystemLanguage name maps to the
			// same Localization name, and any other language, such as Thai, falls back to English.
			string lang = Application.systemLanguage.ToString();
			switch (lang)
			{
			case "Korean":
				Localization.language = "Korean";
				break;
			case "English":
				Localization.language = "English";
				break;
			case "ChineseSimplified":
				Localization.language = "ChineseSimplified";
				break;
			case "ChineseTraditional":
				Localization.language = "ChineseTraditional";
				break;
			case "Japanese":
				Localization.language = "Japanese";
				break;
			case "Spanish":
				Localization.language = "Spanish";
				break;
			case "French":
				Localization.language = "French";
				break;
			case "Italian":
				Localization.language = "Italian";
				break;
			case "Portuguese":
				Localization.language = "Portuguese";
				break;
			case "German":
				Localization.language = "German";
				break;
			case "Russian":
				Localization.language = "Russian";
				break;
			case "Vietnamese":
				Localization.language = "Vietnamese";
				break;
			case "Indonesian":
                Localization.language = "Indonesian";
				break;
			default:
				Localization.language = "English";
				break;
			}
			// Gives 10 of each of the items 700001 to 700005 and sets option level 1 for four of
			// them; 700005 gets no option entry.
			item_manager.inventory.add(700002, 10);
			item_manager.inventory.add(700003, 10);
			item_manager.inventory.add(700001, 10);
			item_manager.inventory.add(700004, 10);
			item_manager.inventory.add(700005, 10);
			item_manager.item_option_container.set_option(700002, "level", 1);
			item_manager.item_option_container.set_option(700003, "level", 1);
			item_manager.item_option_container.set_option(700001, "level", 1);
			item_manager.item_option_container.set_option(700004, "level", 1);
		}
	}

	public void update_level(int level)
	{
		// Caps the value at RefLevel.get_max_level().
		this.level = Math.Min(level, RefLevel.get_max_level());
	}

	/// <summary>
	/// With limit, exp is first capped at the overall maximum and then at one past the exp_max of
	/// the level row RefLevel.get_level returns for the current exp, so one gain cannot run far
	/// past the current level. Example: exp 900, that row's exp_max 999, add 500 gives 1400, capped
	/// to 1000. With limit false only the overall cap applies.
	/// </summary>
	public void update_exp(long add_exp, bool limit = true)
	{
		if (limit)
		{
			long exp = Math.Min(this.exp + add_exp, RefLevel.get_max_exp());
			long accumulated_exp_limit = RefLevel.get_level(this.exp).exp_max + 1;
			this.exp = Math.Min(exp, accumulated_exp_limit);
		}
		else
		{
			this.exp = Math.Min(this.exp + add_exp, RefLevel.get_max_exp());
		}
	}

	/// <summary>
	/// Only the keys "exp" and "level" are handled and any other key is ignored; the value is cast
	/// to short, so only -32768 to 32767 keep their value.
	/// </summary>
	public void update_item_option(int idx, string key, int add_value)
	{
		if (key == "exp")
		{
			item_manager.item_option_container.set_option(idx, "exp", (short)add_value);
		}
		else if (key == "level")
		{
			item_manager.item_option_container.set_option(idx, "level", (short)add_value);
		}
	}

	public void update_gold(int add_gold)
	{
		// The sum is done in long so an overflow caps at int.MaxValue instead of wrapping:
		// 2,147,483,000 plus 1000 stores 2,147,483,647. A negative amount is applied as is with no
		// floor at zero; is_enough_coin tests a balance.
		gold = (int)Math.Min((long)(int)gold + add_gold, int.MaxValue);
	}

	public void update_rune(int add_rune)
	{
		// Same long-sum cap as update_gold, applied to runes.
		rune = (int)Math.Min((long)(int)rune + add_rune, int.MaxValue);
	}

	/// <summary>
	/// trophy and trophy_total are updated by separate calls, each with the same int.MaxValue cap.
	/// </summary>
	public void update_trophy(int add_trophy)
	{
		trophy = (int)Math.Min((long)(int)trophy + add_trophy, int.MaxValue);
	}

	public void update_trophy_total(int add_trophy)
	{
		trophy_total = (int)Math.Min((long)(int)trophy_total + add_trophy, int.MaxValue);
	}

	public void update_freegift_count(int add_count)
	{
		// Capped at 5: with 4 stored, adding 3 stores 5.
		freegift_count = (int)Math.Min((long)freegift_count + add_count, 5L);
	}

	public void update_freegift_cooldown_time(long time)
	{
		// Replaces the stored value; ToString divides it by TimeSpan.TicksPerSecond and loading
		// multiplies back, so it is held in ticks.
		freegift_cooldown_time = time;
	}

	public void update_option_camera_working(bool flag)
	{
		option_camera_working = flag;
	}

	public void update_option_sound(bool flag)
	{
		option_sound = !flag;
	}

	public void update_option_low_quality(bool flag)
	{
		option_low_quality = !flag;
	}

	/// <summary>
	/// Steps 0 to 1 to 2 and wraps back to 0 after 2.
	/// </summary>
	public void update_option_vibe()
	{
		option_vibe = (byte)(option_vibe + 1);
		if (2 < option_vibe)
		{
			option_vibe = 0;
		}
	}

	/// <summary>
	/// A new value replaces the record only if it is strictly greater, via is_best_score, so an
	/// equal value leaves it unchanged. The other best and high-score setters below follow the same
	/// rule.
	/// </summary>
	public void update_best_score(long score)
	{
		long clamped_score = Math.Min(score, long.MaxValue);
		if (is_best_score(clamped_score))
		{
			best_score = clamped_score;
		}
	}

	public void update_best_homerun(int homerun)
	{
		int clamped_homerun = (int)Math.Min((long)homerun, int.MaxValue);
		if (is_best_homerun(clamped_homerun))
		{
			best_homerun = clamped_homerun;
		}
	}

	public void update_best_distance(int distance)
	{
		int clamped_distance = (int)Math.Min((long)distance, int.MaxValue);
		if (is_best_distance(clamped_distance))
		{
			best_distance = clamped_distance;
		}
	}

	/// <summary>
	/// With init true the comparison is skipped, so the combo record is set directly and can be
	/// lowered.
	/// </summary>
	public void update_best_combo(int combo, bool init = false)
	{
		if (init)
		{
			best_combo = combo;
			return;
		}
		int clamped_combo = (int)Math.Min((long)combo, int.MaxValue);
		if (is_best_combo(clamped_combo))
		{
			best_combo = clamped_combo;
		}
	}

	/// <summary>
	/// Lifetime totals only add; the int ones below sum in long and cap at int.MaxValue like
	/// update_gold.
	/// </summary>
	public void update_total_score(long add_score)
	{
		total_score = Math.Min(total_score + add_score, long.MaxValue);
	}

	public void update_total_homerun(int add_homerun)
	{
		total_homerun = (int)Math.Min((long)total_homerun + add_homerun, int.MaxValue);
	}

	public void update_total_distance(int add_distance)
	{
		total_distance = (int)Math.Min((long)total_distance + add_distance, int.MaxValue);
	}

	public void update_total_combo(int add_combo)
	{
		total_combo = (int)Math.Min((long)total_combo + add_combo, int.MaxValue);
	}

	public void update_total_perfect(int add_perfect)
	{
		total_perfect = (int)Math.Min((long)total_perfect + add_perfect, int.MaxValue);
	}

	public void update_total_great(int add_great)
	{
		total_great = (int)Math.Min((long)total_great + add_great, int.MaxValue);
	}

	public void update_total_nice(int add_nice)
	{
		total_nice = (int)Math.Min((long)total_nice + add_nice, int.MaxValue);
	}

	public void update_total_hit_magic_ball(int add_hit_magic_ball)
	{
		total_hit_magic_ball = (int)Math.Min((long)total_hit_magic_ball + add_hit_magic_ball, int.MaxValue);
	}

	public void update_total_hit_critical(int add_hit_critical)
	{
		total_hit_critical = (int)Math.Min((long)total_hit_critical + add_hit_critical, int.MaxValue);
	}

	/// <summary>
	/// One-way: once game_noad is true, later calls cannot set it back to false. update_no_video_ad
	/// keeps the same rule for game_noad_video.
	/// </summary>
	public void update_no_ad(bool flag)
	{
		if (!game_noad)
		{
			game_noad = flag;
		}
	}

	public void update_no_video_ad(bool flag)
	{
		if (!game_noad_video)
		{
			game_noad_video = flag;
		}
	}

	/// <summary>
	/// Writes mode_100_ball_high_score, using the strictly-greater test in
	/// is_mode_100_ball_best_homerun.
	/// </summary>
	public void update_mode_100_ball_best_homerun(int homerun)
	{
		int clamped_homerun = (int)Math.Min((long)homerun, int.MaxValue);
		if (is_mode_100_ball_best_homerun(clamped_homerun))
		{
			mode_100_ball_high_score = clamped_homerun;
		}
	}

	public void update_mode_one_out_high_score(int homerun)
	{
		int clamped_homerun = (int)Math.Min((long)homerun, int.MaxValue);
		if (is_mode_one_out_high_score(clamped_homerun))
		{
			mode_one_out_high_score = clamped_homerun;
		}
	}

	public bool is_best_score(long score)
	{
		return best_score < score;
	}

	public bool is_best_homerun(int homerun)
	{
		return best_homerun < homerun;
	}

	public bool is_best_distance(int distance)
	{
		return best_distance < distance;
	}

	public bool is_best_combo(int combo)
	{
		return best_combo < combo;
	}

	public bool is_mode_100_ball_best_homerun(int homerun)
	{
		return mode_100_ball_high_score < homerun;
	}

	public bool is_mode_one_out_high_score(int homerun)
	{
		return mode_one_out_high_score < homerun;
	}

	/// <summary>
	/// A cost equal to the balance counts as enough.
	/// </summary>
	public bool is_enough_coin(int amount)
	{
		return amount <= gold;
	}

	public bool is_enough_rune(int amount)
	{
		return amount <= rune;
	}

	public bool is_enough_trophy(int amount)
	{
		return amount <= trophy;
	}

	/// <summary>
	/// Builds the save as a Hashtable and encodes it with MiniJSON. Every key written here is read
	/// back by one of the load_version_ methods, so the two sides have to change together.
	/// </summary>
	public override string ToString()
	{
		Hashtable dictionary = new Hashtable();
		dictionary.Clear();
		dictionary.Add(key_version, DATA_VERSION);
		dictionary.Add(key_level, (int)level);
		dictionary.Add(key_exp, (long)exp);
		dictionary.Add(key_gold, (int)gold);
		dictionary.Add(key_rune, (int)rune);
		dictionary.Add(key_trophy, (int)trophy);
		dictionary.Add(key_trophy_total, (int)trophy_total);
		dictionary.Add(key_freegift_count, freegift_count);
		// Ticks are divided down to whole seconds, dropping any fraction; loading multiplies back,
		// so 12.7 seconds of ticks come back as 12 seconds.
		dictionary.Add(key_freegift_cooldown_time, freegift_cooldown_time / TimeSpan.TicksPerSecond);
		Hashtable mount_info = new Hashtable();
		mount_info.Clear();
		foreach (KeyValuePair<ITEM_TYPE, int> mount_item in item_manager.mount_items)
		{
			mount_info.Add(mount_item.Key, mount_item.Value);
		}
		dictionary.Add(key_user_mount_info, mount_info);
		Hashtable inventory = new Hashtable();
		inventory.Clear();
		foreach (KeyValuePair<int, short> item in item_manager.inventory.items)
		{
			inventory.Add(item.Key, item.Value);
		}
		dictionary.Add(key_user_inventory, inventory);
		Hashtable item_container = new Hashtable();
		item_container.Clear();
		foreach (KeyValuePair<int, CItemOption> item_option in item_manager.item_option_container.items)
		{
			Hashtable option_values = new Hashtable();
			option_values.Clear();
			// An option's exp or level is written only when nonzero; on load a missing entry is
			// left as a new CItemOption has it.
			if (item_option.Value.exp != 0)
			{
				option_values.Add("exp", item_option.Value.exp);
			}
			if (item_option.Value.level != 0)
			{
				option_values.Add("level", item_option.Value.level);
			}
			item_container.Add(item_option.Key, option_values);
		}
		dictionary.Add(key_user_item_container, item_container);
		// Written as a plain array of user ids; load_version_1 reads it back as an ArrayList of
		// strings.
		dictionary.Add(key_facebook_invite_user_ids, facebook_data.Invite_user_ids().ToArray());
		Hashtable item_send_time = new Hashtable();
		item_send_time.Clear();
		foreach (KeyValuePair<string, long> send_time in facebook_data.Item_send_time())
		{
			item_send_time.Add(send_time.Key, send_time.Value / TimeSpan.TicksPerSecond);
		}
		dictionary.Add(key_facebook_item_send_time, item_send_time);
		dictionary.Add(key_option_camera_working, option_camera_working);
		dictionary.Add(key_option_sound, option_sound);
		dictionary.Add(key_option_low_quality, option_low_quality);
		dictionary.Add(key_option_vibe, option_vibe);
		dictionary.Add(key_best_score, best_score);
		dictionary.Add(key_best_homerun, best_homerun);
		dictionary.Add(key_best_distance, best_distance);
		dictionary.Add(key_best_combo, best_combo);
		dictionary.Add(key_total_score, total_score);
		dictionary.Add(key_total_homerun, total_homerun);
		dictionary.Add(key_total_distance, total_distance);
		dictionary.Add(key_total_combo, total_combo);
		dictionary.Add(key_total_perfect, total_perfect);
		dictionary.Add(key_total_great, total_great);
		dictionary.Add(key_total_nice, total_nice);
		dictionary.Add(key_total_hit_magic_ball, total_hit_magic_ball);
		dictionary.Add(key_total_hit_critical, total_hit_critical);
		dictionary.Add(key_game_like, game_like);
		dictionary.Add(key_game_tutorial, game_tutorial);
		dictionary.Add(key_game_gacha, game_gacha);
		dictionary.Add(key_game_noad, game_noad);
		dictionary.Add(key_game_noad_video, game_noad_video);
		dictionary.Add(key_mode_one_out_high_score, mode_one_out_high_score);
		dictionary.Add(key_mode_100_ball_high_score, mode_100_ball_high_score);
		foreach (KeyValuePair<RefFreeGift.ACTION_TYPE, CUserFreegiftManager> freegift in freegift_manager)
		{
			// Each freegift manager writes its own entries into the same table; Hashtable.Add
			// throws on a duplicate key, so their keys cannot share a name with the keys above.
			freegift.Value.save(dictionary);
		}
		return XUtil.MiniJSON.jsonEncode(dictionary);
	}

	/// <summary>
	/// Encoding.Default is used both ways, so bytes from ToBytes are read back with FromBytes under
	/// the same default encoding.
	/// </summary>
	public byte[] ToBytes()
	{
		return Encoding.Default.GetBytes(ToString());
	}

	public static string FromBytes(byte[] b)
	{
		return Encoding.Default.GetString(b);
	}

	public void update_from_bytes(byte[] data)
	{
		string json_data = FromBytes(data);
		update_from_json_string(json_data);
	}

	/// <summary>
	/// The version is parsed outside the try, so a missing or non-numeric version throws to the
	/// caller instead of clearing data.
	/// </summary>
	public void update_from_json_string(string json_data)
	{
		Hashtable hashtable = (Hashtable)MiniJSON.jsonDecode(json_data);
		int version = int.Parse(hashtable[key_version].ToString());
		// Saves older than version 9 have their best and high-score records zeroed before loading,
		// while totals, items and currencies carry over. Example: a version 8 save with best_score
		// 5000 loads with best_score 0. The DATA_VERSION == 9 check ties this reset to that one
		// version.
		if (version < DATA_VERSION && DATA_VERSION == 9)
		{
			if (hashtable.ContainsKey(key_best_score))
			{
				hashtable[key_best_score] = 0;
			}
			if (hashtable.ContainsKey(key_best_homerun))
			{
				hashtable[key_best_homerun] = 0;
			}
			if (hashtable.ContainsKey(key_best_distance))
			{
				hashtable[key_best_distance] = 0;
			}
			if (hashtable.ContainsKey(key_best_combo))
			{
				hashtable[key_best_combo] = 0;
			}
			if (hashtable.ContainsKey(key_mode_one_out_high_score))
			{
				hashtable[key_mode_one_out_high_score] = 0;
			}
			if (hashtable.ContainsKey(key_mode_100_ball_high_score))
			{
				hashtable[key_mode_100_ball_high_score] = 0;
			}
		}
		try
		{
			// A version with no case here, such as 0 or 10, loads nothing and leaves the fields as
			// they were.
			switch (version)
			{
			case 1:
				load_version_1(hashtable);
				break;
			case 2:
				load_version_2(hashtable);
				break;
			case 3:
				load_version_3(hashtable);
				break;
			case 4:
				load_version_4(hashtable);
				break;
			case 5:
				load_version_5(hashtable);
				break;
			case 6:
				load_version_6(hashtable);
				break;
			case 7:
				load_version_7(hashtable);
				break;
			case 8:
				load_version_8(hashtable);
				break;
			case 9:
				load_version_9(hashtable);
				break;
			}
		}
		catch (Exception)
		{
			// Any failure while loading, such as a missing key, a cast to the wrong type or a
			// failed parse, erases all PlayerPrefs; fields assigned before the failure keep their
			// new values.
			PlayerPrefs.DeleteAll();
		}
	}

	/// <summary>
	/// Reads the base key set every later loader builds on. Each value goes through ToString and
	/// Parse, so a number decoded as any numeric type parses the same way.
	/// </summary>
	private void load_version_1(Hashtable data)
	{
		level = int.Parse(data[key_level].ToString());
		exp = long.Parse(data[key_exp].ToString());
		gold = int.Parse(data[key_gold].ToString());
		freegift_count = int.Parse(data[key_freegift_count].ToString());
		freegift_cooldown_time = long.Parse(data[key_freegift_cooldown_time].ToString()) * TimeSpan.TicksPerSecond;
		// Only the CHAR and BAT slots are restored; any other entries in mount_info are ignored.
		Hashtable mount_info = (Hashtable)data[key_user_mount_info];
		if (mount_info.ContainsKey("CHAR"))
		{
			item_manager.mount_items[ITEM_TYPE.CHAR] = int.Parse(CTableManager.get_data(mount_info, "CHAR").ToString());
		}
		if (mount_info.ContainsKey("BAT"))
		{
			item_manager.mount_items[ITEM_TYPE.BAT] = int.Parse(CTableManager.get_data(mount_info, "BAT").ToString());
		}
		Hashtable inventory = (Hashtable)data[key_user_inventory];
		// Entries are written into inventory.items directly, overwriting an existing count for the
		// same id; each count has to fit in a short.
		foreach (DictionaryEntry item in inventory)
		{
			int key = int.Parse(item.Key.ToString());
			short value = short.Parse(item.Value.ToString());
			item_manager.inventory.items[key] = value;
		}
		ArrayList invite_user_ids = (ArrayList)data[key_facebook_invite_user_ids];
		// Goes through add_invite_user, so duplicate ids in the save are stored once.
		foreach (string invite_user_id in invite_user_ids)
		{
			facebook_data.add_invite_user(invite_user_id);
		}
		Hashtable item_send_time = (Hashtable)data[key_facebook_item_send_time];
		foreach (DictionaryEntry entry in item_send_time)
		{
			string user_id = entry.Key.ToString();
			// Send times are saved in seconds and turned back into ticks here.
			long send_time = long.Parse(entry.Value.ToString()) * TimeSpan.TicksPerSecond;
			facebook_data.set_send_time(user_id, send_time);
		}
		option_camera_working = bool.Parse(data[key_option_camera_working].ToString());
		option_sound = bool.Parse(data[key_option_sound].ToString());
		option_low_quality = bool.Parse(data[key_option_low_quality].ToString());
		best_score = long.Parse(data[key_best_score].ToString());
		best_homerun = int.Parse(data[key_best_homerun].ToString());
		best_distance = int.Parse(data[key_best_distance].ToString());
		best_combo = int.Parse(data[key_best_combo].ToString());
		total_score = long.Parse(data[key_total_score].ToString());
		total_homerun = int.Parse(data[key_total_homerun].ToString());
		total_distance = int.Parse(data[key_total_distance].ToString());
		total_combo = int.Parse(data[key_total_combo].ToString());
		total_perfect = int.Parse(data[key_total_perfect].ToString());
		total_great = int.Parse(data[key_total_great].ToString());
		total_nice = int.Parse(data[key_total_nice].ToString());
		total_hit_magic_ball = int.Parse(data[key_total_hit_magic_ball].ToString());
		total_hit_critical = int.Parse(data[key_total_hit_critical].ToString());
		game_like = bool.Parse(data[key_game_like].ToString());
	}

	/// <summary>
	/// Each loader runs its predecessor first, so a version 9 save passes through all nine and has
	/// to contain every key from version 1 onward.
	/// </summary>
	private void load_version_2(Hashtable data)
	{
		load_version_1(data);
		game_tutorial = bool.Parse(data[key_game_tutorial].ToString());
		game_gacha = bool.Parse(data[key_game_gacha].ToString());
	}

	private void load_version_3(Hashtable data)
	{
		load_version_2(data);
		mode_100_ball_high_score = int.Parse(data[key_mode_100_ball_high_score].ToString());
	}

	private void load_version_4(Hashtable data)
	{
		load_version_3(data);
		rune = int.Parse(data[key_rune].ToString());
		option_vibe = byte.Parse(data[key_option_vibe].ToString());
	}

	private void load_version_5(Hashtable data)
	{
		load_version_4(data);
		mode_one_out_high_score = int.Parse(data[key_mode_one_out_high_score].ToString());
	}

	private void load_version_6(Hashtable data)
	{
		load_version_5(data);
		Hashtable item_container = (Hashtable)data[key_user_item_container];
		foreach (DictionaryEntry item in item_container)
		{
			int key = int.Parse(item.Key.ToString());
			CItemOption item_option = new CItemOption();
			Hashtable option_values = (Hashtable)item.Value;
			if (option_values.Contains("exp"))
			{
				item_option.exp = short.Parse(option_values["exp"].ToString());
			}
			if (option_values.Contains("level"))
			{
				item_option.level = short.Parse(option_values["level"].ToString());
			}
			item_manager.item_option_container.items[key] = item_option;
		}
	}

	private void load_version_7(Hashtable data)
	{
		load_version_6(data);
		trophy = int.Parse(data[key_trophy].ToString());
		trophy_total = int.Parse(data[key_trophy_total].ToString());
	}

	/// <summary>
	/// Replaces the existing managers with fresh ones and lets each read its own entries from the
	/// save table.
	/// </summary>
	private void load_freegift_progress(Hashtable data)
	{
		freegift_manager.Clear();
		Array values = Enum.GetValues(typeof(RefFreeGift.ACTION_TYPE));
		foreach (RefFreeGift.ACTION_TYPE action_type in values)
		{
			freegift_manager.Add(action_type, new CUserFreegiftManager(action_type));
			freegift_manager[action_type].load(data);
		}
	}

	private void load_version_8(Hashtable data)
	{
		load_version_7(data);
		game_noad = bool.Parse(data[key_game_noad].ToString());
		// Freegift progress is loaded only for saves of version 8 or later; older saves keep the
		// existing managers.
		load_freegift_progress(data);
	}

	private void load_version_9(Hashtable data)
	{
		load_version_8(data);
		game_noad_video = bool.Parse(data[key_game_noad_video].ToString());
	}
}
