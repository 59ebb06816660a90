/*
 * Covers a match from the room's side: the deathmatch kill limit and round reset, the quick room's
 * published limit, leaving the level outside a room, the stats board, spawning and leaving through
 * the menu, and score and team kept in player properties. Box and Parts turn drawn GUI items and
 * child objects into comparable values. Host.Mouse clicks at screen points scaled to 1024 by 768.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class MatchTests : GameTest
{
	/// <summary>
	/// Items drawn in the scaled box rect, excluding the box itself, in draw order.
	/// </summary>
	static Drawn[] Box(Rect box) { Rect r = BRASANIA_HELPERS.SCALE(box); return Host.Drawn.Where(d => d.Kind != "box" && d.Rect.Equals(r)).ToArray(); }
	/// <summary>
	/// Lists each child as its name plus + when active or - when not, e.g.
	/// "cam+,collector+,ragdoll-".
	/// </summary>
	static string Parts(GameObject go) { return string.Join(",", go.transform.Cast<Transform>().Select(t => t.name + (t.gameObject.activeSelf ? "+" : "-"))); }

	[Fact]
	public void DeathmatchRoundEndsAtTheRoomsKillLimit()
	{
		// The room is opened by Other with a kill limit of 2, so Other is playerList[0] once
		// joined.
		Host.OpenRoom("dm", 4, new Hashtable { { "GameMode", "DM" }, { "MaxKills", 2 }, { "SceneName", Scenes.Level } }, "Other");
		InLobby();
		PhotonNetwork.JoinRoom("dm");
		Host.Frame(5);
		PhotonPlayer me = PhotonNetwork.player, other = PhotonNetwork.playerList[0];
		block3d_InGamePhoton ig = Find<block3d_InGamePhoton>();
		Assert.Equal(2, ig.m_MaxKillsToWin);
		// All seven properties start at 0, except team, which starts as an empty string.
		Assert.Equal(new object[] { 0, 0, 0, 0, "", 0, 0 }, new[] { "Kills", "Deaths", "Cubes", "MaxKills", "team", "Kills_Buffer", "Deaths_Buffer" }.Select(k => me.customProperties[k]));

		Host.Build(() => Scenes.Button("btnGo", "GO", 0.2f, 0.5f, ig.gameObject, "spawnPlayer"));
		Host.Frame();
		// Clicks the GO button built at (0.2, 0.5) of the screen.
		Host.Mouse(0.2f * 1024, 0.5f * 768);
		Host.Frame();
		GameObject player = GameObject.Find(me.name);
		Assert.Contains(player.transform.position, ig.m_SpawnPoints.Select(s => s.position));
		Assert.Equal("cam+,collector+,ragdoll-", Parts(player));
		Assert.True(player.GetComponent<CharacterController>().enabled && player.GetComponent<FPSInputController>().enabled);
		Assert.False(ig.m_RoomCamera.activeSelf);

		ig.OnDeath();
		Host.Frame();
		// Death removes the player, turns the room camera on and pauses; the next line checks that
		// one death is counted.
		Assert.True(player == null && ig.m_RoomCamera.activeSelf && ig.m_RoomCamera.camera.enabled && ig.m_isPaused);
		Assert.Equal(1, me.customProperties["Deaths"]);

		other.SetCustomProperties(new Hashtable { { "Kills", 1 } });
		// 2 kills reach the room's limit of 2, so the round ends with the local player as winner.
		me.SetCustomProperties(new Hashtable { { "Kills", 2 } });
		Host.Frame(2);
		Assert.Equal(me.name + " Won!", ig.m_PauseText.text);
		Drawn[] board = Box(ig.m_BoxPos);
		// The board lists the winner first, in green, and Other in red.
		Assert.Equal(new[] { me.name, "Kills: 2", "Deaths: 1", "Other", "Kills: 1", "Loading..." }, board.Select(d => d.Text));
		Assert.Equal(new[] { Color.green, Color.red }, new[] { board[0].Color, board[3].Color });
		// Kills stay at 2 until some point between 4.9 and 5.1 s, when kills and deaths reset to
		// 0. The pause text is cleared a second later.
		Host.Wait(4.9f);
		Assert.Equal(2, me.customProperties["Kills"]);
		Host.Wait(0.2f);
		Assert.Equal(new object[] { 0, 0 }, new[] { me.customProperties["Kills"], me.customProperties["Deaths"] });
		Host.Wait(1);
		Assert.Equal("", ig.m_PauseText.text);
		// Unpausing by hand lets a newly joined player who reaches 2 kills end another round.
		ig.m_isPaused = false;
		Host.Frame();
		Host.AddPlayer("Late").SetCustomProperties(new Hashtable { { "Kills", 2 } });
		Host.Frame(2);
		Assert.Equal("Late Won!", ig.m_PauseText.text);

		// Clicking near the top right shows the loading text, and after 1.1 s the multiplayer menu
		// is loaded.
		Host.Mouse(0.85f * 1024, 0.1f * 768);
		Host.Frame();
		Assert.True(ig.m_txtLoading.enabled);
		Host.Wait(1.1f);
		Assert.Equal(Scenes.MpMenu, Application.loadedLevelName);
		NoErrors();
	}

	[Fact]
	public void InAQuickRoomTheMasterPublishesItsLimitAndNoRoundEnds()
	{
		InRoom();
		Assert.Equal(3, PhotonNetwork.room.customProperties["MaxKills"]);
		// The quick room's limit is 3, yet reaching 3 kills shows no winner.
		PhotonNetwork.player.SetCustomProperties(new Hashtable { { "Kills", 3 } });
		Host.Frame(2);
		Assert.Equal("", Find<block3d_InGamePhoton>().m_PauseText.text);
		NoErrors();
	}

	[Fact]
	public void OutOfARoomTheLevelHidesItsCameraAndGoesBackToTheMenu()
	{
		Host.Load(Scenes.Level);
		Host.Frame();
		Assert.False(Find<block3d_InGamePhoton>().m_RoomCamera.activeSelf);
		Host.Wait(1);
		Assert.Equal(Scenes.MpMenu, Application.loadedLevelName);
	}

	[Fact]
	public void GameStatsListBufferedScoresMostKillsFirstOnlyInARoom()
	{
		InRoom();
		Host.AddPlayer("Other").SetCustomProperties(new Hashtable { { "Kills_Buffer", 5 }, { "Deaths_Buffer", 2 } });
		Host.Frame();
		block3d_displayGameStats stats = Find<block3d_displayGameStats>();
		// Sorted by Kills_Buffer, highest first: Other's 5 comes before the local 0.
		Assert.Equal(new[] { "Other", "Kills: 5", "Deaths: 2", PhotonNetwork.player.name, "Kills: 0", "Deaths: 0" }, Box(stats.m_BoxPos).Select(d => d.Text));
		stats.Deactivate();
		Host.Frame();
		Assert.Empty(Box(stats.m_BoxPos));
		stats.Activate();
		// After leaving the room the board is not drawn, even though it was activated.
		PhotonNetwork.LeaveRoom();
		Host.Frame();
		Assert.Empty(Box(stats.m_BoxPos));
		NoErrors();
	}

	[Fact]
	public void TheMenuSpawnsAtAFreePointAndEndsTheLevelOnLeaving()
	{
		InRoom();
		photon_mainmenu mm = photon_mainmenu.Instance;
		GameObject cam = Find<bg_RoomCam>().gameObject;
		// The room camera's yaw is 20 degrees at 5.1 s and 340 at 12.1 s.
		Host.Wait(5.1f);
		Assert.Equal(20, cam.transform.localEulerAngles.y, 1);
		Host.Wait(7);
		Assert.Equal(340, cam.transform.localEulerAngles.y, 1);

		GameObject foe = Host.InstantiateAs(Host.AddPlayer("Other"), "Player", Vector3.zero, Quaternion.identity);
		Host.Frame();
		mm.OnGotKilled("Killer");
		block3d_mp_ChatSystem.Instance.OnGotKilled();
		Assert.True(mm.m_txtKilledBy.enabled);
		Assert.Equal("Killed by Killer", mm.m_txtKilledBy.text);
		Host.Mouse(0.5f * 1024, 0.1f * 768);
		Host.Frame(2);
		GameObject player = GameObject.Find(PhotonNetwork.player.name);
		// With Other standing at the origin, the spawn goes to (20, 0, 0).
		Assert.Equal(new Vector3(20, 0, 0), player.transform.position);
		Assert.True(!cam.activeSelf && !mm.m_txtKilledBy.enabled && block3d_mp_ChatSystem.Instance.m_chatUIEnabled);
		Object.Destroy(foe);
		Host.Frame();
		// A second SpawnPlayer while alive still leaves only one player.
		mm.SpawnPlayer();
		Assert.Single(Object.FindObjectsOfType<block3d_photonPlayerSync>());

		mm.OnDeath();
		Host.Frame();
		Assert.True(player == null && cam.activeSelf);
		PhotonNetwork.LeaveRoom();
		Host.Frame();
		Assert.Null(Find<photon_level>());
		Assert.Null(GameObject.Find("Floor"));
		NoErrors();
	}

	[Fact]
	public void ScoreAndTeamLiveInThePlayersProperties()
	{
		InLobby();
		PhotonPlayer me = PhotonNetwork.player;
		me.AddScore(2);
		Assert.Equal(2, me.GetScore());
		me.SetScore(5);
		Assert.Equal(5, me.GetScore());
		Assert.Equal(PunTeams.Team.none, me.GetTeam());
		me.SetTeam(PunTeams.Team.blue);
		// The team is stored as a byte, 2 for blue.
		Assert.Equal((byte)2, me.customProperties["team"]);
		Assert.Equal(PunTeams.Team.blue, me.GetTeam());
		Find<bg3d_MainPhoton>().OnCreateLevel0_Clicked();
		Host.Frame(5);
		PhotonPlayer other = Host.AddPlayer("Other");
		other.SetTeam(PunTeams.Team.red);
		Assert.Equal(PunTeams.Team.red, other.GetTeam());
		NoErrors();
	}
}
