/*
 * Drives the game end to end through Play, whose Run and Until take script lines that wait, send a
 * message to a named object, type into a named input or set a check box, and through direct calls
 * on the EvleVioService singleton. The tests then check panel state, label text and the account
 * balance. Play.Service changes the server's records (balances, purchases), and a relogin, a
 * UserInfo call or a Refresh makes the client read them again. SessionTests builds a bare scene
 * with TestScene, feeds the service raw WWW answers and checks the order of the session events. It
 * also checks that request log lines leave passwords out.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

public class AccountTests
{
	/// <summary>
	/// Reads the shown text of the UILabel on the object Driver.Find returns for the name; the
	/// message panels and counters are checked through it.
	/// </summary>
	static string Label(string name) { return Driver.Find(name).GetComponent<UILabel>().text; }
	static EvleVioService Service { get { return EvleVioService.Instance; } }

	[Fact]
	public void RegisterRefusesBadPasswordsThenLogsIn()
	{
		var play = new Play();
		// CreateAccount first shows the disclaimer; only going back, creating again and then
		// accepting opens the registration group.
		play.Run("wait 0.5", "send UIController CreateAccount", "wait 0.5");
		Assert.Equal("Disclaimer", Play.State);
		play.Run("send UIController DisclaimerBack", "send UIController CreateAccount", "send UIController DisclaimerAccepted", "wait 0.5");
		Assert.True(Play.Active("RegisterPanelCadastroGroup"));

		// An e-mail with no password is refused for the empty password; a password typed without
		// its confirmation is then refused as unequal.
		play.Run("type RegisterPanelEmailInput a@example.com", "send UIController CadastroAccepted", "wait 0.5");
		Assert.Equal(TextStrings.REGISTER_FAIL_PASS_CANT_BE_EMPTY, Label("InformativePanelDescription"));
		play.Run("send UIController InformativePanelClose", "wait 0.5", "type RegisterPanelPasswordInput x", "send UIController CadastroAccepted", "wait 0.5");
		Assert.Equal(TextStrings.REGISTER_FAIL_PASS_MUST_BE_EQUAL, Label("InformativePanelDescription"));
		// Backing out of registration returns to the Disclaimer state, not to Welcome.
		play.Run("send UIController InformativePanelClose", "send UIController CadastroBack", "wait 0.5");
		Assert.Equal("Disclaimer", Play.State);

		// A fresh account has a balance of 0, and the registration password field is empty once
		// registration has succeeded.
		play.Run("send UIController InformativePanelClose", "wait 0.5").Register(Play.Email(), name: "Maria");
		Assert.True(Service.isActive);
		Assert.Equal("Maria", Service.UserName);
		Assert.Equal("0", Label("MainScreenTorrabexsLabel"));
		Assert.True(Play.Active("MainScreenAccountButton"));
		Assert.Equal(string.Empty, UIController.Instance.RegisterPanelPasswordInput.text);
	}

	[Fact]
	public void LoginLogoutWrongPasswordAndCachedLogin()
	{
		// A temporary prefs file lets each later Play start from the prefs the earlier one saved.
		string email = Play.Email(), prefs = System.IO.Path.GetTempFileName();
		var play = new Play(prefs: prefs).Register(email);
		// Logging out through the account edit panel brings back Welcome and ends the service
		// session.
		play.Until(() => Play.State == "Welcome", "send UIController UserEditPanel", "send UIController LogOut");
		Assert.False(Service.isActive);

		// A wrong password opens the informative panel with the service's error text and leaves
		// the state on Welcome, not logged in.
		play.Until(() => Play.Active("InformativePanel"), "type WelcomePanelEmailInput " + email, "type WelcomePanelPasswordInput errada", "send UIController TryLogin");
		Assert.Equal("E-mail ou senha incorretos.", Label("InformativePanelDescription"));
		Assert.Equal("Welcome", Play.State);
		Assert.False(Service.IsLoggedIn);

		play.Until(() => Play.State == "Login", "send UIController InformativePanelClose", "type WelcomePanelPasswordInput segredo", "send UIController TryLogin");
		// After the right password the session flag in the prefs is 1, and the prefs file must not
		// hold the typed password.
		Assert.Equal(1, PlayerPrefs.GetInt(Constants.PlayerPrefsKey.SESSION));
		Assert.DoesNotContain("segredo", System.IO.File.ReadAllText(prefs));

		// The next start logs in at once from the cached session.
		play = new Play(prefs: prefs).Until(() => Play.State == "UserAccount");
		Assert.Equal("Maria", Label("UserAccountName"));
		// Enter on the account screen of a cached session goes on to the Login state.
		play.Run("send UIController Enter", "wait 0.5");
		Assert.Equal("Login", Play.State);

		// A third start from the same prefs checks the other way out: SwapAccount returns to
		// Welcome, and LoginPanel from there reaches Login.
		play = new Play(prefs: prefs).Until(() => Play.State == "UserAccount");
		play.Until(() => Play.State == "Welcome", "send UIController SwapAccount");
		play.Until(() => Play.State == "Login", "send UIController LoginPanel");
	}

	[Fact]
	public void ForgotPasswordAnswersKnownAndUnknownEmails()
	{
		string email = Play.Email();
		var play = new Play().Register(email);
		play.Until(() => Play.State == "Welcome", "send UIController UserEditPanel", "send UIController LogOut");
		// For a registered e-mail the panel shows the forgot-password title with that e-mail in
		// the text; an unknown e-mail gets the service's not-registered message.
		play.Until(() => Play.Active("InformativePanel"), "type WelcomePanelEmailInput " + email, "send UIController ForgotPass");
		Assert.Equal(TextStrings.FORGOT_PASS_TITLE, Label("InformativePanelTitle"));
		Assert.Contains(email, Label("InformativePanelDescription"));
		play.Until(() => Play.Active("InformativePanel"), "send UIController InformativePanelClose", "wait 0.5", "type WelcomePanelEmailInput nobody@example.com", "send UIController ForgotPass");
		Assert.Equal("E-mail não cadastrado.", Label("InformativePanelDescription"));
	}

	[Fact]
	public void EditAccountNeedsTheOldPasswordAndUserInfoRefreshes()
	{
		string email = Play.Email();
		var play = new Play().Register(email).Run("send UIController UserEditPanel", "wait 0.5");
		// The show command writes each open panel's input values to Output, so the edit panel is
		// checked as filled in from the account.
		play.Run("show");
		Assert.Contains("[EditAccountPanel] UserEditPanelNameInput='Maria' UserEditPanelNicknameInput='maria' UserEditPanelEmailInput='" + email + "'", play.Output.ToString());
		// The confirm field takes the current password; a wrong one is refused and the name stays
		// unchanged.
		play.Until(() => Play.Active("InformativePanel"), "type UserEditPanelNameInput Joana", "type UserEditPanelPasswordInput nova",
			"type UserEditPanelConfirmPasswordInput errada", "send UIController UserEditPanelAccepted");
		Assert.Equal("A senha atual está incorreta.", Label("InformativePanelDescription"));
		// With the right current password the edit goes through, and Until waits for the service
		// to report the new name.
		play.Until(() => Service.UserName == "Joana", "send UIController InformativePanelClose", "wait 0.5",
			"type UserEditPanelConfirmPasswordInput segredo", "send UIController UserEditPanelAccepted");
		Assert.Equal(TextStrings.EDIT_USER_ACCOUNT_SUCCESS, Label("InformativePanelTitle"));
		play.Run("send UIController UserEditPanelBack", "wait 0.5");
		Assert.Equal("Login", Play.State);

		// The server balance is set to 40 behind the client's back; only the UserInfo answer
		// brings it into UserBillingBalance.
		Play.Service.SetBalance(email, 40);
		bool answered = false;
		Service.UserInfo(www => answered = true);
		play.Until(() => answered);
		Assert.Equal(40, Service.UserBillingBalance);
	}

	[Fact]
	public void CoinsAreShownBuyingIsUnpaidAndSpendingNeedsTheBalance()
	{
		string email = Play.Email();
		var play = new Play().Register(email);
		// The balance set on the server shows up in the main-screen counter after a relogin.
		Play.Service.SetBalance(email, 250);
		play.Relogin(email);
		Assert.Equal("250", Label("MainScreenTorrabexsLabel"));
		play.Run("send UIController PurchasePanel", "wait 0.5");
		Assert.True(Play.Active("BuyCoinsPanel"));

		WWW answer = null;
		// Buying is answered as unpaid: the balance stays at 250 and the answer's desc field says
		// so.
		Service.BuyCoins(Constants.BillingBuyCoins.COINS_100, www => answer = www);
		play.Until(() => answer != null);
		Assert.Equal(250, Service.UserBillingBalance);
		Assert.Equal("Pagamento não realizado.", Service.JSONToHashtable(answer.text)["desc"]);

		answer = null;
		// Spending 300 out of 250 is refused and leaves 250; spending 200 then leaves 250 - 200 =
		// 50.
		Service.ExpendCoins(Constants.BillingExpendCoins.EXPEND_COINS_300, www => answer = www);
		play.Until(() => answer != null);
		Assert.Equal(250, Service.UserBillingBalance);
		answer = null;
		Service.ExpendCoins(Constants.BillingExpendCoins.EXPEND_COINS_200, www => answer = www);
		play.Until(() => answer != null);
		Assert.Equal(50, Service.UserBillingBalance);

		play.Run("send UIController PurchasePanelBack", "wait 0.5", "send UIController UserEditPanel", "send UIController UserEditPanelBack", "wait 0.5");
		Assert.Equal("Login", Play.State);

		// Registering a 30-coin game transaction sets Transaction, and the following debit raises
		// the balance from 50 to 50 + 30 = 80.
		Service.GameCoinsRegister(30, "guest");
		play.Until(() => Service.Transaction != null);
		Service.GameCoinsDebit(30);
		play.Until(() => Service.UserBillingBalance == 80);
	}

	[Fact]
	public void MatchBonusIsRegisteredAtTheStartAndPaidOnAWin()
	{
		string email = Play.Email();
		var play = new Play().Register(email);
		// Starting a normal singleplayer match registers the transaction and sets matchBonus to
		// the normal-mode bonus.
		play.Until(() => Service.Transaction != null, "send UIController MainScreenSingleplayer", "send UIController SetModeNormal");
		Assert.Equal(Constants.SINGLEPLAYER_NORMAL_BONUS, GameMechanics.Instance.matchBonus);
		play.Draw();
		// Each of three rounds guesses the computer's first card and checks the winner, with a
		// draw only between rounds; the new account's balance of 0 then rises to exactly the
		// bonus.
		for (int round = 1; round <= 3; round++)
		{
			play.UntilMyTurn().Guess(Play.Computer.Cards[0]).Run("send HUDController checkWinner");
			if (round < 3) play.Draw();
		}
		play.Until(() => Service.UserBillingBalance == Constants.SINGLEPLAYER_NORMAL_BONUS);
		Assert.True(Play.Active("youWinPanel"));
	}

	[Fact]
	public void CatalogueShowsPlayForPurchasedGamesAndOpensTheirAddress()
	{
		string email = Play.Email();
		var play = new Play().Register(email);
		// The catalogue holds as many distinct billing IDs as BillingItem has values.
		Assert.Equal(System.Enum.GetValues(typeof(BillingItem)).Length, Service.AvailableGames.Select(g => g.BillingID).Distinct().Count());
		Assert.False(Service.IsGamePurchased("CILADA"));
		Assert.True(Play.Active("GameBoxCILADA/DownloadButton"));
		Assert.False(Play.Active("GameBoxCILADA/PlayButton"));

		// The purchase is added on the server, so the client sees it only after a relogin has
		// refilled the catalogue.
		Play.Service.AddPurchase(email, "CILADA");
		play.Relogin(email).Until(() => Service.AvailableGames.Count > 0);
		// The boxes look the catalogue up again when the main screen opens.
		play.Run("send UIController UserEditPanel", "send UIController UserEditPanelBack", "wait 0.5");
		Assert.True(Play.Active("GameBoxCILADA/PlayButton"));
		Assert.False(Play.Active("GameBoxCILADA/DownloadButton"));
		Assert.True(Play.Active("GameBoxAUTORAMA/DownloadButton"));

		// Both Play on a purchased game and Download on another open the game's catalogue address,
		// seen as OpenURL lines in the output.
		play.Run("send GameBoxCILADA PlayButton_Click", "send GameBoxAUTORAMA DownloadButton_Click");
		Assert.Contains("[OpenURL] " + Service.GetGameByBillingID("CILADA").Url, play.Output.ToString());
		Assert.Contains("[OpenURL] " + Service.GetGameByBillingID("AUTORAMA").Url, play.Output.ToString());
	}

	[Fact]
	public void PowerUpsNeedTheBalanceWhenLoggedIn()
	{
		string email = Play.Email();
		var play = new Play().Register(email);
		// UserInfo must answer before the match starts so the HUD works from the 1000 balance.
		Play.Service.SetBalance(email, 1000);
		bool answered = false;
		Service.UserInfo(www => answered = true);
		play.Until(() => answered);
		play.Run("send UIController MainScreenSingleplayer", "send UIController SetModeNormal", "wait 0.5").Draw().UntilMyTurn();

		// With 1000 coins, turning power-ups on enables flip and best question but not the extra
		// question, and the stars label shows the balance.
		play.Run("check powerUpsCheckbox on", "wait 0.5");
		Assert.True(HUDController.Instance.flipCardButton.isEnabled);
		Assert.True(HUDController.Instance.bestQuestionButton.isEnabled);
		Assert.False(HUDController.Instance.extraQUestionButton.isEnabled);
		Assert.Equal("1000", HUDController.Instance.Stars.text);
		play.Run("send HUDController confirmFlipCards", "wait 0.5");
		Assert.True(Play.Active("confirmFlipCardPowerup"));
		// Flipping cards costs 1000 - 800 = 200 and turns down only cards the computer does not
		// hold, leaving 23 up.
		play.Until(() => Service.UserBillingBalance == 800, "send HUDController flipRandomCard");
		Assert.Equal(23, Play.Me.Board.NumUpSideCards);
		Assert.DoesNotContain(Play.Me.Board.Cards.Where(c => c.IsDown), c => Play.Computer.hasCard(c.Id));

		play.Run("send HUDController closeWindow", "send HUDController confirmBestQuestion", "wait 0.5");
		Assert.True(Play.Active("confirmBestQuestionPowerup"));
		// The best question costs 800 - 500 = 300 and asks something the computer's card answers
		// yes to.
		play.Until(() => Service.UserBillingBalance == 500, "send HUDController askBestQuestion");
		Assert.True(Play.Active("askQuestionPanel"));
		Assert.True(Play.Computer.getRightAnswer(HUDController.Instance.lastAskedQuestion));
		// Of the questions the computer's card says yes to, it leaves the fewest cards up whatever the answer.
		System.Func<Question, int> worst = q => { int yes = Play.Me.Board.UpSideCards.Count(c => c.hasFeature(((QuestionPhysicalFeature)q).PhysicalFeature)); return System.Math.Max(yes, Play.Me.Board.NumUpSideCards - yes); };
		// Gender questions are left out of the candidates; the asked question must match the
		// lowest worst-case count among them.
		Assert.Equal(GameMechanics.Instance.questionList.Where(q => Play.Computer.getRightAnswer(q) && q.PhysicalFeature != PhysicalFeatures.GENDER_MAN
			&& q.PhysicalFeature != PhysicalFeatures.GENDER_WOMAN).Min(worst), worst(HUDController.Instance.lastAskedQuestion));

		// After both power-ups have been used, the flip button stays off with 500 left and its
		// confirm opens the not-enough-stars panel.
		play.Run("send HUDController closeWindow", "check powerUpsCheckbox on", "wait 0.5");
		Assert.False(HUDController.Instance.flipCardButton.isEnabled);
		play.Run("send HUDController confirmFlipCards", "wait 0.5");
		Assert.True(Play.Active("NotEnoughStarsPainel"));

		// The extra question is refused for lack of balance and nothing is charged, so 500
		// remains.
		play.Until(() => Play.Active("InformativePanel"), "send HUDController closeWindow", "send HUDController extraQuestion");
		Assert.Equal("Saldo insuficiente.", Label("InformativePanelDescription"));
		Assert.Equal(500, Service.UserBillingBalance);
	}
}

public class SessionTests
{
	/// <summary>
	/// Polls every 5 ms until the request is done or 10 seconds pass, and returns the WWW either
	/// way.
	/// </summary>
	private static WWW Fetch(string url)
	{
		var www = new WWW(url);
		var clock = System.Diagnostics.Stopwatch.StartNew();
		while (!www.isDone && clock.ElapsedMilliseconds < 10000) System.Threading.Thread.Sleep(5);
		return www;
	}

	private static string Url(string request, string query)
	{
		// The request name and any extra query text are appended after the service address.
		return Play.ServiceUrl + "?request=" + request + query;
	}

	[Fact]
	public void CreateRefreshAndDestroy()
	{
		// Only WebService and EvleVioService are in the scene; each session event is recorded as a
		// string so the order can be compared at the end.
		TestScene.Fresh();
		TestScene.Add<WebService>("WebService");
		var events = new ArrayList();
		Session.OnSessionStart += () => events.Add("start");
		Session.OnSessionStartFailed += data => events.Add("failed " + data["desc"]);
		Session.OnSessionRefreshFailed += data => events.Add("refresh failed " + (data == null ? "no answer" : data["desc"]));
		Session.OnSessionDestroy += () => events.Add("destroy");
		EvleVioService service = TestScene.Add<EvleVioService>("EvleVioService");
		// The service fills these five slots, with the request name in the last one.
		service.BaseURL = Play.ServiceUrl + "?pid={0}&pver={1}&gid={2}&imei={3}&request={4}";
		string email = Play.Email(), pass = EncodingUtils.md5("p");
		// The account is registered straight through the service address with the md5 of the
		// password.
		Fetch(Url("UserRegister", "&email=" + email + "&senha=" + pass + "&nome=Ana&nick=ana"));

		// A refused connection and a wrong password both fail to start a session and leave no
		// token and no purchases.
		service.Create(Fetch("http://127.0.0.1:9/"));
		service.Create(Fetch(Url("UserLogin", "&email=" + email + "&senha=wrong")));
		Assert.False(service.isActive);
		Assert.Equal(string.Empty, service.AccessToken);
		Assert.Empty(service.UserBillingPurchased);

		service.Create(Fetch(Url("UserLogin", "&email=" + email + "&senha=" + pass)));
		Assert.True(service.isActive);
		Assert.Equal("ana", service.UserNickName);
		Play.Service.AddPurchase(email, "CARAACARA");
		// A Refresh with the live token picks up the purchase added on the server; a bad token and
		// no answer each report a refresh failure but keep the session active.
		service.Refresh(Fetch(Url("UserInfo", "&session=" + service.AccessToken)));
		Assert.True(service.IsGamePurchased("CARAACARA"));
		service.Refresh(Fetch(Url("UserInfo", "&session=nope")));
		service.Refresh(Fetch("http://127.0.0.1:9/"));
		Assert.True(service.isActive);

		// A second Destroy adds no second destroy event; the purchases are cleared and the saved
		// session flag is 0.
		service.Destroy();
		service.Destroy();
		Assert.False(service.isActive);
		Assert.False(service.IsGamePurchased("CARAACARA"));
		Assert.Equal(0, PlayerPrefs.GetInt(Constants.PlayerPrefsKey.SESSION));
		Assert.Equal(new object[] { "failed Connection refused", "failed E-mail ou senha incorretos.", "start", "refresh failed Sessão inválida.", "refresh failed no answer", "destroy" }, events.ToArray());
	}

	[Fact]
	public void RequestLogLinesKeepThePasswordOut()
	{
		var play = new Play();
		// At full log level, registering and then changing the password writes request URL lines
		// that must hold neither password, plain or as the salted md5.
		EvleVioService.Instance.LogLevel = NetworkLogLevel.Full;
		play.Register(Play.Email(), "Segredo123").Run("send UIController UserEditPanel", "type UserEditPanelPasswordInput Nova456",
			"type UserEditPanelConfirmPasswordInput Segredo123", "send UIController UserEditPanelAccepted", "wait 1");
		string log = play.Output.ToString();
		Assert.Contains("User login request URL", log);
		Assert.Contains("User edit request URL", log);
		foreach (string pass in new[] { "Segredo123", "Nova456" })
		{
			Assert.DoesNotContain(pass, log);
			Assert.DoesNotContain(EncodingUtils.md5(pass + "HASH_SALT_PLACEHOLDER_1"), log.Split('\n').Where(l => l.Contains("request URL")).Aggregate("", (a, b) => a + b));
		}
	}
}
