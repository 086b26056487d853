using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// The game as the start program joins it: the scenes built by Scenes, commands run by Driver,
/// frames stepped without sleeping.
/// </summary>
public class Play
{
	public readonly Driver Driver = new Driver();
	public readonly StringWriter Output = new StringWriter();

	public Play(string scene = Scenes.Main, int seed = 3)
	{
		TestScene.Fresh();
		UnityEngine.Random.seed = seed;
		PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");
		PlayerPrefs.Reload();
		Scenes.ServiceUrl = "http://127.0.0.1:9/api/";
		Scenes.Register();
		Driver.Out = Output;
		Engine.LoadScene(scene, false);
		Step(1);
	}

	/// <summary>Runs the commands, then frames until none is left and no wait holds.</summary>
	public Play Run(params string[] lines)
	{
		foreach (string line in lines) Driver.Enqueue(line);
		do Driver.Tick(0.05f); while (!Driver.Idle);
		Driver.Tick(0.05f);
		return this;
	}

	public void Step(float seconds)
	{
		for (float t = 0; t < seconds; t += 0.05f) Driver.Tick(0.05f);
	}

	public static bool Active(string name) { return Driver.Find(name).activeInHierarchy; }
	public static Player Me { get { return GameMechanics.Instance.MyPlayer; } }
	public static Player Computer { get { return GameMechanics.Instance.players.Find(p => !p.IsMine); } }
	public static string State { get { return UIController.Instance.FSM.CurrentState.Name; } }

	/// <summary>From the menu to the board, past the card draw.</summary>
	public Play StartSingle(bool advanced = false)
	{
		Run("send UIController WelcomePanelClose", "send UIController MainScreenSingleplayer",
			advanced ? "send UIController SetModeAdvanced" : "send UIController SetModeNormal", "wait 0.5");
		return Draw();
	}

	public Play Draw()
	{
		Run("key S", "wait 4");
		if (GameMechanics.Instance.CurrentGameDifucculty == GameDificulty.ADVANCED) Run("key S", "wait 4");
		return Run("send HUDController WaitOtherPlayersToStart", "wait 0.5");
	}

	/// <summary>Answers the computer's questions until it is this player's turn to ask.</summary>
	public Play UntilMyTurn()
	{
		for (int i = 0; i < 400 && Me.CurrentState != PlayerState.ASKING; i++)
		{
			if (Me.CurrentState == PlayerState.ANSWERING) Run("send HUDController answerQuestion");
			Step(0.5f);
		}
		return this;
	}

	/// <summary>Guesses the names of these cards, as a click on the board does.</summary>
	public Play Guess(params Card[] cards)
	{
		Run("send HUDController toggleGuessingMode");
		foreach (Card card in cards)
		{
			Run("click " + Scenes.CardName(card));
			if (cards.Length > 1) Run("send HUDController enqueueAdvancedQuestion");
		}
		if (cards.Length == 1) Run("send HUDController askQuestion");
		return Run("wait 3");
	}

	public static Card Wrong(Player holder)
	{
		return GameMechanics.Instance.cardsList.First(c => !holder.Cards.Exists(h => h.Name == c.Name));
	}
}
