// Stand-in for Unity's WWW: http(s) through HttpClient (which follows the machine's proxy setting), file:// from disk, in the background.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW
	{
		static HttpClient http = new HttpClient();
		static List<Task> pending = new List<Task>();

		string url;
		long received, total;
		Texture2D loadedTexture;

		public string error { get; private set; }
		public byte[] bytes { get; private set; }
		public bool isDone { get; private set; }
		public string text { get { return bytes == null ? "" : System.Text.Encoding.UTF8.GetString(bytes); } }
		public float progress { get { return isDone ? 1 : total > 0 ? (float)received / total : 0; } }

		public Texture2D texture
		{
			get
			{
				if (loadedTexture == null) {
					loadedTexture = new Texture2D(Resources.PlaceholderSize, Resources.PlaceholderSize);
					loadedTexture.name = url;
				}
				return loadedTexture;
			}
		}

		public AssetBundle assetBundle { get { AssetBundle b = new AssetBundle(); b.name = url; b.bytes = bytes; return b; } }

		public WWW(string url)
		{
			this.url = url;
			if (url.StartsWith("file://")) {
				string path = url.Substring(7);
				if (File.Exists(path)) bytes = File.ReadAllBytes(path);
				else error = "Couldn't open file " + path;
				isDone = true;
			} else if (url.StartsWith("http://") || url.StartsWith("https://")) {
				lock (pending) pending.Add(Task.Run(Download));
			} else {
				error = "<url> malformed";
				isDone = true;
			}
		}

		async Task Download()
		{
			try {
				using (HttpResponseMessage response = await http.GetAsync(url, HttpCompletionOption.ResponseHeadersRead)) {
					total = response.Content.Headers.ContentLength ?? 0;
					MemoryStream data = new MemoryStream();
					using (Stream s = await response.Content.ReadAsStreamAsync()) {
						byte[] buffer = new byte[8192];
						int n;
						while ((n = await s.ReadAsync(buffer, 0, buffer.Length)) > 0) {
							data.Write(buffer, 0, n);
							received += n;
						}
					}
					if (response.IsSuccessStatusCode) bytes = data.ToArray();
					else error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			} catch (Exception e) {
				error = e.Message;
			}
			isDone = true;
		}

		// The stand-in finishes the downloads under way before a frame, so that a run is the same each time.
		internal static void WaitPending()
		{
			Task[] tasks;
			lock (pending) { tasks = pending.ToArray(); pending.Clear(); }
			Task.WaitAll(tasks, TimeSpan.FromSeconds(30));
		}
	}
}
