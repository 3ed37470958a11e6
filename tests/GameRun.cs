using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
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
		FreshStatics();
		Player.BuildScene();
		Engine.Run(1f);
		player = new Player(output);
	}

	static GameRun Current;
	public string DataPath;
	static List<KeyValuePair<FieldInfo, object>> firstStatics;

	// A new process for every run: the game's static fields (loaded prefabs, progress, ...) are taken as they are before the
	// first boot and put back before every later one.
	static void FreshStatics()
	{
		if (firstStatics == null)
		{
			firstStatics = new List<KeyValuePair<FieldInfo, object>>();
			foreach (Type type in typeof(GameManager).Assembly.GetTypes().Where(type => !type.ContainsGenericParameters))
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(field => !field.IsLiteral && !field.IsInitOnly))
					firstStatics.Add(new KeyValuePair<FieldInfo, object>(field, Copy(field.GetValue(null))));
			}
		}
		foreach (KeyValuePair<FieldInfo, object> saved in firstStatics)
			saved.Key.SetValue(null, Copy(saved.Value));
	}

	// Arrays and lists are copied, since the game fills them in place.
	static object Copy(object value)
	{
		if (value is Array)
			return ((Array)value).Clone();
		if (value is System.Collections.IList)
			return Activator.CreateInstance(value.GetType(), value);
		return value;
	}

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

	// Lets the game run, frame by frame, until the condition holds or the seconds are up.
	public void RunUntil(Func<bool> condition, float seconds)
	{
		for (float start = Time.realtimeSinceStartup; !condition() && Time.realtimeSinceStartup - start < seconds; )
			Engine.Step();
	}

	public string Printed()
	{
		return output.ToString();
	}
}
