/// <summary>
/// 메인 화면 캐릭터 그림자용 라이트 켜고 끄기.
/// </summary>
public static class CustomDirectionalLightForShadow
{
	public static bool is_shadow_on { get; private set; }

	public static void shadow_on()
	{
		is_shadow_on = true;
	}

	public static void shadow_off()
	{
		is_shadow_on = false;
	}
}
