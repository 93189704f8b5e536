// Stand-in for Stan's Android Native plug-in, Google Play part (GooglePlayConnection, GooglePlayManager,
// GooglePlaySavedGamesManager, GP_*): sign-in as a local player, achievements, leaderboards and saved games
// kept with the player's account: in memory and in JSON files under <Cloud>/<player id>/ (google_play.json,
// google_play_snapshots.json), a folder that every data folder on this machine shares.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

public class GooglePlayerTemplate
{
	public GooglePlayerTemplate(string playerId, string name)
	{
		this.playerId = playerId;
		this.name = name;
	}

	public string playerId { get; private set; }
	public string name { get; private set; }
}

public class GooglePlayConnection : SA.Common.Pattern.SA_Singleton<GooglePlayConnection>
{
	// The local player who signs in; the host may set these before the game connects.
	public static string PlayerId = Setting("GAME_PLAYER_ID", "local_player");
	public static string PlayerName = Setting("GAME_PLAYER_NAME", "Player");
	// Google Play's side: the players' records and saved games, beside the host's default data folder.
	public static string Cloud = Setting("HOMERUNKING_GOOGLE_PLAY", Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".homerunking-google-play"));

	public static event Action ActionPlayerConnected = delegate { };

	public bool IsConnected { get; private set; }

	public void Connect()
	{
		if (IsConnected)
			return;
		GooglePlayManager.Instance.player = new GooglePlayerTemplate(PlayerId, PlayerName);
		IsConnected = true;
		ActionPlayerConnected();
	}

	public void Disconnect()
	{
		IsConnected = false;
		GooglePlayManager.Instance.player = null;
	}

	static string Setting(string env, string fallback)
	{
		string value = Environment.GetEnvironmentVariable(env);
		return string.IsNullOrEmpty(value) ? fallback : value;
	}
}

// A value of the signed-in player's, kept in memory and in a JSON file under the cloud folder (read again for another player).
class GooglePlayStore<T> where T : class, new()
{
	static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };
	readonly string file;
	string path;
	T value;

	public GooglePlayStore(string file) { this.file = file; }

	public T Value
	{
		get
		{
			GooglePlayerTemplate player = GooglePlayManager.Instance.player;
			string p = player == null ? null : Path.Combine(GooglePlayConnection.Cloud, player.playerId, file);
			if (value == null || p != path)
			{
				path = p;
				value = (p != null && File.Exists(p)) ? JsonSerializer.Deserialize<T>(File.ReadAllText(p), options) : new T();
			}
			return value;
		}
	}

	public void Save()
	{
		if (path == null)
			return;
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllText(path, JsonSerializer.Serialize(value, options));
	}
}

public class GooglePlayManager : SA.Common.Pattern.SA_Singleton<GooglePlayManager>
{
	class Record
	{
		public List<string> unlocked_achievements = new List<string>();
		public Dictionary<string, int> achievement_steps = new Dictionary<string, int>();
		public Dictionary<string, long> best_scores = new Dictionary<string, long>();
	}

	readonly GooglePlayStore<Record> store = new GooglePlayStore<Record>("google_play.json");

	public GooglePlayerTemplate player { get; internal set; }

	public void UnlockAchievementById(string id)
	{
		if (!store.Value.unlocked_achievements.Contains(id))
			store.Value.unlocked_achievements.Add(id);
		store.Save();
	}

	public void IncrementAchievementById(string id, int numSteps)
	{
		store.Value.achievement_steps.TryGetValue(id, out int steps);
		store.Value.achievement_steps[id] = steps + numSteps;
		store.Save();
	}

	public void ShowAchievementsUI()
	{
		Debug.Log("[GooglePlay] achievements unlocked: " + string.Join(", ", store.Value.unlocked_achievements));
	}

	// Keeps the best score per leaderboard.
	public void SubmitScoreById(string leaderboardId, long score)
	{
		if (!store.Value.best_scores.TryGetValue(leaderboardId, out long best) || score > best)
			store.Value.best_scores[leaderboardId] = score;
		store.Save();
	}

	public void ShowLeaderBoardsUI()
	{
		Debug.Log("[GooglePlay] leaderboards: " + string.Join(", ", store.Value.best_scores));
	}
}

public class GooglePlayResult
{
	public GooglePlayResult(bool succeeded) { IsSucceeded = succeeded; }

	public bool IsSucceeded { get; private set; }
}

public class GP_SnapshotMeta
{
	public string Title { get; set; }
	public string Description { get; set; }
	public long LastModifiedTimestamp { get; set; }
	public long PlayedTime { get; set; }
}

public class GP_Snapshot
{
	public GP_SnapshotMeta meta { get; set; }
	public byte[] bytes { get; set; }
}

public class GP_SpanshotLoadResult : GooglePlayResult
{
	public GP_SpanshotLoadResult(GP_Snapshot snapshot) : base(snapshot != null) { Snapshot = snapshot; }

	public GP_Snapshot Snapshot { get; private set; }
}

// Saves made on two devices at once; never happens here (a save replaces the one of its name), kept for the game's handler.
public class GP_SnapshotConflict
{
	public GP_Snapshot Snapshot { get; private set; }
	public GP_Snapshot ConflictingSnapshot { get; private set; }

	public void Resolve(GP_Snapshot snapshot)
	{
		GooglePlaySavedGamesManager.Instance.Keep(snapshot, true);
	}
}

public class GooglePlaySavedGamesManager : SA.Common.Pattern.SA_Singleton<GooglePlaySavedGamesManager>
{
	public static event Action<GooglePlayResult> ActionAvailableGameSavesLoaded = delegate { };
	public static event Action<GP_SpanshotLoadResult> ActionGameSaveLoaded = delegate { };
	public static event Action<GP_SpanshotLoadResult> ActionGameSaveResult = delegate { };
	public static event Action<GP_SnapshotConflict> ActionConflict = delegate { };

	readonly GooglePlayStore<List<GP_Snapshot>> store = new GooglePlayStore<List<GP_Snapshot>>("google_play_snapshots.json");

	public List<GP_SnapshotMeta> AvailableGameSaves { get; private set; } = new List<GP_SnapshotMeta>();

	static bool connected { get { return GooglePlayConnection.Instance.IsConnected; } }

	public void LoadAvailableSavedGames()
	{
		bool ok = connected;
		if (ok)
			AvailableGameSaves = store.Value.ConvertAll(s => s.meta);
		NextFrame(() => ActionAvailableGameSavesLoaded(new GooglePlayResult(ok)));
	}

	// A snapshot of the same name is replaced.
	public void CreateNewSnapshot(string name, string description, Texture2D coverImage, byte[] data, long playedTime)
	{
		GP_Snapshot snapshot = null;
		if (connected)
		{
			snapshot = new GP_Snapshot();
			snapshot.meta = new GP_SnapshotMeta { Title = name, Description = description, LastModifiedTimestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), PlayedTime = playedTime };
			snapshot.bytes = data;
		}
		Keep(snapshot, false);
	}

	public void LoadSpanshotByName(string name)
	{
		GP_Snapshot snapshot = connected ? store.Value.Find(s => s.meta.Title == name) : null;
		NextFrame(() => ActionGameSaveLoaded(new GP_SpanshotLoadResult(snapshot)));
	}

	// Stores a snapshot; its result goes to ActionGameSaveLoaded (a resolved conflict) or ActionGameSaveResult (a save).
	internal void Keep(GP_Snapshot snapshot, bool loaded)
	{
		if (snapshot != null)
		{
			store.Value.RemoveAll(s => s.meta.Title == snapshot.meta.Title);
			store.Value.Add(snapshot);
			store.Save();
		}
		NextFrame(() =>
		{
			if (loaded)
				ActionGameSaveLoaded(new GP_SpanshotLoadResult(snapshot));
			else
				ActionGameSaveResult(new GP_SpanshotLoadResult(snapshot));
		});
	}
}
