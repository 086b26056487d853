/*
 * Drives the single-player game end to end through the Play harness. Each test builds a scene and
 * runs command strings ("send", "click", "check", "wait") with Run, or advances game time with
 * Step. It then checks which named objects are active, the UI state name, and the players' states
 * and scores. The waits are in game seconds, so many checks depend on timing. Tests that lower
 * static time limits in Constants put the old values back in finally, because the next test would
 * otherwise inherit them.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SinglePlayerTests
{
	[Fact]
	public void StartUpShowsTheSplashPanelsThenWelcome()
	{
		// The first splash panel shows at once. After 2.5 s the second panel and the welcome panel
		// appear, and 3 s later the Splash component is gone and the UI is in Welcome.
		var play = new Play(Scenes.Splash);
		Assert.True(Play.Active("SplashBraviLia"));
		play.Step(2.5f);
		Assert.False(Play.Active("SplashBraviLia"));
		Assert.True(Play.Active("SplashValmenia"));
		Assert.True(Play.Active("WelcomePanel"));
		play.Step(3f);
		Assert.Null(GameObject.FindObjectOfType(typeof(Splash)));
		Assert.Equal("Welcome", Play.State);
	}

	[Fact]
	public void CardDrawTurnsToThePlayersCard()
	{
		var play = new Play();
		// Goes from welcome to single player in normal mode; the 0.5 s wait lets the card-select
		// panel open.
		play.Run("send UIController WelcomePanelClose", "send UIController MainScreenSingleplayer", "send UIController SetModeNormal", "wait 0.5");
		Assert.True(Play.Active("cardSelect"));
		Assert.Equal("Singleplayer", Play.State);

		// After the draw, the card shown is the player's dealt card, and CurrentIndex is its Id
		// minus one, so an Id of 5 sits at index 4.
		play.Run("click Card05", "wait 4");
		Assert.Equal("card_" + Play.Me.Cards[0].Id, HUDController.Instance.CardSelectCard1.spriteName);
		Assert.Equal(Play.Me.Cards[0].Id - 1, CardSelection.Instance.CurrentIndex);
		Assert.True(Play.Active("CardSelectContinueButton"));

		// No continue click is sent, yet 5.5 s later card select has closed and the HUD is
		// showing.
		play.Step(5.5f);
		Assert.False(Play.Active("cardSelect"));
		Assert.True(Play.Active("hud"));
	}

	[Fact]
	public void RoundOfQuestionsAnswersAndFlips()
	{
		var play = new Play().StartSingle().UntilMyTurn();
		play.Run("send HUDController openEyeColorMenu");
		Assert.True(Play.Active("Question6"));
		Assert.False(Play.Active("Question3"));
		play.Run("click Question6");
		Assert.Equal("Tem olhos azuis?", HUDController.Instance.askQuestionPanel.GetComponentInChildren<UILabel>().text);

		play.Run("send HUDController askQuestion", "wait 3");
		// The expected panel follows from the computer's actual card, so the check holds whatever
		// card was dealt.
		bool yes = Play.Computer.Cards[0].hasFeature(PhysicalFeatures.EYE_BLUE);
		Assert.True(Play.Active(yes ? "positiveAnswerPanel" : "negativeAnswerPanel"));
		Assert.Equal(PlayerState.FLIPPING_CARDS, Play.Me.CurrentState);

		play.Run("send HUDController closeWindow", "click Card01", "wait 0.2");
		// One card flipped on the board leaves 23 cards up.
		Assert.Equal(23, Play.Me.Board.NumUpSideCards);
		play.Run("send HUDController zoomIn", "send HUDController ZoomCardsScrollMoveDown", "send HUDController ZoomCardsScrollMoveDown", "send HUDController ZoomCardsScrollMoveUp");
		// Two moves down and one up make a net single step that ends at 0.1, compared to three
		// decimal places.
		Assert.Equal(0.1f, HUDController.Instance.zoomCardsScrollBar.scrollValue, 3);
		play.Run("click HUDController/zoomPanel/Card02", "send HUDController zoomOut");
		// Flipping Card02 from the zoom panel counts like a board flip, taking the count from 23
		// to 22, and greys its background.
		Assert.Equal(22, Play.Me.Board.NumUpSideCards);
		Assert.Equal(Color.gray, Driver.Find("HUDController/zoomPanel/Card02/Background").GetComponent<UISprite>().color);

		// Ending the flips passes the turn; 3 s later the computer has asked, and after the answer
		// and 5 s the player is asking again.
		play.Run("send HUDController finishFlipping", "wait 3");
		Assert.Equal(PlayerState.ANSWERING, Play.Me.CurrentState);
		Assert.True(Play.Active("answerQuestionPanel"));
		play.Run("send HUDController answerQuestion", "wait 5");
		Assert.Equal(PlayerState.ASKING, Play.Me.CurrentState);
	}

	[Fact]
	public void RightGuessesWinTheMatchAtThree()
	{
		var play = new Play().StartSingle();
		for (int round = 1; round <= 3; round++)
		{
			// Guessing the computer's first card is always right, so the score and the number of
			// lit bullets both equal the round; checkWinner starts a new draw until the third win.
			play.UntilMyTurn().Guess(Play.Computer.Cards[0]);
			Assert.True(Play.Active("correctGuessPanel"));
			Assert.Equal(round, Play.Me.Score);
			Assert.Equal(round, HUDController.Instance.scoreBullets.Count(b => b.gameObject.activeInHierarchy));
			play.Run("send HUDController checkWinner");
			if (round < 3)
			{
				Assert.True(Play.Active("cardSelect"));
				play.Draw();
			}
		}
		Assert.True(Play.Active("youWinPanel"));
	}

	[Fact]
	public void WrongGuessesLoseTheMatchAtThree()
	{
		var play = new Play().StartSingle();
		for (int round = 1; round <= 3; round++)
		{
			// Wrong gives a card other than the computer's; each miss scores for the computer, and
			// the player stays at zero.
			play.UntilMyTurn().Guess(Play.Wrong(Play.Computer));
			Assert.True(Play.Active("wrongGuessPanel"));
			Assert.Equal(0, Play.Me.Score);
			Assert.Equal(round, Play.Computer.Score);
			play.Run("send HUDController checkWinner");
			if (round < 3) play.Draw();
		}
		Assert.True(Play.Active("youLosePanel"));
	}

	[Fact]
	public void AdvancedModeGuessesTwoNames()
	{
		var play = new Play();
		// advancedModeConfirm only opens a confirmation panel; SetModeAdvanced then starts a draw
		// that deals two cards to each side.
		play.Run("send UIController WelcomePanelClose", "send UIController MainScreenSingleplayer", "send UIController advancedModeConfirm", "wait 1");
		Assert.True(Play.Active("ConfirmAdvancedModePanel"));
		play.Run("send UIController SetModeAdvanced", "wait 0.5").Draw();
		Assert.Equal(2, Play.Me.Cards.Count);
		Assert.Equal(2, Play.Computer.Cards.Count);

		play.UntilMyTurn().Run("send HUDController toggleGuessingMode", "click " + Scenes.CardName(Play.Computer.Cards[0]));
		Assert.True(Play.Active("askQuestioNameAdvanced1Panel"));
		play.Run("send HUDController enqueueAdvancedQuestion", "click " + Scenes.CardName(Play.Computer.Cards[0]));
		// Picking a card already queued for the guess is refused with the cardAlreadySelected
		// panel.
		Assert.True(Play.Active("cardAlreadySelected"));
		play.Run("send HUDController closeWindow", "click " + Scenes.CardName(Play.Computer.Cards[1]));
		Assert.True(Play.Active("askQuestioNameAdvanced2Panel"));
		play.Run("send HUDController enqueueAdvancedQuestion", "wait 3");
		// The name asked joins the two clicked names with one space, in click order.
		Assert.Equal(Play.Computer.Cards[0].Name + " " + Play.Computer.Cards[1].Name, ((QuestionName)Play.Me.questionAsked).Name);
		Assert.True(Play.Active("correctGuessPanel"));
		Assert.Equal(1, Play.Me.Score);
	}

	[Fact]
	public void TimeOutPassesTheQuestion()
	{
		int ask = Constants.MAX_TIME_TO_ASK;
		// With zero time to ask, the turn runs out at once, and after 0.7 s it has passed to the
		// other player.
		Constants.MAX_TIME_TO_ASK = 0;
		try
		{
			var play = new Play().StartSingle();
			Player asking = GameMechanics.Instance.PlayerTurn;
			Assert.Equal(PlayerState.ASKING, asking.CurrentState);
			play.Step(0.7f);
			Assert.Equal(PlayerState.WAITING_QUESTION, asking.CurrentState);
			Assert.Equal(PlayerState.ASKING, GameMechanics.Instance.PlayerTurn.CurrentState);
			Assert.NotSame(asking, GameMechanics.Instance.PlayerTurn);
		}
		finally { Constants.MAX_TIME_TO_ASK = ask; }
	}

	[Fact]
	public void TimeOutAnswersAlone()
	{
		int answer = Constants.MAX_TIME_TO_ANSWER;
		Constants.MAX_TIME_TO_ANSWER = 0;
		try
		{
			// With this seed the computer asks first.
			var play = new Play(seed: 1).StartSingle();
			Assert.Equal(PlayerState.ASKING, Play.Computer.CurrentState);
			// With zero time to answer, the player is made to answer without any input, and the
			// answer sent is the right one for the computer's question.
			play.Step(2f);
			Assert.Equal(PlayerState.ANSWERING, Play.Me.CurrentState);
			play.Step(1.2f);
			Assert.Equal(PlayerState.WAITING_OPPONENT_FLIP, Play.Me.CurrentState);
			Assert.Equal(Play.Me.getRightAnswer(Play.Computer.questionAsked), Play.Me.answerSent);
		}
		finally { Constants.MAX_TIME_TO_ANSWER = answer; }
	}

	[Fact]
	public void MenusInstructionsSoundBonusAndExit()
	{
		var play = new Play();
		play.Run("send UIController OpenInstructions", "wait 0.5", "send InstructionsPanel nextPage", "send InstructionsPanel nextPage", "send InstructionsPanel nextPage");
		Assert.Equal("INSTRUÇÕES - PAG 03 DE 03", Driver.Find("InstructionsPanel/header").GetComponent<UILabel>().text);
		Assert.False(Play.Active("nextPageButton"));
		play.Run("send InstructionsPanel prevPage", "send UIController CloseInstructions", "wait 0.5");
		Assert.False(Play.Active("InstructionsPanel"));

		// Unchecking one mute box sets the volume to 0 and unchecks the in-game box too; checking
		// the in-game box brings the volume back to 1.
		play.Run("check SoundMuteCheck off");
		Assert.Equal(0f, AudioListener.volume);
		Assert.False(UIController.Instance.SoundMuteCheck[1].isChecked);
		play.Run("check SoundMuteCheckInGame on");
		Assert.Equal(1f, AudioListener.volume);

		// Bonus opens its panel only on the 38th send; the 37 before it leave the panel closed.
		for (int i = 0; i < 37; i++) play.Driver.Enqueue("send UIController Bonus");
		play.Run();
		Assert.False(Play.Active("BonusPanel"));
		play.Run("send UIController Bonus");
		Assert.True(Play.Active("BonusPanel"));
		play.Run("send UIController BonusClose");
		Assert.False(Play.Active("BonusPanel"));

		// Left 1 s after asking: the computer's answer, due 2 s after the question, must not run.
		play.StartSingle().UntilMyTurn().Run("send HUDController openEyeColorMenu", "click Question6", "send HUDController askQuestion",
			"send HUDController openInGameMenu", "wait 0.5");
		Assert.True(Play.Active("inGameMenu"));
		// Leaving through confirmExit and openMainMenu logs out to the login screen and empties
		// the players list.
		play.Run("send HUDController confirmExit", "wait 0.5");
		Assert.True(Play.Active("confirmExitPanel"));
		play.Run("send HUDController openMainMenu", "wait 0.5");
		Assert.Equal("LogOut", Play.State);
		Assert.True(Play.Active("MainScreenLoginButton"));
		Assert.False(Play.Active("MainScreenTorrabexsLabel"));
		Assert.Empty(GameMechanics.Instance.players);
		// Two more seconds pass the computer's pending answer; any exception it threw would appear
		// in the output.
		play.Step(2f);
		Assert.DoesNotContain("Exception", play.Output.ToString());

		// A new match after leaving has exactly two players again.
		play.Run("send UIController MainScreenSingleplayer", "send UIController SetModeNormal", "wait 0.5");
		Assert.True(Play.Active("cardSelect"));
		Assert.Equal(2, GameMechanics.Instance.players.Count);
	}

	[Fact]
	public void PowerUpsAreUnavailableWhileLoggedOut()
	{
		// While logged out, every power-up button is disabled and the panel shows "0".
		var play = new Play().StartSingle().UntilMyTurn().Run("check powerUpsCheckbox on", "wait 0.5");
		Assert.True(Play.Active("powerUpsPanel"));
		Assert.False(HUDController.Instance.flipCardButton.isEnabled);
		Assert.False(HUDController.Instance.bestQuestionButton.isEnabled);
		Assert.False(HUDController.Instance.extraQUestionButton.isEnabled);
		play.Run("show");
		Assert.Contains("[powerUpsPanel] \"0\"", play.Output.ToString());
		// Asking for the flip-cards power-up then opens the not-enough-stars panel.
		play.Run("send HUDController confirmFlipCards", "wait 0.5");
		Assert.True(Play.Active("NotEnoughStarsPainel"));
	}
}
