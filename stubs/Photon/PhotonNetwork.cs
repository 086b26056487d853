// Stand-in for Photon's client (PUN): players, rooms, views and RPCs. Calls meant for this game
// run here; the connection to a game server is not part of this stand-in yet.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

[AttributeUsage(AttributeTargets.Method)]
public class RPC : Attribute { }

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered }

public enum DisconnectCause { ExceptionOnConnect, SecurityExceptionOnConnect, TimeoutDisconnect, InternalReceiveException, DisconnectByServer, DisconnectByServerLogic, Exception }

public class PhotonPlayer
{
	public int ID;
	public string name = string.Empty;
	public bool isLocal;
	public bool isMasterClient { get { return PhotonNetwork.masterClient == this; } }
	public PhotonPlayer(bool isLocal, int id, string name) { this.isLocal = isLocal; ID = id; this.name = name; }
	public override string ToString() { return "#" + ID + " '" + name + "'"; }
}

public class RoomInfo
{
	public string name = string.Empty;
	public int playerCount;
	public int maxPlayers;
	public bool open = true;
	public bool visible = true;
}

public class Room : RoomInfo { }

public class PhotonMessageInfo
{
	public PhotonPlayer sender;
	public PhotonMessageInfo(PhotonPlayer sender) { this.sender = sender; }
}

public class NetworkingPeer
{
	public int ServerTimeInMilliSeconds { get { return Environment.TickCount; } }
}

public static class PhotonNetwork
{
	public static bool autoJoinLobby = true;
	public static bool connected { get; private set; }
	public static Room room { get; private set; }
	public static PhotonPlayer player = new PhotonPlayer(true, 1, string.Empty);
	public static PhotonPlayer masterClient { get { return room == null ? null : player; } }
	public static bool isMasterClient { get { return masterClient == player; } }
	public static PhotonPlayer[] playerList { get { return room == null ? new PhotonPlayer[0] : new[] { player }; } }
	public static readonly NetworkingPeer networkingPeer = new NetworkingPeer();
	static int lastViewId = 1000;

	public static string playerName { get { return player.name; } set { player.name = value; } }

	public static RoomInfo[] GetRoomList() { return new RoomInfo[0]; }

	public static void ConnectUsingSettings(string gameVersion)
	{
		Callback("OnFailedToConnectToPhoton", DisconnectCause.ExceptionOnConnect);
	}

	public static void Disconnect() { connected = false; room = null; }
	public static void CreateRoom(string roomName, bool isVisible, bool isOpen, int maxPlayers) { Callback("OnPhotonCreateRoomFailed"); }
	public static void JoinRoom(RoomInfo roomInfo) { Callback("OnPhotonJoinRoomFailed"); }
	public static void JoinRandomRoom() { Callback("OnPhotonRandomJoinFailed"); }
	public static void LeaveRoom() { room = null; Callback("OnLeftRoom"); }
	public static int AllocateViewID() { return ++lastViewId; }
	public static void UnAllocateViewID(int viewID) { }
	public static void Destroy(GameObject go) { UnityEngine.Object.Destroy(go); }
	public static void FetchServerTimestamp() { }

	/// <summary>Sends a callback to every active script, as Photon does.</summary>
	internal static void Callback(string name, object value = null)
	{
		foreach (GameObject go in Engine.Objects.ToArray())
			if (go.activeInHierarchy) Messages.Send(go, name, value, value != null);
	}

	/// <summary>Runs the view's [RPC] method on this game's scripts.</summary>
	internal static void RunRpc(PhotonView view, string method, PhotonPlayer sender, object[] args)
	{
		foreach (Component c in view.GetComponents())
		{
			for (Type t = c.GetType(); t != null && t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType)
			{
				MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == method && x.IsDefined(typeof(RPC), false));
				if (m == null) continue;
				var ps = m.GetParameters();
				object[] call = ps.Length > 0 && ps[ps.Length - 1].ParameterType == typeof(PhotonMessageInfo)
					? args.Concat(new object[] { new PhotonMessageInfo(sender) }).ToArray() : args;
				try { m.Invoke(c, call); }
				catch (TargetInvocationException e) { UnityEngine.Debug.LogException(e.InnerException); }
				break;
			}
		}
	}
}

public class PhotonView : UnityEngine.MonoBehaviour
{
	public int viewID;
	public int instantiationId;
	public int prefix = -1;
	public bool isSceneView { get { return instantiationId == 0; } }
	public bool isMine { get { return isSceneView ? PhotonNetwork.isMasterClient : true; } }

	internal Component[] GetComponents() { return gameObject.GetComponentsInChildren<Component>(true).Where(c => c.gameObject == gameObject).ToArray(); }

	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		bool local = target == PhotonTargets.All || target == PhotonTargets.AllBuffered || (target == PhotonTargets.MasterClient && PhotonNetwork.isMasterClient);
		if (local) PhotonNetwork.RunRpc(this, methodName, PhotonNetwork.player, parameters);
	}

	public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
	{
		if (targetPlayer == PhotonNetwork.player) PhotonNetwork.RunRpc(this, methodName, PhotonNetwork.player, parameters);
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
			if (Input.GetMouseButtonUp(0)) goPointedAt.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}
		else goPointedAt = null;
	}
}
