using UnityEngine;

public class TestBase : Photon.MonoBehaviour 
{
    public bool AutoConnect;
    public int GuiSpace;

    private bool ConnectInUpdate = true;


    public virtual void Start()
    {
        PhotonNetwork.autoJoinLobby = false;    // we join randomly. always. no need to join a lobby to get the list of rooms.
    }

    private void Update()
    {
        if (this.ConnectInUpdate && this.AutoConnect)
        {
            // Cleared before connecting, so the connect call runs only once, on the first Update
            // with AutoConnect set.
            this.ConnectInUpdate = false;
            PhotonNetwork.ConnectUsingSettings("1");
        }
    }

    // below, we implement some callbacks of PUN

    public virtual void OnConnectedToMaster()
    {
        PhotonNetwork.JoinRandomRoom();
    }

    public virtual void OnPhotonRandomJoinFailed()
    {
        // Reached when no random room could be joined. It creates an unnamed, visible, open room
        // for up to 4 players.
        PhotonNetwork.CreateRoom(null, true, true, 4);
    }
}
