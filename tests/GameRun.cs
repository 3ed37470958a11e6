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
		DataPath = dataPath ?? NewDataPath();
		Environment.SetEnvironmentVariable("UNITY_DATA_PATH", DataPath);
		Current = this;
		ResetGameStatics();
		Player.BuildScene();
		Engine.Run(1f);
		player = new Player(output);
	}

	// The game's static fields as the first run found them, before any boot: a run restores them, as a new process starts
	// with them (otherwise it boots on the last run's loaded levels, pools and progress). Arrays and lists come back as copies.
	static Dictionary<FieldInfo, object> statics;

	static void ResetGameStatics()
	{
		if (statics == null)
		{
			statics = new Dictionary<FieldInfo, object>();
			foreach (Type type in typeof(GameManager).Assembly.GetTypes().Where(type => !type.ContainsGenericParameters))
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!field.IsLiteral && !field.IsInitOnly)
						statics[field] = Copy(field.GetValue(null));
				}
			}
		}
		foreach (KeyValuePair<FieldInfo, object> entry in statics)
			entry.Key.SetValue(null, Copy(entry.Value));
	}

	static object Copy(object value)
	{
		if (value is Array)
			return ((Array)value).Clone();
		if (value != null && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
			return Activator.CreateInstance(value.GetType(), value);
		return value;
	}

	static GameRun Current;
	public string DataPath;

	// A save folder of its own, not yet made.
	public static string NewDataPath()
	{
		return Path.Combine(Path.GetTempPath(), "gamedata-" + Guid.NewGuid().ToString("N"));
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

	// The screen point of the first visible object of that name.
	public Vector3 Where(string name)
	{
		return Visible().First(item => item.Object.name == name).Center;
	}

	// The screen point of the first visible item showing this texture, for a button whose own quad the game made transparent.
	public Vector3 Showing(string content)
	{
		return Visible().First(item => item.Content == content).Center;
	}

	// Puts the mouse at a screen point with the button held or not, then lets the game run: a press, a drag or a release.
	public void Mouse(Vector3 position, bool held, float seconds)
	{
		Input.SetMousePosition(position);
		Input.SetMouseButton(0, held);
		Engine.Run(seconds);
	}

	// The clips playing now, " (muted)" added to the muted ones.
	public List<string> Sounds()
	{
		return Player.PlayingSounds().Select(source => source.clip.name + (source.mute ? " (muted)" : string.Empty)).ToList();
	}

	// The names of the objects whose particles are alive.
	public List<string> Particles()
	{
		return Player.Particles().Select(item => item.Object.name).ToList();
	}
}
