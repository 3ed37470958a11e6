using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A started game for one test: its own save folder, the shared level server stand-in, the scene built as the start builds it.
/// </summary>
public class GameRun
{
	static LevelServer.LevelServer server;
	public List<string> Log = new List<string>();
	StringWriter output = new StringWriter();
	Player player;

	public GameRun(string dataPath = null)
	{
		if (server == null)
		{
			server = new LevelServer.LevelServer(Path.Combine(Path.GetTempPath(), "levelserver-" + Guid.NewGuid().ToString("N")));
			server.Start(0);
			Environment.SetEnvironmentVariable("LEVEL_SERVER", "127.0.0.1:" + server.Port);
			Debug.Logged += message => Current?.Log.Add(message);
		}
		DataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "gamedata-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("UNITY_DATA_PATH", DataPath);
		Current = this;
		// A new process has no resources loaded yet; LevelData checks this one to load them and build its pools.
		LevelData.FloorPrefabs[0] = null;
		Player.BuildScene();
		Engine.Run(1f);
		player = new Player(output);
	}

	static GameRun Current;
	public string DataPath;

	// Runs the start's commands, one a line.
	public void Do(params string[] commands)
	{
		foreach (string command in commands)
			player.Execute(command);
	}

	public List<Player.Visible> Visible()
	{
		return Player.VisibleObjects();
	}

	public bool Shows(string name)
	{
		return Visible().Any(item => item.Object.name == name);
	}

	public string Printed()
	{
		return output.ToString();
	}
}
