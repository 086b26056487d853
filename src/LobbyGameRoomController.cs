/*
 * A lobby row for one room. Selecting it shows its highlight, stores the room in
 * UIController.Instance.SelectedRoom, and deselects all other rows in LobbyGameRoomList, so at
 * most one row stays selected.
 */
using UnityEngine;

public class LobbyGameRoomController : MonoBehaviour {

    private RoomInfo m_Room;
    public RoomInfo Room {
        get { return m_Room; }
        set {
            m_Room = value;
            NameLabel.text = m_Room.name;
            // e.g. a room with 3 players shows 3/ followed by Constants.MAX_PLAYERS.
            PlayerCountLabel.text = m_Room.playerCount + "/" + Constants.MAX_PLAYERS;
        }
    }
    public UILabel NameLabel;
    public UILabel PlayerCountLabel;
    public UISprite Background;

    private bool m_isSelected = false;

    public bool isSelected {
        get { return m_isSelected; }
        set { Select(value); }
    }

    public void Select(bool value) {
        m_isSelected = value;
        Background.gameObject.SetActive(value);
        if(value) {
            UIController.Instance.SelectedRoom = m_Room;
            foreach(var row in UIController.Instance.LobbyGameRoomList) {
                // Other rows get false, so they skip this loop and do not recurse.
                if(row.Value != this) row.Value.Select(false);
            }
        }
    }

    public void SelectGameRoom(GameObject sender) {
        Select(true);
    }
}
