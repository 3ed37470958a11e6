using System;
using System.IO;
using UnityEngine;

public static class Program
{
	// Starts the level server stand-in (unless LEVEL_SERVER names one already running) and the game, then runs the user's commands from standard input.
	public static int Main(string[] args)
	{
		LevelServer.LevelServer server = null;
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("LEVEL_SERVER")))
		{
			server = new LevelServer.LevelServer(Environment.GetEnvironmentVariable("LEVEL_SERVER_DATA") ?? "serverdata");
			server.Start(0);
			Environment.SetEnvironmentVariable("LEVEL_SERVER", "127.0.0.1:" + server.Port);
		}

		Debug.Logged += Console.WriteLine;
		Console.WriteLine(Player.Help);
		Player.BuildScene();
		Engine.Run(1f);

		Player player = new Player(Console.Out);
		string line;
		bool running = true;
		while (running && (line = Console.ReadLine()) != null)
		{
			try
			{
				running = player.Execute(line);
			}
			catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
			{
				Console.WriteLine(Player.Help);
			}
		}
		if (server != null)
			server.Stop();
		return 0;
	}
}
