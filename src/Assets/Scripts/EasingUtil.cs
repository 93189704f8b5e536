using UnityEngine;

/// <summary>
/// 보간 함수. t 는 0~1 로 자른다.
/// </summary>
public static class EasingUtil
{
	public static float linear(float from, float to, float t)
	{
		t = Mathf.Clamp01(t);
		return from + (to - from) * t;
	}

	public static float easeInQuad(float from, float to, float t)
	{
		t = Mathf.Clamp01(t);
		return from + (to - from) * t * t;
	}

	public static float easeOutCubic(float from, float to, float t)
	{
		t = Mathf.Clamp01(t) - 1f;
		return from + (to - from) * (t * t * t + 1f);
	}

	public static float easeOutQuint(float from, float to, float t)
	{
		t = Mathf.Clamp01(t) - 1f;
		return from + (to - from) * (t * t * t * t * t + 1f);
	}

	public static float easeOutExpo(float from, float to, float t)
	{
		t = Mathf.Clamp01(t);
		return (t >= 1f) ? to : from + (to - from) * (1f - Mathf.Pow(2f, -10f * t));
	}
}
