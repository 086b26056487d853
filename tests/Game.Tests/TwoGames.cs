using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using System.Text;
using Xunit;

/// <summary>
/// One running game in an assembly load context of its own, so that two games, each with the
/// engine's and the scripts' own statics, play against each other in one test through the
/// Photon server stand-in. Driven as the start program drives it: scenes built by Scenes,
/// commands run by Driver.
/// </summary>
public class GameInstance
{
	class Context : AssemblyLoadContext
	{
		protected override Assembly Load(AssemblyName name)
		{
			string path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
			return name.Name == "Assembly-CSharp" || name.Name == "Stubs" || name.Name == "Host" ? LoadFromAssemblyPath(path) : null;
		}
	}

	readonly Assembly host;
	readonly object driver;
	public readonly StringBuilder Output = new StringBuilder();

	public GameInstance(string name, int photonPort, string scene = "cara_a_cara")
	{
		var context = new Context();
		host = context.LoadFromAssemblyName(new AssemblyName("Host"));
		Action<string> log = line => { lock (Output) Output.AppendLine(line); };
		Type("UnityEngine.Engine").GetField("Log").SetValue(null, log);
		Type("UnityEngine.PlayerPrefs").GetField("FilePath").SetValue(null, Path.Combine(Path.GetTempPath(), name + Guid.NewGuid().ToString("N") + ".txt"));
		Type("PhotonNetwork").GetField("ServerAddress").SetValue(null, "127.0.0.1:" + photonPort);
		Type("Scenes").GetField("ServiceUrl").SetValue(null, Play.ServiceUrl);
		Call("Scenes", "Register");
		driver = Activator.CreateInstance(Type("Driver"));
		driver.GetType().GetField("Out").SetValue(driver, new StringWriter(Output));
		Call("UnityEngine.Engine", "LoadScene", scene, false);
	}

	public Type Type(string name) { return host.GetType(name) ?? host.GetType(name + ", Assembly-CSharp") ?? Assembly("Assembly-CSharp").GetType(name) ?? Assembly("Stubs").GetType(name); }
	Assembly Assembly(string name) { return AssemblyLoadContext.GetLoadContext(host).LoadFromAssemblyName(new AssemblyName(name)); }
	public object Call(string type, string method, params object[] args) { return Type(type).GetMethod(method).Invoke(null, args); }

	/// <summary>A static property or field, such as ("UIController", "Instance").</summary>
	public dynamic Get(string type, string member)
	{
		Type t = Type(type);
		PropertyInfo p = t.GetProperty(member);
		return p != null ? p.GetValue(null) : t.GetField(member).GetValue(null);
	}

	public bool Active(string name)
	{
		try { return (bool)((dynamic)Type("Driver").GetMethod("Find").Invoke(null, new object[] { name })).activeInHierarchy; }
		catch (TargetInvocationException) { return false; }
	}
	public string Label(string path) { return ((dynamic)Type("Driver").GetMethod("Find").Invoke(null, new object[] { path })).GetComponent(Type("UILabel")).text; }
	public string State { get { return Get("UIController", "Instance").FSM.CurrentState.Name; } }
	public dynamic Me { get { return Get("GameMechanics", "Instance").MyPlayer; } }

	public void Enqueue(params string[] lines) { foreach (string line in lines) driver.GetType().GetMethod("Enqueue").Invoke(driver, new object[] { line }); }
	public bool Idle { get { return (bool)driver.GetType().GetProperty("Idle").GetValue(driver); } }
	public void Tick() { driver.GetType().GetMethod("Tick").Invoke(driver, new object[] { 0.05f }); }
}

/// <summary>Two games and the Photon server stand-in, stepped together.</summary>
public class TwoGames
{
	public readonly PhotonServer Server = new PhotonServer(0);
	public readonly GameInstance A, B;

	public TwoGames(string scene = "cara_a_cara", string sceneB = null)
	{
		A = new GameInstance("a", Server.Port, scene);
		B = new GameInstance("b", Server.Port, sceneB ?? scene);
	}

	/// <summary>Runs the commands on one game while both run frames, until the condition holds.</summary>
	public TwoGames Until(Func<bool> condition, GameInstance game = null, params string[] lines)
	{
		if (game != null) game.Enqueue(lines);
		var clock = System.Diagnostics.Stopwatch.StartNew();
		while (clock.ElapsedMilliseconds < 20000)
		{
			A.Tick();
			B.Tick();
			System.Threading.Thread.Sleep(1);
			if ((game == null || game.Idle) && Holds(condition)) return this;
		}
		throw new TimeoutException("the games did not get there.\nA: " + A.Output + "\nB: " + B.Output);
	}

	/// <summary>A condition that reads what is not there yet does not hold.</summary>
	static bool Holds(Func<bool> condition)
	{
		try { return condition(); }
		catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) { return false; }
		catch (NullReferenceException) { return false; }
	}

	/// <summary>
	/// Starts the match from the master and runs only the other game until it has started too: the
	/// master deals a second later in game time, which these quick frames would not leave to the
	/// network.
	/// </summary>
	public TwoGames Start(Action start)
	{
		start();
		A.Tick();
		var clock = System.Diagnostics.Stopwatch.StartNew();
		while (B.State != "Multiplayer" && clock.ElapsedMilliseconds < 20000)
		{
			B.Tick();
			System.Threading.Thread.Sleep(1);
		}
		return this;
	}

	public TwoGames Run(GameInstance game, params string[] lines) { return Until(() => true, game, lines); }

	/// <summary>Both in a room that the first made, the second having joined it from the list.</summary>
	public TwoGames Room(bool advanced = false)
	{
		Lobby(A, "ana", advanced).Lobby(B, "bia", advanced);
		Until(() => A.State == "GameRoom", A, "send UIController LobbyMultiplayerCreateGame");
		Until(() => B.Active("LobbyGameRoom(Clone)"), B, "send UIController LobbyMultiplayerFindGame");
		return Until(() => A.Active("LobbyGameRoomStartButton") && B.State == "GameRoom", B, "send LobbyGameRoom(Clone) SelectGameRoom", "send UIController LobbyMultiplayerFindGameJoin");
	}

	public GameInstance Other(GameInstance game) { return game == A ? B : A; }

	/// <summary>
	/// Both draw their cards and get past the draw; gives the game whose player asks first. Each
	/// game is ready until the master's StartRound reaches it, and a player's state before that is
	/// the last round's, or the default ASKING.
	/// </summary>
	public GameInstance Draw()
	{
		Until(() => A.Get("CardSelection", "Instance").Card1Selected && B.Get("CardSelection", "Instance").Card1Selected);
		A.Enqueue("send HUDController WaitOtherPlayersToStart");
		Until(() => !A.Get("GameMechanics", "Instance").ImReady && !B.Get("GameMechanics", "Instance").ImReady
			&& (A.Me.CurrentState.ToString() + B.Me.CurrentState.ToString() == "ASKINGWAITING_QUESTION"
			|| B.Me.CurrentState.ToString() + A.Me.CurrentState.ToString() == "ASKINGWAITING_QUESTION"), B, "send HUDController WaitOtherPlayersToStart");
		return A.Me.CurrentState.ToString() == "ASKING" ? A : B;
	}

	/// <summary>The asker guesses the other's card and the other answers.</summary>
	public void Guess(GameInstance asker, bool right)
	{
		GameInstance other = Other(asker);
		var cards = asker.Get("GameMechanics", "Instance").cardsList;
		int id = other.Me.Cards[0].Id;
		if (!right) id = id == 1 ? 2 : 1;
		Until(() => other.Me.CurrentState.ToString() == "ANSWERING", asker, "send HUDController toggleGuessingMode", "click Card" + id.ToString("00"), "send HUDController askQuestion");
		Until(() => asker.Active("correctGuessPanel") || asker.Active("wrongGuessPanel"), other, "send HUDController answerQuestion");
	}

	/// <summary>Registers and logs in a new account on the game, then opens the lobby of the difficulty.</summary>
	public TwoGames Lobby(GameInstance game, string nick, bool advanced = false)
	{
		Until(() => game.State == "Login", game, "wait 0.5", "send UIController CreateAccount", "send UIController DisclaimerAccepted",
			"type RegisterPanelNicknameInput " + nick, "type RegisterPanelEmailInput " + Play.Email(),
			"type RegisterPanelPasswordInput p", "type RegisterPanelConfirmPasswordInput p", "send UIController CadastroAccepted");
		if (advanced) game.Enqueue("send UIController advancedModeConfirm", "wait 0.5");
		return Until(() => game.Active("LobbyHome") && !game.Active("LockPanel"), game, "send UIController MainScreentMultiplayer", "send UIController " + (advanced ? "SetModeAdvanced" : "SetModeNormal"));
	}
}
