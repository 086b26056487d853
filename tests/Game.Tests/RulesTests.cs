/*
 * Unit tests for the game's core pieces outside the scene flows. They cover the finite state
 * machine with nested states and MoveBack, the XML card and question data, CardBoard flips and
 * counts, and a player's answer to name and trait questions in each difficulty. The rest covers
 * helpers for encoding, JSON, flexible rectangles, atlas images, the background plane and
 * TimeKeeper. Each test builds its objects directly, adds only the scene components a type reads,
 * and checks results and side effects such as the enter and exit log.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.DemoParticle;
using UnityEngine;
using Xunit;

public class StateMachineTests
{
	/// <summary>
	/// Collects enter and exit calls from every state made by Make, in call order, so a test can
	/// compare the whole sequence.
	/// </summary>
	private readonly List<string> log = new List<string>();

	/// <summary>
	/// Creates a state whose enter and exit log its name, with no handler in the third place. It is
	/// top level when parent is null and a child of parent otherwise.
	/// </summary>
	private State Make(FiniteStateMachine fsm, State parent, string name)
	{
		System.Action<Hashtable> enter = data => log.Add("enter " + name);
		System.Action<Hashtable> exit = data => log.Add("exit " + name);
		return parent == null ? fsm.CreateState(name, enter, null, exit) : parent.CreateState(name, enter, null, exit);
	}

	[Fact]
	public void NestedTransitionsExitAndEnterOnlyWhatChanges()
	{
		var fsm = new FiniteStateMachine("test");
		// Init's enter sends OnNext, so Start(init) passes straight on to Welcome. Init logs
		// nothing.
		State init = fsm.CreateState("Init", data => fsm.SendEvent("OnNext"));
		State welcome = Make(fsm, null, "Welcome");
		State mainScreen = Make(fsm, null, "MainScreen");
		State login = Make(fsm, mainScreen, "Login");
		State modeSelect = Make(fsm, null, "ModeSelect");
		State single = Make(fsm, modeSelect, "Singleplayer");
		State singleLogin = Make(fsm, single, "Login");
		init.CreateTransition("OnNext", welcome);
		welcome.CreateTransition("OnLogin", login);
		login.CreateTransition("OnSingleplayer", singleLogin);
		singleLogin.CreateTransition("OnBack", login);

		fsm.Start(init);
		Assert.Same(welcome, fsm.CurrentState);

		// An event that no transition handles leaves the current state unchanged.
		fsm.SendEvent("OnUnknown");
		Assert.Same(welcome, fsm.CurrentState);

		fsm.SendEvent("OnLogin");
		fsm.SendEvent("OnSingleplayer");
		// The current state matches its ancestors too. Login under Singleplayer under ModeSelect
		// matches ModeSelect and Login but not MainScreen.
		Assert.True(fsm.HasCurrentState("ModeSelect"));
		Assert.True(fsm.HasCurrentState("Login"));
		Assert.False(fsm.HasCurrentState("MainScreen"));

		fsm.SendEvent("OnBack");
		// Entering MainScreen/Login enters the parent first. Moving between branches exits the old
		// Login and MainScreen and enters all three new states. OnBack exits Login, ModeSelect and
		// Singleplayer in that recorded order.
		Assert.Equal(new[] {
			"enter Welcome", "exit Welcome", "enter MainScreen", "enter Login",
			"exit Login", "exit MainScreen", "enter ModeSelect", "enter Singleplayer", "enter Login",
			"exit Login", "exit ModeSelect", "exit Singleplayer", "enter MainScreen", "enter Login" }, log);
	}

	[Fact]
	public void MoveBackReturnsToThePreviousState()
	{
		var fsm = new FiniteStateMachine("test");
		State welcome = Make(fsm, null, "Welcome");
		State register = Make(fsm, null, "Register");
		State disclaimer = Make(fsm, register, "Disclaimer");
		State form = Make(fsm, register, "Form");
		welcome.CreateTransition("OnCreateAccount", disclaimer);
		disclaimer.CreateTransition("OnAccept", form);

		fsm.Start(welcome);
		fsm.SendEvent("OnCreateAccount");
		fsm.SendEvent("OnAccept");
		log.Clear();
		// Form and Disclaimer share Register, so moving back exits only Form. A second MoveBack
		// returns to Form, the state left last, not further up the history.
		fsm.MoveBack();
		Assert.Same(disclaimer, fsm.CurrentState);
		Assert.Equal(new[] { "exit Form", "enter Disclaimer" }, log);
		fsm.MoveBack();
		Assert.Same(form, fsm.CurrentState);
	}
}

public class DataFileTests
{
	[Fact]
	public void EveryQuestionSplitsTheCards()
	{
		List<Card> cards = XMLDataBase.createCardList();
		List<QuestionPhysicalFeature> questions = XMLDataBase.createQuestionList();

		// Card IDs run from 1 to Count in order with no gap, and questions 1 and 2 are the two
		// gender questions.
		Assert.Equal(Enumerable.Range(1, cards.Count), cards.Select(c => c.Id));
		Assert.Equal(PhysicalFeatures.GENDER_MAN, questions.Single(q => q.QuestionId == 1).PhysicalFeature);
		Assert.Equal(PhysicalFeatures.GENDER_WOMAN, questions.Single(q => q.QuestionId == 2).PhysicalFeature);
		// Every trait question must be true for some card and false for some other.
		foreach (QuestionPhysicalFeature question in questions)
		{
			Assert.Contains(cards, c => c.hasFeature(question.PhysicalFeature));
			Assert.Contains(cards, c => !c.hasFeature(question.PhysicalFeature));
		}
		// Guesses are split on a space and tested with Contains.
		foreach (Card card in cards)
		{
			Assert.DoesNotContain(" ", card.Name);
			// No name may sit inside another, so a Contains check for one name cannot also match a
			// longer name.
			Assert.DoesNotContain(cards, other => other != card && other.Name.Contains(card.Name));
		}
	}
}

public class CardBoardTests
{
	/// <summary>
	/// Three cards: Ana is a woman with glasses, Davi a man with glasses, and Igor a man. The HUD
	/// with DebugText is added before the board, as in the AI tests.
	/// </summary>
	private static CardBoard Board()
	{
		TestScene.Fresh();
		TestScene.Add<HUDController>("HUD").DebugText = TestScene.Add<UITextList>("DebugText");
		return new CardBoard(new List<Card> {
			new Card(1, "Ana", (int)(PhysicalFeatures.GENDER_WOMAN | PhysicalFeatures.GLASSES)),
			new Card(2, "Davi", (int)(PhysicalFeatures.GENDER_MAN | PhysicalFeatures.GLASSES)),
			new Card(3, "Igor", (int)PhysicalFeatures.GENDER_MAN) });
	}

	[Fact]
	public void FlipsCountEachCardOnce()
	{
		CardBoard board = Board();
		// Glasses flips Ana and Davi down, leaving 1 up.
		board.flipDownWithFeature((int)PhysicalFeatures.GLASSES);
		Assert.Equal(1, board.NumUpSideCards);
		// Igor, without glasses, stays up, and Davi, already down, is not counted again, so down
		// stays 2.
		board.flipDownWithFeature((int)(PhysicalFeatures.GENDER_MAN | PhysicalFeatures.GLASSES));
		Assert.Equal(2, board.NumDownSideCards);

		board.flipUpWithName("Davi");
		// Flipping Davi up twice counts once, so up is Igor and Davi, 2.
		board.flipUpWithName("Davi");
		Assert.Equal(2, board.NumUpSideCards);

		// Igor, without glasses, goes down, leaving only Davi up.
		board.flipDownWithOUTFeature(PhysicalFeatures.GLASSES);
		Assert.Equal(new[] { "Davi" }, board.UpSideCards.Select(c => c.Name));

		// Setting IsDown directly leaves the board's count at 1. Flipping an unknown name must not
		// throw, and reset turns all 3 up.
		board.UpSideCards[0].IsDown = true;
		Assert.Equal(1, board.NumUpSideCards);
		board.flipDownWithName("Nobody");
		board.reset();
		Assert.Equal(3, board.NumUpSideCards);
		Assert.Equal(0, board.NumDownSideCards);
	}
}

public class PlayerAnswerTests
{
	[Theory]
	[InlineData(GameDificulty.NORMAL, "Ana", true)]
	[InlineData(GameDificulty.ADVANCED, "Ana Igor", false)]
	public void NameGuessesNeedEveryCardInAdvanced(GameDificulty difficulty, string guess, bool expected)
	{
		// GameMechanics is added first because the answer depends on its difficulty.
		TestScene.Fresh();
		TestScene.Add<GameMechanics>("GameMechanics").CurrentGameDifucculty = difficulty;
		var player = new Player("p", new CardBoard(new List<Card>()));
		player.cards.Add(new Card(1, "Ana", (int)PhysicalFeatures.GENDER_WOMAN));
		// In normal mode the guess Ana matches the single card. In advanced mode Ana Igor is false
		// against Ana and Davi, because Davi is not named and Igor is not held.
		if (difficulty == GameDificulty.ADVANCED)
			player.cards.Add(new Card(4, "Davi", (int)(PhysicalFeatures.GENDER_MAN | PhysicalFeatures.BEARD)));

		Assert.Equal(expected, player.getRightAnswer(new QuestionName(guess, guess)));
	}

	[Fact]
	public void TraitQuestionIsYesWhenAnyCardHasIt()
	{
		TestScene.Fresh();
		TestScene.Add<GameMechanics>("GameMechanics").CurrentGameDifucculty = GameDificulty.ADVANCED;
		var player = new Player("p", new CardBoard(new List<Card>()));
		player.cards.Add(new Card(1, "Ana", (int)PhysicalFeatures.GENDER_WOMAN));
		player.cards.Add(new Card(4, "Davi", (int)(PhysicalFeatures.GENDER_MAN | PhysicalFeatures.BEARD)));

		// Beard is yes because Davi has it even though Ana does not; no held card has glasses, so
		// that is no.
		Assert.True(player.getRightAnswer(new QuestionPhysicalFeature(17, "Tem barba?", PhysicalFeatures.BEARD)));
		Assert.False(player.getRightAnswer(new QuestionPhysicalFeature(15, "Usa óculos?", PhysicalFeatures.GLASSES)));
	}
}

public class UtilityTests
{
	[Fact]
	public void EncodingUtilsHashesAndDecodes()
	{
		// md5 returns the digest as 32 lower-case hex characters.
		Assert.Equal("900150983cd24fb0d6963f7d28e17f72", EncodingUtils.md5("abc"));
		// A backslash u with four hex digits becomes that character, and a backslash not followed
		// by u, as in the path, is kept.
		Assert.Equal("Jo\u00e3o", EncodingUtils.DecodeEncodedNonAsciiCharacters("Jo\\u00e3o"));
		Assert.Equal("C:\\users", EncodingUtils.DecodeEncodedNonAsciiCharacters("C:\\users"));
	}

	[Fact]
	public void MiniJsonExtensionsParseAndWrite()
	{
		Hashtable table = "{\"status\":1,\"games\":[\"A\",true,null],\"desc\":\"ok\"}".hashtableFromJson();
		// Numbers parse as double, so status is 1.0, and arrays become an ArrayList that keeps
		// JSON null as null.
		Assert.Equal(1.0, table["status"]);
		Assert.Equal(new object[] { "A", true, null }, ((ArrayList)table["games"]).ToArray());
		// Each parser returns null when the top level is the other kind or the text is not JSON.
		Assert.Null("[1,2]".hashtableFromJson());
		Assert.Null("{\"a\":1}".arrayListFromJson());
		Assert.Null("not json".hashtableFromJson());

		// Writing the table back to JSON and parsing it again keeps its values.
		Hashtable back = table.toJson().hashtableFromJson();
		Assert.Equal("ok", back["desc"]);
		Assert.Equal("{\"k\":\"v\"}", new Dictionary<string, string> { { "k", "v" } }.toJson());
	}

	[Fact]
	public void FlexRectPlacesByTheAnchor()
	{
		// Calc reads the rectangle as screen percentages: 25% of 800 is 200 and 10% of 600 is 60.
		// MiddleCenter centres the box on the 50%, 50% point, giving 400-100=300 and 300-30=270.
		// LowerRight puts that point at the box's lower right corner, giving 400-200=200 and
		// 300-60=240.
		Rect r = FlexRect.Calc(new Vector2(800, 600), new Rect(50, 50, 25, 10), GUICenter.MiddleCenter);
		Assert.Equal(new Rect(300, 270, 200, 60), r);
		r = FlexRect.Calc(new Vector2(800, 600), new Rect(50, 50, 25, 10), GUICenter.LowerRight);
		Assert.Equal(new Rect(200, 240, 200, 60), r);

		// AspectCalc fits the ratio inside the 50% by 50% box of 400 by 300. At 16:9 a width of
		// 400 gives 225 high. At 1:1 the height limits the box to 300 by 300.
		r = FlexRect.AspectCalc(new Vector2(800, 600), new Rect(0, 0, 50, 50), GUICenter.UpperLeft, new Vector2(16, 9));
		Assert.Equal(400f, r.width);
		Assert.Equal(225f, r.height, 3);
		r = FlexRect.AspectCalc(new Vector2(800, 600), new Rect(0, 0, 50, 50), GUICenter.UpperLeft, new Vector2(1, 1));
		Assert.Equal(new Rect(0, 0, 300, 300), r);
	}

	[Fact]
	public void AtlasImageAndBackgroundPlane()
	{
		var atlas = new Texture2D(8, 8);
		var red = new Color(1, 0, 0);
		// Row 8-2-3 = 3, counted from the bottom, is the lowest row of a region whose y of 2
		// counts from the top. Column 5 is its second column, so the red lands at (1, 0) in the
		// cut image.
		atlas.SetPixel(5, 8 - 2 - 3, red);
		Texture2D image = AtlasUtil.GetImage(atlas, new Rect(4, 2, 2, 3));
		Assert.Equal(2, image.width);
		Assert.Equal(red.r, image.GetPixel(1, 0).r);
		// Pixels left unset in the atlas come through with green 1.
		Assert.Equal(1f, image.GetPixel(0, 0).g);

		TestScene.Fresh();
		var plane = TestScene.Add<FullBackgroundPlane>("Plane");
		plane.transform.localScale = new Vector3(1f, 3f, 1f);
		Engine.Step(0.1f);
		// The plane's x scale becomes its y scale times the screen's width over height.
		Assert.Equal(3f * Screen.width / Screen.height, plane.transform.localScale.x, 3);
	}

	[Fact]
	public void TimeKeeperTriggersAfterItsInterval()
	{
		// A fresh keeper with a 60000 interval is not due. ShouldExecute can be forced true,
		// disabling masks it, and Reset clears it. A negative interval makes it due at once.
		var keeper = new TimeKeeper(60000);
		Assert.False(keeper.ShouldExecute);
		keeper.ShouldExecute = true;
		Assert.True(keeper.ShouldExecute);
		keeper.IsEnabled = false;
		Assert.False(keeper.ShouldExecute);
		keeper.IsEnabled = true;
		keeper.Reset();
		Assert.False(keeper.ShouldExecute);
		keeper.Interval = -1;
		Assert.True(keeper.ShouldExecute);
	}
}
