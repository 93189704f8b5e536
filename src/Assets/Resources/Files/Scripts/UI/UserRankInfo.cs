using System.Collections;

/// <summary>
/// 랭킹 한 줄 (서버 JSON: user_idx, rank, score, multiplay_rank, nickname, flag_number, platform, account_level, me).
/// 없는 값은 0 / "" 로 둔다.
/// </summary>
public class UserRankInfo
{
	public long user_idx;
	public long rank;
	public long score;
	public long multiplay_rank;
	public string nickname;
	public int flag_number;
	public int platform;		// 1: android
	public int account_level;
	public int me;				// 1: 내 기록

	public UserRankInfo(Hashtable json)
	{
		user_idx = to_long(json, "user_idx");
		rank = to_long(json, "rank");
		score = to_long(json, "score");
		multiplay_rank = to_long(json, "multiplay_rank");
		nickname = (json != null && json["nickname"] != null) ? json["nickname"].ToString() : string.Empty;
		flag_number = (int)to_long(json, "flag_number");
		platform = (int)to_long(json, "platform");
		account_level = (int)to_long(json, "account_level");
		me = (int)to_long(json, "me");
	}

	public static long to_long(Hashtable json, string key)
	{
		if (json == null || json[key] == null)
			return 0;
		return long.Parse(json[key].ToString());
	}
}
