using System;
using UnityEngine;

/// <summary>
/// 로컬 이벤트 시간 (매일 저녁 코인 2배 이벤트)
/// </summary>
public class CLocalEventTimeManager : CSingletonMonobehaviour<CLocalEventTimeManager>
{
	// 이벤트 시간 : 매일 19:00 ~ 22:00 (기기 시간)
	const int EVENT_BEGIN_HOUR = 19;
	const int EVENT_END_HOUR = 22;

	public bool is_event_time()
	{
		return is_event_hour(DateTime.Now.Hour);
	}

	static bool is_event_hour(int hour)
	{
		return hour >= EVENT_BEGIN_HOUR && hour < EVENT_END_HOUR;
	}

	/// <summary>
	/// 이벤트 종료까지 남은 시간 ("HH:mm:ss" 로 표시). 이벤트 시간이 아니면 0
	/// </summary>
	public DateTime get_remain_end_date_time()
	{
		DateTime now = DateTime.Now;
		if (!is_event_hour(now.Hour))
			return DateTime.MinValue;

		DateTime end = now.Date.AddHours(EVENT_END_HOUR);
		return DateTime.MinValue.Add(end - now);
	}
}
