using System;
using System.Diagnostics;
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
}
