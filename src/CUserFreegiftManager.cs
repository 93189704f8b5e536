using System;
using System.Collections;
using UnityEngine;

public class CUserFreegiftManager
{
	readonly string key_click_count = "click_count";
	readonly string key_next_time = "next_gift_time";

	string key_action_type;
	RefFreeGift.ACTION_TYPE action_type;
	int click_count;
	
	public CUserFreegiftManager(RefFreeGift.ACTION_TYPE action_type)
	{
		this.action_type = action_type;
		key_action_type = "gift_" + action_type.ToString();

		click_count = 0;
		next_time = 0;
	}
	
	public long	next_time
	{
		get;
		private set;
	}
	
	/// <summary>
	/// 쿨타임 얻기
	/// </summary>
	/// <returns>The cooltime.</returns>
	public int get_cooltime()
	{
		int cooltime = RefFreeGift.find (action_type, click_count).cooldown_time;
		
		Debug.LogFormat("cooltime {0}", cooltime);
		return cooltime;
	}
	
	/// <summary>
	/// 보상 얻기
	/// </summary>
	/// <returns>The reward.</returns>
	public int get_reward()
	{
		return RefFreeGiftReward.calculate_reward (action_type, click_count);
	}
	
	/// <summary>
	/// 보상의 타입
	/// </summary>
	/// <returns>The reward type.</returns>
	public RefFreeGiftReward.REWARD_TYPE get_reward_type()
	{
		return RefFreeGiftReward.find(action_type).reward_type;
	}

	/// <summary>
	/// 선물을 받는다.
	/// </summary>
	public void receive()
	{
		long cool_time = get_cooltime ();
		next_time = DateTime.Now.AddSeconds (cool_time).Ticks;

		//reward를 계속 받는지 최대치가 넘지않는지에 따라 클릭 카운트 증가
		if (get_reward () < RefFreeGiftReward.find (action_type).max_reward)
		{
			click_count += 1;
		}
		
		string user_info = CSingleton<CUserManager>.Instance.owner.ToString();
		CSingleton<CSaveFileManager>.Instance.save(user_info);
	}

	/// <summary>
	/// 저장될 값들을 hashtable에 넣는다.
	/// </summary>
	/// <param name="table">Table.</param>
	public void save(Hashtable table)
	{
		Hashtable save_user_info = new Hashtable();
		save_user_info.Add(key_click_count, click_count);
		save_user_info.Add(key_next_time, next_time / TimeSpan.TicksPerSecond);	//ticks은 10000000으로 나눈 값을 columet에 저장해야 함.

		table.Add(key_action_type, save_user_info);
	}

	/// <summary>
	/// save한 값들로 이 객체를 세팅
	/// </summary>
	/// <param name="table">Table.</param>
	public void load(Hashtable table)
	{
		if (table.ContainsKey(key_action_type))
		{
			var freegift_info = table[key_action_type] as Hashtable;

			if (freegift_info.ContainsKey(key_click_count))
			{
				click_count = int.Parse(freegift_info[key_click_count].ToString());
			}
			
			if (freegift_info.ContainsKey(key_next_time))
			{
				next_time = long.Parse(freegift_info[key_next_time].ToString()) * TimeSpan.TicksPerSecond;
			}
		}
	}

	/// <summary>
	/// 선물을 받을수 있는 상태인지?
	/// </summary>
	/// <returns><c>true</c>, if available was ised, <c>false</c> otherwise.</returns>
	public bool is_available ()
	{
		if(next_time > DateTime.Now.Ticks)
			return false;

		return true;
	}
}
