/// <summary>
/// 네트워크 플레이어 프로필 (Photon instantiation data).
/// 필드로 바로 값을 넣어 쓰므로 (new 없이) 구조체.
/// </summary>
public struct UserProfile
{
	public long rank;
	public int nation;
	public string name;
	public byte platform;
	public int level;
}
