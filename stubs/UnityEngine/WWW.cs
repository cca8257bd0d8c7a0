// Stand-in for Unity's WWW: http(s) through HttpClient (which follows the machine's proxy setting), file:// from disk, in the background.
// So that a run is the same each time, what a download fetched arrives at a fixed 256 KiB a frame: progress rises over frames, then isDone.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW
	{
		const int ArrivingPerFrame = 256 * 1024;
		static HttpClient http = new HttpClient();
		static List<Task> pending = new List<Task>();
		static List<WWW> arriving = new List<WWW>();

		string url;
		long received, total;
		bool fetched;
		byte[] fetchedBytes;
		string fetchedError;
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
				arriving.Add(this);
			} else {
				error = "<url> malformed";
				isDone = true;
			}
		}

		async Task Download()
		{
			try {
				using (HttpResponseMessage response = await http.GetAsync(url)) {
					byte[] data = await response.Content.ReadAsByteArrayAsync();
					total = data.Length;
					if (response.IsSuccessStatusCode) fetchedBytes = data;
					else fetchedError = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			} catch (Exception e) {
				fetchedError = e.Message;
			}
			fetched = true;
		}

		// Before each frame: the downloads under way are fetched, and each fetched one arrives by ArrivingPerFrame more.
		internal static void WaitPending()
		{
			Task[] tasks;
			lock (pending) { tasks = pending.ToArray(); pending.Clear(); }
			Task.WaitAll(tasks, TimeSpan.FromSeconds(30));
			foreach (WWW w in arriving.ToArray()) {
				if (!w.fetched) continue;
				w.received = Math.Min(w.received + ArrivingPerFrame, w.total);
				if (w.received < w.total) continue;
				w.bytes = w.fetchedBytes;
				w.error = w.fetchedError;
				w.isDone = true;
				arriving.Remove(w);
			}
		}
	}
}
