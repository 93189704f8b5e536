// Stand-in for Photon Unity Networking (PUN) classic 1.x (Exit Games): PhotonNetwork, PhotonView, PhotonPlayer, Room,
// RoomOptions, PunRPC, Photon.MonoBehaviour / Photon.PunBehaviour and ExitGames.Client.Photon.Hashtable, as the game uses them.
// A client of the relay (stubs/PhotonRelay.cs) at PhotonNetwork.server_address (host --photon, HOMERUNKING_PHOTON;
// default 127.0.0.1:5055): requests go to the relay, which keeps the rooms and forwards to the other clients. As in PUN,
// answers come later (read once a frame by the hidden "PhotonMono" object) and are sent by name to every active
// MonoBehaviour. While connected, frames are held to real time, so that the players' games keep pace.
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
	bool is_open; int max_players;
	public bool IsOpen { get { return is_open; } set { is_open = value; PhotonNetwork.room_changed(this); } }
	public int MaxPlayers { get { return max_players; } set { max_players = value; PhotonNetwork.room_changed(this); } }
	internal readonly RoomOptions options;
	internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
	internal PhotonPlayer master;

	internal Room(RoomOptions options)
	{
		this.options = options;
		is_open = options.IsOpen;
		max_players = options.MaxPlayers;
		CustomProperties = new ExitGames.Client.Photon.Hashtable();
	}

	// Merges the given properties; a null value removes the key.
	public void SetCustomProperties(ExitGames.Client.Photon.Hashtable propertiesToSet)
	{
		PhotonNetwork.props_changed(this, propertiesToSet);
		merge(propertiesToSet);
	}

	internal void merge_state(bool open, int max) { is_open = open; max_players = max; }

	internal void merge(ExitGames.Client.Photon.Hashtable propertiesToSet)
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
	internal int id;

	public PhotonPlayer owner { get { return owner_player; } }
	public int ownerId { get { return owner_player != null ? owner_player.ID : 0; } }
	public bool isMine { get { return owner_player != null ? owner_player.IsLocal : PhotonNetwork.isMasterClient; } }
	public object[] instantiationData { get { return data; } }

	// Every target the game uses (All, AllBuffered) includes the local client, which runs the RPC at once, as PUN does;
	// the relay forwards it to the others (and keeps it for later joiners when buffered).
	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		if (!PhotonNetwork.inRoom) { Debug.LogError("PhotonView.RPC " + methodName + ": not in a room."); return; }
		PhotonNetwork.send_rpc(this, methodName, target == PhotonTargets.AllBuffered, parameters ?? new object[0]);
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
	// The relay's address (PhotonServerSettings' part): host --photon ADDRESS or HOMERUNKING_PHOTON.
	public static string server_address = Environment.GetEnvironmentVariable("HOMERUNKING_PHOTON") ?? "127.0.0.1:5055";

	// ---- client and room state ----
	static bool connecting, is_connected, in_lobby;
	static float connect_time;
	static double server_time;
	static readonly System.Diagnostics.Stopwatch wall = new System.Diagnostics.Stopwatch();
	static string game_version;
	static Room current_room;
	static readonly PhotonPlayer local_player = new PhotonPlayer(true, -1);
	static readonly List<PhotonView> views = new List<PhotonView>();
	static readonly List<Action> queue = new List<Action>();
	static readonly System.Collections.Concurrent.ConcurrentQueue<string> inbox = new System.Collections.Concurrent.ConcurrentQueue<string>();
	static System.Net.Sockets.TcpClient tcp;
	static System.IO.StreamWriter writer;
	static int last_view;
	static PhotonHandler handler;

	public static bool connected { get { return is_connected; } }
	public static bool inRoom { get { return is_connected && current_room != null; } }
	public static Room room { get { return current_room; } }
	public static PhotonPlayer player { get { return local_player; } }
	public static PhotonPlayer[] playerList { get { return current_room != null ? current_room.players.ToArray() : new PhotonPlayer[0]; } }
	public static bool isMasterClient { get { return current_room != null && current_room.master == local_player; } }
	// the relay's clock, as it was at connect, carried on by this game's clock
	public static double time { get { return is_connected ? server_time + (Time.unscaledTime - connect_time) : 0.0; } }

	// ---- connection and matchmaking ----
	public static bool ConnectUsingSettings(string gameVersion)
	{
		if (is_connected || connecting) { Debug.LogWarning("ConnectUsingSettings() failed: already connected."); return false; }
		connecting = true;
		game_version = gameVersion;
		later(() => { });
		try
		{
			string[] hp = server_address.Split(':');
			tcp = new System.Net.Sockets.TcpClient(hp[0], int.Parse(hp[1])) { NoDelay = true };
			writer = new System.IO.StreamWriter(tcp.GetStream()) { AutoFlush = true };
			var reader = new System.IO.StreamReader(tcp.GetStream());
			var mine = tcp;
			new System.Threading.Thread(() =>
			{
				try { string line; while ((line = reader.ReadLine()) != null) inbox.Enqueue(line); } catch (Exception) { }
				if (tcp == mine) inbox.Enqueue("{\"ev\":\"lost\"}");
			}) { IsBackground = true }.Start();
		}
		catch (Exception e)
		{
			Debug.LogWarning("Photon relay " + server_address + ": " + e.Message);
			tcp = null;
			later(() => { connecting = false; send("OnFailedToConnectToPhoton", default(DisconnectCause)); });
		}
		return true;
	}

	public static void Disconnect()
	{
		if (!is_connected && !connecting) return;
		is_connected = connecting = false;
		close();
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
		op("join_random");
		return true;
	}

	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		if (!is_connected || current_room != null) return false;
		var o = roomOptions ?? new RoomOptions();
		op("create", ("max", (int)o.MaxPlayers), ("open", o.IsOpen), ("visible", o.IsVisible), ("cleanup", o.CleanupCacheOnLeave));
		return true;
	}

	public static bool LeaveRoom()
	{
		if (!inRoom) { Debug.LogWarning("PhotonNetwork.LeaveRoom() failed: not in a room."); return false; }
		op("leave");
		return true;
	}

	// The master client makes a player leave the room.
	public static bool CloseConnection(PhotonPlayer kickPlayer)
	{
		if (!isMasterClient || kickPlayer == null) return false;
		op("kick", ("actor", kickPlayer.ID));
		return true;
	}

	// Buffered RPCs (kept by the relay for players who join later) of a player or a view.
	public static void RemoveRPCs(PhotonPlayer targetPlayer) { if (inRoom) op("remove_rpcs", ("actor", targetPlayer.ID)); }
	public static void RemoveRPCs(PhotonView targetPhotonView) { if (inRoom) op("remove_rpcs", ("view", targetPhotonView.id)); }

	public static void DestroyPlayerObjects(PhotonPlayer targetPlayer)
	{
		if (inRoom) op("destroy_player", ("actor", targetPlayer.ID));
		destroy_objects_of(targetPlayer.ID);
	}

	static void destroy_objects_of(int actor)
	{
		foreach (var v in views.ToArray())
			if (v != null && v.ownerId == actor) UnityEngine.Object.Destroy(v.gameObject);
		views.RemoveAll(v => v == null || v.ownerId == actor);
	}

	// ---- instantiation ----
	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data)
	{
		return instantiate(prefabName, position, rotation, data, local_player, 0);
	}

	public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data)
	{
		if (!isMasterClient) { Debug.LogError("InstantiateSceneObject: only the master client can."); return null; }
		return instantiate(prefabName, position, rotation, data, null, 0);
	}

	// view: 0 for one made here (a new id, sent to the others), else the id the relay brought
	static GameObject instantiate(string prefabName, Vector3 position, Quaternion rotation, object[] data, PhotonPlayer owner, int view_id)
	{
		if (!inRoom) { Debug.LogError("PhotonNetwork.Instantiate " + prefabName + ": not in a room."); return null; }
		var prefab = Resources.Load<GameObject>(prefabName);
		if (prefab == null) { Debug.LogError("PhotonNetwork.Instantiate: no prefab '" + prefabName + "' in Resources."); return null; }
		if (view_id == 0)
		{
			view_id = (owner != null ? owner.ID : 0) * 1000 + (++last_view);
			op("instantiate", ("prefab", prefabName), ("owner", owner != null ? owner.ID : 0), ("view", view_id), ("data", encode(data)));
		}
		// As PUN does, the prefab's view carries owner and data into the copy, so the copy's Awake sees them.
		var pv = prefab.GetComponent<PhotonView>() ?? prefab.AddComponent<PhotonView>();
		pv.owner_player = owner; pv.data = data; pv.id = view_id;
		GameObject go;
		try { go = UnityEngine.Object.Instantiate(prefab, position, rotation); }
		finally { pv.owner_player = null; pv.data = null; pv.id = 0; }
		var view = go.GetComponent<PhotonView>();
		views.Add(view);
		go.SendMessage("OnPhotonInstantiate", new PhotonMessageInfo(owner ?? current_room.master, time, view), SendMessageOptions.DontRequireReceiver);
		return go;
	}

	// ---- delivery ----
	internal static void send_rpc(PhotonView view, string method, bool buffered, object[] args)
	{
		op("rpc", ("view", view.id), ("owner", local_player.ID), ("method", method), ("buffered", buffered), ("args", encode(args)));
	}

	internal static void room_changed(Room r)
	{
		if (r == current_room && inRoom) op("room", ("open", r.IsOpen), ("max", r.MaxPlayers));
	}

	internal static void props_changed(Room r, ExitGames.Client.Photon.Hashtable props)
	{
		if (r != current_room || !inRoom) return;
		var o = new System.Text.Json.Nodes.JsonObject();
		foreach (var kv in props) o[kv.Key.ToString()] = encode(kv.Value);
		op("props", ("props", o));
	}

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

	// Once a frame: what was queued, then what the relay sent; while connected, the frame waits for real time to catch up.
	internal static void dispatch()
	{
		var now = queue.ToArray();
		queue.Clear();
		foreach (var a in now) a();
		string line;
		while (inbox.TryDequeue(out line)) receive(System.Text.Json.Nodes.JsonNode.Parse(line).AsObject());
		if (is_connected)
		{
			double ahead = (Time.unscaledTime - connect_time) - wall.Elapsed.TotalSeconds;
			if (ahead > 0.002) System.Threading.Thread.Sleep((int)(ahead * 1000));
		}
	}

	static void receive(System.Text.Json.Nodes.JsonObject m)
	{
		switch ((string)(m["ev"] ?? m["op"]))
		{
		case "connected":
			if (!connecting) return;
			connecting = false;
			is_connected = true;
			connect_time = Time.unscaledTime;
			server_time = (double)m["time"];
			wall.Restart();
			send("OnConnectedToPhoton");
			later(join_lobby);  // autoJoinLobby
			break;
		case "lost":
			if (!is_connected && !connecting) return;
			is_connected = connecting = false;
			close();
			left_room_cleanup();
			leave_lobby();
			send("OnConnectionFail", default(DisconnectCause));
			send("OnDisconnectedFromPhoton");
			break;
		case "random_failed":
			if (is_connected) send("OnPhotonRandomJoinFailed", new object[] { (short)32760, "No match found" });
			break;
		case "joined":
			if (!is_connected) return;
			leave_lobby();
			current_room = new Room(new RoomOptions { MaxPlayers = (byte)(int)m["max"], IsOpen = (bool)m["open"], CleanupCacheOnLeave = (bool)m["cleanup"] });
			local_player.ID = (int)m["actor"];
			foreach (var id in m["players"].AsArray()) current_room.players.Add((int)id == local_player.ID ? local_player : new PhotonPlayer(false, (int)id));
			current_room.master = find_player((int)m["master"]);
			current_room.merge(decode_props(m["props"].AsObject()));
			if ((bool)m["created"]) send("OnCreatedRoom");
			send("OnJoinedRoom");
			break;
		case "left":
			left_room_cleanup();
			later(join_lobby);  // back on the master server, autoJoinLobby
			break;
		case "player_joined":
			if (current_room == null) return;
			var joined = new PhotonPlayer(false, (int)m["actor"]);
			current_room.players.Add(joined);
			send("OnPhotonPlayerConnected", joined);
			break;
		case "player_left":
			if (current_room == null) return;
			var gone = find_player((int)m["actor"]);
			current_room.players.Remove(gone);
			var master = find_player((int)m["master"]);
			bool switched = master != current_room.master;
			current_room.master = master;
			if (gone != null) send("OnPhotonPlayerDisconnected", gone);
			if (switched) send("OnMasterClientSwitched", master);
			break;
		case "props":
			if (current_room != null) current_room.merge(decode_props(m["props"].AsObject()));
			break;
		case "room":
			if (current_room == null) return;
			current_room.merge_state((bool)m["open"], (int)m["max"]);
			break;
		case "instantiate":
			if (current_room == null) return;
			int owner = (int)m["owner"];
			instantiate((string)m["prefab"], Vector3.zero, Quaternion.identity, (object[])decode(m["data"]),
				owner == 0 ? null : find_player(owner) ?? new PhotonPlayer(false, owner), (int)m["view"]);
			break;
		case "rpc":
			var view = views.FirstOrDefault(v => v != null && v.id == (int)m["view"]);
			if (view == null) { Debug.LogWarning("RPC " + m["method"] + ": no view " + m["view"]); return; }
			execute_rpc(view, (string)m["method"], (object[])decode(m["args"]));
			break;
		case "destroy_player":
			destroy_objects_of((int)m["actor"]);
			break;
		}
	}

	static PhotonPlayer find_player(int id) { return current_room == null ? null : current_room.players.FirstOrDefault(p => p.ID == id); }

	static void op(string name, params (string key, object value)[] fields)
	{
		var o = new System.Text.Json.Nodes.JsonObject { ["op"] = name };
		foreach (var f in fields) o[f.key] = f.value as System.Text.Json.Nodes.JsonNode ?? System.Text.Json.Nodes.JsonValue.Create(f.value);
		try { writer?.WriteLine(o.ToJsonString()); } catch (Exception) { }
	}

	static void close()
	{
		var t = tcp;
		tcp = null; writer = null;
		try { t?.Close(); } catch (Exception) { }
		while (inbox.TryDequeue(out _)) { }
	}

	// Values keep their type on the way: [code, value].
	static System.Text.Json.Nodes.JsonNode encode(object v)
	{
		string code = v == null ? "n" : v is bool ? "b" : v is byte ? "y" : v is short ? "s" : v is int ? "i" : v is long ? "l"
			: v is float ? "f" : v is double ? "d" : v is string ? "t" : v is object[] ? "a" : null;
		if (code == null) throw new NotSupportedException("Photon stand-in: can't send a " + v.GetType());
		System.Text.Json.Nodes.JsonNode value = v is object[] a ? new System.Text.Json.Nodes.JsonArray(a.Select(encode).ToArray()) : v == null ? null : System.Text.Json.Nodes.JsonValue.Create(v);
		return new System.Text.Json.Nodes.JsonArray(System.Text.Json.Nodes.JsonValue.Create(code), value);
	}

	static object decode(System.Text.Json.Nodes.JsonNode n)
	{
		if (n == null) return null;
		var v = n[1];
		switch ((string)n[0])
		{
		case "b": return (bool)v;
		case "y": return (byte)v;
		case "s": return (short)v;
		case "i": return (int)v;
		case "l": return (long)v;
		case "f": return (float)v;
		case "d": return (double)v;
		case "t": return (string)v;
		case "a": return v.AsArray().Select(decode).ToArray();
		default: return null;
		}
	}

	static ExitGames.Client.Photon.Hashtable decode_props(System.Text.Json.Nodes.JsonObject o)
	{
		var h = new ExitGames.Client.Photon.Hashtable();
		foreach (var kv in o) h[kv.Key] = decode(kv.Value);
		return h;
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
