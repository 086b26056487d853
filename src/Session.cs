using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/**
 * Session is Torrabex's API entry point. It works as facade, hence it is the only class exposed to
 * the public side of the framework. Use it to handle user's sessions (login, refresh and destroy) 
 * using TorrabexID.
 */
public abstract class Session : MonoBehaviour {

    public NetworkLogLevel LogLevel;

    /// <summary>
    /// Every public user getter checks this flag, so fields keep their values but are hidden once
    /// it is false.
    /// </summary>
    private bool m_isActive = false;
    private string m_Transaction = null;
    private string m_AccessToken = null;
    private int m_UserId = 0;
    private string m_UserName = null;
    private string m_UserNickName = null;
    private int m_UserBillingBalance = 0;
    private string[] m_UserBillingPurchased = null;

    public List<Game> AvailableGames = new List<Game>();

    public static event SessionEventHandler OnSessionStart;
    public static event SessionDataEventHandler OnSessionStartFailed;
    public static event SessionEventHandler OnSessionDestroy;
    public static event SessionEventHandler OnSessionRefresh;
    public static event SessionDataEventHandler OnSessionRefreshFailed;

    /**
     * Boolean to check if session is active and the user is log in.
     */
    public bool isActive {
        get { return m_isActive; }
    }

    /**
     * Torrabex token to indentify user (\a only to control EvleVioService instances).
     */
    public string Transaction {
        get { return m_Transaction; }
        set { m_Transaction = value; }
    }

    /**
     * Torrabex token to indentify user (TorrabexID).
     */
    public string AccessToken {
        // Callers get an empty string, not null, when no session is active; check isActive to tell
        // the two apart.
        get {
            if(m_isActive) return m_AccessToken;
            Debug.LogWarning("[Session] -> There is no active session.");
            return string.Empty;
        }
    }

    /**
     * Integer with user's unique ID.
     */
    public int UserId {
        get {
            if(m_isActive) return m_UserId;
            Debug.LogWarning("[Session] ->There is no active session.");
            return 0;
        }
    }

    /**
     * User's name.
     */
    public string UserName {
        get {
            if(m_isActive) return m_UserName;
            Debug.LogWarning("[Session] -> There is no active session.");
            return string.Empty;
        }
    }

    /**
     * User's nickname.
     */
    public string UserNickName {
        get {
            if(m_isActive) return m_UserNickName;
            Debug.LogWarning("[Session] ->There is no active session.");
            return string.Empty;
        }
    }

    /**
     * User's billing balance as an integer value.
     */
    public int UserBillingBalance {
        get {
            if(m_isActive) return m_UserBillingBalance;
            Debug.LogWarning("[Session] ->There is no active session.");
            return 0;
        }
        set { m_UserBillingBalance = value; }
    }

    /**
     * User's purchased games as a string array with billing order IDs.
     */
    public string[] UserBillingPurchased {
        // Inactive sessions yield a fresh empty array, so callers can iterate without a null
        // check.
        get {
            if(m_isActive) return m_UserBillingPurchased;
            Debug.LogWarning("[Session] ->There is no active session.");
            return new string[]{};
        }
    }

    /**
     * Use this method to start a session after sending an AuthService login packet. The returned
     * WWW object has all the necessary informations to create (start) a session.
     * @param www A parameter containing necessary informations to start a session. It is how you
     * get TorrabexID's access token.
     */
    public void Create (WWW www) {
        if(LogLevel == NetworkLogLevel.Full) Debug.Log("[Session] -> Trying create new session.");
        // A transport error is turned into a Hashtable with only "desc", so failure handlers get
        // the same shape as a server refusal.
        if(string.IsNullOrEmpty(www.error)) {
            // A second Create while active is ignored with a warning; call Destroy first to switch
            // users.
            if(!isActive) {
                Hashtable response = JSONToHashtable(www.text);
                if(response != null) {
                    if(System.Convert.ToInt32(response["status"]) == 1) {
                        m_AccessToken = System.Convert.ToString(response["session"]);
                        m_UserId = System.Convert.ToInt32(response["id_user"]);
                        m_UserName = System.Convert.ToString(response["nome"]);
                        m_UserNickName = System.Convert.ToString(response["nick"]);
                        m_UserBillingBalance = System.Convert.ToInt32(response["billing_balance"]);
                        // Assumes "billing_purchased" is present as a JSON array; if it is
                        // missing, games is null and games.Count throws before the session becomes
                        // active.
                        ArrayList games = response["billing_purchased"] as ArrayList;
                        int i = 0;
                        m_UserBillingPurchased = new string[games.Count];
                        foreach(string game in games) {
                            m_UserBillingPurchased[i++] = game;
                        }
                        // The flag is set only after every field is filled, so getters never
                        // expose a half-built session.
                        m_isActive = true;
                        PlayerPrefs.SetInt(Constants.PlayerPrefsKey.SESSION, 1);
                        // The game catalogue is requested only after the session is active, since
                        // the request may need the access token.
                        EvleVioService.Instance.GetGames(null);
                        if(LogLevel == NetworkLogLevel.Informational || LogLevel == NetworkLogLevel.Full)
                            Debug.Log("[Session] -> Session started.");
                        // Subscribers run last, when all session data and the cached flag are
                        // already in place.
                        if(OnSessionStart != null) OnSessionStart();
                    } else {
                        Debug.LogError("[Session] -> Unable to login. Reason: "+Convert.ToString(response["desc"]));
                        if(OnSessionStartFailed != null) OnSessionStartFailed(response);
                    }
                } else {
                    Debug.LogError("[Session] -> Unexpected error. The Key \"Status\" of Hashtable cannot be found. Data plain text: "+www.text);
                    // Here response is null, so failure handlers must accept a null argument.
                    if(OnSessionStartFailed != null) OnSessionStartFailed(response);
                }
            } else {
                if(LogLevel == NetworkLogLevel.Informational || LogLevel == NetworkLogLevel.Full)
                    Debug.LogWarning("[Session] -> A session is already active. If you want to start another session destroy the current session before starting another.");
            }
        } else {
            Debug.LogError("[Session] -> Unable to login. Reason: "+www.error);
            Hashtable response = new Hashtable();
            response["desc"] = www.error;
            if(OnSessionStartFailed != null) OnSessionStartFailed(response);
        }
    }

    /**
     * Use this method to destroy an active session.
     */
    public void Destroy() {
        if(!m_isActive) {
            if(LogLevel == NetworkLogLevel.Informational || LogLevel == NetworkLogLevel.Full)
                Debug.LogWarning("[Session] -> It is not possible to destroy the current session because there is no session in progress.");
        } else {
            m_isActive = false;
            // Fields are reset to empty values rather than null, matching what the getters return
            // while inactive.
            m_AccessToken = m_UserName = m_UserNickName = string.Empty;
            m_UserId = m_UserBillingBalance = 0;
            m_UserBillingPurchased = null;
            PlayerPrefs.SetInt(Constants.PlayerPrefsKey.SESSION, 0);
            // Clearing the catalogue makes GameBox.CheckButtons hide both buttons until a new
            // session loads games.
            AvailableGames.Clear();
            if(LogLevel == NetworkLogLevel.Informational || LogLevel == NetworkLogLevel.Full)
                Debug.Log("[Session] -> Session destroyed !");
            if(OnSessionDestroy != null) OnSessionDestroy();
        }
    }

    /**
     * Use this method to refresh an active session. The returned
     * WWW object from a CheckSession request contains the requested informations.
     * @param www A parameter containing necessary informations to refresh an active session.
     */
    public void Refresh (WWW www) {
        if(isActive) {
            Hashtable response = JSONToHashtable(www.text);
            if(response != null && response.ContainsKey("status")) {
                if(System.Convert.ToInt32(response["status"]) == 1) {
                    m_AccessToken = System.Convert.ToString(response["session"]);
                    m_UserId = System.Convert.ToInt32(response["id_user"]);
                    m_UserName = System.Convert.ToString(response["nome"]);
                    m_UserNickName = System.Convert.ToString(response["nick"]);
                    m_UserBillingBalance = System.Convert.ToInt32(response["billing_balance"]);
                    ArrayList games = response["billing_purchased"] as ArrayList;
                    int i = 0;
                    m_UserBillingPurchased = new string[games.Count];
                    foreach(string game in games) {
                        m_UserBillingPurchased[i++] = game;
                    }
                    if(LogLevel == NetworkLogLevel.Informational || LogLevel == NetworkLogLevel.Full)
                        Debug.Log("[Session] -> Session refreshed.");
                    if(OnSessionRefresh != null) OnSessionRefresh();
                } else {
                    Debug.LogError("[Session] -> Unable to refresh session. Reason: "+Convert.ToString(response["desc"]));
                    if(OnSessionRefreshFailed != null) OnSessionRefreshFailed(response);
                }
            } else {
                Debug.LogError("[Session] -> Unexpected error. The Key \"Status\" of Hashtable cannot be found. Data plain text: "+www.text);
                // response may be null here, as in Create.
                if(OnSessionRefreshFailed != null) OnSessionRefreshFailed(response);
            }

        } else {
            Debug.LogError("[Session] -> There is no active session.");
        }
    }

    public Game GetGameByID(int id) {
        // Returns null when no game has that id.
        return AvailableGames.Find(delegate(Game item) { return (item.Id == id); });
    }

    public Game GetGameByBillingID(string id) {
        return AvailableGames.Find(delegate(Game item) { return (item.BillingID == id); });
    }

    public bool IsGamePurchased(string billingItem) {
        // Reads purchases through EvleVioService.Instance, not this object, so the result
        // follows that instance's session state.
        foreach(string item in EvleVioService.Instance.UserBillingPurchased) {
            if(item == billingItem) return true;
        }
        return false;
    }

    public Hashtable JSONToHashtable(string json) {
        // Escaped non-ASCII sequences are decoded before parsing so names such as "nome" and
        // "nick" keep their accented characters.
        string str = EncodingUtils.DecodeEncodedNonAsciiCharacters(json);
        return MiniJSON.jsonDecode(str) as Hashtable;
    }
}
