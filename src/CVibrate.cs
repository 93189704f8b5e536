using UnityEngine;

/// <summary>
/// 폰 진동.
/// </summary>
public static class CVibrate
{
	// CUser.option_vibe 값 (옵션 화면: 1 = 퍼펙트, 2 = 모든 홈런). VIBE.F / VIBE.H 와 같은 값.
	public enum OPTION_LEVEL : byte
	{
		OFF = 0,
		WEEK = 1,		// 퍼펙트 홈런 연출 때만
		STRONG = 2,		// 모든 홈런
		ON = STRONG,	// 홈런마다 진동
	}

	public static void play()
	{
		Handheld.Vibrate();
	}
}
