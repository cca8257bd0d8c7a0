/*
 * Runs the built game as a child process fed a command script on standard input, and turns its
 * output into the screens, prefs and logs the tests query. Every HTTP request the game makes goes
 * through the proxy variable to a Server. When a test gives none, a fresh empty Server is used, so
 * every url gets 404. Tests run one at a time because the in-process tests share static engine
 * state.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the start in its own process with its own data folder; the game's servers are answered by a Server through the proxy setting.
public class Start
{
	/// <summary>
	/// ToThemes waits for the start and enters the theme page. ToStage1 continues into stage 1 and
	/// waits 4 s so play has begun.
	/// </summary>
	public const string ToThemes = "wait 1\ntap 640 590\nwait 0.5\n";
	public const string ToStage1 = ToThemes + "tap 278 284\nwait 0.5\ntap 309 321\nwait 4\n";

	public string output;
	public string data;
	public List<List<string>> screens = new List<List<string>>();

	public static Start Play(string commands, Server server = null, string config = null, string data = null)
	{
		// A given folder is reused as it is, which lets tests seed prefs or run twice on the same
		// data.
		Start s = new Start { data = data ?? Directory.CreateTempSubdirectory("parking").FullName };
		ProcessStartInfo psi = new ProcessStartInfo("dotnet") {
			RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
		};
		psi.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "example.dll"));
		psi.ArgumentList.Add("--data");
		psi.ArgumentList.Add(s.data);
		if (config != null) {
			psi.ArgumentList.Add("--config");
			psi.ArgumentList.Add(config);
		}
		Server own = server == null ? new Server() : null;
		// NO_PROXY is removed so that no host, loopback included, bypasses the server.
		psi.Environment["HTTP_PROXY"] = psi.Environment["http_proxy"] = (server ?? own).Url;
		psi.Environment.Remove("NO_PROXY");
		psi.Environment.Remove("no_proxy");
		using (Process p = Process.Start(psi)) {
			// Output is read while the script is written, so a full output pipe cannot stall the
			// child. Closing input ends the script.
			Task<string> read = p.StandardOutput.ReadToEndAsync();
			p.StandardInput.Write(commands);
			p.StandardInput.Close();
			Assert.True(p.WaitForExit(120000), "the start did not end");
			// Standard error is appended, so exceptions written there also fail the Exception
			// check below.
			s.output = read.Result + p.StandardError.ReadToEnd();
		}
		if (own != null) own.Dispose();
		List<string> screen = null;
		// A screen line opens a new dump. The texture, label, button or object lines that follow
		// belong to it, and any other line ends it.
		foreach (string line in s.output.Split('\n')) {
			if (line == "screen") s.screens.Add(screen = new List<string>());
			else if (screen != null && Regex.IsMatch(line, "^(texture|label|button|object) ")) screen.Add(line);
			else screen = null;
		}
		Assert.DoesNotContain("Exception", s.output);
		return s;
	}

	/// <summary>
	/// A negative index counts from the end, so -1 is the last screen.
	/// </summary>
	public List<string> Screen(int i) { return screens[i < 0 ? screens.Count + i : i]; }

	public static bool Has(List<string> screen, string start) { return screen.Any(l => l.StartsWith(start)); }

	public static int Count(List<string> screen, string start) { return screen.Count(l => l.StartsWith(start)); }

	public int Pref(string key)
	{
		string line = output.Split('\n').LastOrDefault(l => l.StartsWith("pref " + key + " = "));
		// The last dump wins, and a key never dumped reads as 0. The " = " after the key keeps
		// Coin from matching Coin_1.
		return line == null ? 0 : int.Parse(line.Substring(line.LastIndexOf(' ') + 1));
	}

	// the z of the car or the heading in the screen's line "object CliusCar x y z heading h"
	public static float Car(List<string> screen, int field)
	{
		// The split fields are 0 object, 1 CliusCar, 2 x, 3 y, 4 z, 5 heading and 6 h, so field 4
		// gives z and field 6 the heading.
		return float.Parse(screen.First(l => l.StartsWith("object CliusCar")).Split(' ')[field], System.Globalization.CultureInfo.InvariantCulture);
	}
}

// A small HTTP server on 127.0.0.1, reached as the proxy: answers a request whose url ends with a key of files, else 404.
public class Server : IDisposable
{
	/// <summary>
	/// Port 0 lets the system pick a free port, which Url reads back.
	/// </summary>
	TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
	public Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
	public List<string> requests = new List<string>();

	public Server()
	{
		listener.Start();
		Task.Run(Serve);
	}

	public string Url { get { return "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port; } }

	public void Add(string urlEnd, string text) { files[urlEnd] = Encoding.UTF8.GetBytes(text); }

	async Task Serve()
	{
		try {
			while (true) {
				// Dispose stops the listener, which makes the pending accept throw and ends the
				// loop.
				TcpClient client = await listener.AcceptTcpClientAsync();
				_ = Task.Run(() => Answer(client));
			}
		} catch (Exception) {
		}
	}

	void Answer(TcpClient client)
	{
		using (client)
		using (NetworkStream stream = client.GetStream()) {
			StreamReader reader = new StreamReader(stream, Encoding.ASCII);
			// Through a proxy the request line carries the full url, so matching by its ending
			// ignores the host.
			string url = reader.ReadLine().Split(' ')[1];
			while (!string.IsNullOrEmpty(reader.ReadLine())) { }
			lock (requests) requests.Add(url);
			// The first key the url ends with wins. Only the headers are read, never a request
			// body.
			byte[] body = files.Where(f => url.EndsWith(f.Key)).Select(f => f.Value).FirstOrDefault();
			string head = body == null ? "HTTP/1.1 404 Not Found\r\nContent-Length: 0\r\n" : "HTTP/1.1 200 OK\r\nContent-Length: " + body.Length + "\r\n";
			byte[] h = Encoding.ASCII.GetBytes(head + "Connection: close\r\n\r\n");
			stream.Write(h, 0, h.Length);
			if (body != null) stream.Write(body, 0, body.Length);
		}
	}

	public void Dispose() { listener.Stop(); }
}
