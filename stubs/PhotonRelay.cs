// Stands in for Photon's cloud (the game's rooms server): a small relay on 127.0.0.1 that the PhotonNetwork stand-in of
// each running host talks to, one JSON object a line over TCP. It keeps the rooms (options, players, custom properties,
// the master client) and their buffered events (instantiations and buffered RPCs, replayed to a player who joins), and
// forwards what one client sends to the others. Values travel as the client encodes them; the relay doesn't read them.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

public class PhotonRelay
{
	class Client { public StreamWriter writer; public TcpClient tcp; public int actor; public Room room; }
	class Buffered { public string kind; public int actor, view; public string line; }
	class Room
	{
		public readonly List<Client> players = new List<Client>();
		public int master, next_actor = 1, max;
		public bool open, visible, cleanup;
		public JsonObject props = new JsonObject();
		public readonly List<Buffered> buffer = new List<Buffered>();
	}

	readonly object sync = new object();
	readonly List<Room> rooms = new List<Room>();
	readonly Stopwatch clock = Stopwatch.StartNew();
	TcpListener listener;
	public bool log;
	public int port { get; private set; }
	public string address { get { return "127.0.0.1:" + port; } }

	// port 0: a free loopback port
	public PhotonRelay start(int port = 0)
	{
		listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		this.port = ((IPEndPoint)listener.LocalEndpoint).Port;
		new Thread(accept) { IsBackground = true }.Start();
		return this;
	}

	public void stop() { try { listener.Stop(); } catch (Exception) { } }

	void accept()
	{
		try
		{
			while (true)
			{
				var tcp = listener.AcceptTcpClient();
				tcp.NoDelay = true;
				var c = new Client { tcp = tcp, writer = new StreamWriter(tcp.GetStream()) { AutoFlush = true } };
				new Thread(() => serve(c)) { IsBackground = true }.Start();
			}
		}
		catch (Exception) { }
	}

	void serve(Client c)
	{
		try
		{
			var reader = new StreamReader(c.tcp.GetStream());
			lock (sync) send(c, new JsonObject { ["ev"] = "connected", ["time"] = clock.Elapsed.TotalSeconds });
			string line;
			while ((line = reader.ReadLine()) != null)
				lock (sync) handle(c, line);
		}
		catch (Exception) { }
		lock (sync) leave(c);
		try { c.tcp.Close(); } catch (Exception) { }
	}

	void handle(Client c, string line)
	{
		if (log) Console.WriteLine("relay <- " + c.actor + ": " + line);
		var m = JsonNode.Parse(line).AsObject();
		var room = c.room;
		switch ((string)m["op"])
		{
		case "join_random":
			var found = rooms.FirstOrDefault(r => r.open && r.visible && (r.max == 0 || r.players.Count < r.max));
			if (found == null) send(c, new JsonObject { ["ev"] = "random_failed" });
			else join(c, found, false);
			break;
		case "create":
			var created = new Room { max = (int)m["max"], open = (bool)m["open"], visible = (bool)m["visible"], cleanup = (bool)m["cleanup"] };
			rooms.Add(created);
			join(c, created, true);
			break;
		case "leave":
			leave(c);
			send(c, new JsonObject { ["ev"] = "left" });
			break;
		case "props":
			if (room == null) return;
			foreach (var kv in m["props"].AsObject())
				room.props[kv.Key] = kv.Value == null || kv.Value.GetValueKind() == JsonValueKind.Null ? null : kv.Value.DeepClone();
			foreach (var k in room.props.Where(kv => kv.Value == null).Select(kv => kv.Key).ToList()) room.props.Remove(k);
			others(c, line);
			break;
		case "room":
			if (room == null) return;
			room.open = (bool)m["open"]; room.max = (int)m["max"];
			others(c, line);
			break;
		case "instantiate":
		case "rpc":
			if (room == null) return;
			if ((string)m["op"] == "instantiate" || (bool)m["buffered"])
				room.buffer.Add(new Buffered { kind = (string)m["op"], actor = (int)m["owner"], view = (int)m["view"], line = line });
			others(c, line);
			break;
		case "remove_rpcs":
			if (room == null) return;
			room.buffer.RemoveAll(b => b.kind == "rpc" && (m["actor"] != null ? b.actor == (int)m["actor"] : b.view == (int)m["view"]));
			break;
		case "destroy_player":
			if (room == null) return;
			room.buffer.RemoveAll(b => b.actor == (int)m["actor"]);
			others(c, line);
			break;
		case "kick":
			if (room == null || room.master != c.actor) return;
			var target = room.players.FirstOrDefault(p => p.actor == (int)m["actor"]);
			if (target == null) return;
			leave(target);
			send(target, new JsonObject { ["ev"] = "left" });
			break;
		}
	}

	void join(Client c, Room room, bool created)
	{
		c.room = room;
		c.actor = room.next_actor++;
		if (room.players.Count == 0) room.master = c.actor;
		room.players.Add(c);
		send(c, new JsonObject
		{
			["ev"] = "joined", ["actor"] = c.actor, ["master"] = room.master, ["created"] = created,
			["players"] = new JsonArray(room.players.Select(p => (JsonNode)p.actor).ToArray()),
			["props"] = room.props.DeepClone(), ["open"] = room.open, ["max"] = room.max, ["cleanup"] = room.cleanup,
		});
		foreach (var b in room.buffer) write(c, b.line);
		others(c, new JsonObject { ["ev"] = "player_joined", ["actor"] = c.actor }.ToJsonString());
	}

	// A player leaves (or loses) its room: its buffered events go only if the room cleans up on leave.
	void leave(Client c)
	{
		var room = c.room;
		if (room == null) return;
		room.players.Remove(c);
		c.room = null;
		if (room.cleanup) room.buffer.RemoveAll(b => b.actor == c.actor);
		if (room.players.Count == 0) { rooms.Remove(room); return; }
		if (room.master == c.actor) room.master = room.players[0].actor;
		foreach (var p in room.players) send(p, new JsonObject { ["ev"] = "player_left", ["actor"] = c.actor, ["master"] = room.master });
	}

	void others(Client c, string line)
	{
		if (c.room == null) return;
		foreach (var p in c.room.players) if (p != c) write(p, line);
	}

	void send(Client c, JsonObject m) { write(c, m.ToJsonString()); }

	void write(Client c, string line)
	{
		if (log) Console.WriteLine("relay -> " + c.actor + ": " + line);
		try { c.writer.WriteLine(line); } catch (Exception) { }
	}
}
