/*
 * Drives the whole menu and lobby interface as a finite state machine, where each state shows its
 * panel on entry and hides it on exit. Start builds every state and transition in GenerateFSM and
 * then starts the machine at Init. After that, button handlers, session events and Photon client
 * callbacks move the interface only by sending named events such as OnNext, OnLogin or OnBack, or
 * by calling MoveBack. A modal lock panel covers the screen while a network call is pending, and
 * the callback that handles the result hides it. An informative panel reports results and errors.
 * The two lobby dictionaries mirror the instantiated player and room list entries so they can be
 * found and destroyed again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIController : MonoBehaviour
{
	//Config
	public FiniteStateMachine FSM = new FiniteStateMachine("GUI StateMachine");

	//private
	private static UIController instance;
	/// <summary>
	/// Set on every registration failure path in CadastroAccepted and cleared when the informative
	/// panel is closed, so the registration-error analytics event is logged once per failed
	/// attempt.
	/// </summary>
	private bool hadRegisterError = false;
	/// <summary>
	/// Counts calls to Bonus; the bonus panel opens only on the call that brings it to exactly 38,
	/// and BonusClose resets it to 0.
	/// </summary>
	private int BounsCount = 0;

	//public
	public RoomInfo SelectedRoom;

	//GUIs

	//1. Paineis
	public UIPanel SplashPanel;
	public UIPanel inGameLoading;
	public UIPanel BuyGamePanel;
	public UIPanel InformativePanel;
	public UIPanel LockPanel;
	public UIPanel BuyCoinsPanel;
	public UIPanel EditAccountPanel;
	public UIPanel RegisterPanel;
	public UIPanel UserAccountPanel;
	public UIPanel WelcomePanel;
	public UIPanel MainScreenPanel;
	public UIPanel ModeSelectPanel;
	public UIPanel LobbyPanel;
	public UIPanel ConfirmAdvancedModePanel;
	public UIPanel InstructionsPanel;

	//2. Inputs
	public UIInput WelcomePanelEmailInput;
	public UIInput WelcomePanelPasswordInput;

	//3. Bonus
	public UIPanel BonusPanel;

	//4. Labels
	public UILabel UserAccountTorrabexs;
	public UILabel UserAccountName;
	public UILabel InformativePanelTitle;
	public UILabel InformativePanelDescription;
	public UILabel LockPanelLabel;

	//5. GameObjects
	public GameObject RegisterPanelCadastroGroup;
	public GameObject RegisterPanelDisclaimerGroup;

	//6. Register Inputs
	public UIInput RegisterPanelPasswordInput;
	public UIInput RegisterPanelEmailInput;
	public UIInput RegisterPanelNicknameInput;
	public UIInput RegisterPanelNameInput;
	public UIInput RegisterPanelConfirmPasswordInput;

	//7. Register Checks
	public UICheckbox RegisterPanelNewsletterCheck;

	//8. MainScreen
	public GameObject MainScreenShopGroup;
	public UIImageButton MainScreenAccountButton;
	public UIImageButton MainScreenPurchaseButton;
	public UIImageButton MainScreenLoginButton;
	public GameObject MainScreenTorrabexsGroup;
	public UILabel MainScreenTorrabexsLabel;

	//9. Register Inputs
	public UIInput UserEditPanelPasswordInput;
	public UIInput UserEditPanelEmailInput;
	public UIInput UserEditPanelNicknameInput;
	public UIInput UserEditPanelNameInput;
	public UIInput UserEditPanelConfirmPasswordInput;

	//10. Register Checks
	public UICheckbox UserEditPanelNewsletterCheck;

	//11. Lobby
	public Transform LobbyPlayerPrefab;
	public UIGrid LobbyPlayerParent;
	public GameObject LobbyBG;
	public GameObject LobbyHome;
	public GameObject LobbyFindGame;
	public GameObject LobbyGameRoom;
	public GameObject LobbyMessage;
	public UILabel LobbyGameRoomName;
	public UILabel LobbyGameRoomUserName;
	public UILabel LobbyGameRoomPlayerAmount;
	public UILabel LobbyGameRoomMinPlayerDesc;
	public UIImageButton LobbyGameRoomStartButton;
	public Transform LobbyGameRoomPrefab;
	public UIGrid LobbyGameRoomParent;
	public UILabel LobbyGameRoomGameNotFoundLabel;

	//12. Sound
	public UICheckbox[] SoundMuteCheck;

	/// <summary>
	/// Lobby player entries keyed by Photon player name; Dictionary.Add throws if two entries share
	/// a name.
	/// </summary>
	public Dictionary<string, LobbyPlayerController> LobbyPlayerList = new Dictionary<string, LobbyPlayerController>();
	/// <summary>
	/// Room list entries keyed by room name, rebuilt from scratch on every room list update.
	/// </summary>
	public Dictionary<string, LobbyGameRoomController> LobbyGameRoomList = new Dictionary<string, LobbyGameRoomController>();
	// ## GENERAL ## //

	public static UIController Instance
	{
		get 
		{
			// Unity's object truth test also treats a destroyed component as missing, so a stale
			// reference triggers a fresh scene search; the result is null when no UIController is
			// in the scene.
			if (!instance)
			{
				instance = (UIController)FindObjectOfType(typeof(UIController));
			}
			return instance;
		}
	}

	//Method
	void Awake()
	{
		// Session outcomes come back as these events rather than as return values; each handler
		// hides the lock panel and then routes the FSM.
		Session.OnSessionStart += OnSessionStart;
		Session.OnSessionStartFailed += OnSessionStartFailed;
		Session.OnSessionDestroy += OnSessionDestroy;
		Session.OnSessionRefresh += OnSessionRefresh;
		Session.OnSessionRefreshFailed += OnSessionRefreshFailed;

		// Registers this object with the client, which the public Client_ methods below serve for
		// connection, lobby and room events.
		Client.Instance.AddListener(gameObject);
	}

	void Start()
	{
		// ## GENERATION ## //
		GenerateFSM ();
	}

	/// <summary>
	/// Only starts the login; the lock panel stays up until OnSessionStart or OnSessionStartFailed
	/// hides it.
	/// </summary>
	private void TryLogin(GameObject sender)
	{
		ToggleLockPanel(true, TextStrings.LOGIN_CONNECTING);

		//TorrabexGlobal Login
		EvleVioService.Instance.UserLogin (WelcomePanelEmailInput.text, WelcomePanelPasswordInput.text);
	}

	/// <summary>
	/// Sends a password recovery request for the typed email and, once the reply arrives, shows the
	/// server's desc text under the forgot-password title for any status value.
	/// </summary>
	private void ForgotPass(GameObject sender)
	{
		ToggleLockPanel(true, TextStrings.GENERAL_CONNECTING);

		//Password Recovery
		EvleVioService.Instance.UserForgotPass(WelcomePanelEmailInput.text, 
			delegate (WWW www) {

				// The lock panel is hidden before any branch, so a reply that does not parse to a
				// table closes the lock with no message.
				ToggleLockPanel(false, string.Empty);

				if (string.IsNullOrEmpty(www.error))
				{
					Hashtable data = EvleVioService.Instance.JSONToHashtable(www.text);
					if(data != null)
					{
						if(Convert.ToInt32(data["status"]) == 1)
						{
							ToggleInformativePanel(true, TextStrings.FORGOT_PASS_TITLE, data["desc"].ToString());
						} else {
							ToggleInformativePanel(true, TextStrings.FORGOT_PASS_TITLE, data["desc"].ToString());
						}
					}
				} else {
					// A transport error is shown with an empty title and the raw error text.
					ToggleInformativePanel(true, string.Empty, www.error);
				}
			}
			);
	}

	private void CreateAccount(GameObject sender)
	{
		FSM.SendEvent ("OnCreateAccount");
	}

	//WelcomePanel Close Button
	private void WelcomePanelClose(GameObject sender)
	{
		FSM.SendEvent ("OnClose");
	}

	//Secret code Bounus Method
	private void Bonus(GameObject sender)
	{
		// Counts every call with no upper bound; values past 38 leave the panel as it is.
		BounsCount ++;

		if (BounsCount == 38)
		{
			BonusPanel.gameObject.SetActive(true);
		}
	}

	//Secret code Bounus Close
	private void BonusClose(GameObject sender)
	{
		BounsCount = 0;
		BonusPanel.gameObject.SetActive(false);
	} 

	//Start Button
	private void Enter(GameObject sender)
	{
		FlurryLogger.Instance.logEvent ("Evlevio/Entrar", true);
		FSM.SendEvent ("OnNext");
	}

	private void SwapAccount(GameObject sender)
	{
		ToggleLockPanel(true, TextStrings.LOGOUT_CONNECTING);
		EvleVioService.Instance.UserLogOut ();
	}

	//Informative Panel Close Button
	private void InformativePanelClose(GameObject sender)
	{
		// Hiding the panel clears its title and description as well.
		ToggleInformativePanel(false, string.Empty, string.Empty);

		// Only a close that follows a failed registration logs the error event, and the flag is
		// cleared so the event is not logged again.
		if(hadRegisterError)
		{
			FlurryLogger.Instance.logEvent ("Criar conta/Aceito/Aceito/Erro");
			hadRegisterError = false;
		}
	}

	//Informative Panel Confirm Button
	private void InformativePanelConfirm(GameObject sender)
	{
		ToggleInformativePanel(false, string.Empty, string.Empty);
	}

	private void DisclaimerAccepted(GameObject sender)
	{
		FSM.SendEvent ("OnAccept");
	}

	/// <summary>
	/// Opens the privacy policy page in the external browser and logs the visit.
	/// </summary>
	private void OpenPolicy()
	{
		Application.OpenURL ("https://policies.example/politicas/");
		FlurryLogger.Instance.logEvent ("Criar conta/Politicas de privacidade");
	}

	private void DisclaimerBack(GameObject sender)
	{
		FlurryLogger.Instance.logEvent ("Criar conta/Voltar");
		FSM.MoveBack ();
	}

	/// <summary>
	/// Validates the registration form locally before calling the service: the confirmation must
	/// equal the password after trimming, and the password must then be non-empty. With both fields
	/// empty the first check passes and the second fails. The untrimmed field values are what get
	/// sent.
	/// </summary>
	private void CadastroAccepted(GameObject sender)
	{
		//Client Register
		if (RegisterPanelConfirmPasswordInput.text.Trim () == RegisterPanelPasswordInput.text.Trim ()) {

			if (RegisterPanelPasswordInput.text.Trim () != string.Empty)
			{
				ToggleLockPanel (true, TextStrings.REGISTER_CONNECTING);

				Debug.Log("RegisterPanelNameInput: " + RegisterPanelNameInput.text);

				EvleVioService.Instance.UserRegister (RegisterPanelNameInput.text, RegisterPanelNicknameInput.text,
					RegisterPanelEmailInput.text, RegisterPanelPasswordInput.text, RegisterPanelNewsletterCheck.isChecked,
					delegate(WWW www) {
					
						// Hidden first so every reply path leaves the lock panel down unless a
						// login is started below.
						ToggleLockPanel(false, string.Empty);

						if (string.IsNullOrEmpty(www.error))
						{
							Hashtable data = EvleVioService.Instance.JSONToHashtable(www.text);
							// A reply without a status key shows nothing.
							if(data != null && data.ContainsKey("status"))
							{
								if(data["status"].ToString() == "1")
								{
									FlurryLogger.Instance.logEvent ("Criar conta/Aceito/Aceito");

									ToggleLockPanel(true, TextStrings.LOGIN_CONNECTING);
									// Logs in with the same email and password before the fields
									// are cleared below; clearing first would send empty
									// credentials.
									EvleVioService.Instance.UserLogin(RegisterPanelEmailInput.text, RegisterPanelPasswordInput.text);

									RegisterPanelPasswordInput.text = string.Empty;
									RegisterPanelEmailInput.text = string.Empty;
									RegisterPanelNicknameInput.text = string.Empty;
									RegisterPanelNameInput.text = string.Empty;
									RegisterPanelConfirmPasswordInput.text = string.Empty;
									RegisterPanelNewsletterCheck.isChecked = false;
								} else {
									ToggleInformativePanel(true, TextStrings.REGISTER_FAIL, data["desc"].ToString());
									hadRegisterError = true;
								}
							}
						} else {
							ToggleInformativePanel(true, TextStrings.REGISTER_FAIL, www.error);
							hadRegisterError = true;
						}
					}
					);
			} else {
				ToggleInformativePanel(true, TextStrings.REGISTER_FAIL, TextStrings.REGISTER_FAIL_PASS_CANT_BE_EMPTY);
				hadRegisterError = true;
			}
		} else {
			ToggleInformativePanel(true, TextStrings.REGISTER_FAIL, TextStrings.REGISTER_FAIL_PASS_MUST_BE_EQUAL);
			hadRegisterError = true;
		}
	}

	//Account Panel Close
	private void CadastroBack(GameObject sender)
	{
		FlurryLogger.Instance.logEvent ("Criar conta/Aceito/Voltar");
		FSM.MoveBack ();
	}

	private void OpenInstructions(GameObject sender)
	{
		// Closes the in-game HUD window before the instructions panel tweens in.
		HUDController.Instance.closeWindow ();
		InstructionsPanel.GetComponent<TweenController> ().Toggle (true);
	}

	private void CloseInstructions()
	{
		InstructionsPanel.GetComponent<TweenController>().Toggle (false);
	}

	private void LoginPanel(GameObject sender)
	{
		FSM.SendEvent ("OnLogin");
	}

	private void PurchasePanel(GameObject sender)
	{
		FSM.SendEvent ("OnPurchase");

		FlurryLogger.Instance.logEvent ("Cara a Cara/Torrabexs");
	}

	private void UserEditPanel(GameObject sender)
	{
		FSM.SendEvent ("OnUserEdit");
		FlurryLogger.Instance.logEvent ("Cara a Cara/Conta");
	}

	/// <summary>
	/// The game mode is stored before the event, so the single-player states read it when the game
	/// starts. From the Login state the event leads to the logged-in single-player state, from
	/// LogOut to the logged-out one.
	/// </summary>
	private void MainScreenSingleplayer(GameObject sender)
	{
		GameMechanics.Instance.CurrentGameMode = GameMode.SINGLE_PLAYER;

		if (EvleVioService.Instance.IsLoggedIn) {
			FlurryLogger.Instance.logEvent ("Cara a Cara/Usuario logado/Jogo Individual");
		} else {
			FlurryLogger.Instance.logEvent ("Cara a Cara/Usuario nao logado/Jogo Individual");
		}

		//Singleplayer
		FSM.SendEvent ("OnSingleplayer");
	}

	/// <summary>
	/// From Login this reaches the mode-select Multiplayer state; from LogOut the same event goes
	/// to Welcome, so a user who is not logged in is sent to sign in first.
	/// </summary>
	private void MainScreentMultiplayer(GameObject sender)
	{
		GameMechanics.Instance.CurrentGameMode = GameMode.MULTI_PLAYER;

		if (EvleVioService.Instance.IsLoggedIn) {
			FlurryLogger.Instance.logEvent ("Cara a Cara/Usuario logado/Jogo Multijogador");
		} else {
			FlurryLogger.Instance.logEvent ("Cara a Cara/Usuario nao logado/Jogo Multijogador");
		}

		//Multiplayer
		FSM.SendEvent ("OnMultiplayer");
	}

	/// <summary>
	/// Shows the loading overlay for single player straight away, while the difficulty change and
	/// the OnNext event follow 0.1 seconds later.
	/// </summary>
	private void SetModeNormal(GameObject sender)
	{
		if(GameMechanics.Instance.CurrentGameMode == GameMode.SINGLE_PLAYER)
		{
			toggleInGameLoading(true);
		}
		
		// Invoke finds the method by its name string, so renaming setModeNormalAssync would
		// silently stop the mode change.
		Invoke ("setModeNormalAssync", 0.1f);
	}
	
	private void setModeNormalAssync()
	{
		GameMechanics.Instance.CurrentGameDifucculty = GameDificulty.NORMAL;
		
		if(GameMechanics.Instance.CurrentGameMode == GameMode.SINGLE_PLAYER)
		{
			if (EvleVioService.Instance.IsLoggedIn) {
				FlurryLogger.Instance.logEvent ("Cara a Cara/Usuario logado/Jogo Individual/Jogo Normal");
			} else {
				FlurryLogger.Instance.logEvent ("Cara a Cara/Usuario nao logado/Jogo Individual/Jogo Normal");
			}		
		}

		// From a single-player mode state OnNext enters the in-game state, whose entry calls
		// initializeGame; from the mode-select Multiplayer state it enters the lobby home.
		FSM.SendEvent ("OnNext");
	}
	
	public void toggleInGameLoading(bool enabled)
	{
		inGameLoading.gameObject.SetActive(enabled);
	}

	/// <summary>
	/// Only shows the confirmation panel; SetModeAdvanced runs when the player confirms.
	/// </summary>
	private void advancedModeConfirm(GameObject sender)
	{
		ConfirmAdvancedModePanel.GetComponent<TweenController> ().Show ();
	}

	/// <summary>
	/// Unlike the normal path, the analytics event is logged here before the delay, and the
	/// confirmation panel is hidden right away.
	/// </summary>
	private void SetModeAdvanced(GameObject sender)
	{
		if(GameMechanics.Instance.CurrentGameMode == GameMode.SINGLE_PLAYER)
		{
			toggleInGameLoading(true);
			
			if (EvleVioService.Instance.IsLoggedIn) {
				FlurryLogger.Instance.logEvent ("Cara a Cara/Usuario logado/Jogo Individual/Jogo Avancado");
			} else {
				FlurryLogger.Instance.logEvent ("Cara a Cara/Usuario nao logado/Jogo Individual/Jogo Avancado");
			}
		}
		
		ConfirmAdvancedModePanel.GetComponent<TweenController> ().Hide ();
		
		// Called by name string, as with the normal mode.
		Invoke ("setModAdvancedAssync", 0.1f);
	}
	
	private void setModAdvancedAssync()
	{
		GameMechanics.Instance.CurrentGameDifucculty = GameDificulty.ADVANCED;

		FSM.SendEvent ("OnNext");
	}
	
	private void ModeSelectBack(GameObject sender)
	{
		FSM.MoveBack ();
	}

	private void PurchasePanelBack(GameObject sender)
	{
		FSM.MoveBack ();
	}

	//User Edit Panel
	private void UserEditPanelAccepted(GameObject sender)
	{
		ToggleLockPanel(true, TextStrings.EDIT_USER_ACCOUNT_CONNECTING);
		
		// Sends both the password and its confirmation to the service with no local comparison;
		// the result comes back through OnSessionRefresh or OnSessionRefreshFailed.
		EvleVioService.Instance.UserEdit (UserEditPanelNameInput.text, UserEditPanelNicknameInput.text,
                          UserEditPanelEmailInput.text, UserEditPanelNewsletterCheck.isChecked,
                          UserEditPanelPasswordInput.text, UserEditPanelConfirmPasswordInput.text);
	}

	private void UserEditPanelBack(GameObject sender)
	{
		FSM.MoveBack ();
	}

	//LogOut
	private void LogOut(GameObject sender)
	{
		// The lock panel stays up until OnSessionDestroy sends OnLogout.
		ToggleLockPanel(true, TextStrings.LOGOUT_CONNECTING);

		EvleVioService.Instance.UserLogOut ();
	}

	private void LobbyMultiplayerClose(GameObject sender)
	{
		// Disconnects from Photon before leaving; from the lobby home OnBack returns to the
		// logged-in main screen.
		PhotonNetwork.Disconnect ();
		FSM.SendEvent ("OnBack");
	}

	/// <summary>
	/// Creates a room whose name embeds the current difficulty tag and the player name, which is
	/// what the room list filter matches on. The two true arguments make the room visible and open,
	/// and it is capped at MAX_PLAYERS. The lock panel is hidden in Client_OnJoinedRoom.
	/// </summary>
	private void LobbyMultiplayerCreateGame(GameObject sender)
	{
		ToggleLockPanel(true, TextStrings.PHOTON_CREATING_GAME_ROOM);

		string currentGameModeLabel = GameMechanics.Instance.CurrentGameDifucculty == GameDificulty.ADVANCED ? TextStrings.PHOTON_ROOM_TAG_ADVANCED : TextStrings.PHOTON_ROOM_TAG_NORMAL;

		PhotonNetwork.CreateRoom (string.Format (TextStrings.PHOTON_ROOM_NAME, currentGameModeLabel, PhotonNetwork.playerName), 
								  true, true, Constants.MAX_PLAYERS);

		if(GameMechanics.Instance.CurrentGameDifucculty == GameDificulty.NORMAL)
		{
			FlurryLogger.Instance.logEvent ("Cara a Cara/Usuario logado/Multijogador/Jogo Normal/Criar Novo Jogo");
		} else {
			FlurryLogger.Instance.logEvent ("Cara a Cara/Usuario logado/Multijogador/Jogo Avancado/Criar Novo Jogo");
		}
	}

	private void LobbyMultiplayerFindGame(GameObject sender)
	{
		FSM.SendEvent ("OnFind");
	}

	/// <summary>
	/// The creator of a room is the master client, so the master check picks the create-game or
	/// find-game analytics path for each difficulty. The screen only changes once Client_OnLeftRoom
	/// sends OnBack.
	/// </summary>
	private void LobbyMultiplayerGameRoomBack(GameObject sender)
	{
		if(GameMechanics.Instance.CurrentGameDifucculty == GameDificulty.NORMAL)
		{
			if(!PhotonNetwork.isMasterClient)
			{
				FlurryLogger.Instance.logEvent ("Cara a Cara/Usuario logado/Multijogador/Jogo Normal/Encontrar Jogo/Entrar/Voltar");
			}else{
				FlurryLogger.Instance.logEvent ("Cara a Cara/Usuario logado/Multijogador/Jogo Normal/Criar Novo Jogo/Voltar");
			}
		}else if(!PhotonNetwork.isMasterClient)
		{
			FlurryLogger.Instance.logEvent ("Cara a Cara/Usuario logado/Multijogador/Jogo Avancado/Encontrar Jogo/Entrar/Voltar");
		}else{
			FlurryLogger.Instance.logEvent ("Cara a Cara/Usuario logado/Multijogador/Jogo Avancado/Criar Novo Jogo/Voltar");
		}
		
		PhotonNetwork.LeaveRoom ();
	}

	/// <summary>
	/// Does nothing when no room has been selected; otherwise the lock panel stays up until the
	/// join succeeds or fails.
	/// </summary>
	private void LobbyMultiplayerFindGameJoin(GameObject sender)
	{
		if (SelectedRoom != null)
		{
			if(GameMechanics.Instance.CurrentGameDifucculty == GameDificulty.NORMAL)
			{
				FlurryLogger.Instance.logEvent ("Cara a Cara/Usuario logado/Multijogador/Jogo Normal/Encontrar Jogo");
			} else {
				FlurryLogger.Instance.logEvent ("Cara a Cara/Usuario logado/Multijogador/Jogo Avancado/Encontrar Jogo");			
			}

			ToggleLockPanel(true, TextStrings.PHOTON_JOIN_GAME_ROOM);
			PhotonNetwork.JoinRoom (SelectedRoom);
		}
	}

	private void LobbyMultiplayerFindGameRefresh(GameObject sender)
	{
	}

	private void LobbyMultiplayerFindGameBack(GameObject sender)
	{
		if(GameMechanics.Instance.CurrentGameDifucculty == GameDificulty.NORMAL)
		{
			FlurryLogger.Instance.logEvent ("Cara a Cara/Usuario logado/Multijogador/Jogo Normal/Encontrar Jogo/Voltar");
		} else {
			FlurryLogger.Instance.logEvent ("Cara a Cara/Usuario logado/Multijogador/Jogo Avancado/Encontrar Jogo/Voltar");			
		}

		FSM.MoveBack ();
	}

	/// <summary>
	/// Only the master client can start the game.
	/// </summary>
	private void LobbyMultiplayerGameRoomStartGame(GameObject sender)
	{
		if (PhotonNetwork.isMasterClient)
		{
			if(GameMechanics.Instance.CurrentGameDifucculty == GameDificulty.NORMAL)
			{
				FlurryLogger.Instance.logEvent ("Cara a Cara/Usuario logado/Multijogador/Jogo Normal/Criar Novo Jogo/Iniciar");
			} else {
				FlurryLogger.Instance.logEvent ("Cara a Cara/Usuario logado/Multijogador/Jogo Avancado/Criar Novo Jogo/Iniciar");			
			}

			//Hide Room
			PhotonNetwork.room.visible = false;

			//Start Game
			NetworkEvents.Instance.photonView.RPC("StartGame", PhotonTargets.All);
		}
	}
	
	private void LobbyMultiplayerGameRoomStartGameAssync()
	{
		if (PhotonNetwork.isMasterClient)
		{			
			//Hide Room
			PhotonNetwork.room.visible = false;
			
			//Start Game
			NetworkEvents.Instance.photonView.RPC("StartGame", PhotonTargets.All);
		}
	}

	/// <summary>
	/// Sets the global listener volume to full or silent and syncs every mute checkbox to the same
	/// value.
	/// </summary>
	private void ToggleSound(bool value)
	{
		if (value)
			AudioListener.volume = 1.0f;
		else
			AudioListener.volume = 0.0f;

		foreach (UICheckbox check in SoundMuteCheck)
			check.isChecked = value;
	}

	// ## CLIENT METHODS ## //

	public void Client_OnPhotonPlayerConnected(PhotonPlayer player)
	{
		//Add the players to the List
		Transform newLobbyPlayer = Instantiate (LobbyPlayerPrefab, LobbyPlayerParent.transform.position, LobbyPlayerParent.transform.rotation) as Transform;
		// Parented under the grid and reset to unit scale so the entry keeps the grid's sizing,
		// then offset one unit along its z axis.
		newLobbyPlayer.parent = LobbyPlayerParent.transform;
		newLobbyPlayer.transform.localScale = Vector3.one;
		newLobbyPlayer.transform.Translate (0f, 0f, -1f);

		// Asks the grid to lay out its children again now that an entry was added.
		LobbyPlayerParent.repositionNow = true;
		
		LobbyPlayerController lobbyPlayerController = newLobbyPlayer.GetComponent<LobbyPlayerController>();
		lobbyPlayerController.Player = player;
		
		// Keyed by player name; a second player with the same name makes Add throw.
		LobbyPlayerList.Add(lobbyPlayerController.Player.name, lobbyPlayerController);
		// The count shown is the live room size, for example 2 of 4 when MAX_PLAYERS is 4.
		LobbyGameRoomPlayerAmount.text = string.Format(TextStrings.PHOTON_GAME_ROOM_PLAYER_COUNT, PhotonNetwork.playerList.Length.ToString(), Constants.MAX_PLAYERS.ToString());
		
		//Request Plataform
		NetworkEvents.Instance.photonView.RPC("RequestPlataform", player);
		
		//Master Client Actions
		if(PhotonNetwork.isMasterClient)
		{
			// The start button replaces the minimum-players note only when the room is exactly
			// full; below that, the note is shown instead.
			if(PhotonNetwork.playerList.Length == Constants.MAX_PLAYERS)
			{
				LobbyGameRoomStartButton.gameObject.SetActive(true);
				LobbyGameRoomMinPlayerDesc.gameObject.SetActive(false);
			} else {
				LobbyGameRoomMinPlayerDesc.gameObject.SetActive(true);
				LobbyGameRoomStartButton.gameObject.SetActive(false);
			}
		}
	}
	
	public void Client_OnPhotonPlayerDisconnected(PhotonPlayer player)
	{
		LobbyPlayerController lobbyPlayerController;
		// A player who was never listed leaves lobbyPlayerController null and skips the removal,
		// but the count and start button are still refreshed.
		LobbyPlayerList.TryGetValue(player.name, out lobbyPlayerController);
		
		// If the player is on the list
		if (lobbyPlayerController != null)
		{
			// Remove the user
			Destroy(lobbyPlayerController.gameObject);
			// Destroy runs at the end of the frame, so the controller's Player name can still be
			// read for the key here.
			LobbyPlayerList.Remove(lobbyPlayerController.Player.name);
			
			LobbyPlayerParent.repositionNow = true;
		}
		
		LobbyGameRoomPlayerAmount.text = string.Format(TextStrings.PHOTON_GAME_ROOM_PLAYER_COUNT, PhotonNetwork.playerList.Length.ToString(), Constants.MAX_PLAYERS.ToString());
		
		//Master Client Actions
		if(PhotonNetwork.isMasterClient)
		{
			// Keeps the start-button rule in step after someone leaves, for example hiding it
			// again when a full room of 4 drops to 3.
			if(PhotonNetwork.playerList.Length == Constants.MAX_PLAYERS)
			{
				LobbyGameRoomStartButton.gameObject.SetActive(true);
				LobbyGameRoomMinPlayerDesc.gameObject.SetActive(false);
			} else {
				LobbyGameRoomMinPlayerDesc.gameObject.SetActive(true);
				LobbyGameRoomStartButton.gameObject.SetActive(false);
			}
		}
	}
	
	public void Client_OnPhotonCreateRoomFailed()
	{

	}

	/// <summary>
	/// Runs both for a created room and for a joined room.
	/// </summary>
	public void Client_OnJoinedRoom()
	{
		ToggleLockPanel(false, string.Empty);
		
		//Clear RoomList
		foreach(KeyValuePair<string, LobbyGameRoomController> pair in LobbyGameRoomList) {
			Destroy(pair.Value.gameObject);
		}
		// Any room list shown while browsing is torn down, since it is not needed inside a room.
		LobbyGameRoomList.Clear();
		LobbyGameRoomParent.repositionNow = true;
		LobbyGameRoomGameNotFoundLabel.gameObject.SetActive(true);
		
		// The room's creator is the master client and moves from lobby home to the game room on
		// OnCreateGame; a joiner moves from FindGame on OnJoinGame.
		if(PhotonNetwork.isMasterClient) {
			FSM.SendEvent ("OnCreateGame");
		}else {
			FSM.SendEvent ("OnJoinGame");
		}
		
		//Populate Player List
		foreach (PhotonPlayer player in PhotonNetwork.playerList)
		{
			// Builds the list by replaying the connect handler for every current player, the local
			// player included, which also updates the count and the start button.
			Client_OnPhotonPlayerConnected(player);
		}
	}
	
	public void Client_OnLeftRoom()
	{
		// From the game room OnBack returns to the lobby home.
		FSM.SendEvent ("OnBack");
		
		//Clear Player List
		foreach(KeyValuePair<string, LobbyPlayerController> pair in LobbyPlayerList)
		{
			Destroy(pair.Value.gameObject);
		}
		LobbyPlayerList.Clear();
		
		//Destroy Gride Childs:
		for(int i = 0; i < LobbyPlayerParent.transform.childCount; i++)
		{
			Destroy(LobbyPlayerParent.transform.GetChild(i).gameObject);
		}
		LobbyPlayerParent.repositionNow = true;
		
		LobbyGameRoomStartButton.gameObject.SetActive(false);
		// Both master-only controls are hidden, so a later room starts with neither shown.
		LobbyGameRoomMinPlayerDesc.gameObject.SetActive(false);
	}
	
	public void Client_OnPhotonJoinRoomFailed()
	{
		ToggleLockPanel(false, string.Empty);

		ToggleInformativePanel(true, TextStrings.PHOTON_JOIN_GAME_ROOM_FAIL, string.Empty);
	}
	
	/// <summary>
	/// Rebuilds the room list from scratch and keeps only rooms whose name contains the tag for the
	/// current difficulty and that are still visible. For example, in advanced mode a room created
	/// in normal mode is skipped, and so is a room whose game has started and was hidden. The
	/// not-found label stays on unless at least one room passes the filter.
	/// </summary>
	public void Client_OnReceivedRoomList ()
	{
		//Clear Room List
		foreach(KeyValuePair<string, LobbyGameRoomController> pair in LobbyGameRoomList) {
			Destroy(pair.Value.gameObject);
		}
		LobbyGameRoomList.Clear();
		LobbyGameRoomParent.Reposition ();
		LobbyGameRoomGameNotFoundLabel.gameObject.SetActive(true);
		
		//Populate Room List
		if(PhotonNetwork.GetRoomList ().Length > 0)
		{
			foreach(RoomInfo roomInfo in PhotonNetwork.GetRoomList ())
			{
				string modeLabel = GameMechanics.Instance.CurrentGameDifucculty == GameDificulty.ADVANCED ? TextStrings.PHOTON_ROOM_TAG_ADVANCED : TextStrings.PHOTON_ROOM_TAG_NORMAL;

				if (roomInfo.name.Contains(modeLabel) && roomInfo.visible)
				{
					LobbyGameRoomGameNotFoundLabel.gameObject.SetActive(false);

					Transform newLobbyGameRooms = Instantiate(LobbyGameRoomPrefab, LobbyGameRoomParent.transform.position, LobbyGameRoomParent.transform.rotation) as Transform;
					newLobbyGameRooms.parent = LobbyGameRoomParent.transform;
					newLobbyGameRooms.transform.localScale = Vector3.one;
					newLobbyGameRooms.transform.Translate (0f, 0f, -1f);
					
					LobbyGameRoomController controller = newLobbyGameRooms.GetComponent<LobbyGameRoomController>();
					controller.Room = roomInfo;
					
					// Keyed by room name; a duplicate name makes Add throw.
					LobbyGameRoomList.Add(controller.Room.name, controller);
				}
			}

			// The grid is laid out again a moment later, after the new entries have been parented.
			LobbyGameRoomParent.Invoke("Reposition", 0.01f);
		}else
		{
			LobbyGameRoomGameNotFoundLabel.gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Updates are handled by a full rebuild.
	/// </summary>
	public void Client_OnReceivedRoomListUpdate()
	{
		Client_OnReceivedRoomList ();
	}

	public void Client_OnMasterClientSwitched(PhotonPlayer player)
	{
		// When the master client changes, every entry refreshes its kick button.
		foreach(KeyValuePair<string, LobbyPlayerController> pair in LobbyPlayerList)
		{
			pair.Value.SetKickButton ();
		}
	}
	
	public void Client_OnJoinedLobby ()
	{
		ToggleLockPanel(false, string.Empty);

		// Sent while the lobby is coming up after the connect started by the lobby state.
		FSM.SendEvent ("OnMultiplayer");
	}

	public void Client_OnConnectedToMaster()
	{
		ToggleLockPanel(true, TextStrings.PHOTON_MASTER_SERVER_CONNECTED);
	}
	
	public void Client_OnConnectedToPhoton()
	{
		ToggleLockPanel(true, TextStrings.PHOTON_SERVER_CONNECTED);
	}

	public void Client_OnDisconnectedFromPhoton()
	{
		ToggleLockPanel(false, string.Empty);
	}
	
	public void Client_OnFailedToConnectToPhoton(DisconnectCause error)
	{
		ToggleLockPanel(false, string.Empty);

		ToggleInformativePanel(true, TextStrings.PHOTON_SERVER_CONNECT_FAIL, error.ToString());
	}

	public void Client_CantConnectToPhotonUserLogOut()
	{
		ToggleLockPanel(false, string.Empty);
		// OnLogin lets the current state route the user back to signing in; from LogOut it leads
		// to Welcome.
		FSM.SendEvent ("OnLogin");
	}

	// ## CLIENT METHODS ## //
	
	// ## NETWORK METHODS ## //

	//We received login success

	private void OnSessionStart()
	{
		ToggleLockPanel(false, string.Empty);

		// From Init, after auto-login, this leads to UserAccount; from Welcome or the registration
		// form it leads to the logged-in main screen.
		FSM.SendEvent ("OnLogin");
	}

	private void OnSessionStartFailed(Hashtable data)
	{
		ToggleLockPanel(false, string.Empty);

		// The failure message is shown first, and OnNext then moves Init on to Welcome after a
		// failed auto-login.
		ToggleInformativePanel(true, TextStrings.LOGIN_FAIL, data["desc"].ToString());

		FSM.SendEvent ("OnNext");
	}

	private void OnSessionDestroy()
	{
		ToggleLockPanel(false, string.Empty);

		// From UserAccount or UserEdit OnLogout goes back to Welcome.
		FSM.SendEvent ("OnLogout");
	}

	private void OnSessionRefresh()
	{
		ToggleLockPanel(false, string.Empty);

		// A refresh that happens outside the edit screen is silent; only an edit made in UserEdit
		// gets the success message.
		if (FSM.HasCurrentState ("UserEdit")) {
						ToggleInformativePanel (true, TextStrings.EDIT_USER_ACCOUNT_SUCCESS, string.Empty);
		}
	}

	private void OnSessionRefreshFailed(Hashtable data)
	{
		ToggleLockPanel(false, string.Empty);

		ToggleInformativePanel(true, TextStrings.EDIT_USER_ACCOUNT_FAIL, data["desc"].ToString());
	}

	// ## NETWORK METHODS ## //

	// ## AUX ## //

	private void ToggleLockPanel(bool show, string label = "")
	{
		// The label is set even when hiding, so callers pass string.Empty to clear it.
		LockPanelLabel.text = label;

		LockPanel.GetComponent<TweenController>().Toggle(show);
	}

	private void ToggleInformativePanel(bool show, string title = "", string description = "")
	{
		// Both texts are overwritten on every call, including a hide.
		InformativePanelTitle.text = title;
		InformativePanelDescription.text = description;

		InformativePanel.GetComponent<TweenController>().Toggle(show);
	}

	//FSM
	private void GenerateFSM()
	{
		//States
		State StateInit = FSM.CreateState ("Init", 
			(data) => {

				// When a previous session flag is stored, auto-login is attempted and the later
				// session events route the machine; otherwise it moves straight on to Welcome.
				if (PlayerPrefs.GetInt(Constants.PlayerPrefsKey.SESSION) == 1)
					EvleVioService.Instance.AutoLogin ();
				else
					FSM.SendEvent ("OnNext");
			}
		);

		// The menu states start the Menu track only if it is not already playing, so moving
		// between menus does not restart it.
		State StateWelcome = FSM.CreateState ("Welcome", 
			(data) => {
				WelcomePanel.gameObject.SetActive(true);

				if (!AudioController.Instance.IsPlaying ("Menu")) {
					AudioController.Instance.Play("Menu");
				}
			}, 
		    null,
			(data) => {
				WelcomePanel.gameObject.SetActive(false);
			}
			);

		State StateUserAccount = FSM.CreateState ("UserAccount", 
			(data) => {
				UserAccountPanel.gameObject.SetActive(true);

				// Balance and name are read from the service at the moment the state is entered.
				UserAccountTorrabexs.text = EvleVioService.Instance.UserBillingBalance.ToString();
				UserAccountName.text = EvleVioService.Instance.UserName;

				if (!AudioController.Instance.IsPlaying ("Menu")) {
						AudioController.Instance.Play("Menu");
				}
			},
			null,
			(data) => {
				UserAccountPanel.gameObject.SetActive(false);
			}
			);
		
		State StateRegister = FSM.CreateState ("Register", 
			(data) => {
				RegisterPanel.gameObject.SetActive(true);

				if (!AudioController.Instance.IsPlaying ("Menu")) {
						AudioController.Instance.Play("Menu");
				}
			},
			null,
			(data) => {
				RegisterPanel.gameObject.SetActive(false);
			}
			);

		State StateMainScreen = FSM.CreateState ("MainScreen", 
			(data) => {
				MainScreenPanel.gameObject.SetActive(true);
				// The shop group is shown along with the main panel and hidden again on exit.
				MainScreenShopGroup.SetActive (true);

				if (!AudioController.Instance.IsPlaying ("Menu")) {
						AudioController.Instance.Play("Menu");
				}
			},
			null,
			(data) => {
				MainScreenPanel.gameObject.SetActive(false);
				MainScreenShopGroup.SetActive (false);
			}
		);

		// The edit form is prefilled with the saved email and the service's current nickname and
		// name; the password fields are not filled.
		State StateUserEdit = FSM.CreateState ("UserEdit", 
			(data) => {
				EditAccountPanel.gameObject.SetActive(true);

				//Set Info
				UserEditPanelEmailInput.text = PlayerPrefs.GetString(Constants.PlayerPrefsKey.EMAIL);
				UserEditPanelNicknameInput.text = EvleVioService.Instance.UserNickName;
				UserEditPanelNameInput.text = EvleVioService.Instance.UserName;

				if (!AudioController.Instance.IsPlaying ("Menu")) {
						AudioController.Instance.Play("Menu");
				}
			},
			null,
			(data) => {
				EditAccountPanel.gameObject.SetActive(false);
			}
			);
		
		State StatePurchase = FSM.CreateState ("Purchase", 
			(data) => {
				BuyCoinsPanel.gameObject.SetActive(true);

				if (!AudioController.Instance.IsPlaying ("Menu")) {
						AudioController.Instance.Play("Menu");
				}
			},
			null,
			(data) => {
				BuyCoinsPanel.gameObject.SetActive(false);
			}
		);

		// Disclaimer and Form are substates of Register and toggle only their own groups inside
		// the registration panel.
		State StateDisclaimer = StateRegister.CreateState ("Disclaimer", 
			(data) => {
				RegisterPanelDisclaimerGroup.SetActive(true);
			},
			null,
			(data) => {
				RegisterPanelDisclaimerGroup.SetActive(false);
			}
		);

		State StateForm = StateRegister.CreateState ("Form", 
			(data) => {
				RegisterPanelCadastroGroup.SetActive(true);
			},
			null,
			(data) => {
				RegisterPanelCadastroGroup.SetActive(false);
			}
		);
		
		// Login and LogOut are substates of MainScreen and differ only in which buttons are shown.
		State StateLogin = StateMainScreen.CreateState ("Login", 
			(data) => {
				// Sends CheckButtons to every component under the shop group.
				MainScreenShopGroup.BroadcastMessage ("CheckButtons");

				MainScreenAccountButton.gameObject.SetActive (true);
				MainScreenPurchaseButton.gameObject.SetActive (true);

				MainScreenTorrabexsGroup.gameObject.SetActive (true);
				MainScreenTorrabexsLabel.text = EvleVioService.Instance.UserBillingBalance.ToString ();
				
			},
			null,
			(data) => {
				MainScreenAccountButton.gameObject.SetActive (false);
				MainScreenPurchaseButton.gameObject.SetActive (false);

				MainScreenTorrabexsGroup.gameObject.SetActive (false);
				// The balance label is written again on exit, so it holds the latest value while
				// hidden.
				MainScreenTorrabexsLabel.text = EvleVioService.Instance.UserBillingBalance.ToString ();
			}
		);
		
		State StateLogOut = StateMainScreen.CreateState ("LogOut", 
			(data) => {
				MainScreenLoginButton.gameObject.SetActive (true);
			},
			null,
			(data) => {
				MainScreenLoginButton.gameObject.SetActive (false);
			}
		);

		State StateModeSelect = FSM.CreateState ("ModeSelect", 
			(data) => {
				ModeSelectPanel.gameObject.SetActive(true);

				if (!AudioController.Instance.IsPlaying ("Menu")) {
						AudioController.Instance.Play("Menu");
				}
			},
			null,
			(data) => {
				ModeSelectPanel.gameObject.SetActive(false);
			}
			);
		
		// The single-player and mode-select multiplayer substates have no callbacks and only exist
		// to give OnBack and OnNext their own destinations. Having both Login and LogOut variants
		// lets OnBack return to the matching main screen.
		State StateSingleplayer = StateModeSelect.CreateState ("Singleplayer");
		State StateSingleplayerLogin = StateSingleplayer.CreateState ("Login");
		State StateSingleplayerLogout = StateSingleplayer.CreateState ("LogOut");

		State StateMultiplayer = StateModeSelect.CreateState ("Multiplayer");
		
		// A top-level state that reuses the name Multiplayer; entering it for the first time opens
		// the lobby panel and connects to Photon when not connected. The lock panel then stays up
		// until a client callback hides it.
		State StateMultiplayerLobby = FSM.CreateState ("Multiplayer",
			(data) => {

				LobbyPanel.gameObject.SetActive(true);

				if (!PhotonNetwork.connected)
				{
					//Log In Photon Server
					ToggleLockPanel(true, TextStrings.PHOTON_SERVER_CONNECTING);
					Client.Instance.Connect();
				}

				if (!AudioController.Instance.IsPlaying ("Menu")) {
						AudioController.Instance.Play("Menu");
				}

			},
			null,
			(data) => {
				LobbyPanel.gameObject.SetActive(false);
			}
		);
		
		State StateMultiplayerLobbyHome = StateMultiplayerLobby.CreateState ("Home",
			(data) => {
				LobbyHome.SetActive(true);
			},
			null,
			(data) => {
				LobbyHome.SetActive(false);
			}
		);

		State StateMultiplayerLobbyGameRoom = StateMultiplayerLobby.CreateState ("GameRoom",
			(data) => {
				LobbyGameRoom.SetActive(true);
				// Reads the current room, so this state has to be entered after a room was joined
				// or created.
				LobbyGameRoomName.text = PhotonNetwork.room.name;
				LobbyGameRoomUserName.text = PhotonNetwork.playerName;
				// This initial count is replaced by the formatted count once the player list is
				// populated.
				LobbyGameRoomPlayerAmount.text = PhotonNetwork.playerList.Length.ToString() + " DE " + Constants.MAX_PLAYERS.ToString();
			},
			null,
			(data) => {
				LobbyGameRoom.SetActive(false);
			}
		);
		
		State StateMultiplayerFindGame = StateMultiplayerLobby.CreateState ("FindGame",
			(data) => {
				LobbyFindGame.SetActive(true);
			},
			null,
			(data) => {
				LobbyFindGame.SetActive(false);
			}
		);

		State StateInGame = FSM.CreateState ("InGame");
		State StateGameSingleplayer = StateInGame.CreateState ("Singleplayer", 
			(data) => {
				// Entering either in-game substate starts the game, and leaving it calls
				// OnExitGame.
				GameMechanics.Instance.initializeGame();

				if (!AudioController.Instance.IsPlaying ("InGame")) {
						AudioController.Instance.Play("InGame");
				}
			},
			null,
			(data) => {
				GameMechanics.Instance.OnExitGame();
			}
		);

		State StateGameMultiplayer = StateInGame.CreateState ("Multiplayer", 
			(data) => {
				GameMechanics.Instance.initializeGame ();
			},
			null,
			(data) => {
				GameMechanics.Instance.OnExitGame();
			}
		);

		//Transitions
		StateInit.CreateTransition ("OnNext", StateWelcome);
		// Init moves on by OnNext when there is no saved session or auto-login failed, and by
		// OnLogin when auto-login succeeded.
		StateInit.CreateTransition ("OnLogin", StateUserAccount);

		StateWelcome.CreateTransition ("OnCreateAccount", StateDisclaimer);
		// Closing the welcome screen without logging in leads to the logged-out main screen.
		StateWelcome.CreateTransition ("OnClose", StateLogOut);
		StateWelcome.CreateTransition ("OnLogin", StateLogin);

		StateUserAccount.CreateTransition ("OnNext", StateLogin);
		StateUserAccount.CreateTransition ("OnLogout", StateWelcome);

		StateDisclaimer.CreateTransition ("OnBack", StateWelcome);
		StateDisclaimer.CreateTransition ("OnAccept", StateForm);

		StateForm.CreateTransition ("OnBack", StateDisclaimer);
		StateForm.CreateTransition ("OnLogin", StateLogin);

		StateLogin.CreateTransition ("OnUserEdit", StateUserEdit);
		StateLogin.CreateTransition ("OnPurchase", StatePurchase);
		StateLogin.CreateTransition ("OnSingleplayer", StateSingleplayerLogin);
		StateLogin.CreateTransition ("OnMultiplayer", StateMultiplayer);
		
		StateLogOut.CreateTransition ("OnLogin", StateWelcome);
		StateLogOut.CreateTransition ("OnSingleplayer", StateSingleplayerLogout);
		// A logged-out user choosing multiplayer is sent back to Welcome.
		StateLogOut.CreateTransition ("OnMultiplayer", StateWelcome);
		
		StateUserEdit.CreateTransition ("OnBack", StateLogin);

		StateUserEdit.CreateTransition ("OnLogout", StateWelcome);

		StatePurchase.CreateTransition ("OnBack", StateLogin);

		StateSingleplayerLogin.CreateTransition ("OnBack", StateLogin);
		StateSingleplayerLogout.CreateTransition ("OnBack", StateLogOut);
		StateSingleplayerLogin.CreateTransition ("OnNext", StateGameSingleplayer);
		// Both single-player variants start the same game state; only where OnBack returns
		// differs.
		StateSingleplayerLogout.CreateTransition ("OnNext", StateGameSingleplayer);
		
		StateMultiplayer.CreateTransition ("OnBack", StateLogin);
		// The lobby is entered at its home substate, which also enters the lobby state and starts
		// the Photon connection.
		StateMultiplayer.CreateTransition ("OnNext", StateMultiplayerLobbyHome);
		
		StateMultiplayerLobbyHome.CreateTransition ("OnBack", StateLogin);
		StateMultiplayerLobbyHome.CreateTransition ("OnFind", StateMultiplayerFindGame);
		StateMultiplayerLobbyHome.CreateTransition ("OnCreateGame", StateMultiplayerLobbyGameRoom);
		
		StateMultiplayerFindGame.CreateTransition ("OnBack", StateMultiplayerLobbyHome);
		StateMultiplayerFindGame.CreateTransition ("OnJoinGame", StateMultiplayerLobbyGameRoom);
		
		StateMultiplayerLobbyGameRoom.CreateTransition ("OnBack", StateMultiplayerLobbyHome);
		StateMultiplayerLobbyGameRoom.CreateTransition ("OnStartGame", StateGameMultiplayer);
		
		// The game state returns to the logged-out or logged-in main screen depending on which
		// event is sent.
		StateGameSingleplayer.CreateTransition ("OnBackLogOut", StateLogOut);
		StateGameSingleplayer.CreateTransition ("OnBackLogIn", StateLogin);

		// After a multiplayer game OnBack returns to the logged-in main screen, since only
		// logged-in users reach multiplayer.
		StateGameMultiplayer.CreateTransition ("OnBack", StateLogin);

		//Initialize FSM
		FSM.Start (StateInit);
	}
}
