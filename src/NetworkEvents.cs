using UnityEngine;

using System;

/// <summary>
/// All RPCs here are sent and received through this object's PhotonView.
/// </summary>
[RequireComponent(typeof(PhotonView))]
public class NetworkEvents : Photon.MonoBehaviour {
	
	#region singleton:NetworkEvents
	private static NetworkEvents instance;
	public static NetworkEvents Instance{
		get {
	        if (!instance)
	        {
	            instance = (NetworkEvents)FindObjectOfType(typeof(NetworkEvents));
	        }
	        return instance;
		}
	}
	
	public NetworkLogLevel LogLevel;
	#endregion
	
	/// <summary>
    /// Evento de inicialização do jogo.
    /// </summary>
	public static event NetworkDataEventHandler OnInitialize;

    /// <summary>
    /// Evento de inicialização do round
    /// </summary>
    public static event SessionEventHandler OnStartRound;
	
	#region RPCs
	
	#region RPCs(Pregame)

    /// <summary>
    /// RPC para avisar do inicio do jogo.
    /// </summary>
	[RPC]
	public void StartGame(){
		if (LogLevel == NetworkLogLevel.Full || LogLevel == NetworkLogLevel.Informational)
        {
            Debug.Log("[NetworkEvents] -> Game Started.");
        }
		UIController.Instance.toggleInGameLoading(true);
		// The master deals the face cards as it starts, so it starts after the others have made their players.
		Invoke("StartGameAssync", PhotonNetwork.isMasterClient ? 1.0f : 0.1f);
	}

    
	/// <summary>
	/// Called through Invoke by its name string, so renaming it needs the string in StartGame
	/// changed too.
	/// </summary>
	public void StartGameAssync()
    {
        //Disparo o evento para começar o jogo.
		UIController.Instance.FSM.SendEvent("OnStartGame");
	}

    /// <summary>
    /// Inicio do Round 
    /// </summary>
	[RPC]
	private void SetPlayerTurn(int playerTurnIndex){
		if (LogLevel == NetworkLogLevel.Full || LogLevel == NetworkLogLevel.Informational)
        {
            Debug.Log("[NetworkEvents] -> SetPlayerTurn");
        }
		
		GameMechanics.Instance.PlayerTurnIndex = playerTurnIndex;
	}
	
	#endregion
	
	#region RPCs(Ingame)
	/// <summary>
    /// RPC para avisar de que o jogador leva outra pergunta.
    /// </summary>
	[RPC]
	private void extraQuestion(string playerName){
		// Players are matched by name; with two players, the opponent is whichever one has a
		// different name. A name not in the list gives null, and the Debug.Log below throws.
		Player player = GameMechanics.Instance.players.Find(item => item.name == playerName);
		Player oponent = GameMechanics.Instance.players.Find(item => item.name != playerName);
		
		Debug.Log ("[NetworkEvents] -> Extra question " + player.name);
		//Declara que o player tem uma resposta extra e que está perguntando
		player.hasExtraQuestion = true;
		player.CurrentState = PlayerState.ASKING;
		//Declara que o outro player está esperando a pergunta.
		oponent.CurrentState = PlayerState.WAITING_QUESTION;
		
	}

    /// <summary>
    /// RPC para pegar a face de cada carta de um jogador, a cada carta sorteada.
    /// </summary>
    /// <param name="playerName">Nome do jogador ao qual as cartas pertencem.</param>
    /// <param name="cardId">Identificador da carta movimentada.</param>
    /// <param name="cardName">Nome da carta movimentada.</param>
    /// <param name="physicalFeatures">Características da carta, para fazer comparações de perguntas.</param>
	[RPC]
	private void PlayerFaceCard(string playerName, int cardId, string cardName, int physicalFeatures){
		Card newCard = new Card(cardId, cardName, physicalFeatures);
		
		Player playerChangedCard = GameMechanics.Instance.players.Find(item => item.name == playerName);
		if(playerChangedCard != null){
			if (LogLevel == NetworkLogLevel.Full || LogLevel == NetworkLogLevel.Informational)
			{
				Debug.Log("[NetworkEvents] -> PlayerFaceCard of player " + playerName + " = " + cardName);
			}
			if(playerChangedCard.IsMine){
				// The face slot is picked before the card is added: the first card goes to
				// CardFaces[0], the second to CardFaces[1].
				Board3D.Instance.CardFaces[playerChangedCard.cards.Count].Card = newCard;
			}
			//Callbacks do jogador
			playerChangedCard.Cards.Add(newCard);
			// In NORMAL the selection panel opens after every dealt card; in ADVANCED only after
			// the second one.
			if(GameMechanics.Instance.CurrentGameDifucculty == GameDificulty.NORMAL){
				HUDController.Instance.cardSelect.gameObject.SetActive(true);
				CardSelection.Instance.Initialize();
			}
			else if(GameMechanics.Instance.CurrentGameDifucculty == GameDificulty.ADVANCED && playerChangedCard.Cards.Count == 2){
				HUDController.Instance.cardSelect.gameObject.SetActive(true);
				CardSelection.Instance.Initialize();
			}
		}
	}

    /// <summary>
    /// RPC para indicar que o round deve começar.
    /// </summary>
	[RPC]
	private void StartRound(){
		if (LogLevel == NetworkLogLevel.Full || LogLevel == NetworkLogLevel.Informational)
        {
            Debug.Log("[NetworkEvents] -> StartRound");
        }
		
		// Game state is advanced before OnStartRound fires, so subscribers see the new round.
		GameMechanics.Instance.startRound();
        
        // Disparo o evento de startRound.
        if (OnStartRound != null)
        {
            OnStartRound();
        }
	}

    /// <summary>
    /// RPC para recever a pergunta realizada pelo pesonagem, para que haja a caida de cartas.
    /// </summary>
    /// <param name="senderName">Nome do jogador que realiza a pegunta.</param>
    /// <param name="questionId">Identificador da pergunta que está sendo realizada.</param>
    /// <param name="questionText">Texto que escreve a pergunta.</param>
    /// <param name="questionPhysicalFeature">Característica da carta perguntada.</param>
	[RPC]
	private void ReceiveQuestionPhysicalFeature(string senderName, int questionId, string questionText, int questionPhysicalFeature){
		Player player = GameMechanics.Instance.players.Find(item => item.name == senderName);
		// The feature arrives as an int and is cast to PhysicalFeatures without a range check.
		player.questionAsked = new QuestionPhysicalFeature(questionId , questionText, (PhysicalFeatures) questionPhysicalFeature);
		
		if (LogLevel == NetworkLogLevel.Full || LogLevel == NetworkLogLevel.Informational)
		{
			Debug.Log("[NetworkEvents] -> ReceiveQuestionName of player " + player.name + " | Ask: " + player.questionAsked.QuestionText + " | Name: " + ((QuestionPhysicalFeature)player.questionAsked).PhysicalFeature);
		}
		
		player.askAQuestion();
	}

    /// <summary>
    /// RPC para recever a pergunta realizada pelo pesonagem, para que haja a caida de cartas.
    /// </summary>
    /// <param name="senderName">Nome do jogador que realiza a pergunta.</param>
    /// <param name="questionText">Texto que escreve a pergunta.</param>
    /// <param name="questionName">Nome da carta sorteada.</param>
	[RPC]
	private void ReceiveQuestionName(string senderName, string questionText, string questionName){
		Player player = GameMechanics.Instance.players.Find(item => item.name == senderName);
		player.questionAsked = new QuestionName(questionText, questionName);
		
		if (LogLevel == NetworkLogLevel.Full || LogLevel == NetworkLogLevel.Informational)
		{
			Debug.Log("[NetworkEvents] -> ReceiveQuestionName of player " + player.name + " | Ask: " + player.questionAsked.QuestionText + " | Name: " + ((QuestionName)player.questionAsked).Name);
		}
		
		player.askAQuestion();
	}

    /// <summary>
    /// Envia para o jogador que faz a pergunta a sua resposta, com base na sua característica.
    /// </summary>
    /// <param name="senderName">Nome do jogador que recebe a pegunta.</param>
	[RPC]
	private void ReceiveAnswer(string senderName){
		Player sender = GameMechanics.Instance.players.Find(item => item.name == senderName);
		// Player != compares names, so this finds the player whose name is not senderName.
		Player player = GameMechanics.Instance.players.Find(item => item != sender);
		
		if (LogLevel == NetworkLogLevel.Full || LogLevel == NetworkLogLevel.Informational)
		{
			Debug.Log("[NetworkEvents] -> ReceiveAnswer of player " + sender.name + " | Question to answer: " + player.questionAsked + " of player " + player.name);
		}
		
		// The sender answers the question stored on the other player, the one who asked it.
		sender.answerQuestion(player.questionAsked);
	}

    /// <summary>
    /// Quando o jogador termina a queda de cartas, 
    /// somente a quantidade de cartas levantadas é sicronizada entre os jogadores.
    /// </summary>
    /// <param name="senderName">Nome do jogador que está jogando.</param>
    /// <param name="upCards">Quantidade que carta que não caíram.</param>
	[RPC]
	private void ReceiveFinishFlip(string senderName, int upCards){
		if (LogLevel == NetworkLogLevel.Full || LogLevel == NetworkLogLevel.Informational)
        {
			Debug.Log("[NetworkEvents] -> ReceiveFinishFlip of player " + senderName);
        }
		 
		Player player = GameMechanics.Instance.players.Find(item => item.name == senderName);
		// Only the count of cards still standing is synced; which cards fell stays local to each
		// client.
		player.finishFlipping(upCards);	


	}

    /// <summary>
    /// RCP para realizar o reset dos clientes remotos.
    /// </summary>
	[RPC]
	public void Reset(){
		GameMechanics.Instance.reset();
	}
		
	#endregion

    #region RPC(user Login)

    /// <summary>
    /// RPC PARA:
    /// Quando o jogador entra na partida, ele envia um para todos os outros e solicita qual plataforma
    /// eles estão rodando sua aplicação. 
    /// </summary>
    /// <param name="info">Informação do player que enviou o RPC.</param>.
    [RPC]
    private void RequestPlataform(PhotonMessageInfo info)
    {
        if (LogLevel == NetworkLogLevel.Full || LogLevel == NetworkLogLevel.Informational)
        {
            Debug.Log("[NetworkEvents] -> Player name " + info.sender.name + " requesting type of your platform.");
        }
        // The reply goes only to the player who asked, not to the whole room.
        photonView.RPC("ResponsePlataform", info.sender, Constants.Plataform);
    }

    /// <summary>
    /// RPC PARA
    /// Envia a plataforma que o jogador está jogando para o jogador que requisitou esse método.
    /// </summary>
    /// <param name="info">Informação do player que requisitou.</param>
    [RPC]
    private void ResponsePlataform(String plataform, PhotonMessageInfo info)
    {
        if (LogLevel == NetworkLogLevel.Full || LogLevel == NetworkLogLevel.Informational)
        {
            Debug.Log("[NetworkEvents] -> Receiving plataform type = "+plataform+" of Player name " + info.sender.name );
        }

        // Replies from players missing from the lobby list are dropped.
        if (UIController.Instance.LobbyPlayerList.ContainsKey(info.sender.name))
        {
            UIController.Instance.LobbyPlayerList[info.sender.name].SetPlataform(plataform);
        }
    }

    #endregion

    #region RPC(User Lobby)

    /// <summary>
    /// Avisa ao cliente que ele foi kickado.
    /// </summary>
    [RPC]
    private void Kick()
    {
        if (LogLevel == NetworkLogLevel.Full || LogLevel == NetworkLogLevel.Informational)
        {
            Debug.Log("[NetworkEvents] -> You has be kicked.");
        }
        // Leaving triggers OnLeftRoom on Client, which passes it on to its listeners.
        PhotonNetwork.LeaveRoom();
    }

    /// <summary>
    /// Os usuarios mostram que estão prontos para começar o round.
    /// </summary>
    [RPC]
    private void ImReady()
    {
        if (LogLevel == NetworkLogLevel.Full || LogLevel == NetworkLogLevel.Informational)
        {
            Debug.Log("[NetworkEvents] -> Client ready.");
        }
        // This notice comes from the other client. StartRound is sent only by a client that is
        // already ready when it arrives.
        GameMechanics.Instance.AllPlayersReady = true;
        if (GameMechanics.Instance.ImReady)
        {
            photonView.RPC("StartRound", PhotonTargets.All);
        }
    }

	[RPC]
    private void ImReset()
    {
        if (LogLevel == NetworkLogLevel.Full || LogLevel == NetworkLogLevel.Informational)
        {
            Debug.Log("[NetworkEvents] -> Client reset.");
        }
        GameMechanics.Instance.AllPlayersReady = true;

        if (GameMechanics.Instance.ImReady)
        {
			Debug.Log("[NetworkEvents] -> RPC RESET EVENT");
            // Run on the master client, these two calls reach every client once, the master
            // included.
            photonView.RPC("Reset", PhotonTargets.Others);
			photonView.RPC("Reset", PhotonTargets.MasterClient);
        }
        if (LogLevel == NetworkLogLevel.Full || LogLevel == NetworkLogLevel.Informational)
        {
            Debug.Log("[NetworkEvents] -> Client reset ends.");
        }
    }

    #endregion
	
	#endregion
}
