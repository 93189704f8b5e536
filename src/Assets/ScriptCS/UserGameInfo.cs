/// <summary>
/// 유저 게임 정보 (usergameinfo 서버 값).
/// </summary>
public class UserGameInfo
{
	public int account_level;
	public int best_char_level;
	public int best_bat_level;
	public int current_char_idx;
	public int current_char_level;
	public int current_bat_idx;
	public int current_bat_level;
	public int total_homerun_count;
	public int coin;
	public int rune;
	public int trophy;
}
