// Stand-in for the Unity 5 engine API (UnityEngine): WWW (a real HTTP request, done when constructed) and WWWForm.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public sealed class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		public string url { get; private set; }
		public byte[] bytes { get; private set; } = new byte[0];
		public string error { get; private set; }
		public string text => Encoding.UTF8.GetString(bytes);

		public WWW(string url) : this(url, (WWWForm)null) { }
		/// <summary>
		/// Blocks until the response is read (10 s timeout); Unity's WWW returns at once and loads
		/// in the background, checked with isDone or by yielding it.
		/// </summary>
		public WWW(string url, WWWForm form)
		{
			this.url = url;
			try
			{
				HttpResponseMessage r = form == null ? client.GetAsync(url).GetAwaiter().GetResult()
					: client.PostAsync(url, new ByteArrayContent(form.data) { Headers = { { "Content-Type", "application/x-www-form-urlencoded" } } }).GetAwaiter().GetResult();
				bytes = r.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
				if (!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
			}
			catch (Exception e) { error = e.InnerException != null ? e.InnerException.Message : e.Message; }
		}
		public void Dispose() { }
	}

	public sealed class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
		public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
		public byte[] data
		{
			get => Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => WebUtility.UrlEncode(f.Key) + "=" + WebUtility.UrlEncode(f.Value))));
		}
	}
}
