using UnityEngine;
using System.Collections.Generic;

public class Client : Photon.MonoBehaviour
{
	
	#region singleton:client
	
	private static Client instance;
	public static Client Instance
	{

		get {
			// A destroyed Unity object tests false here, so the scene is searched again after the
			// client object is gone.
			if (!instance)
	        {
	            instance = (Client)FindObjectOfType(typeof(Client));
	        }
	        return instance;
		}
	}

	public NetworkLogLevel LogLevel;

	#endregion
	#region Events

	List<GameObject> Listeners = new List<GameObject>();

    #endregion

	
	/// <summary>
    ///  MonoBehaviour methods.
    /// </summary>
	#region MonoBehaviour Methods
	
	void Awake()
	{

        Init();
	}

	/// <summary>
    /// Inicia o cliente para um servidor especifico.
    /// </summary>
    void Init()
    {	
		// These are static events, so they keep a reference to this instance and call it on every
		// session change.
		Session.OnSessionStart += OnSessionStart;
		Session.OnSessionDestroy += OnSessionDestroy;
		Session.OnSessionRefresh += OnSessionRefresh;

    }
	
	#endregion

	#region Public methods

    /// <summary>
    /// Inicia a conexão com o servidor do photon. Devemos ter inicado uma sessão na torrabex antes de iniciá-la.
    /// </summary>
    public void Connect()
    {
        // The Photon connection is tied to an active service session; without one, listeners get
        // CantConnectToPhotonUserLogOut instead.
        if (EvleVioService.Instance.isActive)
        {
            // Photon keeps clients that pass different version strings here apart, so every build
            // that should play together must pass the same string.
            PhotonNetwork.ConnectUsingSettings("1");
        }
        else
        {
            CantConnectToPhotonUserLogOut();
        }   
    }

    /// <summary>
    /// Permite que o dono da sala inicie o jogo, todos os clientes irão ser avisados.
    /// </summary>
    public void StartGame()
    {
        // Só o master Client pode chamar o inicio do jogo.
        if(PhotonNetwork.isMasterClient)
        {
            // Precisamos de dois clientes para o jogo começar.
            if (PhotonNetwork.playerList.Length == Constants.MAX_PLAYERS)
            {
                // Envia o rpc para todos da sala que vai começar o jogo.
                NetworkEvents.Instance.photonView.RPC("StartGame", PhotonTargets.All);
            }
            else
                Debug.LogWarning("[Client] -> You need one more player to be able to start the game.");
        }
        else
            Debug.LogWarning("[Client] -> Only the Master Client may start the game.");
    }
	
	#endregion
	
	/// <summary>
	/// Métodos que referem-se ao controlador da Torrabex.
	/// </summary>
	#region Session Events
	
	private void OnSessionStart()
	{
        // Atualiza o nickname do usuario com seu nick da torrabex.
        PhotonNetwork.playerName = EvleVioService.Instance.UserNickName;
	}
	
	/// <summary>
	/// Disconnecting ends in OnDisconnectedFromPhoton, which puts the game back in single-player
	/// mode.
	/// </summary>
	private void OnSessionDestroy()
	{
        // Destroi a conexão com o servidor do photon.
        PhotonNetwork.Disconnect();
	}
	
	private void OnSessionRefresh()
	{
        // Atualiza o nickname do usuario com seu nick da torrabex.
        PhotonNetwork.playerName = EvleVioService.Instance.UserNickName;
    }

	#endregion
		
	#region Callbacks

    /// <summary>
    /// Photon calls these callbacks by method name, so renaming any of them stops it from being
    /// called.
    /// </summary>
    public void OnPhotonPlayerConnected(PhotonPlayer player)
    {
        Debug.Log("[Client] -> OnPhotonPlayerConnected: " + player);
        NotifyListeners("OnPhotonPlayerConnected", player);
    }

    public void OnPhotonPlayerDisconnected(PhotonPlayer player)
    {
        Debug.Log("[Client] -> OnPlayerDisconneced: " + player);
        NotifyListeners("OnPhotonPlayerDisconnected", player);
    }
	
	public void OnPhotonCreateRoomFailed(){
		Debug.LogError("[Client] -> OnPhotonCreateRoomFailed");
		NotifyListeners("OnPhotonCreateRoomFailed", null);
	}
    public void OnJoinedRoom()
    {

        Debug.Log("[Client] -> OnJoinedRoom | Name: " + PhotonNetwork.room.name);
        NotifyListeners("OnJoinedRoom");

    }

    public void OnLeftRoom()
    {
        if (LogLevel == NetworkLogLevel.Full || LogLevel == NetworkLogLevel.Informational)
        {
            Debug.Log("[Client] -> OnLeftRoom (local)");
        }
        NotifyListeners("OnLeftRoom");
    }
	
	public void OnPhotonJoinRoomFailed(){
		Debug.LogError("[Client] -> OnPhotonJoinRoomFailed");
		NotifyListeners("OnPhotonJoinRoomFailed");
	}

    public void OnReceivedRoomList()
    {
        Debug.Log("[Client] -> OnReceivedRoomList");

        foreach (RoomInfo game in PhotonNetwork.GetRoomList())
        {
            Debug.Log("[Client] -> RoomName: " + game.name + " | Players = (" + game.playerCount + "/" + game.maxPlayers + ")");
        }
        NotifyListeners("OnReceivedRoomList");
    }

    public void OnReceivedRoomListUpdate()
    {
        Debug.Log("[Client] -> OnReceivedRoomListUpdate");
        NotifyListeners("OnReceivedRoomListUpdate");
    }

    public void OnMasterClientSwitched(PhotonPlayer player)
    {
        Debug.Log("[Client] -> OnMasterClientSwitched: " + player);

        NotifyListeners("OnMasterClientSwitched", player);
    }

    public void OnJoinedLobby()
    {
        Debug.Log("[Client] -> OnJoinedLobby");
        NotifyListeners("OnJoinedLobby");
    }

    public void OnConnectedToMaster()
    {
        Debug.Log("[Client] -> OnConnectedToMaster");
        NotifyListeners("OnConnectedToMaster");
    }

    public void OnConnectedToPhoton() { 
        // Connecting switches to multiplayer before listeners are notified, so their handlers
        // already see the new mode.
        GameMechanics.Instance.CurrentGameMode = GameMode.MULTI_PLAYER;
        Debug.Log("[Client] -> OnConnectedToPhoton");
        NotifyListeners("OnConnectedToPhoton");
    }

    public void OnDisconnectedFromPhoton()
    {
        GameMechanics.Instance.CurrentGameMode = GameMode.SINGLE_PLAYER;
        Debug.Log("[Client] -> OnDisconnectedFromPhoton");
        NotifyListeners("OnDisconnectedFromPhoton");
    }

    public void OnFailedToConnectToPhoton(DisconnectCause error)
    {
        Debug.LogError("[Client] -> OnFailedToConnectToPhoton | Reason: " + error);
        NotifyListeners("OnFailedToConnectToPhoton", error);
    }

    public void CantConnectToPhotonUserLogOut()
    {
        Debug.LogError("[Client] -> You must log first in Torrabex Center.");
        NotifyListeners("CantConnectToPhotonUserLogOut");

    }
	#endregion

    #region Listeners

    public void AddListener(GameObject go)
    {
        // Duplicates are not checked: an object added twice gets every message twice.
        Listeners.Add(go);
    }

    public void RemoveListener(GameObject go)
    {
        if (Listeners.Contains(go))
            Listeners.Remove(go);
    }


    void NotifyListeners(string msg, System.Object param = null)
    {
        // Adding or removing a listener from inside a handler changes the list during this foreach
        // and throws.
        foreach (GameObject go in Listeners)
        {
            // Listeners receive "<runtime type>_<msg>", e.g. "Client_OnJoinedRoom", so receiver
            // methods must use that prefixed name.
            string message = this.GetType().ToString() + "_" + msg;
            go.SendMessage(message, param, SendMessageOptions.DontRequireReceiver);
        }
    }


    #endregion
}
