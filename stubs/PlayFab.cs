// Stand-in for the PlayFab Unity SDK (PlayFab, PlayFab.ClientModels): custom-id login and title data, nothing else.
// Plain stand-in: the login always succeeds; the title data is a small dictionary. Its defaults are
// latest_version = the game's own bundle code (bundle_code_android of Resources/CSOGameSettings, so no update is
// asked for) and the world room odds 50/50; a file <persistentDataPath>/playfab_title_data.json (a JSON object of
// strings) replaces keys, as editing the title data on the PlayFab dashboard would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace PlayFab.ClientModels
{
	public class LoginWithCustomIDRequest
	{
		public string CustomId;
		public bool CreateAccount;
	}

	public class LoginResult { }

	public class GetTitleDataRequest
	{
		public List<string> Keys;
	}

	public class GetTitleDataResult
	{
		public Dictionary<string, string> Data;
	}
}

namespace PlayFab
{
	using PlayFab.ClientModels;

	public class PlayFabError
	{
		public string ErrorMessage;
	}

	public static class PlayFabClientAPI
	{
		static bool logged_in;

		public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			logged_in = true;
			if (resultCallback != null)
				resultCallback(new LoginResult());
		}

		public static void GetTitleData(GetTitleDataRequest request, Action<GetTitleDataResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			if (!logged_in)
			{
				if (errorCallback != null)
					errorCallback(new PlayFabError { ErrorMessage = "NotAuthenticated" });
				return;
			}
			Dictionary<string, string> all = title_data();
			var data = new Dictionary<string, string>();
			foreach (var pair in all)
				if (request.Keys == null || request.Keys.Contains(pair.Key))
					data[pair.Key] = pair.Value;
			if (resultCallback != null)
				resultCallback(new GetTitleDataResult { Data = data });
		}

		static Dictionary<string, string> title_data()
		{
			var data = new Dictionary<string, string>
			{
				{ "latest_version", game_bundle_code() },
				{ "world_classic_prob", "50" },
				{ "world_speed_prob", "50" },
			};
			string file = Path.Combine(Application.persistentDataPath, "playfab_title_data.json");
			if (File.Exists(file))
				foreach (var pair in JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)))
					data[pair.Key] = pair.Value;
			return data;
		}

		static string game_bundle_code()
		{
			TextAsset settings = Resources.Load<TextAsset>("CSOGameSettings");
			if (settings == null)
				return "0";
			using (JsonDocument doc = JsonDocument.Parse(settings.text))
			{
				JsonElement code;
				return doc.RootElement.TryGetProperty("bundle_code_android", out code) ? code.ToString() : "0";
			}
		}
	}
}
