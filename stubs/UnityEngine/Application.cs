// Stand-in for Unity's Application: data folder from UNITY_DATA_PATH, OpenURL prints, Quit tells the start.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public static int targetFrameRate = -1;

		// UNITY_DATA_PATH, or ./userdata; created when missing.
		public static string persistentDataPath
		{
			get
			{
				string setting = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
				string path = Path.GetFullPath(string.IsNullOrEmpty(setting) ? "userdata" : setting);
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL: " + url);
		}

		public static void Quit()
		{
			Engine.QuitRequested = true;
		}
	}
}
