/// <summary>
/// 네트워크 플레이어 장착 정보. 필드로 바로 쓰므로 구조체.
/// </summary>
public struct UserMountInfo
{
	public int mount_character;
	public int mount_bat;
	public int mount_level_character;
	public int mount_level_bat;
}
