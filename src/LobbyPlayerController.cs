/*
 * A lobby row for one Photon player that shows its name, a platform icon for the local player, and
 * a kick button. Only the master client sees the kick button, and only on other players' rows.
 * Setting Player drives all of this, and KickLobbyPlayer sends a Kick RPC to that player.
 */
using UnityEngine;

public class LobbyPlayerController : MonoBehaviour {

    private PhotonPlayer m_Player;
    public PhotonPlayer Player {
        get { return m_Player; }
        set {
            m_Player = value;
            // SetKickButton reads this.Player, so m_Player must be assigned before this call.
            SetKickButton();
            NameLabel.text = value.name;
            // Only the local player's platform is known, matched by name; other rows keep whatever
            // icon they had.
            if(m_Player.name == PhotonNetwork.playerName) {
                SetPlataform(Constants.Plataform);
            }
        }
    }

    public UIImageButton KickButton;
    public UILabel NameLabel;
    public UISprite PlatformIcon;

    public void SetKickButton() {
        // Hidden for non-master clients and on the master's own row, where the names match.
        if(PhotonNetwork.isMasterClient) {
            if(PhotonNetwork.masterClient.name == this.Player.name) {
                KickButton.gameObject.SetActive(false);
            } else {
                KickButton.gameObject.SetActive(true);
            }
        } else {
            KickButton.gameObject.SetActive(false);
        }
    }

    public void SetPlataform(string plataform) {
        // Android and AndroidTablets share one sprite, as do iPad and iPhone; any other value
        // clears the icon.
        switch(plataform) {
            case Constants.PlataformType.Android:
                PlatformIcon.spriteName = "sprIconAndroid";
                break;
            case Constants.PlataformType.AndroidTablets:
                PlatformIcon.spriteName = "sprIconAndroid";
                break;
            case Constants.PlataformType.Facebook:
                PlatformIcon.spriteName = "sprIconFacebook";
                break;
            case Constants.PlataformType.Chrome:
                PlatformIcon.spriteName = "sprIconChrome";
                break;
            case Constants.PlataformType.iPad:
                PlatformIcon.spriteName = "sprIconApple";
                break;
            case Constants.PlataformType.iPhone:
                PlatformIcon.spriteName = "sprIconApple";
                break;
            default: 
                PlatformIcon.spriteName = string.Empty;
                break;
        }
    }

    public void KickLobbyPlayer (GameObject sender) {
        // Sends the RPC through the shared NetworkEvents photon view to this row's player only.
        NetworkEvents.Instance.photonView.RPC("Kick", this.Player);
    }
}
