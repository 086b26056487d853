using System;

/// <summary>
/// Traits a card can have, as flags: a card holds several, and a question asks one.
/// </summary>
[Flags]
public enum PhysicalFeatures
{
	NONE = 0,
	GENDER_MAN = 1 << 0,
	GENDER_WOMAN = 1 << 1,
	SKIN_WHITE = 1 << 2,
	SKIN_BLACK = 1 << 3,
	SKIN_BROWN = 1 << 4,
	EYE_BLUE = 1 << 5,
	EYE_BROWN = 1 << 6,
	EYE_GREEN = 1 << 7,
	HAIR_BLACK = 1 << 8,
	HAIR_BROWN = 1 << 9,
	HAIR_BLOND = 1 << 10,
	HAIR_RED = 1 << 11,
	HAIR_WHITE = 1 << 12,
	BALD = 1 << 13,
	GLASSES = 1 << 14,
	HAT = 1 << 15,
	BEARD = 1 << 16,
	MUSTACHE = 1 << 17,
	EARRINGS = 1 << 18
}

public enum GameMode { SINGLE_PLAYER, MULTI_PLAYER }

public enum GameDificulty { NORMAL, ADVANCED }

public enum PlayerState { ASKING, WAITING_ANSWER, ANSWERING, WAITING_QUESTION, FLIPPING_CARDS, WAITING_OPPONENT_FLIP }

public enum PlayerEvent { ASKED_QUESTION, ANSWERED_QUESTION, FLIPPED_CARDS, CHANGED_STATE }

public enum GameMechanicsEvent { BOARD_READY, TURN_CHANGED, TIME_INCREMENT, PLAYERS_READY, PLAYER_SCORED, PLAYER_VICTORY }

public enum PowerUp { FLIP_CARD, BEST_QUESTION, EXTRA_QUESTION }

/// <summary>
/// The point of an element that its position is measured to.
/// </summary>
public enum GUICenter { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

/// <summary>
/// The requests of the account and coins service; the name is sent as the request.
/// </summary>
public enum RequestType
{
	UserRegister, UserLogin, UserLogout, UserInfo, UserEdit, UserPassForgot,
	AppGetParameters, BillingBuyCoins, BillingExpendCoins,
	BonusCoinsRegister, BonusCoinsDebit, GameCoinsRegister, GameCoinsDebit
}

/// <summary>
/// The games of the catalogue, by their billing id (Constants.BillingExpendCoins).
/// </summary>
public enum BillingItem { PULAMACACO, BANCOIMOBILIARIO, CILADA, AUTORAMA, JOGODAVIDA, CAIXAENCAIXA, CARAACARA }
