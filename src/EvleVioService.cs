/*
 * Builds and sends a game client's account, coin and billing requests to one web API, then applies
 * the replies. Each request URL starts with the query from FillBaseURL, which names the platform,
 * version, game, device and request type. A per-request fragment of URL-escaped values follows it.
 * WebService.Instance.RequestData sends the URL and later runs a delegate with the WWW reply, so
 * Transaction, the login flag and AvailableGames change only inside those callbacks. Most account
 * and billing calls need isActive and AccessToken from Session, and coin debits need the
 * Transaction saved by an earlier register reply.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// One entry of the game menu that GetGames reads from the service; Serializable lets Unity show
/// and save its fields. GetGames passes an Id of -1 when the entry has no gid, and the price and
/// billing type stay as the text the service sent.
/// </summary>
[System.Serializable]
public class Game
{
    public string Name;
    public string BillingID;
    public string Image;
    public string Url;
    public string Command;
    public string Price;
    public int Id = -1;

    public Game(string name, int id, string billingId, string image, string url, string command, string price)
    {
        Name = name;
        Id = id;
        BillingID = billingId;
        Image = image;
        Url = url;
        Command = command;
        Price = price;
    }
}

/// <summary>
/// Component on top of Session where each public method sends one request type; Informational or
/// Full log level prints request URLs, and only Full also prints replies.
/// </summary>
public class EvleVioService : Session {

    /// <summary>
    /// Cached result of the scene lookup in Instance.
    /// </summary>
    private static EvleVioService instance;
    /// <summary>
    /// Set true only when a login reply leaves the session active, and set false when a logout
    /// reply arrives.
    /// </summary>
    private bool isLoggedIn;

    /// <summary>
    /// Receives the register request URL, with the hashed password masked, as visible debug text;
    /// it must be assigned or UserRegister throws before sending.
    /// </summary>
    public UILabel DebugLabel;

    /// <summary>
    /// FillBaseURL fills the five slots with the platform, version, game id, device id and request
    /// type; every fragment below starts with &amp; so it can be appended directly.
    /// </summary>
    public string BaseURL = "https://api.example/api/?pid={0}&pver={1}&gid={2}&imei={3}&request={4}";

    /// <summary>
    /// Slots in order are email, hashed password, opt-in flag, hash1, hash2, name and nickname;
    /// UserRegister's string.Format arguments must keep this order.
    /// </summary>
    private string UserRegisterURL = "&email={0}&senha={1}&email_optin={2}&hash_in={3}&hash_out={4}&nome={5}&nick={6}";
    private string UserLoginURL = "&email={0}&senha={1}";
    private string UserInfoURL = "&session={0}";
    private string UserLogoutURL = "&session={0}";
    private string UserForgotPassURL = "&email={0}";
    private string UserEditURL = "&email_optin={0}&email={1}&senha={2}&hash_in={3}&hash_out={4}&session={5}&senha_antiga={6}&nome={7}&nick={8}";

    /// <summary>
    /// The guest slot carries the guest nickname passed to GameCoinsRegister.
    /// </summary>
    private string GameCoinsRegisterURL = "&session={0}&coins={1}&guest={2}";
    /// <summary>
    /// The transaction slot takes the id saved from GameCoinsRegister's reply.
    /// </summary>
    private string GameCoinsDebitURL = "&session={0}&transaction={1}";

    private string BonusCoinsRegisterURL = "&session={0}&coins={1}";
    /// <summary>
    /// Sends the transaction saved by BonusCoinsRegister together with the coin count.
    /// </summary>
    private string BonusCoinsDebitURL = "&session={0}&transaction={1}&coins={2}";

    private string BillingURL = "&session={0}&billing_type={1}&hash_in={2}&hash_out={3}";
    /// <summary>
    /// BuyCoins and ExpendCoins both use this fragment; billing_type carries the item and the two
    /// hashes go with it.
    /// </summary>
    private string UserBillingBuyCoinsURL = "&session={0}&billing_type={1}&hash_in={2}&hash_out={3}";
    private string UserBillingExpendCoinsURL = "&session={0}&billing_type={1}&hash_in={2}&hash_out={3}";

    private string PagSeguroBillingURL = "&session={0}&billing_type={1}";

    /// <summary>
    /// Looks the component up in the scene on first use, and again whenever the cached one has been
    /// destroyed, since destroyed Unity objects test false; returns null when the scene has none.
    /// </summary>
    public static EvleVioService Instance
    {
        get
        {
            if (!instance)
                instance = (EvleVioService)FindObjectOfType(typeof(EvleVioService));
            return instance;
        }
    }

    public bool IsLoggedIn
    {
        get { return isLoggedIn; }
    }

    /// <summary>
    /// Seeds the three stored keys so later reads find a value: session flag 0, empty email and
    /// empty password. Values already present are kept, so a saved login survives restarts.
    /// </summary>
    void Awake()
    {
        if (!PlayerPrefs.HasKey(Constants.PlayerPrefsKey.SESSION))
        {
            PlayerPrefs.SetInt(Constants.PlayerPrefsKey.SESSION, 0);
        }
        if (!PlayerPrefs.HasKey(Constants.PlayerPrefsKey.EMAIL))
        {
            PlayerPrefs.SetString(Constants.PlayerPrefsKey.EMAIL, string.Empty);
        }
        if (!PlayerPrefs.HasKey(Constants.PlayerPrefsKey.PASSWORD))
        {
            PlayerPrefs.SetString(Constants.PlayerPrefsKey.PASSWORD, string.Empty);
        }
    }

    /// <summary>
    /// The game menu is requested as soon as the component starts, without any login.
    /// </summary>
    void Start()
    {
        GetGames();
    }

    /// <summary>
    /// Runs only when the stored session flag is 1. The stored password is the hash written after
    /// an accepted login, so it is passed with encrypted set to true and is not hashed a second
    /// time.
    /// </summary>
    public void AutoLogin()
    {
        if(PlayerPrefs.GetInt(Constants.PlayerPrefsKey.SESSION) == 1)
            UserLogin(PlayerPrefs.GetString(Constants.PlayerPrefsKey.EMAIL), PlayerPrefs.GetString(Constants.PlayerPrefsKey.PASSWORD), true);
    }

    /// <summary>
    /// Opens a coin transaction: the reply's transaction id replaces Transaction, which
    /// GameCoinsDebit then sends, so a debit must wait until this reply has arrived.
    /// </summary>
    public void GameCoinsRegister(int coins, string guestNickname)
    {
        string url = string.Format(GameCoinsRegisterURL, WWW.EscapeURL(AccessToken), 
                                                                WWW.EscapeURL(coins.ToString()), 
                                                                WWW.EscapeURL(guestNickname));
        Debug.Log("[EvleVioService] -> GameCoinRegister " + FillBaseURL(RequestType.GameCoinsRegister) + url);
        WebService.Instance.RequestData(FillBaseURL(RequestType.GameCoinsRegister) + url,
            delegate(WWW www)
            {
                // The reply must carry a transaction field; if it is missing the indexer yields
                // null and ToString throws inside the callback.
                Hashtable data = JSONToHashtable(www.text);
                Transaction = data["transaction"].ToString();

                if (LogLevel == NetworkLogLevel.Full)
                    Debug.Log("[Torrabex Center] -> GameCoinsRegister response: " + www.text);
            }
        );
    }

    public void GameCoinsDebit(int coins)
    {
        // Sends whatever Transaction holds at call time, which is the last register reply's id
        // only if that reply has already arrived.
        string url = string.Format(GameCoinsDebitURL, WWW.EscapeURL(AccessToken),
                                                                WWW.EscapeURL(Transaction),
                                                                WWW.EscapeURL(coins.ToString()));
        Debug.Log("[EvleVioService] -> GameCoinsDebit " + FillBaseURL(RequestType.GameCoinsDebit) + url);
        WebService.Instance.RequestData(FillBaseURL(RequestType.GameCoinsDebit) + url,
            delegate(WWW www)
            {
                Hashtable data = JSONToHashtable(www.text);
                // The reply's coins field becomes the balance; int.Parse turns "120" into 120 but
                // throws on a missing field or text like "12.5".
                UserBillingBalance = int.Parse(data["coins"].ToString());

                if (LogLevel == NetworkLogLevel.Full)
                   Debug.Log("[Torrabex Center] -> GameCoinsDebit response: " + www.text);
            }
        );
    }

    /// <summary>
    /// Same pattern as GameCoinsRegister but for bonus coins and without a guest field; its
    /// transaction id feeds BonusCoinsDebit.
    /// </summary>
    public void BonusCoinsRegister(int coins)
    {
        string url = string.Format(BonusCoinsRegisterURL, WWW.EscapeURL(AccessToken),
                                                                WWW.EscapeURL(coins.ToString()));
        Debug.Log("[EvleVioService] -> BonusCoinsRegister " + FillBaseURL(RequestType.BonusCoinsRegister) + url);
        WebService.Instance.RequestData(FillBaseURL(RequestType.BonusCoinsRegister) + url,
            delegate(WWW www)
            {
                Hashtable data = JSONToHashtable(www.text);
                Transaction = data["transaction"].ToString();
                Debug.Log("[EvleVioService] -> Transaction register: " + Transaction);

                if (LogLevel == NetworkLogLevel.Full)
                    Debug.Log("[Torrabex Center] -> BonusCoinsRegister response: " + www.text);
            }
        );
    }

    /// <summary>
    /// Here the coin count is part of the URL along with the saved transaction.
    /// </summary>
    public void BonusCoinsDebit(int coins)
    {
        string url = string.Format(BonusCoinsDebitURL, WWW.EscapeURL(AccessToken),
                                                                WWW.EscapeURL(Transaction), WWW.EscapeURL(coins.ToString()));
        Debug.Log("[EvleVioService] -> Transaction sent: " + Transaction);
        Debug.Log("[EvleVioService] -> BonusCoinsDebit " + FillBaseURL(RequestType.BonusCoinsDebit) + url);
        WebService.Instance.RequestData(FillBaseURL(RequestType.BonusCoinsDebit) + url,
            delegate(WWW www)
            {
                Hashtable data = JSONToHashtable(www.text);
                UserBillingBalance = int.Parse(data["coins"].ToString());

                if (LogLevel == NetworkLogLevel.Full)
                    Debug.Log("[Torrabex Center] -> BonusCoinsDebit response: " + www.text);
            }
        );
    }

    public void UserRegister(string name, string nickname, string email, string pass, bool email_optin, System.Action<WWW> callback = null)
    {
        string passEncrypt = EncryptPassword(pass);
        // hash1 is the first 16 characters of the md5 of a fresh UID, so it differs on each call.
        string hash1 = EncodingUtils.md5(EncodingUtils.GenerateUID()).Substring(0, 16);
        string hash2 = EncodingUtils.md5(RequestType.UserRegister + email.ToLower() + hash1 + "HASH_SALT_PLACEHOLDER_2");

        string url = string.Format(UserRegisterURL, WWW.EscapeURL(email.ToLower()), 
                                                        WWW.EscapeURL(passEncrypt), 
                                                        WWW.EscapeURL(email_optin.ToString()), 
                                                        WWW.EscapeURL(hash1), 
                                                        WWW.EscapeURL(hash2),
                                                        WWW.EscapeURL(name),
                                                        WWW.EscapeURL(nickname));

        // The escaped hash is swapped for *** in the label and the log; the replacement matches
        // because url holds that same escaped string.
        DebugLabel.text = FillBaseURL(RequestType.UserRegister) + url.Replace(WWW.EscapeURL(passEncrypt), "***");

        if (LogLevel == NetworkLogLevel.Informational || LogLevel == NetworkLogLevel.Full)
            Debug.Log("[Torrabex Center] -> User register request URL: " + url.Replace(WWW.EscapeURL(passEncrypt), "***"));

        // The callback gets the raw reply whatever it contains; registration changes no state in
        // this class.
        WebService.Instance.RequestData(FillBaseURL(RequestType.UserRegister) + url, 
            delegate(WWW www)
            {
                if (LogLevel == NetworkLogLevel.Full)
                    Debug.Log("[Torrabex Center] -> User Register response: " + www.text);

                if(callback != null)
                    callback(www);
            }
        );
    }

    // A cached login passes the password as it was sent, already encrypted.
    public void UserLogin(string email, string pass, bool encrypted = false)
    {
        // Only a plain password is hashed; a value that is already hashed is sent unchanged so it
        // matches what an earlier login stored.
        string passEncrypt = encrypted ? pass : EncryptPassword(pass);
        string url = string.Format(UserLoginURL, WWW.EscapeURL(email.ToLower()), WWW.EscapeURL(passEncrypt));

        if (LogLevel == NetworkLogLevel.Informational || LogLevel == NetworkLogLevel.Full)
            Debug.Log("[Torrabex Center] -> User login request URL: " + url.Replace(WWW.EscapeURL(passEncrypt), "***"));

        WebService.Instance.RequestData(FillBaseURL(RequestType.UserLogin) + url,
            delegate(WWW www)
            {
                if (LogLevel == NetworkLogLevel.Full)
                    Debug.Log("[Torrabex Center] -> User login response: " + www.text);

                // The login event is logged for every reply, accepted or not.
                FlurryLogger.Instance.logEvent("Cara a Cara/Login");

                // Create is given the reply first and isActive is read only after it, so these two
                // steps must stay in this order.
                Create(www);

                // Only a login that the service accepted is kept, and never the plain password.
                if (isActive)
                {
                    PlayerPrefs.SetString(Constants.PlayerPrefsKey.EMAIL, email.ToLower());
                    PlayerPrefs.SetString(Constants.PlayerPrefsKey.PASSWORD, passEncrypt);

                    isLoggedIn = true;
                }
            }
        );
    }

    /// <summary>
    /// Needs an active session for its AccessToken. The reply is not inspected, so any reply clears
    /// the login flag and calls Destroy; the stored email, password and session flag are left as
    /// they were.
    /// </summary>
    public void UserLogOut()
    {
        if (isActive)
        {
            string url = string.Format(UserLogoutURL, WWW.EscapeURL(AccessToken));

            if (LogLevel == NetworkLogLevel.Informational || LogLevel == NetworkLogLevel.Full)
                Debug.Log("[Torrabex Center] -> User logout request URL: " + url);

            WebService.Instance.RequestData(FillBaseURL(RequestType.UserLogout) + url,
                delegate(WWW www)
                {
                    if (LogLevel == NetworkLogLevel.Full)
                        Debug.Log("[Torrabex Center] -> User logout response: " + www.text);

                    FlurryLogger.Instance.logEvent("Cara a Cara/Logout");
                    
                    isLoggedIn = false;

                    Destroy();            
                }
            );
        }
        else
        {
            Debug.LogWarning("[Torrabex Center] -> There is no active session.");
        }
    }

    public void UserInfo(System.Action<WWW> callback = null)
    {
        if (isActive)
        {
            string url = string.Format(UserInfoURL, WWW.EscapeURL(AccessToken));

            if (LogLevel == NetworkLogLevel.Informational || LogLevel == NetworkLogLevel.Full)
                Debug.Log("[Torrabex Center] -> User info request URL: " + url);

            WebService.Instance.RequestData(FillBaseURL(RequestType.UserInfo) + url,
                delegate(WWW www)
                {
                    if (LogLevel == NetworkLogLevel.Full)
                        Debug.Log("[Torrabex Center] -> User info response: " + www.text);

                    // Refresh gets the reply before the caller's callback, so the callback runs
                    // after Refresh has handled it.
                    Refresh(www);

                    if(callback != null)
                        callback(www);
                }
            );
        }
        else
        {
            Debug.LogWarning("[Torrabex Center] -> There is no active session.");
        }
    }

    public void UserEdit(string name, string nickname, string email, bool email_optin, string pass, string oldpass)
    {
        if (isActive)
        {
            // The new and old passwords are hashed the same way as at login, and both hashes are
            // masked in the log below.
            string passEncrypt = EncryptPassword(pass);
            string pass_oldEncrypt = EncryptPassword(oldpass);
            string hash1 = EncodingUtils.md5(EncodingUtils.GenerateUID()).Substring(0, 16);
            // Built like UserRegister's hash2 but with the UserEdit request type and the new
            // email.
            string hash2 = EncodingUtils.md5(RequestType.UserEdit + email.ToLower() + hash1 + "HASH_SALT_PLACEHOLDER_2");

            string url = string.Format(UserEditURL, WWW.EscapeURL(email_optin.ToString()),
                                                              WWW.EscapeURL(email.ToLower()),
                                                              WWW.EscapeURL(passEncrypt),
                                                              WWW.EscapeURL(hash1),
                                                              WWW.EscapeURL(hash2),
                                                              WWW.EscapeURL(AccessToken),
                                                              WWW.EscapeURL(pass_oldEncrypt),
                                                              WWW.EscapeURL(name),
                                                              WWW.EscapeURL(nickname));
            
            if (LogLevel == NetworkLogLevel.Informational || LogLevel == NetworkLogLevel.Full)
               Debug.Log("[Torrabex Center] -> User edit request URL: " + url.Replace(WWW.EscapeURL(passEncrypt), "***").Replace(WWW.EscapeURL(pass_oldEncrypt), "***"));

            WebService.Instance.RequestData(FillBaseURL(RequestType.UserEdit) + url, 
                delegate(WWW www) 
                {
                    if (LogLevel == NetworkLogLevel.Full)
                       Debug.Log("[Torrabex Center] -> User edit response: " + www.text);
               
                   // The reply goes only to Refresh, since this method takes no callback.
                   Refresh(www);
                }
            );
        }
        else
        {
           Debug.LogWarning("[Torrabex Center] -> There is no active session.");
        }
    }

    /// <summary>
    /// Needs no session; only the lowercased email is sent.
    /// </summary>
    public void UserForgotPass(string email, System.Action<WWW> callback = null)
    {
        string url = string.Format(UserForgotPassURL, WWW.EscapeURL(email.ToLower()));

        if (LogLevel == NetworkLogLevel.Informational || LogLevel == NetworkLogLevel.Full)
           Debug.Log("[Torrabex Center] -> User forgot pass request URL: " + url);

        WebService.Instance.RequestData(FillBaseURL(RequestType.UserPassForgot) + url,
            delegate(WWW www)
            {
                if (LogLevel == NetworkLogLevel.Full)
                    Debug.Log("[Torrabex Center] -> User forgot pass response: " + www.text);

                if (callback != null)
                    callback(www);
            }
        );
    }

    public void BuyCoins(string item, System.Action<WWW> callback = null)
    {
        if (isActive)
        {
            string hash1 = EncodingUtils.md5(EncodingUtils.GenerateUID()).Substring(0, 16);
            // hash2 covers the request type, AccessToken, item and hash1, so changing the item or
            // token changes hash2.
            string hash2 = EncodingUtils.md5(RequestType.BillingBuyCoins + AccessToken + item + hash1 + "HASH_SALT_PLACEHOLDER_2");

            string url = string.Format(UserBillingBuyCoinsURL, WWW.EscapeURL(AccessToken),
                                                              WWW.EscapeURL(item),
                                                              WWW.EscapeURL(hash1),
                                                              WWW.EscapeURL(hash2));

            if (LogLevel == NetworkLogLevel.Informational || LogLevel == NetworkLogLevel.Full)
                Debug.Log("[Torrabex Center] -> User buy coins URL: " + url);

            WebService.Instance.RequestData(FillBaseURL(RequestType.BillingBuyCoins) + url,
                delegate(WWW www)
                {
                    if (LogLevel == NetworkLogLevel.Full)
                        Debug.Log("[Torrabex Center] -> User buy coins: " + www.text);

                    Refresh(www);

                    if (callback != null)
                        callback(www);
                }
            );
        }
        else
        {
            Debug.LogWarning("[Torrabex Center] -> There is no active session.");
        }
    }

    /// <summary>
    /// Mirrors BuyCoins with the BillingExpendCoins request type; item.ToString() on a string
    /// returns the same text.
    /// </summary>
    public void ExpendCoins(string item, System.Action<WWW> callback = null)
    {
        if (isActive)
        {
            string hash1 = EncodingUtils.md5(EncodingUtils.GenerateUID()).Substring(0, 16);
            string hash2 = EncodingUtils.md5(RequestType.BillingExpendCoins + AccessToken + item.ToString() + hash1 + "HASH_SALT_PLACEHOLDER_2");

            string url = string.Format(UserBillingExpendCoinsURL, WWW.EscapeURL(AccessToken),
                                                              WWW.EscapeURL(item.ToString()),
                                                              WWW.EscapeURL(hash1),
                                                              WWW.EscapeURL(hash2));

            if (LogLevel == NetworkLogLevel.Informational || LogLevel == NetworkLogLevel.Full)
                Debug.Log("[Torrabex Center] -> User expend coins URL: " + url);

            WebService.Instance.RequestData(FillBaseURL(RequestType.BillingExpendCoins) + url,
                delegate(WWW www)
                {
                    if (LogLevel == NetworkLogLevel.Full)
                        Debug.Log("[Torrabex Center] -> User expend coins: " + www.text);

                    Refresh(www);

                    if (callback != null)
                        callback(www);
                }
            );
        }
        else
        {
            Debug.LogWarning("[Torrabex Center] -> There is no active session.");
        }
    }

    public void GetGames(System.Action<WWW> callback = null)
    {
        if (LogLevel == NetworkLogLevel.Informational || LogLevel == NetworkLogLevel.Full)
            Debug.Log("[Torrabex Center] -> Get games request URL: " + FillBaseURL(RequestType.AppGetParameters));

        WebService.Instance.RequestData(FillBaseURL(RequestType.AppGetParameters), 
            delegate(WWW www) 
            {
                if (LogLevel == NetworkLogLevel.Full)
                    Debug.Log("[Torrabex Center] -> Get games response: " + www.text);

                if (string.IsNullOrEmpty(www.error))
                {
                    Hashtable data = JSONToHashtable(www.text);
                   
                    // A missing menu key leaves menu null and the loop throws, and any menu value
                    // that is not itself a Hashtable makes the foreach cast throw.
                    Hashtable menu = data["menu"] as Hashtable;

                    foreach (Hashtable i in menu.Values)
                    {
                        // Missing keys fall back to empty strings and an id of -1; Convert.ToInt32
                        // accepts a gid sent as a number or as numeric text, so "7" gives 7.
                        string name = i.ContainsKey("nome") ? i["nome"].ToString() : string.Empty;
                        int id = i.ContainsKey("gid") ? System.Convert.ToInt32(i["gid"]) : -1;
                        string billingId = i.ContainsKey("billing_type") ? i["billing_type"].ToString() : string.Empty;
                        string image = i.ContainsKey("img") ? i["img"].ToString() : string.Empty;
                        string url = i.ContainsKey("url") ? i["url"].ToString() : string.Empty;
                        string command = i.ContainsKey("cmd") ? i["cmd"].ToString() : string.Empty;
                        string price = i.ContainsKey("billing_value") ? i["billing_value"].ToString() : string.Empty;

                        Game game = new Game(name, id, billingId, image, url, command, price);

                        // Games are appended and nothing here clears AvailableGames, so each call
                        // adds the whole menu again.
                        AvailableGames.Add(game);
                    }
                }

                if(callback != null)
                    callback(www);
            }
        );
    }
    
    /// <summary>
    /// With request type UserLogin the last slot becomes request=UserLogin and the caller appends
    /// its fragment after it; platform, device id and type are escaped, while version and game id
    /// go in as they are.
    /// </summary>
    private string FillBaseURL(RequestType type)
    {
        string baseURL = string.Format(BaseURL, WWW.EscapeURL(Constants.Plataform), Constants.CURRENT_VERSION, Constants.GAME_ID, 
                                            WWW.EscapeURL(SystemInfo.deviceUniqueIdentifier.ToString()), WWW.EscapeURL(type.ToString()));

        if (LogLevel == NetworkLogLevel.Full)
            Debug.Log("[Torrabex Center] -> Base URL filled = " + baseURL);

        return baseURL;
    }

    /// <summary>
    /// MD5 of the password plus a fixed suffix, so the same password always gives the same value.
    /// This is why AutoLogin can resend the stored hash and why the logs can mask it by plain text
    /// replacement.
    /// </summary>
    private string EncryptPassword(string pass)
    {
        return EncodingUtils.md5(pass + "HASH_SALT_PLACEHOLDER_1");
    }
}
