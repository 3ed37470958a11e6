// Stand-in for Unity's WWW: a real HTTP POST on a background task; LEVEL_SERVER maps the host levels.example.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW
	{
		static HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		Task request;
		string body = string.Empty;
		string message;

		public WWW(string url, WWWForm form)
		{
			Uri uri = new Uri(url);
			string server = Environment.GetEnvironmentVariable("LEVEL_SERVER");
			if (uri.Host == "levels.example" && !string.IsNullOrEmpty(server))
				uri = new Uri(uri.Scheme + "://" + server + uri.PathAndQuery);
			HttpContent content = new FormUrlEncodedContent(form.fields);
			request = Task.Run(() => Send(uri, content));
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
		}

		// Frames are simulated and take no real time, so the answer is awaited when first asked for: the game sees it on the next frame, always.
		public bool isDone { get { request.Wait(); return true; } }
		public string text { get { return body; } }
		public string error { get { return message; } }
	}
}
