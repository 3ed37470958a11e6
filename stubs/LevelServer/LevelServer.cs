// Stand-in for the game's level server (the PHP scripts under http://levels.example/php/): keeps published levels, their downloads and ratings in a folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace LevelServer
{
	public class LevelServer
	{
		// One published level, kept as <Id>.json in the data folder.
		public class Level
		{
			public string Id { get; set; }
			public string UserID { get; set; }
			public string Name { get; set; }
			public string Data { get; set; }
			public long Order { get; set; }
			public int Downloads { get; set; }
			public List<Rating> Ratings { get; set; } = new List<Rating>();
		}

		public class Rating
		{
			public string UserID { get; set; }
			public int Stars { get; set; }
			public int Tag1 { get; set; }
			public int Tag2 { get; set; }
		}

		// The game's lists hold ten levels; "index" is the page of ten.
		const int PageSize = 10;

		string folder;
		Dictionary<string, Level> levels = new Dictionary<string, Level>();
		Random random = new Random();
		HttpListener listener;

		public int Port { get; private set; }

		public LevelServer(string dataFolder)
		{
			folder = dataFolder;
			Directory.CreateDirectory(folder);
			foreach (string file in Directory.GetFiles(folder, "*.json"))
			{
				Level level = JsonSerializer.Deserialize<Level>(File.ReadAllText(file));
				levels[level.Id] = level;
			}
		}

		public void Start(int port)
		{
			if (port == 0)
			{
				TcpListener free = new TcpListener(IPAddress.Loopback, 0);
				free.Start();
				port = ((IPEndPoint)free.LocalEndpoint).Port;
				free.Stop();
			}
			Port = port;
			listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			Thread thread = new Thread(Serve);
			thread.IsBackground = true;
			thread.Start();
		}

		public void Stop()
		{
			listener.Close();
		}

		void Serve()
		{
			while (true)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				HttpListenerResponse response = context.Response;
				string answer;
				try
				{
					answer = Answer(context.Request.Url.AbsolutePath, ReadForm(context.Request));
					response.StatusCode = answer == null ? 404 : 200;
				}
				catch (Exception e)
				{
					answer = e.Message;
					response.StatusCode = 500;
				}
				byte[] body = Encoding.UTF8.GetBytes(answer ?? "not found");
				response.ContentType = "text/plain; charset=utf-8";
				response.ContentLength64 = body.Length;
				response.OutputStream.Write(body, 0, body.Length);
				response.Close();
			}
		}

		static Dictionary<string, string> ReadForm(HttpListenerRequest request)
		{
			Dictionary<string, string> form = new Dictionary<string, string>();
			string text = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
			foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				int equals = pair.IndexOf('=');
				if (equals < 0)
					form[WebUtility.UrlDecode(pair)] = string.Empty;
				else
					form[WebUtility.UrlDecode(pair.Substring(0, equals))] = WebUtility.UrlDecode(pair.Substring(equals + 1));
			}
			return form;
		}

		static string Field(Dictionary<string, string> form, string name)
		{
			string value;
			return form.TryGetValue(name, out value) ? value : string.Empty;
		}

		// The answer to /php/<name>.php, or null for an unknown level or script (404).
		string Answer(string path, Dictionary<string, string> form)
		{
			Level level;
			levels.TryGetValue(Field(form, "level_id"), out level);
			string user = Field(form, "user_id");
			switch (path)
			{
			case "/php/save_level.php":
				// level_id is an id this user freed by deleting a level; it is reused if still free.
				string id = Field(form, "level_id");
				if (id.Length != 4 || levels.ContainsKey(id))
				{
					do
						id = random.Next(10000).ToString("D4");
					while (levels.ContainsKey(id));
				}
				level = new Level { Id = id, UserID = user, Name = Field(form, "level_name"), Data = Field(form, "level_data"),
					Order = levels.Values.Select(l => l.Order).DefaultIfEmpty().Max() + 1 };
				levels[id] = level;
				Save(level);
				return id;
			case "/php/delete_level.php":
				// The deleted level's downloads, or -1 when nothing was deleted.
				if (level == null || level.UserID != user)
					return "-1";
				levels.Remove(level.Id);
				File.Delete(Path.Combine(folder, level.Id + ".json"));
				return level.Downloads.ToString();
			case "/php/download_level.php":
				if (level == null)
					return null;
				level.Downloads++;
				Save(level);
				return string.Empty;
			case "/php/load_level.php":
				return level == null ? null : level.Data;
			case "/php/request_level.php":
				return level == null ? null : level.Id + "\n" + level.UserID + "\n" + level.Name + "\n" + Info(level) + "\n" + level.Data;
			case "/php/load_level_info.php":
				return level == null ? null : Info(level);
			case "/php/load_newest_levels.php":
				return Page(levels.Values.OrderByDescending(l => l.Order), form);
			case "/php/load_popular_levels.php":
				return Page(levels.Values.OrderByDescending(l => l.Downloads).ThenByDescending(l => l.Order), form);
			case "/php/load_best_rated_levels.php":
				return Page(levels.Values.OrderByDescending(Average).ThenByDescending(l => l.Order), form);
			case "/php/load_code_levels.php":
				return Page(levels.Values.Where(l => l == level), form);
			case "/php/load_user_id_levels.php":
				return Page(levels.Values.Where(l => l.UserID == user).OrderByDescending(l => l.Order), form);
			case "/php/rate_level.php":
				if (level == null)
					return null;
				level.Ratings.RemoveAll(r => r.UserID == user);
				level.Ratings.Add(new Rating { UserID = user, Stars = int.Parse(Field(form, "rating")),
					Tag1 = int.Parse(Field(form, "tag1")), Tag2 = int.Parse(Field(form, "tag2")) });
				Save(level);
				return string.Empty;
			case "/php/rated_level.php":
				return level == null ? null : level.Ratings.Exists(r => r.UserID == user) ? "true" : "false";
			case "/php/shared_stats.php":
				// The user's downloads over their levels, then the number of shared levels.
				return levels.Values.Where(l => l.UserID == user).Sum(l => l.Downloads) + "\n" + levels.Count;
			case "/php/name_exists.php":
				// How many levels and ratings are stored under this name.
				return (levels.Values.Count(l => l.UserID == user) + levels.Values.Sum(l => l.Ratings.Count(r => r.UserID == user))).ToString();
			}
			return null;
		}

		// Ids one a line, each ending in "\n"; empty when there are none.
		static string Page(IEnumerable<Level> list, Dictionary<string, string> form)
		{
			int page;
			int.TryParse(Field(form, "index"), out page);
			return string.Concat(list.Skip(page * PageSize).Take(PageSize).Select(l => l.Id + "\n"));
		}

		// Downloads, average rating (0 when unrated), the two most given tags (-1 for none), one a line.
		static string Info(Level level)
		{
			int[] tags = level.Ratings.SelectMany(r => new[] { r.Tag1, r.Tag2 }).Where(t => t >= 0)
				.GroupBy(t => t).OrderByDescending(g => g.Count()).ThenBy(g => g.Key).Select(g => g.Key)
				.Concat(new[] { -1, -1 }).Take(2).ToArray();
			return level.Downloads + "\n" + Average(level).ToString(CultureInfo.InvariantCulture) + "\n" + tags[0] + "\n" + tags[1];
		}

		static float Average(Level level)
		{
			return level.Ratings.Count == 0 ? 0f : (float)level.Ratings.Average(r => r.Stars);
		}

		void Save(Level level)
		{
			string file = Path.Combine(folder, level.Id + ".json");
			File.WriteAllText(file + ".tmp", JsonSerializer.Serialize(level));
			File.Move(file + ".tmp", file, true);
		}
	}
}
