/*
 * Holds one participant's cards, the questions it asked, its turn state and its score, plus four
 * events that other code joins through addEventListener. State moves through a six-step cycle in
 * nextState, and every CurrentState assignment raises CHANGED_STATE. Network RPCs call
 * askAQuestion, answerQuestion and finishFlipping, which record data and raise the matching
 * events. Players compare equal by name, which ReceiveAnswer relies on when it finds the other
 * player with !=.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
[SerializePrivateVariablesAttribute]
public class Player{
	
	private int playerId;
	public string name = string.Empty;
	/// <summary>
	/// Shared by all instances. The constructor increments it and reset never touches it, so ids
	/// follow construction order and are not reused.
	/// </summary>
	private static int playerCount = 0;
	private PhotonPlayer networkPlayer;
	protected CardBoard board;

	public List<Card> cards = new List<Card>();
	protected List<Question> questions = new List<Question>();
	private List<Question> questionsAked = new List<Question>();
	
	public bool isFirstQuestion = true;
	private bool isPlayerTurn;
	public bool hasExtraQuestion = false;
	
	private bool isMine;
	
	protected PlayerState currentState;
	
	protected int score;
	
	protected event PlayerEventHandler PlayerAskedQuestion;
	protected event PlayerEventHandler PlayerAnsweredQuestion;
	protected event PlayerEventHandler PlayerFlippedCards;
	protected event PlayerEventHandler PlayerChangedState;
	
	public Question questionAsked;
	public Question questionReceived;
	public bool answerSent = false;
	public bool answerReceived;
	
	public PhotonPlayer NetworkPlayer{
		get{return networkPlayer;}
		set{networkPlayer = value;}
	}
	
	public List<Question> QuestionsAked{
		set{ questionsAked = value;}
		get { return questionsAked;}
	}
		
	public Player(string name, CardBoard board){
		// With playerCount at 0, the first player gets id 1 and playerCount becomes 1.
		this.playerId = playerCount += 1;
		this.name = name;
		this.board = board;
	}
	
	public virtual void reset(){
		board.reset();
		
		isFirstQuestion = true;
		cards.Clear();
		questionsAked.Clear();
		
		// In single player, cards are dealt here. In multiplayer they arrive through the
		// PlayerFaceCard RPC instead.
		if(GameMechanics.Instance.CurrentGameMode == GameMode.SINGLE_PLAYER){
			Card card1 = GameMechanics.Instance.pickUniqueCard();
			cards.Add(card1);
			// Only the local player's cards go to the face displays: slot 0 for the first card
			// and, in ADVANCED, slot 1 for the second.
			if(IsMine)
				Board3D.Instance.CardFaces[0].Card = card1;
			if(GameMechanics.Instance.CurrentGameDifucculty == GameDificulty.ADVANCED){
				Card card2 = GameMechanics.Instance.pickUniqueCard();
				cards.Add(card2);
				if(IsMine)
					Board3D.Instance.CardFaces[1].Card = card2;
			}
		}
	}
	
	public int Score{
		get{ return this.score;}
		set{ score = value;
			Debug.Log("Jogador: " + this.PlayerId + " Score: " + value);}
	}
	
	public int PlayerId{
		get{ return this.playerId;}
	}
	
	public bool IsMine{
		get{ return this.isMine;}
		set{ isMine = value;}
	}
	
	public List<Card> Cards{
		get {return this.cards;}
	}
	
	public CardBoard Board{
		get {return this.board;}
	}
	
	public List<Question> Questions{
		get {return this.questions;}
		set{questions = value;}
	}
	
	public void nextState(){
		// A state not listed below is left unchanged.
		switch (this.CurrentState){
		case PlayerState.ASKING: this.CurrentState = PlayerState.WAITING_ANSWER; break;
		case PlayerState.ANSWERING: this.CurrentState = PlayerState.WAITING_OPPONENT_FLIP; break;
		// The asker's round ends here, and its question is cleared before it waits for the
		// opponent's question.
		case PlayerState.FLIPPING_CARDS: this.questionAsked = null; this.CurrentState = PlayerState.WAITING_QUESTION; break;
		// Entering FLIPPING_CARDS uses up any extra question granted through askExtraQuestion.
		case PlayerState.WAITING_ANSWER: this.hasExtraQuestion = false; this.CurrentState = PlayerState.FLIPPING_CARDS; break;
		case PlayerState.WAITING_QUESTION: this.CurrentState = PlayerState.ANSWERING; break;
		case PlayerState.WAITING_OPPONENT_FLIP: this.CurrentState = PlayerState.ASKING; break;
		}
	}
	
	public virtual PlayerState CurrentState {
		set {
			currentState = value;
			// Raised on every assignment, even when the value does not change.
			this.InvokeEvent(PlayerEvent.CHANGED_STATE, this, value);
		}
		get {return this.currentState;}
	}
	
	
	#region USADO SOMENTE PARA O OPONENTE
	public bool hasCard(int cardId){
		// Matches by card id and is true if any card has that id.
		return Cards.Find((item) => item.Id == cardId) != null;
	}
	#endregion
	
	public void finishFlipping(int upCards){
		Debug.LogWarning("Invoke finish");
		this.InvokeEvent(PlayerEvent.FLIPPED_CARDS, this, upCards);
		// Set only after the handlers run, so on the first flip the listeners still see
		// isFirstQuestion as true.
		isFirstQuestion = false;
	}
	
	public virtual void askAQuestion(){
		// The question is recorded before the event, so handlers already find it in QuestionsAked.
		this.questionsAked.Add(questionAsked);
		this.InvokeEvent(PlayerEvent.ASKED_QUESTION, this, questionAsked);
	}
	
	/// <summary>
	/// Verifica se a resposta da pergunta está correta, envia o resultado para o oponente
	/// e chama o evento correspondente.
	/// </summary>
	public virtual void answerQuestion(Question question){
		Debug.Log("[PLAYER]-> My Player Answer" + question);
		answerSent = getRightAnswer(question);
		this.InvokeEvent(PlayerEvent.ANSWERED_QUESTION, this, answerSent);
	}
	
	public bool getRightAnswer(Question question){
		bool answer = false;
		
		// Any question that is not a QuestionName is cast to QuestionPhysicalFeature.
		if(question is QuestionName){
			//No modo NORMAL não precisa interar sob a coleção de cartas E vice e versa.
			if(GameMechanics.Instance.CurrentGameDifucculty == GameDificulty.NORMAL){
				// NORMAL checks only Cards[0], so an empty Cards list throws here.
				answer = ((QuestionName) question).Name.Contains(this.Cards[0].Name);
			}
			else { answer = true;
				// Starts true and ANDs in each card, so every card's name must be in Name; with no
				// cards the answer stays true.
				foreach(Card c in this.Cards)
					answer &= ((QuestionName) question).Name.Contains(c.Name);
			}
		}
		else {
			//Object cards are not analysed!
			foreach(Card c in cards) {
				// One card with the feature is enough, and the loop stops at the first match; with
				// no cards the answer stays false.
				answer = c.hasFeature(((QuestionPhysicalFeature)question).PhysicalFeature);
				Debug.LogError("Player:getRightAnswer() -> Question " + ((QuestionPhysicalFeature)question).PhysicalFeature + " ? Answer = " + answer);
				//para encontrar a pergunta valida. Basta 1 carta sua que tenha a caracteristica perguntada.
				if(answer) break;
			}
		}
		return answer;
	}
	
	/// <summary>
	/// Analyses the answer and dispatch the corresponding event.
	/// </summary>
	public virtual void analyseAnswer(bool answer){
		answerReceived = answer;
	}
	
	public bool addEventListener(PlayerEvent type, PlayerEventHandler listener){
		bool returnBool = false;
		
		switch(type){
		// Handlers are added with +=, so registering the same listener twice makes it run twice
		// per event.
		case PlayerEvent.ASKED_QUESTION: PlayerAskedQuestion += listener; break;
		case PlayerEvent.ANSWERED_QUESTION: PlayerAnsweredQuestion += listener; break;
		case PlayerEvent.FLIPPED_CARDS: PlayerFlippedCards += listener; break;
		case PlayerEvent.CHANGED_STATE: PlayerChangedState += listener; break;
		}
		
		return returnBool;
	}
	
	public void InvokeEvent(PlayerEvent type, params System.Object[] args){
		switch(type){
		// Raised only when there are subscribers. The arguments arrive as one object array, for
		// example (this, upCards) for FLIPPED_CARDS.
		case PlayerEvent.ANSWERED_QUESTION: if(PlayerAnsweredQuestion != null) PlayerAnsweredQuestion(args); break;
		case PlayerEvent.ASKED_QUESTION: if(PlayerAskedQuestion != null) PlayerAskedQuestion(args); break;
		case PlayerEvent.FLIPPED_CARDS: if(PlayerFlippedCards != null) PlayerFlippedCards(args); break;
		case PlayerEvent.CHANGED_STATE: if(PlayerChangedState != null) PlayerChangedState(args); break;
		}
	}

	internal void askExtraQuestion() {
		this.hasExtraQuestion = true;
		// The RPC also reaches this client, where extraQuestion sets this player to ASKING and the
		// other player to WAITING_QUESTION.
		NetworkEvents.Instance.photonView.RPC("extraQuestion", PhotonTargets.All, name );
	}

    #region OBG

    public static bool operator ==(Player p1, Player p2)
    {
        // The same reference, including both null, is equal, and exactly one null is unequal.
        // Otherwise two separate objects with the same name are equal.
        if (ReferenceEquals(p1, p2))
            return true;

        // Casting to object keeps these null checks from calling this operator again.
        if ((object)p1 == null || (object)p2 == null)
            return false;

        return p1.name == p2.name;
    }

    /// <summary>
    /// Mirrors == case by case, so != is always its exact negation.
    /// </summary>
    public static bool operator !=(Player p1, Player p2)
    {
        if (ReferenceEquals(p1, p2))
            return false;

        if ((object)p1 == null || (object)p2 == null)
            return true;
		
        return p1.name != p2.name;
    }

    #endregion
}
