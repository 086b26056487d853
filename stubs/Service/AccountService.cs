// Stand-in for the game maker's account-and-coins web service: a small HTTP server on this
// machine that keeps accounts, sessions, balances and transactions in memory. Billing answers
// unpaid: buying coins never adds any, and only a test's own call sets a balance or a purchase.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;

public class AccountService : IDisposable
{
	class Account
	{
		public int Id;
		public string Email, Password, Name, Nick, Optin;
		public int Balance;
		public List<string> Purchased = new List<string>();
	}

	readonly HttpListener listener = new HttpListener();
	readonly List<Account> accounts = new List<Account>();
	readonly Dictionary<string, Account> sessions = new Dictionary<string, Account>();
	readonly Dictionary<string, int> transactions = new Dictionary<string, int>();
	readonly Hashtable games;
	int lastId, lastTransaction;

	/// <summary>Listens at the address, such as http://127.0.0.1:8087/; fails when it is taken.</summary>
	public AccountService(string prefix)
	{
		games = MiniJSON.jsonDecode(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "games.json"))) as Hashtable;
		listener.Prefixes.Add(prefix);
		listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	public void Dispose() { listener.Close(); }

	/// <summary>For a test's own call only.</summary>
	public void SetBalance(string email, int coins) { lock (accounts) Find(email).Balance = coins; }

	/// <summary>For a test's own call only.</summary>
	public void AddPurchase(string email, string billingItem) { lock (accounts) Find(email).Purchased.Add(billingItem); }

	Account Find(string email) { return accounts.FirstOrDefault(a => a.Email == (email ?? string.Empty).ToLower()); }

	void Serve()
	{
		while (listener.IsListening)
		{
			HttpListenerContext context;
			try { context = listener.GetContext(); }
			catch (Exception) { return; }
			string body;
			lock (accounts) body = MiniJSON.jsonEncode(Answer(HttpUtility.ParseQueryString(context.Request.Url.Query)));
			byte[] bytes = Encoding.UTF8.GetBytes(body);
			context.Response.ContentType = "application/json; charset=utf-8";
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}
	}

	static Hashtable Refused(string desc) { return new Hashtable { { "status", 0 }, { "desc", desc } }; }

	Hashtable Data(string session, Account a)
	{
		return new Hashtable {
			{ "status", 1 }, { "session", session }, { "id_user", a.Id }, { "nome", a.Name }, { "nick", a.Nick },
			{ "billing_balance", a.Balance }, { "billing_purchased", a.Purchased.ToArray() } };
	}

	Hashtable Answer(NameValueCollection q)
	{
		string request = q["request"] ?? string.Empty;
		if (request == "AppGetParameters") return new Hashtable { { "status", 1 }, { "menu", games } };
		if (request == "UserRegister")
		{
			if (string.IsNullOrEmpty(q["email"])) return Refused("Informe o seu e-mail.");
			if (Find(q["email"]) != null) return Refused("Este e-mail já está cadastrado.");
			accounts.Add(new Account { Id = ++lastId, Email = q["email"].ToLower(), Password = q["senha"], Name = q["nome"], Nick = q["nick"], Optin = q["email_optin"] });
			return new Hashtable { { "status", 1 }, { "desc", "Cadastro realizado." } };
		}
		if (request == "UserLogin")
		{
			Account a = Find(q["email"]);
			if (a == null || a.Password != q["senha"]) return Refused("E-mail ou senha incorretos.");
			string session = Guid.NewGuid().ToString("N");
			sessions[session] = a;
			return Data(session, a);
		}
		if (request == "UserPassForgot")
		{
			Account a = Find(q["email"]);
			if (a == null) return Refused("E-mail não cadastrado.");
			return new Hashtable { { "status", 1 }, { "desc", "Enviamos as instruções para " + a.Email + "." } };
		}

		Account user;
		string token = q["session"] ?? string.Empty;
		if (!sessions.TryGetValue(token, out user)) return Refused("Sessão inválida.");
		switch (request)
		{
			case "UserLogout":
				sessions.Remove(token);
				return new Hashtable { { "status", 1 } };
			case "UserInfo":
				return Data(token, user);
			case "UserEdit":
				if (user.Password != q["senha_antiga"]) return Refused("A senha atual está incorreta.");
				if (Find(q["email"]) != null && Find(q["email"]) != user) return Refused("Este e-mail já está cadastrado.");
				user.Email = q["email"].ToLower();
				user.Password = q["senha"];
				user.Name = q["nome"];
				user.Nick = q["nick"];
				user.Optin = q["email_optin"];
				return Data(token, user);
			case "BillingBuyCoins":
				return Refused("Pagamento não realizado.");
			case "BillingExpendCoins":
				int price;
				string item = q["billing_type"] ?? string.Empty;
				if (!int.TryParse(item.Split('_')[0], out price)) return Refused("Item desconhecido.");
				if (user.Balance < price) return Refused("Saldo insuficiente.");
				user.Balance -= price;
				return Data(token, user);
			case "BonusCoinsRegister":
			case "GameCoinsRegister":
				int coins;
				if (!int.TryParse(q["coins"], out coins) || coins < 0) return Refused("Valor inválido.");
				string transaction = "T" + (++lastTransaction);
				transactions[transaction] = coins;
				return new Hashtable { { "status", 1 }, { "transaction", transaction } };
			case "BonusCoinsDebit":
			case "GameCoinsDebit":
				int registered;
				string id = q["transaction"] ?? string.Empty;
				if (!transactions.TryGetValue(id, out registered)) return Refused("Transação inválida.");
				transactions.Remove(id);
				user.Balance += registered;
				return new Hashtable { { "status", 1 }, { "coins", user.Balance } };
		}
		return Refused("Requisição desconhecida.");
	}
}
