// Stand-in for the Unity engine: WWW (fetches file:// and http://localhost URLs only; anything else fails with an error).
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>A download; a coroutine that yields it waits until it is done.</summary>
	public class WWW : CustomYieldInstruction
	{
		static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly Task<(byte[] data, string error)> task;
		public string url { get; }

		public WWW(string url)
		{
			this.url = url;
			task = Fetch(url);
		}

		static Task<(byte[], string)> Fetch(string url)
		{
			if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri)) return Task.FromResult<(byte[], string)>((null, "Malformed URL"));
			if (uri.IsFile)
			{
				try { return Task.FromResult<(byte[], string)>((File.ReadAllBytes(uri.LocalPath), null)); }
				catch (Exception e) { return Task.FromResult<(byte[], string)>((null, e is FileNotFoundException || e is DirectoryNotFoundException ? "Cannot open file" : e.Message)); }
			}
			if ((uri.Scheme == "http" || uri.Scheme == "https") && uri.IsLoopback) return Get(uri);
			return Task.FromResult<(byte[], string)>((null, "Cannot resolve destination host"));
		}

		static async Task<(byte[], string)> Get(Uri uri)
		{
			try
			{
				using var r = await http.GetAsync(uri).ConfigureAwait(false);
				byte[] body = await r.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
				return r.IsSuccessStatusCode ? (body, null) : (body, (int)r.StatusCode + " " + r.ReasonPhrase);
			}
			catch (Exception e) { return (null, e.Message); }
		}

		public bool isDone => task.IsCompleted;
		public float progress => isDone ? 1f : 0f;
		public override bool keepWaiting => !isDone;
		public string error => isDone ? task.Result.error : null;
		public byte[] bytes => isDone ? task.Result.data ?? new byte[0] : new byte[0];
		public string text => System.Text.Encoding.UTF8.GetString(bytes);
		/// <summary>A texture of the downloaded image (4x4 when it isn't one).</summary>
		public Texture2D texture { get { var t = new Texture2D(4, 4); t.LoadImage(bytes); return t; } }
	}
}
