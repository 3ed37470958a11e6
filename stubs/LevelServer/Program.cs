// Stand-in for the game's level server: runs LevelServer until killed (--port N, --data FOLDER).
using System;
using System.Threading;

namespace LevelServer
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			int port = 8077;
			string data = "serverdata";
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				if (args[i] == "--port")
					port = int.Parse(args[i + 1]);
				else if (args[i] == "--data")
					data = args[i + 1];
			}
			LevelServer server = new LevelServer(data);
			server.Start(port);
			Console.WriteLine("Level server on 127.0.0.1:" + server.Port + ", data in " + data);
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
