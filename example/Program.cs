// Starts the game in the named scene (default Title) and reads one command a line:
// tap NAME, tilt X Y, wait SECONDS, pause, resume, send OBJECT MESSAGE [ARG], show NAME, quit.
// The phone's stored prefs are kept in the file named by PREFS (default game.prefs).
using System;

public static class Program
{
	public static void Main(string[] args)
	{
		Host host = new Host(Environment.GetEnvironmentVariable("PREFS") ?? "game.prefs", Console.Out);
		host.Start(args.Length > 0 ? args[0] : "Title");
		string line;
		while ((line = Console.ReadLine()) != null && line.Trim() != "quit") host.Run(line);
	}
}
