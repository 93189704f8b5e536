using System.Collections.Generic;
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;

/// <summary>
/// PlayFab : 로그인 후 타이틀 데이터 (최신 버전, 월드 방 확률) 로드
/// </summary>
public class CPlayFabManager : CSingletonMonobehaviour<CPlayFabManager>
{
	public string latest_version { get; private set; }
	public string world_classic_prob { get; private set; }
	public string world_speed_prob { get; private set; }

	public void login()
	{
		LoginWithCustomIDRequest request = new LoginWithCustomIDRequest();
		request.CustomId = SystemInfo.deviceUniqueIdentifier;
		request.CreateAccount = true;

		PlayFabClientAPI.LoginWithCustomID(request, on_login_succeeded, on_error);
	}

	void on_login_succeeded(LoginResult result)
	{
		GetTitleDataRequest request = new GetTitleDataRequest();
		request.Keys = new List<string>() { "latest_version", "world_classic_prob", "world_speed_prob" };

		PlayFabClientAPI.GetTitleData(request, on_title_data_loaded, on_error);
	}

	void on_title_data_loaded(GetTitleDataResult result)
	{
		string value;

		if (result.Data.TryGetValue("latest_version", out value))
			latest_version = value;

		if (result.Data.TryGetValue("world_classic_prob", out value))
			world_classic_prob = value;

		if (result.Data.TryGetValue("world_speed_prob", out value))
			world_speed_prob = value;
	}

	void on_error(PlayFabError error)
	{
		Debug.Log("[PlayFab] " + error.ErrorMessage);
	}
}
