using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: does the engine's part through the host side of the stand-ins. It registers the
/// levels and prefabs, starts the web server stand-in for the remote config and the stats, opens the
/// menu and runs frames, taking commands from standard input.
/// </summary>
public static class Program
{
	public static void Main()
	{
		string dir = AppContext.BaseDirectory;
		WebServer server = new WebServer(Path.Combine(dir, "WebServer"), Path.Combine(Path.GetTempPath(), "bg_stats_" + Environment.ProcessId + ".tsv"));
		Host.Reset();
		Host.SetPlatform(RuntimePlatform.WindowsPlayer, true);
		Scenes.Register(server.Url + "/bg/api/getConfig.php", server.Url + "/bg/stats");
		Host.Load(Scenes.Menu);
		Host.Frame(2);
		int seen = show(0);
		string line;
		while ((line = Console.ReadLine()) != null && !Host.QuitRequested)
		{
			string[] words = line.Trim().Split(' ', 2);
			string arg = words.Length > 1 ? words[1] : "";
			Console.WriteLine("> " + line.Trim());
			switch (words[0])
			{
				case "click": Host.Click(arg); break;
				case "type": Host.Type(arg); break;
				case "key": Host.Key((KeyCode)Enum.Parse(typeof(KeyCode), arg, true)); break;
				case "mouse":
					float[] xy = arg.Split(' ').Select(float.Parse).ToArray();
					Host.Mouse(xy[0], xy[1]);
					break;
				case "wait": Host.Wait(float.Parse(arg)); break;
				case "quit": server.Stop(); return;
				case "": continue;
				default: Console.WriteLine("commands: click LABEL, mouse X Y, type TEXT, key NAME, wait SECONDS, quit"); continue;
			}
			Host.Frame(words[0] == "wait" ? 0 : 10);
			seen = show(seen);
		}
		server.Stop();
	}

	/// <summary>Prints what the screen shows and the log lines written since the last call.</summary>
	static int show(int seen)
	{
		Console.WriteLine("-- " + Application.loadedLevelName + " (" + PhotonNetwork.connectionStateDetailed + ")");
		foreach (Drawn d in Host.Drawn) Console.WriteLine("   " + d);
		foreach (string t in Host.Texts()) Console.WriteLine("   text: " + t);
		foreach (string l in Host.Log.Skip(seen)) Console.WriteLine("   log: " + l.Split('\n')[0]);
		return Host.Log.Count;
	}
}
