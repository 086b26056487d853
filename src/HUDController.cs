/*
 * Drives the in-game HUD of a card guessing match by turning GameMechanics events and the local
 * and opposing players' events into panels, card sprites and button states. Windows go through
 * openWindow and closeWindow, which keep a single activeWindow and switch ClickBlocker along with
 * it, so most handlers open a panel and then write into activeWindow's first child label. A
 * question the player picks is held in lastAskedQuestion until askQuestion sends it, either
 * straight to MyPlayer in single player or as a Photon RPC in multiplayer; on ADVANCED, name
 * guesses are first collected in advancedQuestionQueue. The winner field, set by the victory
 * event, decides between result panels and the ready/reset handshake in checkWinner, and reset
 * clears this per-match state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class HUDController : MonoBehaviour
{
    /// <summary>
    /// Names picked during an ADVANCED guess, in order. confirmQuestionName and
    /// enqueueAdvancedQuestion compare its size with the player's card count, askQuestion joins it
    /// into one question, and toggleGuessingMode and reset clear it.
    /// </summary>
    public List<QuestionName> advancedQuestionQueue = new List<QuestionName>();
    /// <summary>
    /// Local X of the first player card when difficulty is NORMAL; OnPlayersReady uses
    /// FIRST_CARD_MULTI_POSITION for any other difficulty.
    /// </summary>
    private const float FIRST_CARD_SINGLE_POSITION = -39.375f;
    private const float FIRST_CARD_MULTI_POSITION = -204.9844f;
    /// <summary>
    /// Index of the next score bullet to light; OnPlayerScore uses it and then increments it, and
    /// reset sets it back to zero.
    /// </summary>
    private int playerScore = 0;
    public UIAtlas cardsAtlas;

    /// <summary>
    /// Cached by the Instance getter after the first successful scene search.
    /// </summary>
    private static HUDController instance = null;
    /// <summary>
    /// True while the HUD is in guessing mode; toggleGuessingMode flips it, and entering the ASKING
    /// state sets it back to false.
    /// </summary>
    private bool isGuessing = false;

    public bool IsGuessing { get { return isGuessing; } }
    

    public List<UIButtonMessage> genderQuestions;
    public List<UIButtonMessage> skinColorQuestions;
    public List<UIButtonMessage> eyeCollorQuestions;
    public List<UIButtonMessage> hairCollorQuestions;
    public List<UIButtonMessage> otherQuestions;

    public UIImageButton continueButton;
    public UIImageButton chooseCardButton;
    public UIImageButton guessButtonNormal;
    public UIImageButton guessButtonAdvanced1;
    public UIImageButton guessButtonAdvanced2;

    public UIButtonMessage genderButton;
    public UIButtonMessage skinColorButton;
    public UIButtonMessage eyeColorButton;
    public UIButtonMessage hairColorButton;
    public UIButtonMessage otherPanelButton;

    public UITweenPanel genderPanel;
    public UITweenPanel skinPanel;
    public UITweenPanel eyePanel;
    public UITweenPanel hairPanel;
    public UITweenPanel othePanel;

    public UIPanel answerQuestionPanel;
    public UIPanel askQuestionPanel;
    public UIPanel correctGuessPanel;
    public UIPanel youWinPanel;
    public UIPanel youLosePanel;
    public UIPanel askQuestioNamePanel;
    public UIPanel cardAlreadySelected;
    public UIPanel inGameMenu;
    public UIPanel opponentDisconnected;
    public UIPanel askQuestioNameAdvanced1Panel;
    public UIPanel askQuestioNameAdvanced2Panel;
    public UIPanel negativeAnswerPanel;
    public UIPanel positiveAnswerPanel;
    public UIPanel opponentThinkingPanel;
    public UIPanel opponentFinishThinkingPanel;
    public UIPanel opponentTurnPanel;
    public UIPanel wrongGuessPanel;
    public UIPanel yourTurnPanel;
    public UIPanel cardSelect;
    public UIPanel zoomPanel;
    public UIPanel powerUpsPanel;
    public UICheckbox powerUpsCheckbox;
    public UIPanel firstQuestionGender;
    public UIPanel waitingPlayersPanel;
    public UIPanel confirmExitPanel;          
    public UIPanel opponentWrongGuess;
    public UIPanel opponentCorrrectGuess;
    public UIPanel opponentNotReadyPanel;
    public UIPanel hud;
    public UIPanel NotEnoughStarsPainel;
    public UIPanel confirmFlipCardPowerup;
    public UIPanel confirmExtraQuestionPowerup;
    public UIPanel confirmBestQuestionPowerup;
    public UIButton extraQUestionButton;
    public UIButton bestQuestionButton;
    public UIButton flipCardButton;
    public UILabel Stars;

    public UISprite opponentExtraQuestionLabel;
    public UISprite playerExtraQuestionLabel;
    
    public UISprite askQuestionHolder;
    public UISprite askQuestionAdvanced1Holder;
    public UISprite askQuestionAdvanced2Holder;

    public UISprite answerQuestionHolderFeature;
    public UISprite answerQuestionHolderName;
    public UISprite answerQuestionAdvanced1Holder;
    public UISprite answerQuestionAdvanced2Holder;

    public UISprite correctGuessHolder;
    public UISprite correctGuessAdvanced1Holder;
    public UISprite correctGuessAdvanced2Holder;
    public UISprite correctGuessdashedLine;
    
    public UISprite opponentWrongGuessHolder;
    public UISprite opponentWrongGuessAdvanced1Holder;
    public UISprite opponentWrongGuessAdvanced2Holder;

    public UISprite opponentCorrectGuessHolder;
    public UISprite opponentCorrectGuessAdvanced1Holder;
    public UISprite opponentCorrectGuessAdvanced2Holder;

    public UISprite makeQuestionNameHolder;
    
    public UISprite negativeAnswerHolder;
    public UISprite positiveAnswerHolder;

    public UISprite wrongGuessHolder;
    public UISprite wrongGuessAdvanced1Holder;
    public UISprite wrongGuessAdvanced2Holder;
    public UISprite wrongGuessdashedLine;

    public UIImageButton giveTip;

    public UISprite yesAnswer;
    public UISprite noAnswer;

    public UILabel time;

	public List<UISprite>  scoreBullets;
	public UIScrollBar zoomCardsScrollBar;

    public List<CardFacePlayer> playerCards;
    
    /// <summary>
    /// Set by the PLAYER_VICTORY handler and cleared by reset; while it is non-null, answers are
    /// shown as end-of-match outcomes and disconnects are ignored.
    /// </summary>
    private Player winner = null;

    public UISprite CardSelectCard1;
    public UISprite CardSelectCard2;
    public UISprite CardSelectCardSlot1;
    public UISprite CardSelectCardSlot2;
    public UISprite CardSelectCardFoil;
    
    public UIImageButton CardSelectContinueButton;
    
    public UISprite CardSelectTitle1;
    public UISprite CardSelectTitle2;
    public UISprite CardSelectDescCommand;
    


    /// <summary>
    /// Lazily finds the HUDController in the scene on first access and reuses it afterwards; while
    /// none exists, the search runs again on each access and returns null.
    /// </summary>
    public static HUDController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = (HUDController)FindObjectOfType(typeof(HUDController));
            }

            return instance;
        }
    }

    /// <summary>
    /// The one panel currently shown. openWindow replaces it and closeWindow clears it, and many
    /// handlers write text into its first child label.
    /// </summary>
    private UIPanel activeWindow = null;
    /// <summary>
    /// Holds the action button that OnPlayerChangeState switched on for the current state.
    /// </summary>
    private UIImageButton activeButton = null;

    /// <summary>
    /// Question chosen by the local player and waiting to be sent; askQuestion reads it, and the
    /// name-guess flows cast it to QuestionName.
    /// </summary>
    public Question lastAskedQuestion;

    public UITextList DebugText;
    public UILabel DebugLabel;

    // Use this for initialization
    void Start()
    {
        // The victory listener and the per-player listeners wait for PLAYERS_READY, because they
        // need the players list that OnPlayersReady searches.
        GameMechanics.addEventListener(GameMechanicsEvent.PLAYERS_READY, OnPlayersReady);
        GameMechanics.addEventListener(GameMechanicsEvent.TIME_INCREMENT, OnTimeChange);
        GameMechanics.addEventListener(GameMechanicsEvent.PLAYER_SCORED, OnPlayerScore);

        // Registers this GameObject as a listener on Client.Instance.
        Client.Instance.AddListener(gameObject);
    }

    /// <summary>
    /// Handler for a question button: looks up the Question by the button's
    /// UIQuestionButton.questionID, then either diverts to the first-question panel or opens the
    /// ask panel with the question's sprite and text.
    /// </summary>
    public void confirmQuestionPhisycalFeature(GameObject target)
    {
        Question selectedQuestion = GameMechanics.Instance.getQuestionById(target.GetComponent<UIQuestionButton>().questionID);
        var questionId = selectedQuestion.QuestionId;
        // Question IDs 1 and 2 are held back on the player's first question: the menus close and
        // the firstQuestionGender panel opens instead of the ask panel, leaving lastAskedQuestion
        // unchanged.
        if (questionId == 1 || questionId == 2 )
            if (GameMechanics.Instance.MyPlayer.isFirstQuestion)
            {
                closeAllQuestionMenus();
                openWindow(firstQuestionGender);
                return;
            }
        // The menus close before the panel opens so their buttons do not stay visible under it.
        closeAllQuestionMenus();
        
        openWindow(askQuestionPanel);
        lastAskedQuestion = GameMechanics.Instance.getQuestionById(target.GetComponent<UIQuestionButton>().questionID);

        // Sprite names are built as "question_" plus the ID, so ID 7 selects sprite "question_7".
        askQuestionHolder.spriteName = "question_" + target.GetComponent<UIQuestionButton>().questionID;

        // activeWindow is askQuestionPanel at this point, because openWindow has just set it.
        activeWindow.GetComponentInChildren<UILabel>().text = lastAskedQuestion.QuestionText;
        // Shows the extra-question marker only when the local player has hasExtraQuestion set.
        playerExtraQuestionLabel.gameObject.SetActive(GameMechanics.Instance.MyPlayer.hasExtraQuestion);
    }

    /// <summary>
    /// Same flow as the button overload, but it takes the question object directly, as
    /// askBestQuestion does.
    /// </summary>
    public void confirmQuestionPhisycalFeature(QuestionPhysicalFeature question)
    {
        if (question.QuestionId == 1 || question.QuestionId== 2 )
            if (GameMechanics.Instance.MyPlayer.isFirstQuestion)
            {
                closeAllQuestionMenus();
                openWindow(firstQuestionGender);
                return;
            }
        closeAllQuestionMenus();
        
        openWindow(askQuestionPanel);
        lastAskedQuestion = question;

        askQuestionHolder.spriteName = "question_" + question.QuestionId;

        activeWindow.GetComponentInChildren<UILabel>().text = lastAskedQuestion.QuestionText;
        playerExtraQuestionLabel.gameObject.SetActive(GameMechanics.Instance.MyPlayer.hasExtraQuestion);
    }


    /// <summary>
    /// Opens the confirmation for a name guess held in lastAskedQuestion, which must be a
    /// QuestionName for the casts to succeed. NORMAL shows one card; on ADVANCED the panel depends
    /// on how many names are already queued.
    /// </summary>
    public void confirmQuestionName()
    {
        switch (GameMechanics.Instance.CurrentGameDifucculty)
        {
            case GameDificulty.NORMAL:
                openWindow(askQuestioNamePanel);
                
                // The card sprite is "card_" plus the Id of the card whose character name matches
                // the guessed name.
                makeQuestionNameHolder.spriteName = "card_" + GameMechanics.Instance.getCardByCharName(((QuestionName)lastAskedQuestion).Name).Id;

                break;
            case GameDificulty.ADVANCED:
            
                Debug.Log("CONFIRM ADVANDED: " + advancedQuestionQueue.Count);
                // Chooses between the first and the last pick panel. With 2 cards, an empty queue
                // gives 0 < 1 and opens the first panel; once one name is queued, 1 < 1 fails and
                // the second panel opens.
                if (advancedQuestionQueue.Count < GameMechanics.Instance.MyPlayer.Cards.Count - 1)
                {
                    openWindow(askQuestioNameAdvanced1Panel);
                    askQuestionAdvanced1Holder.spriteName = "card_" + GameMechanics.Instance.getCardByCharName(((QuestionName)lastAskedQuestion).Name).Id;
                }
                else
                {
                    Debug.Log("SEGUNDA PERGUNTA = "+ lastAskedQuestion);
                    // A name that is already queued is refused with the cardAlreadySelected panel,
                    // and the return skips the label write below.
                    if(advancedQuestionQueue.Find(element => element.Name == ((QuestionName)lastAskedQuestion).Name) != null)
                    {
                        
                        openWindow(cardAlreadySelected);
                        return;
                    }
                    
                        
                        Debug.Log("____ ADVANCED QUESTION 2_________________");
                        openWindow(askQuestioNameAdvanced2Panel);
                        
                        askQuestionAdvanced2Holder.spriteName = "card_" + GameMechanics.Instance.getCardByCharName(((QuestionName)lastAskedQuestion).Name).Id;
                    

                    
                }
                break;
        }

        // Runs after both difficulty branches, except after the duplicate-name return, and writes
        // the question text into the panel just opened.
        activeWindow.GetComponentInChildren<UILabel>().text = lastAskedQuestion.QuestionText;
    }

    /// <summary>
    /// Adds the confirmed name, then either waits for more or sends. With 2 cards, the first call
    /// leaves 1 &lt; 2, closes the window and swaps to the second guess button; the second call
    /// reaches 2 and calls askQuestion.
    /// </summary>
    private void enqueueAdvancedQuestion()
    {
        advancedQuestionQueue.Add(((QuestionName)lastAskedQuestion));
        if (advancedQuestionQueue.Count < GameMechanics.Instance.MyPlayer.Cards.Count)
        {
            closeWindow();
            guessButtonAdvanced2.gameObject.SetActive(true);
            guessButtonAdvanced1.gameObject.SetActive(false);
        }
        else askQuestion();
    }

    /// <summary>
    /// Sends lastAskedQuestion, or on ADVANCED name guesses a QuestionName rebuilt from the whole
    /// queue, then shows the opponent-thinking panel.
    /// </summary>
    public void askQuestion()
    {
        Question questionToAskParameter;

        if (lastAskedQuestion is QuestionName && GameMechanics.Instance.CurrentGameDifucculty == GameDificulty.ADVANCED)
        {
            string questionName = string.Empty;
            string questionNameWithSeparator = string.Empty;

            // Copies the queued names into an array so they can be joined in two ways.
            string[] arrayQuestionNames = new string[advancedQuestionQueue.Count];

            for (int i = 0; i < advancedQuestionQueue.Count; i++)
            {
                arrayQuestionNames[i] = advancedQuestionQueue[i].Name;
            }

            // Queued names X and Y give "X Y", which the answering code later splits on spaces
            // back into two card names, and "X e Y" with the separator.
            questionName = String.Join(" ", arrayQuestionNames);
            questionNameWithSeparator = String.Join(" e ", arrayQuestionNames);

            // Passes the separator-joined string first and the space-joined string second.
            questionToAskParameter = new QuestionName(questionNameWithSeparator, questionName);
        }
        else questionToAskParameter = lastAskedQuestion;

        // Single player hands the question to MyPlayer directly; multiplayer broadcasts it by RPC
        // to all clients, including this one.
        if (GameMechanics.Instance.CurrentGameMode == GameMode.SINGLE_PLAYER)
        {
            GameMechanics.Instance.MyPlayer.questionAsked = questionToAskParameter;
            GameMechanics.Instance.MyPlayer.askAQuestion();
        }
        else if (GameMechanics.Instance.CurrentGameMode == GameMode.MULTI_PLAYER)
        {
            // The RPC is chosen by the type of lastAskedQuestion, while the payload comes from
            // questionToAskParameter, which is the rebuilt QuestionName in the ADVANCED case.
            if (lastAskedQuestion is QuestionName)
                NetworkEvents.Instance.photonView.RPC("ReceiveQuestionName", PhotonTargets.All, PhotonNetwork.player.name, questionToAskParameter.QuestionText,  ((QuestionName)questionToAskParameter).Name);
            else if (lastAskedQuestion is QuestionPhysicalFeature)
                NetworkEvents.Instance.photonView.RPC("ReceiveQuestionPhysicalFeature", PhotonTargets.All, PhotonNetwork.player.name, questionToAskParameter.QuestionId, questionToAskParameter.QuestionText, (int)((QuestionPhysicalFeature)questionToAskParameter).PhysicalFeature);

            
        }
        // Runs in both modes once the question has been sent.
        SetOpponentThinking();
    }

    /// <summary>
    /// Answers the question the local player received: it routes the answer, then chooses a panel
    /// by whether the question was a name guess, whether the guess was right, and whether a winner
    /// is already known.
    /// </summary>
    public void answerQuestion()
    {
        // Does nothing unless the local player is in the ANSWERING state, so repeated clicks after
        // the state changes have no effect.
        if (GameMechanics.Instance.MyPlayer.CurrentState != PlayerState.ANSWERING)
            return;

        Debug.Log("[ HUD CONTROLER  -> ANSWER QUESTION ]" + GameMechanics.Instance.MyPlayer.questionReceived);
        
        // The answer is computed locally from the received question, not chosen by the player.
        bool answerPlayer = GameMechanics.Instance.MyPlayer.getRightAnswer(GameMechanics.Instance.MyPlayer.questionReceived);
        
        // A received QuestionName means the opponent guessed names rather than asking about a
        // feature.
        bool playerMadeGuess = GameMechanics.Instance.MyPlayer.questionReceived is QuestionName;
        
        // The answer panel closes before any result panel opens.
        closeWindow();

        // Correct guess: the opponent named this player's card or cards.
        if (playerMadeGuess && answerPlayer)
        {
            // When a winner is already known, this branch shows the answer panel and returns
            // before the answer is sent.
            if (winner != null)
            {
                openWindow(answerPlayer ? positiveAnswerPanel : negativeAnswerPanel);
                activeWindow.GetComponentInChildren<UILabel>().text = (GameMechanics.Instance.MyPlayer.questionAsked as QuestionPhysicalFeature).QuestionText;
                return;
            }
            
            if (GameMechanics.Instance.CurrentGameMode == GameMode.SINGLE_PLAYER)
            {
                GameMechanics.Instance.MyPlayer.answerQuestion(GameMechanics.Instance.MyPlayer.questionReceived);
            }
            else if (GameMechanics.Instance.CurrentGameMode == GameMode.MULTI_PLAYER)
            {
                NetworkEvents.Instance.photonView.RPC("ReceiveAnswer", PhotonTargets.All, PhotonNetwork.player.name);
            }
            
            // answerPlayer is always true in this branch, so opponentCorrrectGuess and its holders
            // are the ones used.
            openWindow(answerPlayer ? opponentCorrrectGuess : opponentWrongGuess);
            
            UISprite _cardHolderSingle = answerPlayer?opponentCorrectGuessHolder:opponentWrongGuessHolder;
            UISprite _cardHolder1 = answerPlayer?opponentCorrectGuessAdvanced1Holder:opponentWrongGuessAdvanced1Holder;
            UISprite _cardHolder2 = answerPlayer ? opponentCorrectGuessAdvanced2Holder : opponentWrongGuessAdvanced2Holder;

            // NORMAL shows one card; other difficulties show two, which expects at least two
            // space-separated names in the question.
            if (GameMechanics.Instance.CurrentGameDifucculty == GameDificulty.NORMAL)
            {
                _cardHolderSingle.gameObject.SetActive(true);
                _cardHolder1.gameObject.SetActive(false);
                _cardHolder2.gameObject.SetActive(false);

                _cardHolderSingle.spriteName = "card_" + GameMechanics.Instance.getCardByCharName(((QuestionName)GameMechanics.Instance.MyPlayer.questionReceived).Name).Id;
            }
            else
            {
                _cardHolderSingle.gameObject.SetActive(false);
                _cardHolder1.gameObject.SetActive(true);
                _cardHolder2.gameObject.SetActive(true);

                var questionName = ((QuestionName)GameMechanics.Instance.MyPlayer.questionReceived).Name;
                string[] charNames = questionName.Split(' ');
                _cardHolder1.spriteName = "card_" + GameMechanics.Instance.getCardByCharName(charNames[0]).Id;
                _cardHolder2.spriteName = "card_" + GameMechanics.Instance.getCardByCharName(charNames[1]).Id;
            }
        }
        else
        {
            
            // A wrong guess or a feature question: the answer is sent first, in both modes.
            if (GameMechanics.Instance.CurrentGameMode == GameMode.SINGLE_PLAYER)
            {
                GameMechanics.Instance.MyPlayer.answerQuestion(GameMechanics.Instance.MyPlayer.questionReceived);
            }
            else if (GameMechanics.Instance.CurrentGameMode == GameMode.MULTI_PLAYER)
            {
                NetworkEvents.Instance.photonView.RPC("ReceiveAnswer", PhotonTargets.All, PhotonNetwork.player.name);
            }

            // A wrong guess in multiplayer goes straight to checkWinner and its ready handshake
            // instead of opening a panel.
            if (GameMechanics.Instance.CurrentGameMode == GameMode.MULTI_PLAYER && playerMadeGuess)
            {
                checkWinner();
            }
            else {
                Debug.Log("[TESTE NEGATIVO]");
                // With no winner, a wrong name guess shows the opponent-wrong panel and a feature
                // answer switches to the thinking panel; with a winner, the win panel opens.
                if (winner == null)
                {
                    if (GameMechanics.Instance.MyPlayer.questionReceived is QuestionName)
                    {
                        // answerPlayer can only be false here, because a QuestionName means
                        // playerMadeGuess is true, so the wrong-guess panel and holders are
                        // picked.
                        openWindow(answerPlayer ? opponentCorrrectGuess : opponentWrongGuess); 
                        
                        UISprite _cardHolderSingle = answerPlayer?opponentCorrectGuessHolder:opponentWrongGuessHolder;
                        UISprite _cardHolder1 = answerPlayer?opponentCorrectGuessAdvanced1Holder:opponentWrongGuessAdvanced1Holder;
                        UISprite _cardHolder2 = answerPlayer?opponentCorrectGuessAdvanced2Holder:opponentWrongGuessAdvanced2Holder;

                        if (GameMechanics.Instance.CurrentGameDifucculty == GameDificulty.NORMAL)
                        {
                            _cardHolderSingle.gameObject.SetActive(true);
                            _cardHolder1.gameObject.SetActive(false);
                            _cardHolder2.gameObject.SetActive(false);

                            _cardHolderSingle.spriteName = "card_" + GameMechanics.Instance.getCardByCharName(((QuestionName)GameMechanics.Instance.MyPlayer.questionReceived).Name).Id;
                        }
                        else
                        {
                            _cardHolderSingle.gameObject.SetActive(false);
                            _cardHolder1.gameObject.SetActive(true);
                            _cardHolder2.gameObject.SetActive(true);

                            var questionName = ((QuestionName) GameMechanics.Instance.MyPlayer.questionReceived).Name;
                            string[] charNames = questionName.Split(' ');
                            _cardHolder1.spriteName = "card_" + GameMechanics.Instance.getCardByCharName(charNames[0]).Id;
                            _cardHolder2.spriteName = "card_" + GameMechanics.Instance.getCardByCharName(charNames[1]).Id;
                        }  
                    }
                    else
                    {
                        SetOpponentThinking();    
                    }
                    
                }
                else {
                    openWindow(youWinPanel);
                }
            }

        }
    }

    /// <summary>
    /// args[0] is a whole number of seconds; 125 gives 2 minutes and 5 seconds, shown as "02:05".
    /// </summary>
    public void OnTimeChange(params object[] args){
        // Both parts are clamped to 0..59, so 3700 seconds gives 61 minutes, clamped to 59, and
        // 160 seconds, clamped to 59, shown as "59:59".
        float minutes = Mathf.Clamp(Mathf.Floor((int)args[0] / 60f), 0, 59);
        float seconds = Mathf.Clamp((int)args[0] - (minutes * 60), 0, 59);
        // Values below 10 get a leading zero so each field stays two digits wide.
        time.text = (minutes < 10 ? "0" + minutes.ToString() : minutes.ToString()) +
                    ":" +
                    (seconds < 10 ? "0" + seconds.ToString() : seconds.ToString());
	}

    /// <summary>
    /// Records the winner from args[0]; the panels for it are opened later by answerQuestion or
    /// checkWinner.
    /// </summary>
    public void OnPlayerWin(params object[] args)
    {
        winner = (Player)args[0];
    }

    /// <summary>
    /// Shows the result of the local player's question, with args[1] holding the opponent's bool
    /// answer; the question's type decides between feature panels and guess panels.
    /// </summary>
    public void OnPlayerAnsweredQuestion(params object[] args)
    {
        if (GameMechanics.Instance.MyPlayer.questionAsked is QuestionPhysicalFeature)
        {
            // A feature question shows the positive or negative panel with that question's sprite
            // and text.
            openWindow((bool)args[1] ? positiveAnswerPanel : negativeAnswerPanel);
            if ((bool)args[1])
            {
                positiveAnswerHolder.spriteName = "question_" + ((QuestionPhysicalFeature)GameMechanics.Instance.MyPlayer.questionAsked).QuestionId;
                activeWindow.GetComponentInChildren<UILabel>().text = ((QuestionPhysicalFeature)GameMechanics.Instance.MyPlayer.questionAsked).QuestionText;
            }
            else
            {
                negativeAnswerHolder.spriteName = "question_" + ((QuestionPhysicalFeature)GameMechanics.Instance.MyPlayer.questionAsked).QuestionId;
                activeWindow.GetComponentInChildren<UILabel>().text = ((QuestionPhysicalFeature)GameMechanics.Instance.MyPlayer.questionAsked).QuestionText;
                
            }


        }
        else {
            Debug.Log("----ON PLAYER ANSQER QUESTION ----" +(bool) args[1]);
            // A name guess shows the correct or wrong guess panel, with one card on NORMAL and two
            // cards, taken from the space-separated names, otherwise.
            openWindow((bool)args[1] ? correctGuessPanel : wrongGuessPanel);
            if ((bool)args[1])
            {
                if (GameMechanics.Instance.CurrentGameDifucculty == GameDificulty.NORMAL)
                {
                    correctGuessHolder.gameObject.SetActive(true);
                    correctGuessAdvanced1Holder.gameObject.SetActive(false);
                    correctGuessAdvanced2Holder.gameObject.SetActive(false);
                    
                    correctGuessHolder.spriteName = "card_" + GameMechanics.Instance.getCardByCharName(((QuestionName) GameMechanics.Instance.MyPlayer.questionAsked).Name).Id;

                }
                else
                {
                    correctGuessHolder.gameObject.SetActive(false);
                    correctGuessAdvanced1Holder.gameObject.SetActive(true);
                    correctGuessAdvanced2Holder.gameObject.SetActive(true);

                    var questionName = ((QuestionName) GameMechanics.Instance.MyPlayer.questionAsked).Name;
                    string[] charNames = questionName.Split(' ');
                    correctGuessAdvanced1Holder.spriteName = "card_" + GameMechanics.Instance.getCardByCharName(charNames[0]).Id;
                    correctGuessAdvanced2Holder.spriteName = "card_" + GameMechanics.Instance.getCardByCharName(charNames[1]).Id;
                }
            }
            else
            {
                if (GameMechanics.Instance.CurrentGameDifucculty == GameDificulty.NORMAL)
                {
                    wrongGuessHolder.gameObject.SetActive(true);
                    wrongGuessAdvanced1Holder.gameObject.SetActive(false);
                    wrongGuessAdvanced2Holder.gameObject.SetActive(false);
                    
                    wrongGuessHolder.spriteName = "card_" + GameMechanics.Instance.getCardByCharName(((QuestionName) GameMechanics.Instance.MyPlayer.questionAsked).Name).Id;
                }
                else
                {
                    wrongGuessHolder.gameObject.SetActive(false);
                    wrongGuessAdvanced1Holder.gameObject.SetActive(true);
                    wrongGuessAdvanced2Holder.gameObject.SetActive(true);

                    var questionName = ((QuestionName) GameMechanics.Instance.MyPlayer.questionAsked).Name;
                    string[] charNames = questionName.Split(' ');
                    wrongGuessAdvanced1Holder.spriteName = "card_" + GameMechanics.Instance.getCardByCharName(charNames[0]).Id;
                    wrongGuessAdvanced2Holder.spriteName = "card_" + GameMechanics.Instance.getCardByCharName(charNames[1]).Id;
                }
            }
        }
    }

	/// <summary>
	/// Lights the next score bullet when args[0] is the local player; opponent points change
	/// nothing here. Bullets fill from index 0 upward.
	/// </summary>
	public void OnPlayerScore(params object[] args)
	{
		if((Player)args[0] == GameMechanics.Instance.MyPlayer)
		{
			scoreBullets[playerScore].gameObject.SetActive(true);
            ++playerScore;
		}
	}

    /// <summary>
    /// Runs once the players exist: it subscribes to the victory event and to the state, answer,
    /// flip and ask events, then lays out the local player's cards.
    /// </summary>
    public void OnPlayersReady(params object[] args)
    {
        GameMechanics.addEventListener(GameMechanicsEvent.PLAYER_VICTORY, OnPlayerWin);
        // Find returns the first match, so state changes come from the local player and the other
        // three events come from the first player that is not local.
        GameMechanics.Instance.players.Find(item => item.IsMine).addEventListener(PlayerEvent.CHANGED_STATE, OnPlayerChangeState);


        GameMechanics.Instance.players.Find(item => item.IsMine == false).addEventListener(PlayerEvent.ANSWERED_QUESTION, OnPlayerAnsweredQuestion);
        GameMechanics.Instance.players.Find(item => item.IsMine == false).addEventListener(PlayerEvent.FLIPPED_CARDS, OnPlayerFinishFlipping);
        GameMechanics.Instance.players.Find(item => item.IsMine == false).addEventListener(PlayerEvent.ASKED_QUESTION, OnPlayerAskedQuestion);

        // Activates one card slot per card the player holds, so playerCards needs at least that
        // many entries.
        for (int i = 0; i < GameMechanics.Instance.MyPlayer.Cards.Count; ++i )
        {
            playerCards[i].gameObject.SetActive(true);
        }
        
        // Only the first card is moved, by difficulty; its y and z are kept.
        float firstCardPosition = (GameMechanics.Instance.CurrentGameDifucculty == GameDificulty.NORMAL) ? FIRST_CARD_SINGLE_POSITION : FIRST_CARD_MULTI_POSITION;
        playerCards[0].transform.localPosition = new Vector3(firstCardPosition, playerCards[0].transform.localPosition.y, playerCards[0].transform.localPosition.z);
    }

    /// <summary>
    /// The opponent asked a question: args[0] is the asking Player and args[1] is the Question.
    /// Opens the answer panel with the correct reply already marked.
    /// </summary>
    public void OnPlayerAskedQuestion(params object[] args)
    {
        bool rightAnswer = GameMechanics.Instance.MyPlayer.getRightAnswer((Question)args[1]);
        openWindow(answerQuestionPanel);

        print("[HUD COntroller] -> OnPlayerAskedQuestion -> Player Name" + (args[0] as Player).name);
        print("[HUD COntroller] -> OnPlayerAskedQuestion" + (args[0] as Player).hasExtraQuestion);
        opponentExtraQuestionLabel.gameObject.SetActive((args[0] as Player).hasExtraQuestion);
        // Power-up state is reset every time the opponent asks.
        PowerUpsController.Instance.reset();
        // Exactly one of the yes and no sprites is shown, matching the computed answer.
        yesAnswer.gameObject.SetActive(rightAnswer);
        noAnswer.gameObject.SetActive(!rightAnswer);

        activeWindow.GetComponentInChildren<UILabel>().text = ((Question)args[1]).QuestionText;

        // One holder setup stays visible: the name holder for NORMAL guesses, the two advanced
        // holders for other guesses, or the feature holder for feature questions.
        if (args[1] is QuestionName)
        {
            Debug.Log("[HUD COntroller] -> OnPlayerAskedQuestion -> Question: " + ((args[1]) as QuestionName).ToString());
            if (GameMechanics.Instance.CurrentGameDifucculty == GameDificulty.NORMAL)
            {
                answerQuestionHolderFeature.gameObject.SetActive(false);
                answerQuestionHolderName.gameObject.SetActive(true);
                answerQuestionAdvanced1Holder.gameObject.SetActive(false);
                answerQuestionAdvanced2Holder.gameObject.SetActive(false);
            
                answerQuestionHolderName.spriteName = "card_" + GameMechanics.Instance.getCardByCharName(((QuestionName)args[1]).Name).Id;
                
            }
            else
            {
                answerQuestionHolderName.gameObject.SetActive(false);
                answerQuestionHolderFeature.gameObject.SetActive(false);
                answerQuestionAdvanced1Holder.gameObject.SetActive(true);
                answerQuestionAdvanced2Holder.gameObject.SetActive(true);

                string[] charNames = ((QuestionName)args[1]).Name.Split(' ');
                answerQuestionAdvanced1Holder.spriteName = "card_" + GameMechanics.Instance.getCardByCharName(charNames[0]).Id;
                answerQuestionAdvanced2Holder.spriteName = "card_" + GameMechanics.Instance.getCardByCharName(charNames[1]).Id;
            }
        }
        else
        {
            Debug.Log("[HUD COntroller] -> OnPlayerAskedQuestion -> Question: " + ((args[1]) as QuestionPhysicalFeature).ToString());
            answerQuestionHolderName.gameObject.SetActive(false);
            answerQuestionHolderFeature.gameObject.SetActive(true);
            answerQuestionAdvanced1Holder.gameObject.SetActive(false);
            answerQuestionAdvanced2Holder.gameObject.SetActive(false);
            
            answerQuestionHolderFeature.spriteName = "question_" + ((QuestionPhysicalFeature)args[1]).QuestionId;
            
        }
    }


    /// <summary>
    /// Opens the finish-thinking panel and writes args[1] as text into its label.
    /// </summary>
    public void OnPlayerFinishFlipping(params object[] args)
    {
        openWindow(opponentFinishThinkingPanel);
        activeWindow.GetComponentInChildren<UILabel>().text = args[1].ToString();
    }

    public void opponentFinishFlipping()
    {
        openWindow(yourTurnPanel);
    }

    /// <summary>
    /// Reacts to the local player's state, read from args[1] as an int. All action buttons are
    /// hidden first, so only those the new state shows remain visible.
    /// </summary>
    public void OnPlayerChangeState(params object[] args)
    {
        giveTip.gameObject.SetActive(false);
		chooseCardButton.gameObject.SetActive(false);
		continueButton.gameObject.SetActive(false);
        guessButtonNormal.gameObject.SetActive(false);
        guessButtonAdvanced1.gameObject.SetActive(false);
        guessButtonAdvanced2.gameObject.SetActive(false);

        switch ((PlayerState)(int)args[1])
        {
            // Entering ASKING also leaves guessing mode.
            case PlayerState.ASKING:
                Debug.Log("CHANGE ASKING OPEN PANEL");
                isGuessing = false;
                openWindow(yourTurnPanel);
                activeButton = chooseCardButton;
                activeButton.gameObject.SetActive(true);
                break;
            case PlayerState.ANSWERING:
                openWindow(answerQuestionPanel);
                activeWindow.GetComponentInChildren<UILabel>().text = GameMechanics.Instance.MyPlayer.questionReceived.QuestionText;
                break;
            case PlayerState.WAITING_QUESTION:
                openWindow(opponentTurnPanel);
                break;
            case PlayerState.WAITING_OPPONENT_FLIP:
                openWindow(opponentThinkingPanel);
                break;
            // FLIPPING_CARDS opens no window; it only shows the continue and tip buttons.
            case PlayerState.FLIPPING_CARDS:
                activeButton = continueButton;
                activeButton.gameObject.SetActive(true);
                giveTip.gameObject.SetActive(true);
                break;
        }
    }

    public void setHudEnabled(bool enabled)
    {
        hud.gameObject.SetActive(enabled);
    }

    /// <summary>
    /// Leaves the match by clearing HUD and player state, sending a state-machine event chosen by
    /// mode and service status, and then resetting the deck and the card selection.
    /// </summary>
    public void openMainMenu()
    {
        reset();
        
        GameMechanics.Instance.players.Clear();
        closeWindow();

        // In single player the event depends on whether EvleVioService is active; multiplayer
        // first leaves the Photon room if one is joined.
        if (GameMechanics.Instance.CurrentGameMode == GameMode.SINGLE_PLAYER)
        {        
            if (EvleVioService.Instance.isActive)
            {
                UIController.Instance.FSM.SendEvent("OnBackLogIn");
            } else {
                UIController.Instance.FSM.SendEvent("OnBackLogOut");
            }
        }
        else
        {
            if(PhotonNetwork.room != null)
            {
                PhotonNetwork.LeaveRoom();
            }
            UIController.Instance.FSM.SendEvent("OnBack");
        }

        GameMechanics.Instance.resetDeckToSort();

        CardSelection.Instance.Reset();
        FlurryLogger.Instance.endTimedEvent("Jogo/Sortei de Cartas/Continuar");

    }

    public void confirmExit()
    {
        openWindow(confirmExitPanel);
    }

    /// <summary>
    /// Blocks clicks behind the zoom view and sends "Load" to every component under zoomPanel.
    /// </summary>
    public void zoomIn()
    {
		ClickBlocker.Instance.setBlocked(true);
        zoomPanel.gameObject.SetActive(true);
		zoomPanel.BroadcastMessage ("Load");

    }

    public void zoomOut()
    {
		ClickBlocker.Instance.setBlocked(false);
        zoomPanel.gameObject.SetActive(false);
    }
	/// <summary>
	/// Each step moves the scroll bar by a tenth of its range.
	/// </summary>
	public void ZoomCardsScrollMoveUp(){
		zoomCardsScrollBar.scrollValue -= 0.1f;
	}
	
	public void ZoomCardsScrollMoveDown(){
		zoomCardsScrollBar.scrollValue += 0.1f;
	}

    public void openInGameMenu()
    {
        openWindow(inGameMenu);
    }
    
    /// <summary>
    /// Only a true value does anything here; backPowerUps handles closing.
    /// </summary>
    public void toglePowerUps(bool value)
    {
        if (value)
        {
            openWindow(powerUpsPanel);
            // Each power-up button is enabled according to what PowerUpsController reports as
            // available.
            flipCardButton.isEnabled = PowerUpsController.Instance.powerupAvailable(PowerUp.FLIP_CARD);
            bestQuestionButton.isEnabled = PowerUpsController.Instance.powerupAvailable(PowerUp.BEST_QUESTION);
            extraQUestionButton.isEnabled = PowerUpsController.Instance.powerupAvailable(PowerUp.EXTRA_QUESTION);
            Stars.text = EvleVioService.Instance.UserBillingBalance.ToString();
        }
    }

    /// <summary>
    /// Unchecks the power-ups checkbox, then closes the active window.
    /// </summary>
    public void backPowerUps()
    {
        powerUpsCheckbox.isChecked = false;
        closeWindow();
    }

    /// <summary>
    /// Replaces the wrong-guess cards with the opponent's real cards: two on ADVANCED, one on
    /// NORMAL.
    /// </summary>
    public void showCorrectCard()
    {
        switch (GameMechanics.Instance.CurrentGameDifucculty)
        {
            case GameDificulty.ADVANCED:
                wrongGuessAdvanced1Holder.spriteName = "card_" + GameMechanics.Instance.players.Find(item => item.IsMine == false).cards[0].Id;
                wrongGuessAdvanced2Holder.spriteName = "card_" + GameMechanics.Instance.players.Find(item => item.IsMine == false).cards[1].Id;
                break;
            case GameDificulty.NORMAL:
                wrongGuessHolder.spriteName = "card_" + GameMechanics.Instance.players.Find(item => item.IsMine == false).cards[0].Id;
                break;
        }
    }


    /// <summary>
    /// Flips guessing mode and updates the buttons to match; leaving guessing mode drops any queued
    /// advanced names.
    /// </summary>
    public void toggleGuessingMode()
    {
        closeAllQuestionMenus();
        isGuessing = !isGuessing;
        if (!isGuessing) { advancedQuestionQueue.Clear(); }
        
        
        // Continue is shown only outside guessing mode while the player is flipping cards.
        continueButton.gameObject.SetActive(!isGuessing && GameMechanics.Instance.MyPlayer.CurrentState == PlayerState.FLIPPING_CARDS);
        
        // The choose-card button belongs to ASKING; in any other state the tip button is toggled
        // instead.
        var buttonToBeDisplayed = GameMechanics.Instance.MyPlayer.CurrentState == PlayerState.ASKING ? chooseCardButton : giveTip;
        buttonToBeDisplayed.gameObject.SetActive(!isGuessing);

        // On ADVANCED, the first guess button shows until the queue holds as many names as the
        // player has cards, and then the second one shows.
        if (GameMechanics.Instance.CurrentGameDifucculty == GameDificulty.NORMAL) guessButtonNormal.gameObject.SetActive(isGuessing);
        else if (advancedQuestionQueue.Count < GameMechanics.Instance.MyPlayer.cards.Count)
        {
            guessButtonAdvanced1.gameObject.SetActive(isGuessing);
            guessButtonAdvanced2.gameObject.SetActive(false);
        }
        else
        {
            guessButtonAdvanced2.gameObject.SetActive(isGuessing);
            guessButtonAdvanced1.gameObject.SetActive(false);    
        }

        // Clicks are unblocked at the end, after closeAllQuestionMenus has run.
        ClickBlocker.Instance.setBlocked(false);
    }

    /// <summary>
    /// Ends a round. With a winner it shows the win or lose panel; without one, multiplayer runs
    /// the ready handshake and single player resets GameMechanics.
    /// </summary>
    public void checkWinner()
    {
        Debug.Log("[CHECK WINNER]");
        if (winner != null)
        {
            if (winner == GameMechanics.Instance.MyPlayer)
            {
                openWindow(youWinPanel);
            }
            else
            {
                openWindow(youLosePanel);
            }
        }
        else
        {
            Debug.Log("[HUD CONTROLLER] -> HAS WINNER");
            if (GameMechanics.Instance.CurrentGameMode == GameMode.MULTI_PLAYER) openWindow(opponentNotReadyPanel);

            if (GameMechanics.Instance.CurrentGameMode == GameMode.MULTI_PLAYER)
            {
                // The master marks itself ready and, once all players are ready, sends Reset to
                // the others and to itself; a non-master client sends ImReset to the master
                // instead.
                if (PhotonNetwork.isMasterClient)
                {
                    Debug.Log("[HUD CONTROLLER] -> IS MASTER ");
                    GameMechanics.Instance.ImReady = true;
                    if (GameMechanics.Instance.AllPlayersReady)
                    {
                        Debug.Log("[HUD CONTROLLER] -> ALL PLAYERS READY ");

                        NetworkEvents.Instance.photonView.RPC("Reset", PhotonTargets.Others);
                        NetworkEvents.Instance.photonView.RPC("Reset", PhotonTargets.MasterClient);
                    }
                }
                else
                {
                    Debug.Log("[HUD CONTROLLER] -> IS CLIENT  ");

                    NetworkEvents.Instance.photonView.RPC("ImReset", PhotonTargets.MasterClient);
                }
            }
            else
            {
                GameMechanics.Instance.reset();
            }
        }
    }


    /// <summary>
    /// Keeps one window open at a time. It hides the zoom panel, does nothing if the window is
    /// already active, closes the previous window, shows the new one through its TweenController
    /// and blocks clicks, so window needs a TweenController component.
    /// </summary>
    public void openWindow(UIPanel window)
    {
        zoomPanel.gameObject.SetActive(false);
        // This check comes after zoomPanel is hidden, so even a repeated call closes the zoom
        // view.
        if (activeWindow == window)
            return;
        if (activeWindow != null)
            closeWindow();
        activeWindow = window;
        activeWindow.GetComponent<TweenController>().Show();

        ClickBlocker.Instance.setBlocked(true);
    }

    public void SetOpponentThinking()
    {
        openWindow(opponentThinkingPanel);
    }

    /// <summary>
    /// When flipping ends, sends the count of face-up cards on the local board; the call is ignored
    /// outside FLIPPING_CARDS.
    /// </summary>
    public void finishFlipping()
    {
        if (GameMechanics.Instance.MyPlayer.CurrentState != PlayerState.FLIPPING_CARDS) return;

        if (GameMechanics.Instance.CurrentGameMode == GameMode.SINGLE_PLAYER)
        {
            GameMechanics.Instance.MyPlayer.finishFlipping(GameMechanics.Instance.MyPlayer.Board.NumUpSideCards);
        }
        else if (GameMechanics.Instance.CurrentGameMode == GameMode.MULTI_PLAYER)
        {
            NetworkEvents.Instance.photonView.RPC("ReceiveFinishFlip", PhotonTargets.All, PhotonNetwork.player.name, GameMechanics.Instance.MyPlayer.Board.NumUpSideCards);
        }
    }

    /// <summary>
    /// Hides the active window and unblocks clicks; activeWindow is set to null even when no window
    /// was open.
    /// </summary>
    public void closeWindow()
    {
        if (activeWindow != null)
        {
            activeWindow.GetComponent<TweenController>().Hide();

            ClickBlocker.Instance.setBlocked(false);
        }


        activeWindow = null;
    }

    /// <summary>
    /// Clears per-match HUD state (winner, queued names, last question and score), shows every card
    /// slot and hides every score bullet.
    /// </summary>
    public void reset()
    {
        winner = null;
		foreach(CardFacePlayer item in playerCards){
            item.gameObject.SetActive(true);
		}

        playerScore = 0;

        advancedQuestionQueue.Clear();
        lastAskedQuestion = null;

        foreach (UISprite item in scoreBullets)
        {
            item.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Sends tweenBackward upward from each category button, then hides all question buttons.
    /// </summary>
    public void closeAllQuestionMenus()
    {
        genderButton.gameObject.SendMessageUpwards("tweenBackward");
        skinColorButton.SendMessageUpwards("tweenBackward");
        eyeColorButton.SendMessageUpwards("tweenBackward");
        hairColorButton.SendMessageUpwards("tweenBackward");
        otherPanelButton.SendMessageUpwards("tweenBackward");

        setQuestionsActive(false);
    }

    /// <summary>
    /// Shows or hides the buttons of all five question lists at once.
    /// </summary>
    public void setQuestionsActive(bool active)
    {
        foreach (UIButtonMessage item in genderQuestions)
        {
            item.gameObject.SetActive(active);
        }

        foreach (UIButtonMessage item in skinColorQuestions)
        {
            item.gameObject.SetActive(active);
        }

        foreach (UIButtonMessage item in eyeCollorQuestions)
        {
            item.gameObject.SetActive(active);
        }

        foreach (UIButtonMessage item in hairCollorQuestions)
        {
            item.gameObject.SetActive(active);
        }

        foreach (UIButtonMessage item in otherQuestions)
        {
            item.gameObject.SetActive(active);
        }
    }

    /// <summary>
    /// Opens one category: it is ignored unless the player is ASKING, closes the other categories
    /// first, sends tweenForward and blocks clicks.
    /// </summary>
    public void openGenderMenu()
    {
        if (GameMechanics.Instance.MyPlayer.CurrentState != PlayerState.ASKING)
            return;
        closeAllQuestionMenus();
        genderButton.SendMessageUpwards("tweenForward");
        foreach (UIButtonMessage item in genderQuestions)
        {
            item.gameObject.SetActive(true);
        }
        ClickBlocker.Instance.setBlocked(true);
    }

    public void openSkinColorMenu()
    {
        if (GameMechanics.Instance.MyPlayer.CurrentState != PlayerState.ASKING)
            return;
        closeAllQuestionMenus();
        skinColorButton.SendMessageUpwards("tweenForward");
        foreach (UIButtonMessage item in skinColorQuestions)
        {
            item.gameObject.SetActive(true);
        }
        ClickBlocker.Instance.setBlocked(true);
    }

    public void openEyeColorMenu()
    {
        if (GameMechanics.Instance.MyPlayer.CurrentState != PlayerState.ASKING)
            return;
        closeAllQuestionMenus();
        eyeColorButton.SendMessageUpwards("tweenForward");
        foreach (UIButtonMessage item in eyeCollorQuestions)
        {
            item.gameObject.SetActive(true);
        }
        ClickBlocker.Instance.setBlocked(true);
    }

    public void openHairColorMenu()
    {
        if (GameMechanics.Instance.MyPlayer.CurrentState != PlayerState.ASKING)
            return;
        closeAllQuestionMenus();
        hairColorButton.SendMessageUpwards("tweenForward");
        foreach (UIButtonMessage item in hairCollorQuestions)
        {
            item.gameObject.SetActive(true);
        }
        ClickBlocker.Instance.setBlocked(true);
    }


    public void openOtherMenu()
    {
        // Unlike the other menus, this one also opens outside ASKING when the player has an extra
        // question.
        if (GameMechanics.Instance.MyPlayer.CurrentState != PlayerState.ASKING && !GameMechanics.Instance.MyPlayer.hasExtraQuestion)
            return;
        closeAllQuestionMenus();
        otherPanelButton.SendMessageUpwards("tweenForward");
        foreach (UIButtonMessage item in otherQuestions)
        {
            item.gameObject.SetActive(true);
        }
        ClickBlocker.Instance.setBlocked(true);
    }

    /// <summary>
    /// Called with the panel whose tween has ended. It hides that category's buttons and unblocks
    /// clicks only when no window is open.
    /// </summary>
    public void hideQuestions(GameObject target)
    {
        if (target == genderPanel.gameObject)
        {
            foreach (UIButtonMessage item in genderQuestions)
            {
                item.gameObject.SetActive(false);
            }
        }
        else if (target == skinPanel.gameObject)
        {
            foreach (UIButtonMessage item in skinColorQuestions)
            {
                item.gameObject.SetActive(false);
            }
        }
        else if (target == eyePanel.gameObject)
        {
            foreach (UIButtonMessage item in eyeCollorQuestions)
            {
                item.gameObject.SetActive(false);
            }
        }
        else if (target == hairPanel.gameObject)
        {
            foreach (UIButtonMessage item in hairCollorQuestions)
            {
                item.gameObject.SetActive(false);
            }
        }
        else if (target == othePanel.gameObject)
        {
            foreach (UIButtonMessage item in otherQuestions)
            {
                item.gameObject.SetActive(false);
            }
        }
        if (activeWindow == null)
            ClickBlocker.Instance.setBlocked(false);
    }

    /// <summary>
    /// Opponent left. Ignored once there is a winner, so a normal end of match isn't treated as a
    /// disconnect. Only while in game it resets the card draw, charges the match bonus through the
    /// service, stops the timer and shows the disconnect panel.
    /// </summary>
    public void Client_OnPhotonPlayerDisconnected(PhotonPlayer player)
    {
        if (winner != null) return;
        
        if (UIController.Instance.FSM.HasCurrentState("InGame"))
        {
            CardSelection.Instance.Reset();
            cardSelect.gameObject.SetActive(false);
            if (EvleVioService.Instance.isActive) {
                EvleVioService.Instance.BonusCoinsDebit(GameMechanics.Instance.matchBonus);
            }
            
            GameMechanics.Instance.stopTimeCounter();
            openWindow(opponentDisconnected);
        }

    }

    /// <summary>
    /// Leaves card selection and starts the round, directly in single player or through the ready
    /// handshake in multiplayer.
    /// </summary>
    public void WaitOtherPlayersToStart()
    {
        // Cancels any pending Invoke of this method on this component.
        CancelInvoke("WaitOtherPlayersToStart");
		
		FlurryLogger.Instance.logEvent("Jogo/Sorteio de Cartas/Continuar");
        CardSelection.Instance.Reset();
        cardSelect.gameObject.SetActive(false);


        if (GameMechanics.Instance.CurrentGameMode == GameMode.SINGLE_PLAYER)
        {
            GameMechanics.Instance.startRound();
        }
        else if (GameMechanics.Instance.CurrentGameMode == GameMode.MULTI_PLAYER)
        {
            // Marks this side ready and shows the waiting panel. The master starts the round for
            // everyone once all players are ready; a client tells the master it is ready.
            GameMechanics.Instance.ImReady = true;

            ClickBlocker.Instance.setBlocked(true);
            Debug.Log("[ABRE A JANELINHA ]");

            openWindow(waitingPlayersPanel);

            if (PhotonNetwork.isMasterClient)
            {
                if(GameMechanics.Instance.AllPlayersReady)
                    NetworkEvents.Instance.photonView.RPC("StartRound", PhotonTargets.All);
            }
            else
            {
                NetworkEvents.Instance.photonView.RPC("ImReady", PhotonTargets.MasterClient);
            }
        }

        // The HUD is enabled in both modes.
        Instance.setHudEnabled(true);
    }
    
    /// <summary>
    /// Opens the confirmation only when the billing balance is at least 1000; otherwise it opens
    /// the not-enough panel.
    /// </summary>
    private void confirmFlipCards()
    {
        if (EvleVioService.Instance.UserBillingBalance >= 1000)
        {
            backPowerUps();
            openWindow(confirmFlipCardPowerup);
        }
        else
        {
            openWindow(NotEnoughStarsPainel);
        }
    }
    
    /// <summary>
    /// Same check as confirmFlipCards, with a threshold of 300.
    /// </summary>
    private void confirmBestQuestion()
    {
        if (EvleVioService.Instance.UserBillingBalance >= 300)
        {
            backPowerUps();
            openWindow(confirmBestQuestionPowerup);
        }
        else
        {
            openWindow(NotEnoughStarsPainel);
        }
    }

    /// <summary>
    /// Goes to the confirmation without checking the balance.
    /// </summary>
    private void confirmExtraQuestion()
    {
        backPowerUps();
        openWindow(confirmExtraQuestionPowerup);
    }

    /// <summary>
    /// Runs the flip through PowerUpsController, then closes the power-ups panel.
    /// </summary>
    private void flipRandomCard()
    {
        PowerUpsController.Instance.flipRandomCard();
        backPowerUps();
    }

    /// <summary>
    /// Ignored outside ASKING. The best question from PowerUpsController is cast to
    /// QuestionPhysicalFeature and goes through the normal confirm flow, so it can still be
    /// diverted on a first question.
    /// </summary>
    private void askBestQuestion()
    {
        if (GameMechanics.Instance.MyPlayer.CurrentState != PlayerState.ASKING) return;
        backPowerUps();
        confirmQuestionPhisycalFeature(PowerUpsController.Instance.getBestQuestion() as QuestionPhysicalFeature);
    }

    /// <summary>
    /// Grants the extra question through PowerUpsController, then closes the power-ups panel.
    /// </summary>
    private void extraQuestion()
    {
        PowerUpsController.Instance.extraQuestion();
        backPowerUps();
    }
}
