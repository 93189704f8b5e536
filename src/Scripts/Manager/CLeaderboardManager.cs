using UnityEngine;

/// <summary>
/// 구글 플레이 리더보드
/// </summary>
public class CLeaderboardManager : CSingletonMonobehaviour<CLeaderboardManager>
{
	public bool is_signed_in()
	{
		return SA.Common.Pattern.SA_Singleton<GooglePlayConnection>.Instance.IsConnected;
	}

	public void sign_in()
	{
		SA.Common.Pattern.SA_Singleton<GooglePlayConnection>.Instance.Connect();
	}

	public void show()
	{
		SA.Common.Pattern.SA_Singleton<GooglePlayManager>.Instance.ShowLeaderBoardsUI();
	}

	/// <summary>
	/// 점수 등록 (define_leaderboard 의 리더보드 id 로)
	/// </summary>
	public static void sumbit_score(LEADERBOARD_TYPE type, long score)
	{
		if (!SA.Common.Pattern.SA_Singleton<GooglePlayConnection>.Instance.IsConnected)
			return;

		foreach (RefLeaderboard leaderboard in CSingletonMonobehaviour<CTableManager>.Instance.leaderboard)
		{
			if (leaderboard.leaderboard_type == type)
			{
				SA.Common.Pattern.SA_Singleton<GooglePlayManager>.Instance.SubmitScoreById(leaderboard.id, score);
				return;
			}
		}
	}
}
