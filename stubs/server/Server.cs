// Stand-in for the game's server (the hosts in the game's URLs don't exist here). It listens on
// a local port; the game reaches it through HTTP_PROXY=http://127.0.0.1:PORT, whatever host a
// URL names, and it answers by path: the settings XML from a file a run may edit, first entries
// and clears counted per stage as posted, the clear and install counts made from them, a tweet
// text built from the posted point, and hint views counted.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public class GameServer
{
	readonly string settingsFile;
	TcpListener listener;
	readonly Dictionary<string, int> clears = new Dictionary<string, int>(), challenges = new Dictionary<string, int>();
	readonly HashSet<string> installs = new HashSet<string>();
	int hints;
	/// <summary>Each request answered, as "path form".</summary>
	public readonly List<string> Requests = new List<string>();
	public TextWriter Log = TextWriter.Null;

	public GameServer(string settingsFile) { this.settingsFile = settingsFile; }

	public int Start(int port = 0)
	{
		listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		new Thread(() =>
		{
			while (true)
			{
				try { Serve(listener.AcceptTcpClient()); }
				catch (IOException) { } // a client that went away
			}
		}) { IsBackground = true }.Start();
		return ((IPEndPoint)listener.LocalEndpoint).Port;
	}

	public static void Main(string[] args)
	{
		GameServer server = new GameServer(args.Length > 0 ? args[0] : "settings.xml") { Log = Console.Out };
		Console.WriteLine("Server: listening on 127.0.0.1:" + server.Start(args.Length > 1 ? int.Parse(args[1]) : 0));
		Thread.Sleep(Timeout.Infinite);
	}

	void Serve(TcpClient client)
	{
		using (client)
		using (NetworkStream stream = client.GetStream())
		{
			StreamReader reader = new StreamReader(stream, Encoding.ASCII);
			string[] request = (reader.ReadLine() ?? string.Empty).Split(' ');
			int length = 0;
			for (string header = reader.ReadLine(); !string.IsNullOrEmpty(header); header = reader.ReadLine())
			{
				if (header.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase)) length = int.Parse(header.Substring(15).Trim());
			}
			char[] body = new char[length];
			for (int read = 0; read < length;) read += reader.Read(body, read, length - read);
			string path = request.Length > 1 ? request[1] : "/";
			if (Uri.TryCreate(path, UriKind.Absolute, out Uri uri)) path = uri.AbsolutePath;
			byte[] answer = Encoding.UTF8.GetBytes(Answer(path, new string(body)));
			byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: "
				+ answer.Length + "\r\nConnection: close\r\n\r\n");
			stream.Write(head, 0, head.Length);
			stream.Write(answer, 0, answer.Length);
		}
	}

	string Answer(string path, string body)
	{
		Dictionary<string, string> form = body.Split('&', StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split('='))
			.ToDictionary(p => WebUtility.UrlDecode(p[0]), p => p.Length > 1 ? WebUtility.UrlDecode(p[1]) : string.Empty);
		lock (this)
		{
			Requests.Add(path + " " + body);
			Log.WriteLine("Server: " + path + " " + body);
			if (form.TryGetValue("myHash", out string hash)) installs.Add(hash);
			switch (path)
			{
				case "/redroom/init_and.php": return File.ReadAllText(settingsFile);
				case "/redroom/charenge_update.php": return Count(challenges, form["charengestage"]);
				case "/redroom/clear_update.php": return Count(clears, form["clearstage"]);
				case "/redroom/clearcheck_total.php": return installs.Count.ToString();
				case "/redroom/clearcheck.php":
					return string.Concat(Enumerable.Range(1, 10).Select(i => Get(clears, i) + ",").Concat(Enumerable.Range(1, 10).Select(i => Get(challenges, i) + ",")));
				case "/redroom/twitter/str_a.php": return "I escaped with " + form.GetValueOrDefault("point", "0") + " points!";
				case "/redroom/hint_update.php": return (++hints).ToString();
				default: return string.Empty;
			}
		}
	}

	static string Count(Dictionary<string, int> counts, string stage)
	{
		counts[stage] = Get(counts, stage) + 1;
		return "ok";
	}

	static int Get(Dictionary<string, int> counts, object stage) { return counts.GetValueOrDefault(stage.ToString(), 0); }
}
