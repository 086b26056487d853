/*
 * Runs a two-player card guessing match as a scene singleton. Start loads questions, the card
 * catalogue and a dealing deck. initializeGame builds the players, each with its own cloned
 * CardBoard, and deals secret cards from the deck; in multiplayer the master client does this
 * through Photon RPCs. Players report questions, answers and flips through events, and each
 * handler stops the turn timer, steps both players' states, advances PlayerTurnIndex and restarts
 * the timer. Static events tell listeners about board, turn, time, score and victory.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameMechanics : MonoBehaviour {

	private static GameMechanics instance;
	public List<QuestionPhysicalFeature> questionList;
	public GameMode CurrentGameMode;
    public GameDificulty CurrentGameDifucculty;
	public int matchBonus = 1;
    
    private List<Card> deck = new List<Card>();
	public List<Card> cardsList = new List<Card>();
	public List<Player> players = new List<Player>();
	
	[HideInInspector]
	public int turnTimer;
	private int AlarmTime;
	private DateTime startTime;
	private int firstPlayerIndex = -1;
	private int playerTurnIndex = -1;

	public bool ImReady;
	public bool AllPlayersReady;

	private static event GameEventHandler BoardReady, TimeIncrement, TurnChanged, 
											PlayersReady, PlayerScored, PlayerWin;

	/// <summary>
	/// Searches the scene on first use or after the cached component is destroyed, since Unity's
	/// bool test on a destroyed object is false.
	/// </summary>
	public static GameMechanics Instance {		 
		get 
        {			 
			if (!instance)			
			{
				instance = (GameMechanics)FindObjectOfType(typeof(GameMechanics));				 
			}			 
			return instance;		 
		}	 
	}

	void Start() {
		this.questionList = XMLDataBase.createQuestionList();
		this.cardsList = XMLDataBase.createCardList();
        this.deck = XMLDataBase.createCardList();
    }

	void Update () {
		if(players.Count == 2)
		{
			int count = 0;
			foreach(var card in players[1].Board.Cards)
			{
				if(!card.IsDown)
				{
					count++;
				}
			}

			HUDController.Instance.DebugLabel.text = "Board.NumUpSideCards = " + players[1].Board.NumUpSideCards + " | Up Card Count = " + count;
		}
	}

	/// <summary>
	/// The bonus is chosen from mode and difficulty and registered only while the coin service is
	/// active; endMatch passes the same amount to BonusCoinsDebit when the local player wins.
	/// </summary>
	public void initializeGame() {
		if ( EvleVioService.Instance.isActive ) {
			if ( CurrentGameMode == GameMode.MULTI_PLAYER ) {
				matchBonus = ( CurrentGameDifucculty == GameDificulty.ADVANCED ) ? Constants.MULTIPLAYER_ADVANCED_BONUS : Constants.MULTIPLAYER_NORMAL_BONUS;
			} else {
				matchBonus = ( CurrentGameDifucculty == GameDificulty.ADVANCED ) ? Constants.SINGLEPLAYER_ADVANCED_BONUS : Constants.SINGLEPLAYER_NORMAL_BONUS;
			}
			EvleVioService.Instance.BonusCoinsRegister( matchBonus );
		}
        // block user's click then the match has not started yet
        ClickBlocker.Instance.setBlocked(true);

		Board3D.Instance.setBoardEnabled(true);
		if(this.CurrentGameMode == GameMode.SINGLE_PLAYER) {
			// Each board gets its own clones, so flips on one board never touch the other board or
			// cardsList.
			Player playerOne = new Player("player1", new CardBoard(CloneCards(this.cardsList)));
			playerOne.IsMine = true;
			this.players.Add(playerOne);
			
			Player playerTwo = new AIPlayer("player2", new CardBoard(CloneCards(this.cardsList)), this.questionList, this.CurrentGameDifucculty);
			playerTwo.IsMine = false;
			this.players.Add(playerTwo);

			foreach(Player player in this.players) {
				player.reset();
				player.addEventListener(PlayerEvent.ANSWERED_QUESTION, OnPlayerAnsweredQuestion);
				player.addEventListener(PlayerEvent.ASKED_QUESTION, OnPlayerAskedQuestion);
				player.addEventListener(PlayerEvent.FLIPPED_CARDS, OnPlayerFlippedCards);
			}

			for(int c=0; c<cardsList.Count; c++) {
				Board3D.Instance.Cards[c].Card = cardsList[c];
			}

            HUDController.Instance.cardSelect.gameObject.SetActive(true);
            CardSelection.Instance.Reset();
            CardSelection.Instance.Initialize();
        }
		else if(this.CurrentGameMode == GameMode.MULTI_PLAYER) {
			Debug.Log("[GameMechanics] -> Game Initialize.");
            // Every client sorts its copy of the Photon player list by ID, so players holds the
            // same order everywhere and the 0 or 1 sent by SetPlayerTurn means the same player on
            // each client.
            PhotonPlayer[] playerArray = PhotonNetwork.playerList.Clone() as PhotonPlayer[];
            System.Array.Sort( playerArray, (p1,p2)=> p1.ID.CompareTo(p2.ID));
            foreach(PhotonPlayer networkPlayer in playerArray) {
				Player player = new Player(networkPlayer.name, new CardBoard(CloneCards(GameMechanics.Instance.cardsList)));
				player.NetworkPlayer = networkPlayer;
				player.IsMine = networkPlayer == PhotonNetwork.player;
				GameMechanics.Instance.players.Add(player);
				player.addEventListener(PlayerEvent.ANSWERED_QUESTION, GameMechanics.Instance.OnPlayerAnsweredQuestion);
				player.addEventListener(PlayerEvent.ASKED_QUESTION, GameMechanics.Instance.OnPlayerAskedQuestion);
				player.addEventListener(PlayerEvent.FLIPPED_CARDS, GameMechanics.Instance.OnPlayerFlippedCards);
                // Only the master client draws from its deck, sending one face card per player,
                // two in ADVANCED, to every client by RPC.
                if (PhotonNetwork.isMasterClient)
                {
                    Card card = GameMechanics.Instance.pickUniqueCard();
                    NetworkEvents.Instance.photonView.RPC("PlayerFaceCard", PhotonTargets.All, player.name, card.Id, card.Name, card.PhysicalFeatures);
                    if (GameMechanics.Instance.CurrentGameDifucculty == GameDificulty.ADVANCED)
                    {
                        card = GameMechanics.Instance.pickUniqueCard();
                        NetworkEvents.Instance.photonView.RPC("PlayerFaceCard", PhotonTargets.All, player.name, card.Id, card.Name, card.PhysicalFeatures);
                    }
                }
			}
			
			for(int c=0; c<cardsList.Count; c++) {
				Board3D.Instance.Cards[c].Card = cardsList[c];
			}
			if(PhotonNetwork.isMasterClient) {
                NetworkEvents.Instance.photonView.RPC("SetPlayerTurn", PhotonTargets.All, UnityEngine.Random.Range(0, 2));
			}
            HUDController.Instance.cardSelect.gameObject.SetActive(true);
            CardSelection.Instance.Reset();
            CardSelection.Instance.Initialize();
        }
	}

	/// <summary>
	/// args[0] is the asking Player and args[1] the Question, which is stored as asked on that
	/// player and as received on the other.
	/// </summary>
	public void OnPlayerAskedQuestion(params System.Object[] args) {
		this.stopTimeCounter();
		var player = args[0] as Player;
		player.questionAsked = args[1] as Question;
		var opponent = this.players.Find(item => item != args[0] as Player);
		opponent.questionReceived = args[1] as Question;

		// A name guess made while the turn player is flipping cards switches both states to asking
		// and answering in place, keeping the turn index and restarting the timer. Any other
		// question passes the turn through nextTurn.
		if(PlayerTurn.CurrentState == PlayerState.FLIPPING_CARDS && args[1] is QuestionName)
		{
			Debug.Log("[GAMEMECHANICS -> FORCE CHANGE STATE]");
			PlayerTurn.CurrentState = PlayerState.ASKING;
			Opponent.CurrentState = PlayerState.ANSWERING;
			this.startTimeCounter();
		}
		else
		{
			this.nextTurn();
		}
	}

    public void setExtraQuestion()
    {
		if (this.CurrentGameMode == GameMode.MULTI_PLAYER)
		{
            PlayerTurn.askExtraQuestion();

        }
		else
		{
			PlayerTurn.CurrentState = PlayerState.ASKING;
			Opponent.CurrentState = PlayerState.WAITING_QUESTION;
			PlayerTurn.hasExtraQuestion = true;
		}
    }

	/// <summary>
	/// args[0] is the answering Player and args[1] the yes or no answer, stored as sent on that
	/// player and as received on the other.
	/// </summary>
	public void OnPlayerAnsweredQuestion(params System.Object[] args) {
		this.stopTimeCounter();
		var player = args[0] as Player;
		player.answerSent = (bool) args[1];
		var opponent = this.players.Find(item => item != args[0] as Player);
		opponent.answerReceived = (bool) args[1];
		Debug.Log("[GAME MECHANICS] -> OnPlayerAnsweredQuestion");
		// The opponent counts as the asker only when it holds a question with non-empty text;
		// otherwise the turn player does.
		Player whoAsked = Opponent.questionAsked == null 
						? PlayerTurn 
						: string.IsNullOrEmpty(Opponent.questionAsked.QuestionText) 
							? PlayerTurn
							: Opponent;

        Player otherPlayer = this.players.Find(item => item.name != whoAsked.name);

		Debug.Log("[GAME MECHANICS -> OnPlayerAnsweredQuestion whoAsked: ] " + whoAsked.name);
		Debug.Log("[GAME MECHANICS -> OnPlayerAnsweredQuestion otherPlayer: ] " + otherPlayer.name);

        if (whoAsked.questionAsked is QuestionName) {
			bool isCorrect = true;
			// NORMAL checks only the other player's first card; ADVANCED needs every card, and
			// with no cards isCorrect stays true.
			if(Instance.CurrentGameDifucculty == GameDificulty.NORMAL) {
				isCorrect = (whoAsked.questionAsked as QuestionName).Name.Contains(otherPlayer.Cards[0].Name);
			} else {
				foreach(Card card in otherPlayer.Cards) {
					isCorrect &= (whoAsked.questionAsked as QuestionName).Name.Contains(card.Name);
				}
			}

			// A right guess scores for the asker and a wrong one for the other player; the score
			// is then checked against the win limit.
			if(isCorrect) {
				whoAsked.Score ++;
				if(GameMechanics.PlayerScored != null) {
					GameMechanics.PlayerScored(whoAsked);
				}
			}
			else {
				otherPlayer.Score ++;
				if(GameMechanics.PlayerScored != null) {
					GameMechanics.PlayerScored(otherPlayer);
				}
			}
			this.checkVictoryCondition();
		}
		else {
			Debug.Log("[GAME MECHANICS ->  QUESTION IS PHYSICAL]");
            Debug.Log("[GAME MAVHANICS ->] QUESTION RECEIVED: " + Opponent.answerReceived);
			whoAsked.analyseAnswer(Opponent.answerReceived);
			this.nextTurn();
		}
	}

	public void OnPlayerFlippedCards(params System.Object[] args) {
		this.stopTimeCounter();
		this.nextTurn();
	}

	/// <summary>
	/// PlayerTurn is checked first, so if both held 3 or more the turn player would win.
	/// </summary>
	public void checkVictoryCondition() {
		if(PlayerTurn.Score >= 3) {
			endMatch(PlayerTurn);
		}
		else if(Opponent.Score >= 3) {
			endMatch(Opponent);
		}
		else {
			return;
		}
	}

	/// <summary>
	/// Rebuilds the deck with new Card objects from cardsList so every catalogue card can be dealt
	/// again. It then resets players, the 3D board and the UI, and in multiplayer the master client
	/// deals fresh face cards and picks a new first turn.
	/// </summary>
	public void reset() {
		Debug.Log("[GAME MECHANICS] -> RESET INIT");
		HUDController.Instance.closeWindow();
		HUDController.Instance.advancedQuestionQueue.Clear();
		HUDController.Instance.setHudEnabled(false);
		PowerUpsController.Instance.reset();
		ImReady = false;
		AllPlayersReady = false;
		this.stopTimeCounter();
		this.deck = new List<Card>();
		foreach(Card card in cardsList) {
			deck.Add(new Card(card.Id, card.Name, card.PhysicalFeatures));
		}
		foreach(Player player in players) {
			player.reset();
		}
		Board3D.Instance.reset();
		if(CurrentGameMode == GameMode.SINGLE_PLAYER && this.players.Count > 0) {
            // block user's click then the match has not started yet
            ClickBlocker.Instance.setBlocked(true);
            HUDController.Instance.cardSelect.gameObject.SetActive(true);
            CardSelection.Instance.Reset();
            CardSelection.Instance.Initialize();
        }
        else if(CurrentGameMode == GameMode.MULTI_PLAYER) {
            Debug.Log("[GAME MECHANICS] -> RESET IS MULTIPLAYER");
            // block user's click then the match has not started yet
            ClickBlocker.Instance.setBlocked(true);
            if (PhotonNetwork.isMasterClient)
            {
                Debug.Log("[GAME MECHANICS] -> RESET IS MASTER CLIENT");
                Instance.ImReady = false;
                Instance.AllPlayersReady = false;
                foreach (Player player in GameMechanics.Instance.players)
                {
                    Card card = GameMechanics.Instance.pickUniqueCard();
                    NetworkEvents.Instance.photonView.RPC("PlayerFaceCard", PhotonTargets.All, player.name, card.Id, card.Name, card.PhysicalFeatures);
                    if (GameMechanics.Instance.CurrentGameDifucculty == GameDificulty.ADVANCED)
                    {
                        card = GameMechanics.Instance.pickUniqueCard();
                        NetworkEvents.Instance.photonView.RPC("PlayerFaceCard", PhotonTargets.All, player.name, card.Id, card.Name, card.PhysicalFeatures);
                    }
                }
                NetworkEvents.Instance.photonView.RPC("SetPlayerTurn", PhotonTargets.All, UnityEngine.Random.Range(0, 2));
            }
        }
	}

	public void resetDeckToSort() {
		this.deck = new List<Card>();
		foreach(Card card in this.cardsList) {
			this.deck.Add(new Card(card.Id, card.Name, card.PhysicalFeatures));
		}
	}

	/// <summary>
	/// Removing the chosen card keeps it from being dealt twice until the deck is rebuilt; two
	/// players in ADVANCED take four cards per deal. On an empty deck Random.Range(0, 0) returns 0
	/// and the indexing throws.
	/// </summary>
	public Card pickUniqueCard() {
		int cardIndex = UnityEngine.Random.Range(0, this.deck.Count);
		Card randomCard = this.deck[cardIndex];
		this.deck.RemoveAt(cardIndex);
		return randomCard;
	}

	/// <summary>
	/// The first call picks 0 or 1; later calls add one and let PlayerTurnIndex wrap. With two
	/// players and firstPlayerIndex 1, the value 2 is stored as 0 and copied back, so the starting
	/// player alternates between rounds.
	/// </summary>
	private void setPlayerTurn() {
		if (this.firstPlayerIndex == -1) {
			this.firstPlayerIndex = UnityEngine.Random.Range(0, 2);
		}
		else {
			this.firstPlayerIndex ++;
		}
		this.PlayerTurnIndex = this.firstPlayerIndex;
		this.firstPlayerIndex = this.PlayerTurnIndex;
	}

	/// <summary>
	/// BoardReady fires before PlayersReady. In multiplayer the turn index comes from the
	/// SetPlayerTurn RPC. startTimeCounter then reads ASKING from PlayerTurn and applies the ask
	/// limit.
	/// </summary>
	public void startRound() {
        //  all players are ready to play.
        ClickBlocker.Instance.setBlocked(false);

        this.ImReady = false;
		this.AllPlayersReady = false;
		if (GameMechanics.BoardReady != null) {
			GameMechanics.BoardReady();
		}
		if (GameMechanics.PlayersReady != null) {
			GameMechanics.PlayersReady();
		}
		if (this.CurrentGameMode == GameMode.SINGLE_PLAYER)
		{
			this.setPlayerTurn();
		}
		this.AlarmTime = Constants.MAX_TIME_TO_ASK;
		this.setPlayerState(Opponent, PlayerState.WAITING_QUESTION);
		this.setPlayerState(PlayerTurn, PlayerState.ASKING);
		this.startTimeCounter();
	}
	
	public void OnExitGame() {
		this.stopTimeCounter();
		// The computer's delayed actions would otherwise run on the emptied players.
		this.StopAllCoroutines();
		// Replacing the list leaves PlayerTurn, Opponent and MyPlayer without players until
		// initializeGame adds new ones.
		this.players = new List<Player>();
		Board3D.Instance.setBoardEnabled(false);
		HUDController.Instance.setHudEnabled(false);
		CardSelection.Instance.Reset();
		HUDController.Instance.cardSelect.gameObject.SetActive(false);
	}

	/// <summary>
	/// Listeners learn the winner before any coin debit, which happens only for the local player
	/// while the service is active.
	/// </summary>
	private void endMatch(Player winner) {
		this.stopTimeCounter();
		if (GameMechanics.PlayerWin != null) {
			GameMechanics.PlayerWin(winner);
		}

		if(winner == MyPlayer) {
			if ( EvleVioService.Instance.isActive ) {
				EvleVioService.Instance.BonusCoinsDebit( matchBonus );
			}
		}
	}

	/// <summary>
	/// The time limit follows the turn player's state, and states without a case keep the previous
	/// AlarmTime. The IsInvoking check keeps a single repeating tick, which first runs after one
	/// second and then every second.
	/// </summary>
	private void startTimeCounter() {
		switch (PlayerTurn.CurrentState)
		{
			case PlayerState.ASKING:
			case PlayerState.WAITING_ANSWER:
				this.AlarmTime = Constants.MAX_TIME_TO_ASK;
				break;
			case PlayerState.ANSWERING:
			case PlayerState.WAITING_QUESTION:
				this.AlarmTime = Constants.MAX_TIME_TO_ANSWER;
				break;
			case PlayerState.FLIPPING_CARDS:
				this.AlarmTime = Constants.MAX_TIME_TO_FLIP;
				break;
		}
		this.startTime = System.DateTime.Now;
		if(!this.IsInvoking("countTurnTime")) {
			this.InvokeRepeating("countTurnTime", 1, 1);
		}
	}

	/// <summary>
	/// turnTimer is zeroed only here, so the handlers and timeOut call this before the counter
	/// restarts.
	/// </summary>
	public void stopTimeCounter() {
		this.turnTimer = 0;
		this.CancelInvoke("countTurnTime");
	}

	/// <summary>
	/// turnTimer counts ticks and listeners get the seconds left; for example, AlarmTime 30 after 5
	/// ticks sends 25. The timeout itself is decided by wall-clock time since startTime.
	/// </summary>
	private void countTurnTime() {
		this.turnTimer ++;
		if(GameMechanics.TimeIncrement != null) {
			GameMechanics.TimeIncrement(AlarmTime - turnTimer);
		}

		if(System.DateTime.Now >= this.startTime.AddSeconds(this.AlarmTime)) {
			this.timeOut();
		}
	}

	/// <summary>
	/// An expired ask hands asking to the opponent and then advances the index, so that opponent
	/// becomes PlayerTurn in the ASKING state. The remaining states step both players forward
	/// before the index moves.
	/// </summary>
	private void timeOut() {
		this.stopTimeCounter();
		switch (PlayerTurn.CurrentState)
		{
			case PlayerState.ASKING:
				this.setPlayerState(PlayerTurn, PlayerState.WAITING_QUESTION);
				this.setPlayerState(Opponent, PlayerState.ASKING);
				break;
			case PlayerState.ANSWERING:
				PlayerTurn.answerQuestion(Opponent.questionAsked);
				return;	// The turn will change after the answer
			case PlayerState.WAITING_QUESTION:
				PlayerTurn.nextState();
				Opponent.nextState();
				break;
			default:
				PlayerTurn.nextState();
				Opponent.nextState();
				break;
		}
		this.PlayerTurnIndex ++;
		this.startTimeCounter();
	}

	private void setPlayerState(Player player, PlayerState state) {
		player.CurrentState = state;
	}

	/// <summary>
	/// Both states step forward before the index moves, so startTimeCounter takes its limit from
	/// the new turn player's state; the index change also raises TurnChanged.
	/// </summary>
	private void nextTurn () {
		Opponent.nextState();
		PlayerTurn.nextState();
		this.PlayerTurnIndex ++;
		this.startTimeCounter();
	}

	//RECUPERADOR DE EVENTOS DISTRIBUIDOR
	public static bool addEventListener(GameMechanicsEvent type, GameEventHandler listener){
		bool r = false;
		switch (type) {
			case GameMechanicsEvent.BOARD_READY:
				GameMechanics.BoardReady += listener;
			break;
			case GameMechanicsEvent.TURN_CHANGED:
				GameMechanics.TurnChanged += listener;
			break;
			case GameMechanicsEvent.TIME_INCREMENT:
				GameMechanics.TimeIncrement += listener;
			break;
			case GameMechanicsEvent.PLAYERS_READY:
				GameMechanics.PlayersReady += listener;
			break;
			case GameMechanicsEvent.PLAYER_SCORED:
				GameMechanics.PlayerScored += listener;
			break;
			case GameMechanicsEvent.PLAYER_VICTORY:
				GameMechanics.PlayerWin += listener;
			break;
		}
		return r;
	}

	/// <summary>
	/// Values at or past players.Count wrap to 0, so with two players 1 + 1 stores 0. Smaller
	/// values, including the initial -1, are stored as given, and every set raises TurnChanged.
	/// </summary>
	public int PlayerTurnIndex {
		get { return this.playerTurnIndex; }
		set {
			this.playerTurnIndex = ((value >= players.Count) ? 0 : value);
			if(GameMechanics.TurnChanged != null) {
				GameMechanics.TurnChanged();
			}
		}
	}

	public Player PlayerTurn {
		get { return players[this.PlayerTurnIndex]; }
	}

	/// <summary>
	/// Takes the next slot with wrap-around, so an index of -1 gives players[0], and with two
	/// players it is always the player not in turn.
	/// </summary>
	public Player Opponent {
		get { 
			int index = ((this.playerTurnIndex + 1) >= players.Count) 
						? 0
						: this.playerTurnIndex + 1;
			return players[index];
		}
	}

	public Player MyPlayer {
		get { return players.Find(item => item.IsMine);	}
	}

	public Question getQuestionById(int questionId) {
		return questionList.Find(item => item.QuestionId == questionId);
	}

	/// <summary>
	/// Returns the catalogue Card itself, not a copy, or null when no name matches.
	/// </summary>
	public Card getCardByCharName(string name) {
		return cardsList.Find(item => item.Name == name);
	}

	public IEnumerator waitAndExecute(float time, Action method) {
		yield return new WaitForSeconds(time);
		method();
	}

	/// <summary>
	/// Clones every card, face-down flag included, so the copy and the source share no Card
	/// objects.
	/// </summary>
	private List<Card> CloneCards(List<Card> cardsCollection) {
		List<Card> newCollection = new List<Card>();
		foreach(Card card in cardsCollection) {
			newCollection.Add(card.Clone());
		}
		return newCollection;
	}
}
