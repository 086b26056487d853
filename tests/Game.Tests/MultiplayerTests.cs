/*
 * Runs two game instances, A and B, through TwoGames and checks the Photon flows. These are the
 * lobby (creating, listing, joining, kicking and leaving rooms), a full match of questions, flips
 * and guesses, an opponent quitting mid-match, and the Photon demo scenes. Run queues commands for
 * one game. Until queues commands and then waits for a condition over both games. Game objects and
 * members are read by type and member name through Get and Call, and panels are checked with
 * Active.
 */
using System.Linq;
using Xunit;

public class MultiplayerTests
{
	[Fact]
	public void LobbyRoomsJoinKickAndLeave()
	{
		var games = new TwoGames();
		games.Lobby(games.A, "ana").Lobby(games.B, "bia", true);
		games.Until(() => games.A.State == "GameRoom", games.A, "send UIController LobbyMultiplayerCreateGame");
		// The room name is the mode in brackets followed by the creator's nickname, here NORMAL
		// and ana.
		Assert.Equal("[NORMAL] - Jogo do ana", games.A.Get("PhotonNetwork", "room").name);
		Assert.True(games.A.Active("LobbyGameRoomMinPlayerDesc"));

		// An advanced lobby does not list a normal room; a normal one does.
		games.Run(games.B, "send UIController LobbyMultiplayerFindGame", "wait 0.5");
		Assert.Empty(games.B.Get("UIController", "Instance").LobbyGameRoomList);
		games.Run(games.B, "send UIController LobbyMultiplayerFindGameBack", "send UIController LobbyMultiplayerClose", "wait 0.5");
		// B closes the lobby, returns home and comes back with SetModeNormal. Its next search then
		// lists A's room as a LobbyGameRoom(Clone) row.
		games.Until(() => games.B.Active("LobbyHome"), games.B, "send UIController MainScreentMultiplayer", "send UIController SetModeNormal");
		games.Run(games.B, "send UIController LobbyMultiplayerFindGame", "wait 0.5");
		Assert.True(games.B.Active("LobbyGameRoom(Clone)"));

		games.Until(() => games.A.Get("PhotonNetwork", "playerList").Length == 2 && games.B.State == "GameRoom", games.B,
			"send LobbyGameRoom(Clone) SelectGameRoom", "send UIController LobbyMultiplayerFindGameJoin");
		// Waits until each side shows a platform icon on the other player's row; an empty sprite
		// name means the icon has not arrived yet.
		games.Until(() => games.A.Get("UIController", "Instance").LobbyPlayerList["bia"].PlatformIcon.spriteName != ""
			&& games.B.Get("UIController", "Instance").LobbyPlayerList["ana"].PlatformIcon.spriteName != "");
		foreach (GameInstance game in new[] { games.A, games.B })
		{
			var rows = game.Get("UIController", "Instance").LobbyPlayerList;
			// Both lists must hold exactly ana and bia in any order, and every row shows the
			// Android icon.
			Assert.Equal(new[] { "ana", "bia" }, ((System.Collections.Generic.IEnumerable<string>)rows.Keys).OrderBy(k => k));
			foreach (var row in rows.Values) Assert.Equal("sprIconAndroid", row.PlatformIcon.spriteName);
		}
		// Only the room's creator, A, sees the start button and a kick button on the other
		// player's row; B sees no kick button on ana.
		Assert.True(games.A.Active("LobbyGameRoomStartButton"));
		Assert.True(games.A.Get("UIController", "Instance").LobbyPlayerList["bia"].KickButton.gameObject.activeSelf);
		Assert.False(games.B.Get("UIController", "Instance").LobbyPlayerList["ana"].KickButton.gameObject.activeSelf);

		// Kicking bia sends B back to Home and leaves A's room with one player, which hides the
		// start button again.
		games.Until(() => games.B.State == "Home", games.A, "click KickButton");
		games.Until(() => games.A.Get("PhotonNetwork", "playerList").Length == 1);
		Assert.False(games.A.Active("LobbyGameRoomStartButton"));

		games.Until(() => games.A.State == "Home", games.A, "send UIController LobbyMultiplayerGameRoomBack");
		// After A leaves too, the room list B reads from Photon must be empty.
		games.Until(() => ((System.Array)games.B.Call("PhotonNetwork", "GetRoomList")).Length == 0);
		Assert.DoesNotContain("Exception", games.A.Output.ToString() + games.B.Output);
	}
}

public class MultiplayerMatchTests
{
	/// <summary>
	/// Gives the game's own player state as its enum name, so it compares with the state strings
	/// below.
	/// </summary>
	static string State(GameInstance game) { return game.Me.CurrentState.ToString(); }

	[Fact]
	public void WholeMatchWithQuestionsFlipsExtraQuestionAndGuesses()
	{
		var games = new TwoGames().Room();
		// B starting alone leaves A in the game room. A then starts through the same command,
		// queued inside Start.
		games.Run(games.B, "send UIController LobbyMultiplayerGameRoomStartGame");
		Assert.Equal("GameRoom", games.A.State);
		games.Start(() => games.A.Enqueue("send UIController LobbyMultiplayerGameRoomStartGame"));
		games.Until(() => games.A.State == "Multiplayer" && games.B.State == "Multiplayer");
		// Once the match runs, the room is no longer visible, and each player holds one card with
		// a different ID.
		Assert.False(games.A.Get("PhotonNetwork", "room").visible);
		games.Until(() => games.A.Me.Cards.Count == 1 && games.B.Me.Cards.Count == 1);
		Assert.NotEqual(games.A.Me.Cards[0].Id, games.B.Me.Cards[0].Id);

		// Draw picks the first asker; the other player must be waiting for a question.
		GameInstance asker = games.Draw(), other = games.Other(asker);
		Assert.Equal("WAITING_QUESTION", State(other));
		// Asks Question3 from the gender menu. The expected panel then follows from whether the
		// answerer's card has SKIN_WHITE.
		games.Until(() => State(other) == "ANSWERING", asker, "send HUDController openGenderMenu", "click Question3", "send HUDController askQuestion");
		Assert.True(other.Active("answerQuestionPanel"));
		games.Until(() => State(asker) == "FLIPPING_CARDS", other, "send HUDController answerQuestion");
		bool yes = other.Me.Cards[0].hasMultFeature((int)PhysicalFeatures.SKIN_WHITE);
		Assert.True(asker.Active(yes ? "positiveAnswerPanel" : "negativeAnswerPanel"));

		// After the answer window closes, a click on Card05 and extraQuestion keep the asker
		// asking. The other game's turn holds an extra question, and the asker's record of the
		// opponent's board still has all 24 cards up.
		games.Until(() => State(asker) == "ASKING" && State(other) == "WAITING_QUESTION", asker, "send HUDController closeWindow", "click Card05", "send HUDController extraQuestion");
		Assert.True(other.Get("GameMechanics", "Instance").PlayerTurn.hasExtraQuestion);
		Assert.Equal(24, asker.Get("GameMechanics", "Instance").Opponent.Board.UpSideCards.Count);
		games.Until(() => State(other) == "ANSWERING", asker, "send HUDController openOtherMenu", "click Question15", "send HUDController askQuestion");
		games.Until(() => State(asker) == "FLIPPING_CARDS", other, "send HUDController answerQuestion");
		// finishFlipping hands the turn over. The other game then shows the asker's count of up
		// cards in its thinking panel.
		games.Until(() => State(other) == "ASKING", asker, "send HUDController finishFlipping");
		Assert.Equal(asker.Me.Board.NumUpSideCards.ToString(), other.Label("opponentFinishThinkingPanel/Label"));

		// Guesses to three points, with the ready and reset handshake between rounds: one player
		// guesses right, or the other wrong, so the first scores every round.
		GameInstance winner = other, guesser = other;
		for (int round = 1; round <= 3; round++)
		{
			games.Guess(guesser, guesser == winner);
			Assert.Equal(round, winner.Me.Score);
			Assert.True(guesser.Active(guesser == winner ? "correctGuessPanel" : "wrongGuessPanel"));
			// Both games run checkWinner, the winner first. Before rounds 1 and 2 end, both wait
			// for the card select screen and a new guesser is drawn.
			games.Run(winner, "send HUDController checkWinner").Run(games.Other(winner), "send HUDController checkWinner", "wait 0.5");
			if (round < 3)
			{
				games.Until(() => games.A.Active("cardSelect") && games.B.Active("cardSelect"));
				guesser = games.Draw();
			}
		}
		other = winner;
		Assert.True(other.Active("youWinPanel"));
		Assert.True(games.Other(other).Active("youLosePanel"));
	}
}

public class MultiplayerQuitTests
{
	[Fact]
	public void OpponentQuittingMidMatchAndBackToTheMenu()
	{
		var games = new TwoGames().Room(true);
		games.Run(games.B, "send UIController LobbyMultiplayerGameRoomStartGame", "wait 0.5");
		Assert.Equal("GameRoom", games.A.State);
		games.Start(() => games.A.Get("Client", "Instance").StartGame());
		// With two cards each, B must also have picked its second card. Its HUD then shows that
		// card as card_ plus the card ID.
		games.Until(() => games.A.Me.Cards.Count == 2 && games.B.Me.Cards.Count == 2 && games.B.Get("CardSelection", "Instance").Card2Selected);
		Assert.Equal("card_" + games.B.Me.Cards[1].Id, games.B.Get("HUDController", "Instance").CardSelectCard2.spriteName);

		// The master quits: the other game is told, keeps the room as its master, and goes back to the menu.
		games.A.Call("PhotonNetwork", "Disconnect");
		games.Until(() => games.B.Active("opponentDisconnected"));
		Assert.True(games.B.Get("PhotonNetwork", "isMasterClient"));
		games.Until(() => games.B.State == "Login", games.B, "send HUDController openMainMenu");
		// After returning to the menu, B also leaves the room.
		games.Until(() => games.B.Get("PhotonNetwork", "room") == null);
	}
}

public class PhotonDemoTests
{
	[Fact]
	public void DemoScriptsConnectMakeAndDestroyViews()
	{
		var games = new TwoGames(Scenes.PhotonDemo, "none");
		games.Until(() => games.A.Get("PhotonNetwork", "room") != null);
		// Only the first four characters of the room name are checked.
		Assert.Equal("Room", ((string)games.A.Get("PhotonNetwork", "room").name).Substring(0, 4));
		// Two manual views are allocated on A before B loads the scene, so B must receive them on
		// joining.
		games.Run(games.A, "send Allocator AllocateManualPhotonView", "send Allocator AllocateManualPhotonView");

		// The later joiner gets the buffered calls, and makes both views too.
		games.Run(games.B, "load " + Scenes.PhotonDemo);
		games.Until(() => games.B.Get("PhotonNetwork", "playerList").Length == 2 && Cubes(games.B) == 2);
		Assert.Equal(2, Cubes(games.A));
		games.Run(games.B, "click Cube(Clone)", "show");
		// The shown view ID starts with A's player ID followed by 001.
		Assert.Contains("(gui) Label \"ViewID " + games.A.Get("PhotonNetwork", "player").ID + "001", games.B.Output.ToString());
		// Clicking a cube on B destroys it in both games, leaving one each.
		games.Until(() => Cubes(games.A) == 1 && Cubes(games.B) == 1);

		games.Run(games.A, "press fetch", "wait 0.2", "show");
		// After fetch, the GUI output of A must contain a Time Offset label line.
		Assert.Contains(games.A.Output.ToString().Split('\n'), l => l.StartsWith("(gui) Label \"Time Offset:"));
		games.Run(games.A, "click OpenSite", "click LoadMenu", "wait 0.5");
		Assert.Contains("[OpenURL] http://127.0.0.1/", games.A.Output.ToString());
		Assert.Equal("Welcome", games.A.State);
	}

	static int Cubes(GameInstance game)
	{
		// Counts the objects with an OnClickDestroy component in that game, looking the type up by
		// name in that instance.
		return ((System.Collections.IEnumerable)game.Call("UnityEngine.Object", "FindObjectsOfType", game.Type("OnClickDestroy"))).Cast<object>().Count();
	}
}
