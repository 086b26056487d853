/*
 * Shows one game tile with a Play button if the session owns the game and a Download button if
 * not, and opens the game's URL on click. OnEnable and the Game setter both set the game and then
 * call CheckButtons.
 */
using UnityEngine;

public class GameBox : MonoBehaviour {

    public BillingItem GameBillingItem;
    private Game m_Game = null;
    /// <summary>
    /// Assigning a game reruns CheckButtons so the buttons match the new game at once.
    /// </summary>
    public Game Game { get { return m_Game; } set { m_Game = value; CheckButtons(); } }
    public UIImageButton DownloadButton;
    public UIImageButton PlayButton;
    public UISprite Icon;
    public UILabel Name;

    public void OnEnable() {
        m_Game = EvleVioService.Instance.GetGameByBillingID(GameBillingItem.ToString());
        CheckButtons();
    }

    public void CheckButtons() {
        // With no games loaded yet, both buttons stay hidden.
        if(EvleVioService.Instance.AvailableGames.Count > 0) {
            if(EvleVioService.Instance.IsGamePurchased(m_Game.BillingID)) {
                PlayButton.gameObject.SetActive(true);
                DownloadButton.gameObject.SetActive(false);
            } else {
                PlayButton.gameObject.SetActive(false);
                DownloadButton.gameObject.SetActive(true);
            }
        } else {
            PlayButton.gameObject.SetActive(false);
            DownloadButton.gameObject.SetActive(false);
        }
    }

    public void PlayButton_Click(GameObject sender) {
        if(Application.isWebPlayer) {
            // In the web player the URL is placed inside a JavaScript string literal, so it is
            // escaped first.
            Application.ExternalEval("window.open('"+EscapeJs(this.Game.Url)+"','_blank')");
        } else {
            Application.OpenURL(this.Game.Url);
        }
    }

    public void DownloadButton_Click(GameObject sender) {
        if(Application.isWebPlayer) {
            Application.ExternalEval("window.open('"+EscapeJs(this.Game.Url)+"','_blank')");
        } else {
            Application.OpenURL(this.Game.Url);
            FlurryLogger.Instance.logEvent("cara a Cara/"+Name.text);
        }
    }

    private static string EscapeJs(string value) {
        if(value == null) return null;
        // Backslashes are doubled first; otherwise the backslashes added for quotes would be
        // doubled too, e.g. it's becomes it\'s, not it\\'s.
        return value.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n");
    }
}
