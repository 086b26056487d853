using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;

/// <summary>
/// The start program: it does the engine's part. It builds the scenes, loads the splash scene,
/// runs frames in real time and reads commands from standard input, one a line, until its input
/// ends or it is told to quit.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		Scenes.ServiceUrl = Environment.GetEnvironmentVariable("SERVICE_URL") ?? Scenes.ServiceUrl;
		string seed = Environment.GetEnvironmentVariable("RANDOM_SEED");
		if (seed != null) UnityEngine.Random.seed = int.Parse(seed);
		var address = new Uri(Scenes.ServiceUrl);
		string prefix = address.GetLeftPart(UriPartial.Authority) + "/";
		if (args.Length > 0 && args[0] == "--service")
		{
			new AccountService(prefix);
			new PhotonServer(int.Parse(PhotonNetwork.ServerAddress.Split(':')[1]));
			Thread.Sleep(Timeout.Infinite);
		}
		StartService(address, prefix);
		Scenes.Register();
		var driver = new Driver();
		bool inputEnded = false;
		var reader = new Thread(() =>
		{
			string line;
			while ((line = Console.ReadLine()) != null) driver.Enqueue(line);
			inputEnded = true;
		}) { IsBackground = true };
		reader.Start();

		Engine.LoadScene(Scenes.Splash, false);
		var clock = Stopwatch.StartNew();
		double last = 0;
		while (!driver.Quit && !(inputEnded && driver.Idle))
		{
			double now = clock.Elapsed.TotalSeconds;
			driver.Tick((float)(now - last));
			last = now;
			Thread.Sleep(15);
		}
		return 0;
	}

	/// <summary>
	/// Starts the account service's and Photon server's stand-ins in a process of their own, which outlives this game so
	/// that the next start finds its accounts; a copy of the game started beside it uses the same one.
	/// </summary>
	static void StartService(Uri address, string prefix)
	{
		if (Listening(address)) return;
		string self = Environment.ProcessPath;
		string dll = typeof(Program).Assembly.Location;
		var start = new ProcessStartInfo(self) { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
		if (Path.GetFileNameWithoutExtension(self) == "dotnet") start.ArgumentList.Add(dll);
		start.ArgumentList.Add("--service");
		start.Environment["SERVICE_URL"] = address.ToString();
		start.Environment["PHOTON_SERVER"] = PhotonNetwork.ServerAddress;
		Process.Start(start);
		for (int i = 0; i < 100 && !Listening(address); i++) Thread.Sleep(100);
	}

	static bool Listening(Uri address)
	{
		try
		{
			using (var client = new System.Net.Sockets.TcpClient(address.Host, address.Port)) return true;
		}
		catch (System.Net.Sockets.SocketException)
		{
			return false;
		}
	}
}
