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

	/// <summary>The account service's stand-in on this machine, shared by the tests.</summary>
	public static readonly AccountService Service;
	public static readonly string ServiceUrl;

	static Play()
	{
		var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		probe.Start();
		int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		ServiceUrl = "http://127.0.0.1:" + port + "/api/";
		Service = new AccountService("http://127.0.0.1:" + port + "/");
	}

	public Play(string scene = Scenes.Main, int seed = 3, string prefs = null)
	{
		TestScene.Fresh();
		UnityEngine.Random.seed = seed;
		Screen.width = 1024;
		Screen.height = 768;
		PlayerPrefs.FilePath = prefs ?? Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");
		PlayerPrefs.Reload();
		Scenes.ServiceUrl = ServiceUrl;
		Scenes.Register();
		Driver.Out = Output;
		Engine.Log = line => { lock (Output) Output.WriteLine(line); };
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

	/// <summary>Runs the commands, then frames until the condition holds (the service answers in real time).</summary>
	public Play Until(Func<bool> condition, params string[] lines)
	{
		Run(lines);
		var clock = System.Diagnostics.Stopwatch.StartNew();
		while (!condition() && clock.ElapsedMilliseconds < 10000)
		{
			Driver.Tick(0.05f);
			System.Threading.Thread.Sleep(2);
		}
		if (!condition()) throw new TimeoutException("the game did not get there: " + Output);
		return Run("wait 0.5");
	}

	/// <summary>Registers an account on the service through the register form, which logs it in.</summary>
	public Play Register(string email, string password = "segredo", string name = "Maria")
	{
		return Until(() => State == "Login", "wait 0.5", "send UIController CreateAccount", "send UIController DisclaimerAccepted",
			"type RegisterPanelNameInput " + name, "type RegisterPanelNicknameInput " + name.ToLower(), "type RegisterPanelEmailInput " + email,
			"type RegisterPanelPasswordInput " + password, "type RegisterPanelConfirmPasswordInput " + password, "send UIController CadastroAccepted");
	}

	/// <summary>Logs out from the account panel and back in, so the session holds the service's latest data.</summary>
	public Play Relogin(string email, string password = "segredo")
	{
		Until(() => State == "Welcome", "send UIController UserEditPanel", "send UIController LogOut");
		return Until(() => State == "Login", "type WelcomePanelEmailInput " + email, "type WelcomePanelPasswordInput " + password, "send UIController TryLogin");
	}

	public static string Email() { return "user" + Guid.NewGuid().ToString("N").Substring(0, 8) + "@example.com"; }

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
