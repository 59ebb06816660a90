using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Every test starts from fresh stand-ins with the example's levels and prefabs registered, the
/// config and stats pointed at one web server stand-in on this machine.
/// </summary>
public abstract class GameTest
{
	protected static readonly WebServer Server = new WebServer(Path.Combine(AppContext.BaseDirectory, "WebServer"), Path.Combine(Path.GetTempPath(), "bg_test_stats_" + Environment.ProcessId + ".tsv"));

	protected GameTest()
	{
		Host.Reset();
		Scenes.Register(Server.Url + "/bg/api/getConfig.php", Server.Url + "/bg/stats");
	}

	/// <summary>The menu level, connected and in the lobby.</summary>
	protected static void InLobby()
	{
		Host.Load(Scenes.Menu);
		Host.Frame(2);
	}

	/// <summary>A quick match from the menu: a new room and its level loaded.</summary>
	protected static void InRoom()
	{
		InLobby();
		UnityEngine.Object.FindObjectOfType<bg3d_MainPhoton>().OnCreateLevel0_Clicked();
		Host.Frame(5);
	}

	protected static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }
	protected static bool Drew(string text) { return Host.Drawn.Any(d => d.Text == text); }
	protected static bool Logged(string text) { return Host.Log.Any(l => l.Contains(text)); }
	protected static void NoErrors() { Assert.DoesNotContain(Host.Log, l => l.StartsWith("Error:")); }
}
