// Stand-in for Unity's Debug: log calls raise Logged with the message text.
namespace UnityEngine
{
	public static class Debug
	{
		public static event System.Action<string> Logged;

		public static void Log(object message) { Raise(Text(message)); }
		public static void LogWarning(object message) { Raise("Warning: " + Text(message)); }
		public static void LogError(object message) { Raise("Error: " + Text(message)); }

		static string Text(object message) { return message == null ? "Null" : message.ToString(); }

		static void Raise(string text)
		{
			System.Action<string> handler = Logged;
			if (handler != null)
				handler(text);
		}
	}
}
