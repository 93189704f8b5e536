using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 일일 미션 진행 데이터 (하루 단위, PlayerPrefs 저장)
/// </summary>
public class DailyMissionData
{
	const string SAVE_KEY = "hrk_daily_mission";

	public string date;
	public List<int> complete_list = new List<int>();
	public int Classic_mode_homerun;	// 1 게임 기록
	public int One_out_mode_homerun;
	public int Speed_mode_homerun;
	public int Total_homerun;			// 오늘 누적
	public int Total_perfect;
	public bool all_clear;

	public DailyMissionData(string date)
	{
		this.date = date;
	}

	// 오늘 데이터 로드. 날짜가 바뀌었으면 새로 시작
	public static DailyMissionData load(string today)
	{
		DailyMissionData data = new DailyMissionData(today);
		Hashtable json = XUtil.MiniJSON.jsonDecode(PlayerPrefs.GetString(SAVE_KEY, string.Empty)) as Hashtable;

		if (json == null || json["date"] == null || json["date"].ToString() != today)
		{
			data.save();
			return data;
		}

		data.Classic_mode_homerun = to_int(json["Classic_mode_homerun"]);
		data.One_out_mode_homerun = to_int(json["One_out_mode_homerun"]);
		data.Speed_mode_homerun = to_int(json["Speed_mode_homerun"]);
		data.Total_homerun = to_int(json["Total_homerun"]);
		data.Total_perfect = to_int(json["Total_perfect"]);
		data.all_clear = json["all_clear"] != null && Convert.ToBoolean(json["all_clear"]);

		ArrayList list = json["complete_list"] as ArrayList;
		if (list != null)
		{
			foreach (object idx in list)
				data.complete_list.Add(to_int(idx));
		}

		return data;
	}

	public void save()
	{
		Hashtable json = new Hashtable();
		json["date"] = date;
		json["complete_list"] = new ArrayList(complete_list);
		json["Classic_mode_homerun"] = Classic_mode_homerun;
		json["One_out_mode_homerun"] = One_out_mode_homerun;
		json["Speed_mode_homerun"] = Speed_mode_homerun;
		json["Total_homerun"] = Total_homerun;
		json["Total_perfect"] = Total_perfect;
		json["all_clear"] = all_clear;

		PlayerPrefs.SetString(SAVE_KEY, XUtil.MiniJSON.jsonEncode(json));
	}

	static int to_int(object value)
	{
		return value == null ? 0 : Convert.ToInt32(value);
	}
}

/// <summary>
/// 일일 미션 (define_event_daily) : 조건 달성 확인 및 보상 지급
/// </summary>
public class CLocalEventDailyMissionManager : CSingletonMonobehaviour<CLocalEventDailyMissionManager>
{
	// 모든 미션 완료 보상 (CPopupDaily 표시값)
	public const int ALL_CLEAR_REWARD_COIN = 6000;
	public const int ALL_CLEAR_REWARD_RUNE = 2;

	DailyMissionData data;

	public DailyMissionData daily_mission_data
	{
		get
		{
			string today = DateTime.Now.ToString("yyyyMMdd");
			if (data == null || data.date != today)
			{
				data = DailyMissionData.load(today);
			}
			return data;
		}
	}

	// 이번 확인에서 완료한 미션이 있는지
	public bool current_mission_clear { get; private set; }

	public void check_mission_list()
	{
		current_mission_clear = false;

		DailyMissionData mission = daily_mission_data;
		Dictionary<int, RefEventDaily> event_daily = CSingletonMonobehaviour<CTableManager>.Instance.event_daily;
		CUser owner = CSingleton<CUserManager>.Instance.owner;

		foreach (RefEventDaily ref_mission in event_daily.Values)
		{
			if (mission.complete_list.Contains(ref_mission.idx))
				continue;

			if (get_mission_count(mission, ref_mission.idx) < ref_mission.condition)
				continue;

			mission.complete_list.Add(ref_mission.idx);

			if (ref_mission.reward_type == RefEventDaily.REWARD_TYPE.COIN)
				owner.update_gold(ref_mission.reward);
			else if (ref_mission.reward_type == RefEventDaily.REWARD_TYPE.RUNE)
				owner.update_rune(ref_mission.reward);

			current_mission_clear = true;
		}

		if (!mission.all_clear && event_daily.Count > 0 && mission.complete_list.Count >= event_daily.Count)
		{
			mission.all_clear = true;
			owner.update_gold(ALL_CLEAR_REWARD_COIN);
			owner.update_rune(ALL_CLEAR_REWARD_RUNE);
		}

		if (current_mission_clear)
		{
			mission.save();
			CSingleton<CSaveFileManager>.Instance.save(owner.ToString());
		}
	}

	// 미션 번호별 진행 값 (CPopupDaily 와 같은 구분 : 1,6 클래식 / 2,7 원아웃 / 3,8 스피드 / 4,9 누적 홈런 / 5,10 누적 퍼펙트)
	int get_mission_count(DailyMissionData mission, int idx)
	{
		switch ((idx - 1) % 5)
		{
			case 0: return mission.Classic_mode_homerun;
			case 1: return mission.One_out_mode_homerun;
			case 2: return mission.Speed_mode_homerun;
			case 3: return mission.Total_homerun;
			case 4: return mission.Total_perfect;
		}
		return 0;
	}
}
