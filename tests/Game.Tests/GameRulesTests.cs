/*
 * Unit tests for the computer opponent's question choice and answer handling, and for the panel
 * tween controller's show and hide states. Computer builds a fresh scene with the HUD, debug text
 * and GameMechanics the AI reads. It then creates an AIPlayer over the full card and question
 * lists and records each question asked through the ASKED_QUESTION event. Tests call askAQuestion
 * and analyseAnswer in turn and inspect the board.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class AIPlayerTests
{
	private readonly List<Question> asked = new List<Question>();

	private AIPlayer Computer(GameDificulty difficulty)
	{
		TestScene.Fresh();
		TestScene.Add<HUDController>("HUD").DebugText = TestScene.Add<UITextList>("DebugText");
		TestScene.Add<GameMechanics>("GameMechanics").CurrentGameMode = GameMode.MULTI_PLAYER;
		var ai = new AIPlayer("ai", new CardBoard(XMLDataBase.createCardList()), XMLDataBase.createQuestionList(), difficulty);
		// The question is the second event argument. The list keeps asking order, so asked[0] is
		// the first question.
		ai.addEventListener(PlayerEvent.ASKED_QUESTION, args => asked.Add((Question)args[1]));
		return ai;
	}

	[Fact]
	public void AsksNoGenderFirstAndNoQuestionTwice()
	{
		AIPlayer ai = Computer(GameDificulty.NORMAL);
		for (int i = 0; i < 3; i++)
		{
			ai.askAQuestion();
			ai.analyseAnswer(false);
		}
		var features = asked.Cast<QuestionPhysicalFeature>().Select(q => q.PhysicalFeature).ToList();
		Assert.DoesNotContain(features[0], new[] { PhysicalFeatures.GENDER_MAN, PhysicalFeatures.GENDER_WOMAN });
		Assert.Equal(features.Count, features.Distinct().Count());
	}

	[Theory]
	[InlineData(GameDificulty.NORMAL, false)]
	[InlineData(GameDificulty.NORMAL, true)]
	[InlineData(GameDificulty.ADVANCED, true)]
	public void FlipsWhatTheAnswerRulesOut(GameDificulty difficulty, bool answer)
	{
		AIPlayer ai = Computer(difficulty);
		ai.askAQuestion();
		PhysicalFeatures feature = ((QuestionPhysicalFeature)asked[0]).PhysicalFeature;
		ai.analyseAnswer(answer);

		List<Card> up = ai.Board.UpSideCards;
		// A no flips down every card with the feature. In normal mode a yes keeps only cards with
		// it, while in advanced mode a yes leaves all 24 up. The up and down counts always add to
		// 24.
		if (!answer)
			Assert.DoesNotContain(up, c => c.hasFeature(feature));
		else if (difficulty == GameDificulty.NORMAL)
			Assert.All(up, c => Assert.True(c.hasFeature(feature)));
		else
			Assert.Equal(24, up.Count);
		Assert.Equal(24, ai.Board.NumUpSideCards + ai.Board.NumDownSideCards);
	}

	[Theory]
	[InlineData(GameDificulty.NORMAL, 1, "Ana")]
	[InlineData(GameDificulty.ADVANCED, 2, "Ana Bia")]
	public void GuessesTheNamesLeft(GameDificulty difficulty, int left, string guess)
	{
		AIPlayer ai = Computer(difficulty);
		// Flips down every card after the first left ones. The AI, left with 1 or 2 names, guesses
		// them together in one QuestionName joined by a space, such as Ana Bia.
		foreach (Card card in ai.Board.Cards.Skip(left)) ai.Board.flipDownWithName(card.Name);
		ai.askAQuestion();
		Assert.Equal(guess, ((QuestionName)asked[0]).Name);
		ai.analyseAnswer(false);
		Assert.DoesNotContain(ai.Board.UpSideCards, c => c.Name == guess);
	}

	[Fact]
	public void GuessesNamesOnceEveryQuestionWasAsked()
	{
		AIPlayer ai = Computer(GameDificulty.ADVANCED);
		// Runs Questions.Count + 1 turns and answers yes to every trait question, so the last turn
		// comes after the trait questions are used up and must be a two-name guess.
		for (int i = 0; i <= ai.Questions.Count; i++)
		{
			ai.askAQuestion();
			if (asked[i] is QuestionPhysicalFeature) ai.analyseAnswer(true);
		}
		Assert.IsType<QuestionName>(asked.Last());
		Assert.Equal(2, ((QuestionName)asked.Last()).Name.Split(' ').Length);
	}
}

public class TweenControllerTests
{
	[Fact]
	public void ShowAndHidePlayTheTweensThenSettle()
	{
		TestScene.Fresh();
		var go = new GameObject("Panel");
		go.SetActive(false);
		var tween = go.AddComponent<TweenController>();
		go.AddComponent<UITweener>().duration = 0.2f;
		var button = new GameObject("Button").AddComponent<UIButtonMessage>();
		button.transform.parent = go.transform;

		tween.Show();
		Assert.True(go.activeSelf);
		Assert.Equal(TweenController.UIState.Revealing, tween.State);
		Assert.False(button.enabled);
		// Steps of 0.1 and 0.15 pass the 0.2 second tween, so the state settles at Revealed and
		// the child button is enabled again.
		Engine.Step(0.1f);
		Engine.Step(0.15f);
		Assert.Equal(TweenController.UIState.Revealed, tween.State);
		Assert.True(button.enabled);

		tween.Hide();
		Engine.Step(0.1f);
		// Halfway through the hide the panel is still active; it is switched off only once the
		// state reaches Hid.
		Assert.True(go.activeSelf);
		Engine.Step(0.15f);
		Assert.Equal(TweenController.UIState.Hid, tween.State);
		Assert.False(go.activeSelf);

		// Shown again halfway through hiding, it stays shown.
		tween.Show();
		Engine.Step(0.25f);
		tween.Hide();
		Engine.Step(0.1f);
		tween.Show();
		Engine.Step(0.15f);
		Assert.Equal(TweenController.UIState.Revealed, tween.State);
		Assert.True(go.activeSelf);
	}
}
