/*
 * Gathers the game's shared settings in one place: player and round limits, time limits, bonus
 * amounts, and string identifiers for platforms, coin purchases, coin spending and cached login
 * keys. Every member is static or const, so callers reach them through the class name without an
 * instance.
 */
using UnityEngine;


public class Constants : MonoBehaviour
{

    public const int MAX_PLAYERS = 2;
    public const int CURRENT_VERSION = 1;

    public const int SPLASH_TIME = 3;

    public const float MAX_TIME_TO_SORT_CARD = 5f;
    
    /// <summary>
    /// Unlike the const fields above, these are static fields, so code can change them at run time,
    /// while const values are fixed into callers when they are compiled.
    /// </summary>
    public static int GAME_MAX_ROUNDS = 5;
    public static int MAX_TIME_TO_ASK = 120;
    public static int MAX_TIME_TO_ANSWER = 120;
    public static int MAX_TIME_TO_FLIP = 120;


    public static int SINGLEPLAYER_NORMAL_BONUS = 15;
    public static int SINGLEPLAYER_ADVANCED_BONUS = 25;
    public static int MULTIPLAYER_NORMAL_BONUS = 35;
    public static int MULTIPLAYER_ADVANCED_BONUS = 50;
    /// <summary>
    /// Holds the same string as PlataformType.Android below.
    /// </summary>
    public const string Plataform = "2";

    public const string FLURRY_API_KEY = "YOUR_FLURRY_API_KEY";
    public const string SECRET_KEY = "YOUR_SECRET_KEY";
    public const string SECRET_TOKEN = "YOUR_SECRET_TOKEN";
    public const int GAME_ID = 7;

    /// <summary>
    /// The nested structs only group const strings under a shared prefix, such as
    /// Constants.PlataformType.iPad, and declare no instance fields.
    /// </summary>
    public struct PlataformType
    {
        public const string None = "none";
        public const string iPhone = "1";
        public const string iPad = "11";
        public const string Android = "2";
        public const string AndroidTablets = "21";
        public const string Facebook = "3";
        public const string Chrome = "4";
    }

    public struct BillingBuyCoins
    {
        public const string COINS_10 = "10_COINS";
        public const string COINS_50 = "50_COINS";
        public const string COINS_100 = "100_COINS";

    }
    public struct BillingExpendCoins
    {
        public const string PULAMACACO = "PULAMACACO";
        public const string BANCOIMOBILIARIO = "BANCOIMOBILIARIO";
        public const string CILADA = "CILADA";
        public const string AUTORAMA = "AUTORAMA";
        public const string JOGODAVIDA = "JOGODAVIDA";
        public const string CAIXAENCAIXA = "CAIXAENCAIXA";
        public const string CARAACARA = "CARAACARA";

        public const string EXPEND_COINS_100 = "100_EXPEND_COINS";
        public const string EXPEND_COINS_200 = "200_EXPEND_COINS";
        public const string EXPEND_COINS_300 = "300_EXPEND_COINS";
        public const string EXPEND_COINS_1000 = "1000_EXPEND_COINS";

    }

    /// <summary>
    /// Key names for the cached email, password and session values.
    /// </summary>
    public struct PlayerPrefsKey
    {
        public const string EMAIL = "CachedEmail";
        public const string PASSWORD = "CachedPassword";
        public const string SESSION = "CachedSession";
    }

}
