/// <summary>
/// 메인 화면 캐릭터 그림자용 라이트 켜고 끄기.
/// </summary>
public static class CustomDirectionalLightForShadow
{
	public static void shadow_on()
	{
	}

	public static void shadow_off()
	{
	}
}
