using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays commands through the host, as a player at the start command would.</summary>
class Play
{
	/// <summary>The server stand-in, started once: the game's HttpClient reads HTTP_PROXY once.</summary>
	public static readonly string Settings = Path.GetTempFileName();
	public static readonly GameServer Server = new GameServer(Settings);
	public static readonly string Proxy;

	static Play()
	{
		File.Copy(Path.Combine(System.AppContext.BaseDirectory, "settings.xml"), Settings, true);
		Proxy = "http://127.0.0.1:" + Server.Start();
		System.Environment.SetEnvironmentVariable("HTTP_PROXY", Proxy);
	}

	public readonly string Prefs = Path.GetTempFileName();
	readonly StringWriter output = new StringWriter();
	readonly Host host;
	/// <summary>What the start printed.</summary>
	public readonly string Started;

	public Play(string scene, string prefs = "")
	{
		File.WriteAllText(Prefs, prefs);
		host = new Host(Prefs, output, 7);
		host.Start(scene);
		Started = output.ToString();
	}

	/// <summary>Runs the commands (one a line or separated by ';') and returns what they printed.</summary>
	public string Do(string commands)
	{
		output.GetStringBuilder().Clear();
		foreach (string line in commands.Split('\n', ';')) host.Run(line.Trim());
		return output.ToString();
	}

	public string Show(string name) { return Do("show " + name); }

	/// <summary>Stage 1 from its start to the tap on ClearObj: pen light in the table hole, code 280, the door.</summary>
	public const string SolveSt1 = "wait 1; tap SideTabel; tap Item0; tap UseItem1; tap TableHole; tap Switch; tap Gimmic_Tenkey;"
		+ " tap TBtn2; tap TBtn8; tap TBtn0; tap ReturnBtn; tap WordsClose; tap Door; wait 0.1; tap ClearObj; wait 0.1";

	/// <summary>Stage 10's dial lock opened, set to 1003, and the wait for its box to open.</summary>
	public const string OpenSt10Box = "tap Gimmic_TreasureBoxLock; tap LBtn0; tap LBtn0; tap LBtn3; tap LBtn3; tap LBtn3; tap LBtn3; wait 1.3";

	/// <summary>Requests the server has answered whose form ends as given.</summary>
	public static int Posts(string ending) { return Server.Requests.Count(r => r.EndsWith(ending)); }

	public static int Count(string text, string line) { return Regex.Matches(text, "^" + Regex.Escape(line) + "\r?$", RegexOptions.Multiline).Count; }
}
