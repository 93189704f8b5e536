// Stand-in for Photon Unity Networking (PUN) classic 1.x (Exit Games): PhotonNetwork, PhotonView, PhotonPlayer, Room,
// RoomOptions, PunRPC, Photon.MonoBehaviour / Photon.PunBehaviour and ExitGames.Client.Photon.Hashtable, as the game uses them.
// In-process, one local client and no server: connecting always succeeds (and joins the lobby, as autoJoinLobby does),
// a random join finds no room, CreateRoom makes a room with the local player as master client. As in PUN, answers come
// later (here: on the next frame, from the hidden "PhotonMono" object) and are sent by name to every active MonoBehaviour.
// All client/room state lives in PhotonNetwork (and its Room), so a relay can take it over.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace ExitGames.Client.Photon
{
	// Photon's Hashtable: a missing key reads as null.
	public class Hashtable : Dictionary<object, object>
	{
		public new object this[object key]
		{
			get { object v; return TryGetValue(key, out v) ? v : null; }
			set { base[key] = value; }
		}
	}
}

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
	}

	// The callbacks PhotonNetwork sends by name, as overridable methods.
	public class PunBehaviour : MonoBehaviour
	{
		public virtual void OnConnectedToPhoton() { }
		public virtual void OnConnectedToMaster() { }
		public virtual void OnConnectionFail(DisconnectCause cause) { }
		public virtual void OnFailedToConnectToPhoton(DisconnectCause cause) { }
		public virtual void OnPhotonMaxCccuReached() { }
		public virtual void OnJoinedLobby() { }
		public virtual void OnLeftLobby() { }
		public virtual void OnCreatedRoom() { }
		public virtual void OnJoinedRoom() { }
		public virtual void OnLeftRoom() { }
		public virtual void OnPhotonJoinRoomFailed(object[] codeAndMsg) { }
		public virtual void OnPhotonCreateRoomFailed(object[] codeAndMsg) { }
		public virtual void OnPhotonRandomJoinFailed(object[] codeAndMsg) { }
		public virtual void OnPhotonInstantiate(PhotonMessageInfo info) { }
		public virtual void OnPhotonPlayerConnected(PhotonPlayer newPlayer) { }
		public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) { }
		public virtual void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps) { }
		public virtual void OnMasterClientSwitched(PhotonPlayer newMasterClient) { }
		public virtual void OnDisconnectedFromPhoton() { }
	}
}

public enum DisconnectCause { }

public enum PhotonTargets { All, AllBuffered }

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public class TypedLobby { }

public class RoomOptions
{
	public bool CleanupCacheOnLeave { get; set; } = true;
	public bool IsOpen { get; set; } = true;
	public bool IsVisible { get; set; } = true;
	public byte MaxPlayers;
}

public struct PhotonMessageInfo
{
	public readonly PhotonPlayer sender;
	public readonly double timestamp;
	public readonly PhotonView photonView;
	public PhotonMessageInfo(PhotonPlayer sender, double timestamp, PhotonView view) { this.sender = sender; this.timestamp = timestamp; photonView = view; }
}

public class PhotonPlayer
{
	public int ID { get; internal set; }
	public bool IsLocal { get; private set; }
	public object TagObject { get; set; }
	internal PhotonPlayer(bool is_local, int id) { IsLocal = is_local; ID = id; }
}

public class Room
{
	public ExitGames.Client.Photon.Hashtable CustomProperties { get; private set; }
	public bool IsOpen { get; set; }
	public int MaxPlayers { get; set; }
	internal readonly RoomOptions options;
	internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
	internal PhotonPlayer master;

	internal Room(RoomOptions options)
	{
		this.options = options;
		IsOpen = options.IsOpen;
		MaxPlayers = options.MaxPlayers;
		CustomProperties = new ExitGames.Client.Photon.Hashtable();
	}

	// Merges the given properties; a null value removes the key.
	public void SetCustomProperties(ExitGames.Client.Photon.Hashtable propertiesToSet)
	{
		foreach (var kv in propertiesToSet)
			if (kv.Value == null) CustomProperties.Remove(kv.Key);
			else CustomProperties[kv.Key] = kv.Value;
	}
}

public class PhotonView : UnityEngine.MonoBehaviour
{
	internal PhotonPlayer owner_player;     // null for a scene object (owned by the master client)
	internal object[] data;

	public PhotonPlayer owner { get { return owner_player; } }
	public int ownerId { get { return owner_player != null ? owner_player.ID : 0; } }
	public bool isMine { get { return owner_player != null ? owner_player.IsLocal : PhotonNetwork.isMasterClient; } }
	public object[] instantiationData { get { return data; } }

	// Every target the game uses (All, AllBuffered) includes the local client, which runs the RPC at once, as PUN does.
	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		if (!PhotonNetwork.inRoom) { Debug.LogError("PhotonView.RPC " + methodName + ": not in a room."); return; }
		PhotonNetwork.execute_rpc(this, methodName, parameters ?? new object[0]);
	}
}

public static class Extensions
{
	public static PhotonView GetPhotonView(this GameObject go) { return go.GetComponent<PhotonView>(); }
}

// Sends what is queued, once a frame.
internal class PhotonHandler : UnityEngine.MonoBehaviour
{
	void Update() { PhotonNetwork.dispatch(); }
}

public static class PhotonNetwork
{
	// ---- client and room state ----
	static bool connecting, is_connected, in_lobby;
	static float connect_time;
	static string game_version;
	static Room current_room;
	static readonly PhotonPlayer local_player = new PhotonPlayer(true, -1);
	static readonly List<PhotonView> views = new List<PhotonView>();
	static readonly List<Action> queue = new List<Action>();
	static PhotonHandler handler;

	public static bool connected { get { return is_connected; } }
	public static bool inRoom { get { return is_connected && current_room != null; } }
	public static Room room { get { return current_room; } }
	public static PhotonPlayer player { get { return local_player; } }
	public static PhotonPlayer[] playerList { get { return current_room != null ? current_room.players.ToArray() : new PhotonPlayer[0]; } }
	public static bool isMasterClient { get { return current_room != null && current_room.master == local_player; } }
	public static double time { get { return is_connected ? (double)(Time.time - connect_time) : 0.0; } }

	// ---- connection and matchmaking ----
	public static bool ConnectUsingSettings(string gameVersion)
	{
		if (is_connected || connecting) { Debug.LogWarning("ConnectUsingSettings() failed: already connected."); return false; }
		connecting = true;
		game_version = gameVersion;
		later(() =>
		{
			if (!connecting) return;
			connecting = false;
			is_connected = true;
			connect_time = Time.time;
			send("OnConnectedToPhoton");
			later(join_lobby);  // autoJoinLobby
		});
		return true;
	}

	public static void Disconnect()
	{
		if (!is_connected && !connecting) return;
		is_connected = connecting = false;
		later(() =>
		{
			left_room_cleanup();
			leave_lobby();
			send("OnDisconnectedFromPhoton");
		});
	}

	public static bool JoinLobby()
	{
		if (!is_connected || current_room != null) return false;
		later(join_lobby);
		return true;
	}

	public static bool JoinRandomRoom()
	{
		if (!is_connected || current_room != null) return false;
		later(() => { if (is_connected) send("OnPhotonRandomJoinFailed", new object[] { (short)32760, "No match found" }); });
		return true;
	}

	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		if (!is_connected || current_room != null) return false;
		later(() =>
		{
			if (!is_connected || current_room != null) return;
			leave_lobby();
			current_room = new Room(roomOptions ?? new RoomOptions());
			local_player.ID = 1;
			current_room.players.Add(local_player);
			current_room.master = local_player;
			send("OnCreatedRoom");
			send("OnJoinedRoom");
		});
		return true;
	}

	public static bool LeaveRoom()
	{
		if (!inRoom) { Debug.LogWarning("PhotonNetwork.LeaveRoom() failed: not in a room."); return false; }
		later(() =>
		{
			left_room_cleanup();
			later(join_lobby);  // back on the master server, autoJoinLobby
		});
		return true;
	}

	// The master client makes a player leave the room. In-process the only player is the local one.
	public static bool CloseConnection(PhotonPlayer kickPlayer)
	{
		if (!isMasterClient || kickPlayer == null) return false;
		if (kickPlayer.IsLocal) LeaveRoom();
		return true;
	}

	// Buffered RPCs only reach clients that join later; in-process none do, so nothing is kept to remove.
	public static void RemoveRPCs(PhotonPlayer targetPlayer) { }
	public static void RemoveRPCs(PhotonView targetPhotonView) { }

	public static void DestroyPlayerObjects(PhotonPlayer targetPlayer)
	{
		foreach (var v in views.ToArray())
			if (v != null && v.owner_player == targetPlayer) UnityEngine.Object.Destroy(v.gameObject);
		views.RemoveAll(v => v == null || v.owner_player == targetPlayer);
	}

	// ---- instantiation ----
	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data)
	{
		return instantiate(prefabName, position, rotation, data, local_player);
	}

	public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data)
	{
		if (!isMasterClient) { Debug.LogError("InstantiateSceneObject: only the master client can."); return null; }
		return instantiate(prefabName, position, rotation, data, null);
	}

	static GameObject instantiate(string prefabName, Vector3 position, Quaternion rotation, object[] data, PhotonPlayer owner)
	{
		if (!inRoom) { Debug.LogError("PhotonNetwork.Instantiate " + prefabName + ": not in a room."); return null; }
		var prefab = Resources.Load<GameObject>(prefabName);
		if (prefab == null) { Debug.LogError("PhotonNetwork.Instantiate: no prefab '" + prefabName + "' in Resources."); return null; }
		// As PUN does, the prefab's view carries owner and data into the copy, so the copy's Awake sees them.
		var pv = prefab.GetComponent<PhotonView>() ?? prefab.AddComponent<PhotonView>();
		pv.owner_player = owner; pv.data = data;
		GameObject go;
		try { go = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation); }
		finally { pv.owner_player = null; pv.data = null; }
		var view = go.GetComponent<PhotonView>();
		views.Add(view);
		go.SendMessage("OnPhotonInstantiate", new PhotonMessageInfo(local_player, time, view), SendMessageOptions.DontRequireReceiver);
		return go;
	}

	// ---- delivery ----
	internal static void execute_rpc(PhotonView view, string method, object[] args)
	{
		const BindingFlags ALL = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		bool found = false;
		foreach (var mb in view.GetComponents<UnityEngine.MonoBehaviour>())
			for (var t = mb.GetType(); t != null && t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType)
			{
				var m = t.GetMethods(ALL).FirstOrDefault(x => x.Name == method && x.IsDefined(typeof(PunRPC), true) && fits(x.GetParameters(), args));
				if (m == null) continue;
				m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null);
				found = true;
				break;
			}
		if (!found) Debug.LogError("PhotonView on " + view.name + " has no [PunRPC] method " + method + " taking " + args.Length + " argument(s).");
	}

	static bool fits(ParameterInfo[] ps, object[] args)
	{
		if (ps.Length != args.Length) return false;
		for (int i = 0; i < ps.Length; i++)
			if (args[i] == null ? ps[i].ParameterType.IsValueType : !ps[i].ParameterType.IsInstanceOfType(args[i])) return false;
		return true;
	}

	// PUN's SendMonoMessage: the callback by name to every active object with a MonoBehaviour.
	static void send(string method, object arg = null)
	{
		var targets = UnityEngine.Object.FindObjectsOfType<UnityEngine.MonoBehaviour>().Select(m => m.gameObject).Distinct().ToArray();
		foreach (var go in targets) go.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver);
	}

	static void later(Action a)
	{
		queue.Add(a);
		if (handler == null)
		{
			var go = new GameObject("PhotonMono");
			UnityEngine.Object.DontDestroyOnLoad(go);
			handler = go.AddComponent<PhotonHandler>();
		}
	}

	internal static void dispatch()
	{
		var now = queue.ToArray();
		queue.Clear();
		foreach (var a in now) a();
	}

	static void join_lobby()
	{
		if (!is_connected || current_room != null) return;
		in_lobby = true;
		send("OnJoinedLobby");
	}

	static void leave_lobby()
	{
		if (!in_lobby) return;
		in_lobby = false;
		send("OnLeftLobby");
	}

	// Leaving (or losing) the room; instantiated objects go with it only if the room was made with CleanupCacheOnLeave.
	static void left_room_cleanup()
	{
		if (current_room == null) return;
		bool cleanup = current_room.options.CleanupCacheOnLeave;
		current_room = null;
		local_player.ID = -1;
		if (cleanup) foreach (var v in views) if (v != null) UnityEngine.Object.Destroy(v.gameObject);
		views.Clear();
		send("OnLeftRoom");
	}
}
