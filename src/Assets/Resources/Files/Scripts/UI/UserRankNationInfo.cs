using System.Collections;

/// <summary>
/// 국가 랭킹 한 줄 (서버 JSON: flag_number, rank, score, me).
/// </summary>
public class UserRankNationInfo
{
	public int flag_number;
	public long rank;
	public long score;
	public byte me;			// 1: 우리 나라

	public UserRankNationInfo(Hashtable json)
	{
		flag_number = (int)UserRankInfo.to_long(json, "flag_number");
		rank = UserRankInfo.to_long(json, "rank");
		score = UserRankInfo.to_long(json, "score");
		me = (byte)UserRankInfo.to_long(json, "me");
	}
}
