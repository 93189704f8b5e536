/// <summary>
/// 네트워크 플레이어 게임 기록 (RPC user_playdata). 필드로 바로 쓰므로 구조체.
/// </summary>
public struct UserPlayData
{
	public byte pitch_count;
	public byte homerun_count;
	public byte hit_perfect;
	public byte hit_great;
	public byte hit_nice;
}
