// Stand-in for Stan's Mobile Social Plugin, Facebook part (SPFacebook, SP_FB_API, FB_*).
// There is no Facebook here: Init completes, the player is never logged in, and every other request is
// kept (SPFacebook.requests, one line a call) and answered with a failure.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum FB_ProfileImageSize { square }
public enum FB_HttpMethod { POST }
public enum FB_AppRequestState { Pending, Deleted }
public enum FB_RequestType { Undefined, SEND_GIFT }

public class FB_Result
{
	public FB_Result(string rawData, string error)
	{
		RawData = rawData;
		Error = error;
	}

	public bool IsSucceeded { get { return Error == null; } }
	public string RawData { get; private set; }
	public string Error { get; private set; }

	internal static FB_Result Failed() { return new FB_Result(string.Empty, SPFacebook.NotAvailable); }
}

public class FB_AppRequestResult : FB_Result
{
	public FB_AppRequestResult(List<string> recipients, string error) : base(string.Empty, error) { Recipients = recipients; }

	public List<string> Recipients { get; private set; }
}

public class FB_UserInfo
{
	public string Id { get; set; }
	public string Name { get; set; }
	public string PictureUrl { get; set; }

	public event Action<FB_UserInfo> OnProfileImageLoaded = delegate { };

	// No pictures are downloaded: the image never arrives.
	public Texture2D GetProfileImage(FB_ProfileImageSize size) { return null; }
	public void LoadProfileImage(FB_ProfileImageSize size) { }
	public void LoadProfileImage(FB_ProfileImageSize size, string url) { }
}

public class FB_Score
{
	public string UserId { get; set; }
	public string UserName { get; set; }
	public int value { get; set; }

	public event Action<FB_Score> OnProfileImageLoaded = delegate { };

	public Texture2D GetProfileImage(FB_ProfileImageSize size) { return null; }
	public void LoadProfileImage(FB_ProfileImageSize size) { }
}

public class FB_AppRequest
{
	public FB_AppRequestState State { get; set; }
	public FB_RequestType ActionType { get; set; }
	public string FromId { get; set; }
	public string FromName { get; set; }
	public string Data { get; set; }

	public Action<FB_Result> OnDeleteRequestFinished;

	public void Delete()
	{
		SPFacebook.Instance.Request("Delete", FromId, Data);
		if (OnDeleteRequestFinished != null)
			OnDeleteRequestFinished(FB_Result.Failed());
	}
}

public class SP_FB_API
{
	public void API(string query, FB_HttpMethod method, Action<FB_Result> callback)
	{
		SPFacebook.Instance.Request("API", method, query);
		if (callback != null)
			callback(FB_Result.Failed());
	}
}

public class SPFacebook : SA_Singleton<SPFacebook>
{
	internal const string NotAvailable = "Facebook is not available";

	public static event Action OnInitCompleteAction = delegate { };
	public static event Action<bool> OnFocusChangedAction = delegate { };
	public static event Action<FB_Result> OnAuthCompleteAction = delegate { };
	public static event Action OnLogOut = delegate { };
	public static event Action<FB_Result> OnUserDataRequestCompleteAction = delegate { };
	public static event Action<FB_Result> OnFriendsDataRequestCompleteAction = delegate { };
	public static event Action<FB_Result> OnInvitableFriendsDataRequestCompleteAction = delegate { };
	public static event Action<FB_Result> OnPlayerScoresRequestCompleteAction = delegate { };
	public static event Action<FB_Result> OnAppScoresRequestCompleteAction = delegate { };
	public static event Action<FB_Result> OnSubmitScoreRequestCompleteAction = delegate { };
	public static event Action<FB_Result> OnAppRequestsLoaded = delegate { };
	public static event Action<FB_AppRequestResult> OnAppRequestCompleteAction = delegate { };

	// What the game asked of Facebook, one line a call.
	public readonly List<string> requests = new List<string>();

	public bool IsInited { get; private set; }
	public bool IsLoggedIn { get { return false; } }
	public string UserId { get; private set; }
	public string AppId { get; private set; }
	public FB_UserInfo userInfo { get; private set; }
	public int lastSubmitedScore { get; private set; }
	public SP_FB_API FB { get; } = new SP_FB_API();

	public List<FB_UserInfo> friendsList { get; } = new List<FB_UserInfo>();
	public List<FB_UserInfo> InvitableFriendsList { get; } = new List<FB_UserInfo>();
	public List<FB_Score> applicationScoreList { get; } = new List<FB_Score>();
	public Dictionary<string, FB_Score> appScores { get; } = new Dictionary<string, FB_Score>();
	public Dictionary<string, FB_Score> userScores { get; } = new Dictionary<string, FB_Score>();
	public List<FB_AppRequest> AppRequests { get; } = new List<FB_AppRequest>();

	internal void Request(string name, params object[] args)
	{
		requests.Add(args.Length == 0 ? name : name + " " + string.Join(" | ", args));
	}

	public void Init()
	{
		Request("Init");
		IsInited = true;
		NextFrame(() => OnInitCompleteAction());
	}

	public void Login(params string[] scopes)
	{
		Request("Login", string.Join(",", scopes));
		OnAuthCompleteAction(FB_Result.Failed());
	}

	public void Logout()
	{
		Request("Logout");
		OnLogOut();
	}

	// Forgets the loaded user and score data.
	public void reset()
	{
		userInfo = null;
		UserId = null;
		lastSubmitedScore = 0;
		friendsList.Clear();
		InvitableFriendsList.Clear();
		applicationScoreList.Clear();
		appScores.Clear();
		userScores.Clear();
		AppRequests.Clear();
	}

	public void LoadUserData() { Request("LoadUserData"); OnUserDataRequestCompleteAction(FB_Result.Failed()); }
	public void LoadFrientdsInfo(int limit) { Request("LoadFrientdsInfo", limit); OnFriendsDataRequestCompleteAction(FB_Result.Failed()); }
	public void LoadInvitableFrientdsInfo(int limit) { Request("LoadInvitableFrientdsInfo", limit); OnInvitableFriendsDataRequestCompleteAction(FB_Result.Failed()); }
	public void LoadPlayerScores() { Request("LoadPlayerScores"); OnPlayerScoresRequestCompleteAction(FB_Result.Failed()); }
	public void LoadAppScores() { Request("LoadAppScores"); OnAppScoresRequestCompleteAction(FB_Result.Failed()); }
	public void LoadPendingRequests() { Request("LoadPendingRequests"); OnAppRequestsLoaded(FB_Result.Failed()); }

	public void SubmitScore(int score)
	{
		lastSubmitedScore = score;
		Request("SubmitScore", score);
		OnSubmitScoreRequestCompleteAction(FB_Result.Failed());
	}

	public void SendGift(string title, string message, string objectId, string data = "", string[] to = null)
	{
		Request("SendGift", title, message, objectId, data, string.Join(",", to ?? new string[0]));
		OnAppRequestCompleteAction(new FB_AppRequestResult(new List<string>(), NotAvailable));
	}

	public void SendInvite(string title, string message, string data = "", string[] to = null)
	{
		Request("SendInvite", title, message, data, string.Join(",", to ?? new string[0]));
		OnAppRequestCompleteAction(new FB_AppRequestResult(new List<string>(), NotAvailable));
	}

	public int GetScoreByUserId(string userId)
	{
		FB_Score score = GetScoreObjectByUserId(userId);
		return score == null ? 0 : score.value;
	}

	public FB_Score GetScoreObjectByUserId(string userId)
	{
		FB_Score score;
		return (userId != null && appScores.TryGetValue(userId, out score)) ? score : null;
	}

	public int GetCurrentPlayerIntScoreByAppId(string appId)
	{
		FB_Score score;
		return (appId != null && userScores.TryGetValue(appId, out score)) ? score.value : 0;
	}
}
