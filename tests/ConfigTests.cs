/*
 * Checks the remote config path: the menu's fetch from the local web server into PlayerPrefs and
 * its ad call, what happens when the first request fails, saving and loading BlockGun3DConfig, and
 * the fall catcher's report to the stats sheet, read back with a real GET.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

public class ConfigTests : GameTest
{
	/// <summary>
	/// Names of int fields of BlockGun3DConfig that are also PlayerPrefs keys; the tests read and
	/// write them by reflection.
	/// </summary>
	static readonly string[] Keys = { "level_0_MpMaxKills", "level_1_MpMaxKills", "level_2_MpMaxKills", "level_3_MpMaxKills", "level_4_MpMaxKills", "level_5_MpMaxKills", "mp_death_ad_frequency", "mp_inactive_timeout" };

	/// <summary>
	/// Reads a public field by name. A name that is not a field makes GetField return null, and the
	/// call throws.
	/// </summary>
	static int Int(BlockGun3DConfig g, string name) { return (int)typeof(BlockGun3DConfig).GetField(name).GetValue(g); }

	[Fact]
	public void MenuFetchesItsConfigIntoPlayerPrefsAndTellsTheAds()
	{
		InLobby();
		Host.Frame(3);
		// The file served for id bg123456 is the expected source of every pref.
		BlockGun3DConfig file = BlockGun3DConfig.Load(Path.Combine(AppContext.BaseDirectory, "WebServer", "bg123456.xml"));
		foreach (string k in Keys) Assert.Equal(Int(file, k), PlayerPrefs.GetInt(k));
		Assert.Equal(new[] { "SetAdType 1" }, Find<AdStandIn>().m_Calls);
		NoErrors();
	}

	// testing asks for "bg123456test", an id without a file (404); otherwise m_url is a closed port.
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void FailedFirstRequestKeepsTheOldPrefs(bool testing)
	{
		// Takes a free port and releases it, so requests to it find nothing listening and fail.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		string closed = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/bg/api/getConfig.php";
		probe.Stop();
		Host.Load(Scenes.Menu);
		block3d_ConfigServer config = Find<block3d_ConfigServer>();
		config.testing = testing;
		if (!testing) config.m_url = closed;
		PlayerPrefs.SetInt("mp_inactive_timeout", 7);
		Host.Frame(4);
		Assert.Equal(7, PlayerPrefs.GetInt("mp_inactive_timeout"));
		Assert.False(PlayerPrefs.HasKey("level_0_MpMaxKills"));
		Assert.Empty(Find<AdStandIn>().m_Calls);
		// The failure is expected in the log: "Error 404" for the missing id, or any "Error "
		// otherwise.
		Assert.True(Logged(testing ? "Error 404" : "Error "));
		NoErrors();
	}

	[Fact]
	public void ConfigSaveLoadRoundTripsAndMissingFileGivesNull()
	{
		string path = Path.Combine(Application.persistentDataPath, "bg3d.xml");
		BlockGun3DConfig g = new BlockGun3DConfig { Adtype = 2 };
		// Gives the fields the distinct values 3 to 10, so a swapped field would show.
		for (int i = 0; i < Keys.Length; i++) typeof(BlockGun3DConfig).GetField(Keys[i]).SetValue(g, i + 3);
		g.Save(path);
		BlockGun3DConfig back = BlockGun3DConfig.Load(path);
		File.Delete(path);
		Assert.Equal(2, back.Adtype);
		foreach (string k in Keys) Assert.Equal(Int(g, k), Int(back, k));
		Assert.Null(BlockGun3DConfig.Load(path));
	}

	[Fact]
	public void PlayerFallingIntoTheCatcherIsReportedToTheSheet()
	{
		InRoom();
		GameObject player = null;
		Host.Build(() => { player = new GameObject("faller"); player.tag = "Player"; player.transform.position = new Vector3(3.5f, -30, -42); player.AddComponent<Collider>(); });
		GameObject.Find("FallingCatcher").SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
		Host.Frame(2);
		// The sheet keeps one line per report: key, tab, value and newline. Here the line names
		// the level and the fall position.
		Assert.Contains("FallingBug\t" + Scenes.Level + "_at_posX=3.5posZ=-42\n", new WWW(Server.Url + "/bg/stats").text);
		NoErrors();
	}
}
