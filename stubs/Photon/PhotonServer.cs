// Stand-in for Photon's game server: a plain TCP server on this machine that keeps the lobby's
// rooms and players and passes RPCs between the games. One JSON message a line.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public class PhotonServer : IDisposable
{
	class Peer
	{
		public int Id;
		public string Name = string.Empty;
		public StreamWriter Writer;
		public TcpClient Client;
		public ServerRoom Room;
		public bool InLobby;
	}

	class ServerRoom
	{
		public string Name;
		public bool Visible, Open;
		public int MaxPlayers;
		public readonly List<Peer> Players = new List<Peer>();
		public Peer Master;
		public readonly List<Hashtable> Buffered = new List<Hashtable>();
	}

	readonly TcpListener listener;
	readonly List<Peer> peers = new List<Peer>();
	readonly List<ServerRoom> rooms = new List<ServerRoom>();
	readonly object gate = new object();
	int lastId, lastRoom;

	public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

	/// <summary>Listens on this machine's loopback address at the port (0 takes a free one).</summary>
	public PhotonServer(int port)
	{
		listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		new Thread(Accept) { IsBackground = true }.Start();
	}

	public void Dispose() { listener.Stop(); }

	void Accept()
	{
		while (true)
		{
			TcpClient client;
			try { client = listener.AcceptTcpClient(); }
			catch (Exception) { return; }
			var peer = new Peer { Client = client, Writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false)) { AutoFlush = true } };
			lock (gate) { peer.Id = ++lastId; peers.Add(peer); }
			new Thread(() => Serve(peer)) { IsBackground = true }.Start();
		}
	}

	void Serve(Peer peer)
	{
		try
		{
			var reader = new StreamReader(peer.Client.GetStream(), Encoding.UTF8);
			string line;
			while ((line = reader.ReadLine()) != null)
			{
				var message = MiniJSON.jsonDecode(line) as Hashtable;
				if (message != null) lock (gate) Handle(peer, message);
			}
		}
		catch (IOException) { }
		catch (ObjectDisposedException) { }
		lock (gate)
		{
			Leave(peer);
			peers.Remove(peer);
		}
		peer.Client.Close();
	}

	static void Send(Peer peer, Hashtable message)
	{
		try { peer.Writer.WriteLine(MiniJSON.jsonEncode(message)); }
		catch (IOException) { }
		catch (ObjectDisposedException) { }
	}

	static Hashtable Message(string op, params object[] pairs)
	{
		var m = new Hashtable { { "op", op } };
		for (int i = 0; i < pairs.Length; i += 2) m[pairs[i]] = pairs[i + 1];
		return m;
	}

	static Hashtable Describe(Peer p) { return new Hashtable { { "id", p.Id }, { "name", p.Name } }; }

	static Hashtable Describe(ServerRoom r)
	{
		return new Hashtable { { "name", r.Name }, { "visible", r.Visible }, { "open", r.Open }, { "max", r.MaxPlayers }, { "count", r.Players.Count } };
	}

	void SendRooms(Peer only = null)
	{
		var list = new ArrayList(rooms.Where(r => r.Visible).Select(r => (object)Describe(r)).ToList());
		foreach (Peer p in peers)
			if ((only == null || p == only) && p.InLobby && p.Room == null) Send(p, Message("rooms", "rooms", list));
	}

	void Join(Peer peer, ServerRoom room)
	{
		room.Players.Add(peer);
		if (room.Master == null) room.Master = peer;
		peer.Room = room;
		Send(peer, Message("joined", "room", Describe(room), "players", new ArrayList(room.Players.Select(p => (object)Describe(p)).ToList()), "master", room.Master.Id));
		foreach (Peer other in room.Players)
			if (other != peer) Send(other, Message("playerJoined", "player", Describe(peer)));
		foreach (Hashtable call in room.Buffered) Send(peer, call);
		SendRooms();
	}

	void Leave(Peer peer)
	{
		ServerRoom room = peer.Room;
		if (room == null) return;
		peer.Room = null;
		room.Players.Remove(peer);
		if (room.Master == peer) room.Master = room.Players.OrderBy(p => p.Id).FirstOrDefault();
		foreach (Peer other in room.Players)
			Send(other, Message("playerLeft", "id", peer.Id, "master", room.Master.Id));
		if (room.Players.Count == 0) rooms.Remove(room);
		SendRooms();
	}

	void Handle(Peer peer, Hashtable m)
	{
		string op = Convert.ToString(m["op"]);
		switch (op)
		{
			case "hello":
				peer.Name = Convert.ToString(m["name"]);
				Send(peer, Message("welcome", "id", peer.Id));
				break;
			case "name":
				peer.Name = Convert.ToString(m["name"]);
				break;
			case "lobby":
				peer.InLobby = true;
				SendRooms(peer);
				break;
			case "create":
				// A room created without a name is called Room plus a counter here, whereas
				// Photon's server gives it a unique generated name.
				string name = m["name"] as string ?? "Room" + (++lastRoom);
				if (rooms.Any(r => r.Name == name)) { Send(peer, Message("createFailed")); break; }
				Leave(peer);
				var room = new ServerRoom { Name = name, Visible = (bool)m["visible"], Open = (bool)m["open"], MaxPlayers = Convert.ToInt32(m["max"]) };
				rooms.Add(room);
				Join(peer, room);
				break;
			case "join":
			case "random":
				ServerRoom target = op == "join"
					? rooms.FirstOrDefault(r => r.Name == Convert.ToString(m["name"]))
					: rooms.FirstOrDefault(r => r.Visible && r.Open && r.Players.Count < r.MaxPlayers);
				if (target == null || !target.Open || target.Players.Count >= target.MaxPlayers)
				{
					Send(peer, Message(op == "join" ? "joinFailed" : "randomFailed"));
					break;
				}
				Leave(peer);
				Join(peer, target);
				break;
			case "leave":
				Send(peer, Message("left"));
				Leave(peer);
				break;
			case "props":
				if (peer.Room == null) break;
				peer.Room.Visible = (bool)m["visible"];
				peer.Room.Open = (bool)m["open"];
				SendRooms();
				break;
			case "rpc":
			case "destroy":
				if (peer.Room == null) break;
				m["sender"] = peer.Id;
				string to = Convert.ToString(m["to"]);
				// Buffered calls stay cached after their sender leaves and are replayed to every
				// later joiner until the room empties and is removed; Photon by default removes a
				// leaving player's cached events.
				if (to == "buffered") peer.Room.Buffered.Add(m);
				foreach (Peer other in peer.Room.Players)
				{
					bool hit = to == "others" || to == "buffered" ? other != peer
						: to == "master" ? other == peer.Room.Master
						: other.Id.ToString() == to;
					if (hit) Send(other, m);
				}
				break;
			case "time":
				Send(peer, Message("time", "ms", Environment.TickCount));
				break;
		}
	}
}
