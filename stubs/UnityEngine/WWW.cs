// Stand-in for Unity's WWW: a real HTTP POST on a background task; LEVEL_SERVER maps the host levels.example.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW
	{
		static HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		volatile bool done;
		string body = string.Empty;
		string message;

		public WWW(string url, WWWForm form)
		{
			Uri uri = new Uri(url);
			string server = Environment.GetEnvironmentVariable("LEVEL_SERVER");
			if (uri.Host == "levels.example" && !string.IsNullOrEmpty(server))
				uri = new Uri(uri.Scheme + "://" + server + uri.PathAndQuery);
			HttpContent content = new FormUrlEncodedContent(form.fields);
			Task.Run(() => Send(uri, content));
		}

		async Task Send(Uri uri, HttpContent content)
		{
			try
			{
				using (HttpResponseMessage response = await client.PostAsync(uri, content))
				{
					body = await response.Content.ReadAsStringAsync();
					if (!response.IsSuccessStatusCode)
						message = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				message = e.Message;
			}
			done = true;
		}

		public bool isDone { get { return done; } }
		public string text { get { return body; } }
		public string error { get { return message; } }
	}
}
