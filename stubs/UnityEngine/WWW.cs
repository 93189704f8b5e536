// Stand-in for the Unity 5.x engine (UnityEngine.dll): legacy WWW (real HTTP through HttpClient, asynchronous;
// a coroutine yielding it waits for the answer) and WWWForm (url-encoded fields).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		volatile bool done;
		byte[] body = new byte[0];
		string err;
		public readonly string url;

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form?.data, form?.headers) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			task = Task.Run(() => send(postData, headers));
		}
		readonly Task task;
		internal bool wait() { task.Wait(); return true; }

		async Task send(byte[] post, Dictionary<string, string> headers)
		{
			try
			{
				var req = new HttpRequestMessage(post == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (post != null) req.Content = new ByteArrayContent(post);
				foreach (var h in headers ?? new Dictionary<string, string>())
				{
					if (req.Content != null && h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase)) req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
					else req.Headers.TryAddWithoutValidation(h.Key, h.Value);
				}
				using var res = await client.SendAsync(req);
				body = await res.Content.ReadAsByteArrayAsync();
				if (!res.IsSuccessStatusCode) err = (int)res.StatusCode + " " + res.ReasonPhrase;
			}
			catch (Exception e) { err = e.InnerException?.Message ?? e.Message; }
			finally { done = true; }
		}

		public float progress { get { return done ? 1f : 0f; } }
		public string error { get { return done ? err : null; } }
		public byte[] bytes { get { return done ? body : new byte[0]; } }
		public string text { get { return done ? Encoding.UTF8.GetString(body) : ""; } }

		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
	}

	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public byte[] data
		{
			get { return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => WebUtility.UrlEncode(f.Key) + "=" + WebUtility.UrlEncode(f.Value)))); }
		}
		public Dictionary<string, string> headers { get { return new Dictionary<string, string> { ["Content-Type"] = "application/x-www-form-urlencoded" }; } }
	}
}
