// Stand-in for Photon's client (PUN): players, rooms, views and RPCs, over a connection to the
// server stand-in (PhotonServer) on this machine. The callbacks go to every active script.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Linq;
using System.Reflection;
using UnityEngine;

[AttributeUsage(AttributeTargets.Method)]
public class RPC : Attribute { }

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered }

public enum DisconnectCause { ExceptionOnConnect }

public class PhotonPlayer
{
	public int ID;
	public string name = string.Empty;
	public bool isMasterClient { get { return PhotonNetwork.masterClient == this; } }
	public PhotonPlayer(int id, string name) { ID = id; this.name = name; }
	public override string ToString() { return "#" + ID + " '" + name + "'"; }
}

public class RoomInfo
{
	public string name = string.Empty;
	public int playerCount;
	public int maxPlayers;
	protected bool mOpen = true, mVisible = true;
	public bool visible { get { return mVisible; } set { mVisible = value; Changed(); } }
	protected virtual void Changed() { }
	internal void SetQuietly(bool visible, bool open) { mVisible = visible; mOpen = open; }
}

/// <summary>The room this game is in; changing it tells the server.</summary>
public class Room : RoomInfo
{
	protected override void Changed() { PhotonNetwork.Send(new Hashtable { { "op", "props" }, { "visible", mVisible }, { "open", mOpen } }); }
}

public class PhotonMessageInfo
{
	public PhotonPlayer sender;
	public PhotonMessageInfo(PhotonPlayer sender) { this.sender = sender; }
}

public class NetworkingPeer
{
	internal int offset;
	public int ServerTimeInMilliSeconds { get { return Environment.TickCount + offset; } }
}

/// <summary>Handles the server's messages on the game's frames, as Photon's handler does.</summary>
public class PhotonHandler : UnityEngine.MonoBehaviour
{
	void Update() { PhotonNetwork.Dispatch(); }
}

/// <summary>The client: it talks to the server stand-in at ServerAddress (PHOTON_SERVER, host:port).</summary>
public static class PhotonNetwork
{
	public static string ServerAddress = Environment.GetEnvironmentVariable("PHOTON_SERVER") ?? "127.0.0.1:5055";
	public static bool autoJoinLobby = true;
	public static Room room { get; private set; }
	public static PhotonPlayer player = new PhotonPlayer(0, string.Empty);
	public static PhotonPlayer masterClient { get; private set; }
	public static bool isMasterClient { get { return room != null && masterClient == player; } }
	public static readonly NetworkingPeer networkingPeer = new NetworkingPeer();
	static readonly List<PhotonPlayer> others = new List<PhotonPlayer>();
	static readonly Queue<Hashtable> incoming = new Queue<Hashtable>();
	static RoomInfo[] roomList = new RoomInfo[0];
	static TcpClient client;
	static StreamWriter writer;
	static bool inLobby;
	static int lastViewId;

	public static bool connected { get { return client != null; } }
	public static PhotonPlayer[] playerList { get { return room == null ? new PhotonPlayer[0] : new[] { player }.Concat(others).ToArray(); } }
	public static RoomInfo[] GetRoomList() { return roomList; }

	public static string playerName
	{
		get { return player.name; }
		set { player.name = value ?? string.Empty; Send(new Hashtable { { "op", "name" }, { "name", player.name } }); }
	}

	/// <summary>
	/// The gameVersion argument is ignored and no settings are read: this stub opens a blocking TCP
	/// connection to ServerAddress and reports a refusal through OnFailedToConnectToPhoton before
	/// returning, whereas Photon connects asynchronously and uses the game version to keep players
	/// of different versions apart.
	/// </summary>
	public static void ConnectUsingSettings(string gameVersion)
	{
		if (client != null) return;
		string[] address = ServerAddress.Split(':');
		try
		{
			client = new TcpClient(address[0], int.Parse(address[1]));
		}
		catch (SocketException)
		{
			client = null;
			Callback("OnFailedToConnectToPhoton", DisconnectCause.ExceptionOnConnect);
			return;
		}
		if (!UnityEngine.Object.FindObjectOfType(typeof(PhotonHandler)))
			UnityEngine.Object.DontDestroyOnLoad(new GameObject("PhotonMono").AddComponent<PhotonHandler>());
		writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false)) { AutoFlush = true };
		TcpClient mine = client;
		new Thread(() => Receive(mine)) { IsBackground = true }.Start();
		Send(new Hashtable { { "op", "hello" }, { "name", player.name } });
	}

	static void Receive(TcpClient from)
	{
		try
		{
			var reader = new StreamReader(from.GetStream(), Encoding.UTF8);
			string line;
			while ((line = reader.ReadLine()) != null)
				lock (incoming) incoming.Enqueue(MiniJSON.jsonDecode(line) as Hashtable);
		}
		catch (Exception) { }
		lock (incoming) incoming.Enqueue(new Hashtable { { "op", "closed" }, { "client", from } });
	}

	internal static void Send(Hashtable message)
	{
		if (writer == null) return;
		try { writer.WriteLine(MiniJSON.jsonEncode(message)); }
		catch (Exception) { }
	}

	public static void Disconnect()
	{
		if (client == null) return;
		client.Close();
		client = null;
		writer = null;
		Reset();
		Callback("OnDisconnectedFromPhoton");
	}

	static void Reset()
	{
		room = null;
		masterClient = null;
		others.Clear();
		roomList = new RoomInfo[0];
		inLobby = false;
	}

	public static void CreateRoom(string roomName, bool isVisible, bool isOpen, int maxPlayers)
	{
		Send(new Hashtable { { "op", "create" }, { "name", roomName }, { "visible", isVisible }, { "open", isOpen }, { "max", maxPlayers } });
	}

	public static void JoinRoom(RoomInfo roomInfo) { JoinRoom(roomInfo.name); }
	public static void JoinRoom(string roomName) { Send(new Hashtable { { "op", "join" }, { "name", roomName } }); }
	public static void JoinRandomRoom() { Send(new Hashtable { { "op", "random" } }); }
	public static void LeaveRoom() { Send(new Hashtable { { "op", "leave" } }); }
	public static void FetchServerTimestamp() { Send(new Hashtable { { "op", "time" } }); }

	/// <summary>View ids of this player start at its id times 1000, so no two players take the same.</summary>
	public static int AllocateViewID() { return player.ID * 1000 + (++lastViewId); }
	/// <summary>
	/// This stub frees nothing, so a released id is never handed out again, unlike Photon, which
	/// returns it to the player's pool; the AllocateViewID counter also runs past 999 into the next
	/// player's range, where Photon throws once a player's ids are used up.
	/// </summary>
	public static void UnAllocateViewID(int viewID) { }

	public static void Destroy(GameObject go)
	{
		PhotonView view = go.GetPhotonView();
		if (view != null) Send(new Hashtable { { "op", "destroy" }, { "to", "others" }, { "view", view.viewID } });
		UnityEngine.Object.Destroy(go);
	}

	/// <summary>Sends a callback to every active script, as Photon does.</summary>
	internal static void Callback(string name, object value = null)
	{
		foreach (GameObject go in Engine.Objects.ToArray())
			if (go.activeInHierarchy) Messages.Send(go, name, value, value != null);
	}

	static PhotonPlayer Player(int id)
	{
		return id == player.ID ? player : others.FirstOrDefault(p => p.ID == id);
	}

	static PhotonPlayer Add(Hashtable p)
	{
		int id = Convert.ToInt32(p["id"]);
		if (id == player.ID) return player;
		var other = new PhotonPlayer(id, Convert.ToString(p["name"]));
		others.Add(other);
		return other;
	}

	internal static void Dispatch()
	{
		while (true)
		{
			Hashtable m;
			lock (incoming)
			{
				if (incoming.Count == 0) return;
				m = incoming.Dequeue();
			}
			if (m != null) Handle(m);
		}
	}

	static void Handle(Hashtable m)
	{
		switch (Convert.ToString(m["op"]))
		{
			case "welcome":
				player.ID = Convert.ToInt32(m["id"]);
				Callback("OnConnectedToPhoton");
				if (autoJoinLobby) Send(new Hashtable { { "op", "lobby" } });
				else Callback("OnConnectedToMaster");
				break;
			case "rooms":
				roomList = ((ArrayList)m["rooms"]).Cast<Hashtable>().Select(r => new RoomInfo {
					name = Convert.ToString(r["name"]), playerCount = Convert.ToInt32(r["count"]), maxPlayers = Convert.ToInt32(r["max"]) }
					.With(Convert.ToBoolean(r["visible"]), Convert.ToBoolean(r["open"]))).ToArray();
				if (!inLobby)
				{
					inLobby = true;
					Callback("OnJoinedLobby");
					Callback("OnReceivedRoomList");
				}
				else Callback("OnReceivedRoomListUpdate");
				break;
			case "joined":
				var r2 = (Hashtable)m["room"];
				room = (Room)new Room { name = Convert.ToString(r2["name"]), maxPlayers = Convert.ToInt32(r2["max"]) }.With(Convert.ToBoolean(r2["visible"]), Convert.ToBoolean(r2["open"]));
				others.Clear();
				foreach (Hashtable p in (ArrayList)m["players"]) Add(p);
				room.playerCount = others.Count + 1;
				masterClient = Player(Convert.ToInt32(m["master"]));
				inLobby = false;
				Callback("OnJoinedRoom");
				break;
			case "createFailed": Callback("OnPhotonCreateRoomFailed"); break;
			case "joinFailed": Callback("OnPhotonJoinRoomFailed"); break;
			case "randomFailed": Callback("OnPhotonRandomJoinFailed"); break;
			case "playerJoined":
				PhotonPlayer joined = Add((Hashtable)m["player"]);
				room.playerCount = others.Count + 1;
				Callback("OnPhotonPlayerConnected", joined);
				break;
			case "playerLeft":
				PhotonPlayer left = Player(Convert.ToInt32(m["id"]));
				others.Remove(left);
				if (room != null) room.playerCount = others.Count + 1;
				PhotonPlayer master = Player(Convert.ToInt32(m["master"]));
				if (left != null) Callback("OnPhotonPlayerDisconnected", left);
				if (master != masterClient)
				{
					masterClient = master;
					Callback("OnMasterClientSwitched", master);
				}
				break;
			case "left":
				room = null;
				masterClient = null;
				others.Clear();
				Callback("OnLeftRoom");
				break;
			case "rpc":
				PhotonView view = PhotonView.Find(Convert.ToInt32(m["view"]));
				if (view != null) RunRpc(view, Convert.ToString(m["method"]), Player(Convert.ToInt32(m["sender"])), ((ArrayList)m["args"]).ToArray());
				break;
			case "destroy":
				PhotonView gone = PhotonView.Find(Convert.ToInt32(m["view"]));
				if (gone != null) UnityEngine.Object.Destroy(gone.gameObject);
				break;
			case "time":
				networkingPeer.offset = Convert.ToInt32(m["ms"]) - Environment.TickCount;
				break;
			case "closed":
				if (client == m["client"]) Disconnect();
				break;
		}
	}

	static RoomInfo With(this RoomInfo info, bool visible, bool open)
	{
		info.SetQuietly(visible, open);
		return info;
	}

	/// <summary>Runs the view's [RPC] method on this game's scripts, the values turned to its parameters' types.</summary>
	internal static void RunRpc(PhotonView view, string method, PhotonPlayer sender, object[] args)
	{
		// A method that no script here marks with [RPC] is skipped without any message, where
		// Photon logs an error; arguments from the server arrive as JSON doubles, strings, lists
		// and tables, so each one goes through Convert.ChangeType to its parameter's type instead
		// of keeping the type it was sent with as in Photon.
		foreach (Component c in view.GetComponents())
		{
			for (Type t = c.GetType(); t != null && t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType)
			{
				MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == method && x.IsDefined(typeof(RPC), false));
				if (m == null) continue;
				ParameterInfo[] ps = m.GetParameters();
				var call = new object[ps.Length];
				for (int i = 0; i < ps.Length; i++)
					call[i] = ps[i].ParameterType == typeof(PhotonMessageInfo) ? new PhotonMessageInfo(sender)
						: i < args.Length && args[i] != null ? Convert.ChangeType(args[i], ps[i].ParameterType) : null;
				try { m.Invoke(c, call); }
				catch (TargetInvocationException e) { UnityEngine.Debug.LogException(e.InnerException); }
				break;
			}
		}
	}

	internal static void Rpc(PhotonView view, string method, string to, object[] args)
	{
		if (room != null) Send(new Hashtable { { "op", "rpc" }, { "to", to }, { "view", view.viewID }, { "method", method }, { "args", args } });
	}
}

public class PhotonView : UnityEngine.MonoBehaviour
{
	public int viewID;
	public int prefix = -1;
	public bool isSceneView { get { return viewID < 1000; } }
	public int instantiationId { get { return isSceneView ? 0 : viewID; } }
	public bool isMine { get { return isSceneView ? PhotonNetwork.isMasterClient : viewID / 1000 == PhotonNetwork.player.ID; } }

	internal static PhotonView Find(int viewID)
	{
		return FindObjectsOfType(typeof(PhotonView)).Cast<PhotonView>().FirstOrDefault(v => v.viewID == viewID);
	}

	internal Component[] GetComponents() { return gameObject.components.ToArray(); }

	/// <summary>All runs here at once and on the others; Buffered calls reach later joiners too.</summary>
	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		bool here = target == PhotonTargets.All || target == PhotonTargets.AllBuffered || (target == PhotonTargets.MasterClient && (PhotonNetwork.isMasterClient || PhotonNetwork.room == null));
		if (here) PhotonNetwork.RunRpc(this, methodName, PhotonNetwork.player, parameters);
		if (target == PhotonTargets.MasterClient && !here) PhotonNetwork.Rpc(this, methodName, "master", parameters);
		else if (target == PhotonTargets.All || target == PhotonTargets.Others) PhotonNetwork.Rpc(this, methodName, "others", parameters);
		else if (target == PhotonTargets.AllBuffered || target == PhotonTargets.OthersBuffered) PhotonNetwork.Rpc(this, methodName, "buffered", parameters);
	}

	public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
	{
		if (targetPlayer == PhotonNetwork.player) PhotonNetwork.RunRpc(this, methodName, PhotonNetwork.player, parameters);
		else PhotonNetwork.Rpc(this, methodName, targetPlayer.ID.ToString(), parameters);
	}
}

public static class PhotonExtensions
{
	public static PhotonView GetPhotonView(this GameObject go) { return go.GetComponent<PhotonView>(); }
}

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
	}
}

/// <summary>Tracks what the mouse points at: the object hit by a click on a collider, and where.</summary>
public class InputToEvent : UnityEngine.MonoBehaviour
{
	public static GameObject goPointedAt;
	public static Vector3 inputHitPos;

	void Update()
	{
		if (Camera.main == null) return;
		RaycastHit hit;
		if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity, ~0))
		{
			goPointedAt = hit.collider.gameObject;
			inputHitPos = hit.point;
			if (Input.GetMouseButtonUp(0)) goPointedAt.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
		}
		else goPointedAt = null;
	}
}
