/*
 * Drives the lobby and menus through the test Host, which steps frames, injects input and fakes a
 * Photon server. Each fact then checks the connection state, the loaded level and the drawn GUI.
 * Each fact starts from a helper state (lobby, room or a freshly loaded menu), triggers one menu
 * action and then advances a fixed number of frames before asserting. The frame counts are
 * therefore part of what is checked. Small static helpers read the drawn GUI or build room
 * properties and hider objects for the facts that follow them.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class MenuTests : GameTest
{
	[Fact]
	public void QuickMatchCreatesARoomAndLoadsItsLevel()
	{
		InLobby();
		Assert.Equal(PeerState.JoinedLobby, PhotonNetwork.connectionStateDetailed);
		// Quick match first tries a random room, and the logged failure shows it fell back to
		// creating one; five frames cover create, join and level load.
		Find<bg3d_MainPhoton>().OnCreateLevel0_Clicked();
		Host.Frame(5);
		Assert.True(Logged("FAiled to join random"));
		Assert.Equal(PeerState.Joined, PhotonNetwork.connectionStateDetailed);
		Assert.Equal(Scenes.Level, Application.loadedLevelName);
		NoErrors();
	}

	[Fact]
	public void GoSpawnsThePlayerWithItsOwnCameraAndSinglePlayerObjectsAreGone()
	{
		InRoom();
		bg3d_LevelManager level = Find<bg3d_LevelManager>();
		// This uses == rather than Assert.Null because a destroyed Unity object only equals null
		// through Unity's overloaded operator.
		Assert.True(level.m_SinglePlayerGO[0] == null);
		bg3d_MainPhoton main = Find<bg3d_MainPhoton>();
		// The remote body is switched on in the prefab first, so the later false check shows that
		// spawning turns it off for the owner.
		main.m_PlayerPFB.GetComponent<block3d_photonPlayerSync>().m_RemoteCharacter.SetActive(true);
		main.OnBtnGo_Clicked();
		CharacterController cc = Find<CharacterController>();
		Assert.True(cc.enabled && cc.GetComponent<PhotonView>().isMine);
		block3d_photonPlayerSync parts = cc.GetComponent<block3d_photonPlayerSync>();
		Assert.True(parts.m_LocalCam.activeSelf);
		Assert.False(parts.m_RemoteCharacter.activeSelf);
		Assert.False(level.m_LevelCam.activeSelf);
		Host.Frame();
		NoErrors();
	}

	[Fact]
	public void SinglePlayerPlaysInAnOfflineRoom()
	{
		Host.Load(Scenes.Menu);
		// Offline mode is expected to take effect on the next frame after the flag is set, before
		// any room exists.
		Find<bg3d_MainPhoton>().m_IsSinglePlayer = true;
		Host.Frame();
		Assert.True(PhotonNetwork.offlineMode);
		Find<bg3d_MainPhoton>().OnCreateLevel0_Clicked();
		Host.Frame(3);
		Assert.Equal(PeerState.Joined, PhotonNetwork.connectionStateDetailed);
		Assert.Equal(Scenes.Level, Application.loadedLevelName);
		// An offline room is not listed, so the room list stays empty.
		Assert.Empty(PhotonNetwork.GetRoomList());
		NoErrors();
	}

	[Fact]
	public void PhotonTesterJoinsARoomAndInstantiatesItsPlayer()
	{
		GameObject pfb = Host.Prefab(() => { GameObject g = Scenes.Go("Net"); g.AddComponent<PhotonView>(); return g; });
		Host.Build(() => Scenes.Go("tester").AddComponent<photontester>().m_pfb_NetworkPlayer = pfb);
		Host.Frame(4);
		Assert.Equal(PeerState.Joined, PhotonNetwork.connectionStateDetailed);
		Assert.True(Drew("Joined"));
		Assert.True(Find<PhotonView>().isMine);
		NoErrors();
	}

	/// <summary>
	/// Reads the text of the first drawn text field, which is the name box in the facts that use
	/// it.
	/// </summary>
	static string Field() { return Host.Drawn.First(d => d.Kind == "field").Text; }
	/// <summary>
	/// Types into the focused field and waits two frames. The field, the Photon player name and the
	/// saved preference must then all hold the same cleaned name.
	/// </summary>
	static void Typed(string text, string name)
	{
		Host.Type(text);
		Host.Frame(2);
		Assert.Equal(name, Field());
		Assert.Equal(name, PhotonNetwork.player.name);
		Assert.Equal(name, PlayerPrefs.GetString("PlayerName"));
	}

	[Fact]
	public void PlayerNameDefaultsStripsCutsAndComesBack()
	{
		InLobby();
		string first = PlayerPrefs.GetString("PlayerName");
		Assert.Matches("^Player\\d+$", first);
		Assert.Equal(first, PhotonNetwork.player.name);
		// For example, "a b  c" loses every space and becomes "abc", and a 20-letter name is cut
		// to its first 15 letters.
		Typed("a b  c", "abc");
		Typed("ABCDEFGHIJKLMNOPQRST", "ABCDEFGHIJKLMNO");
		// A name that is only a space cleans to nothing and is replaced by a fresh default, which
		// is saved too.
		Host.Type(" ");
		Host.Frame(2);
		Assert.Matches("^Player\\d+$", Field());
		Assert.Equal(Field(), PlayerPrefs.GetString("PlayerName"));
		Typed("Bob Smith", "BobSmith");
		// Reloading the menu reads the saved name back into the field.
		Host.Load(Scenes.MpMenu);
		Host.Frame();
		Assert.Equal("BobSmith", Field());
	}

	/// <summary>
	/// Builds the properties the room list reads: the scene a room plays, and the game-mode tag
	/// shown in brackets.
	/// </summary>
	static Hashtable Props(string scene, string mode) { return new Hashtable { { "SceneName", scene }, { "GameMode", mode } }; }

	[Fact]
	public void RoomListShowsOpenRoomsOfTheLevelFullestFirstAndJoins()
	{
		InLobby();
		Assert.True(Drew("No rooms available..."));
		Room few = Host.OpenRoom("few", 4, Props(Scenes.Level, "DM"), "a");
		Host.OpenRoom("full", 2, Props(Scenes.Level, "DM"), "a", "b");
		Room many = Host.OpenRoom("many", 4, Props(Scenes.Level, "TDM"), "a", "b", "c");
		Host.OpenRoom("other", 4, Props("x", "DM"), "a");
		Host.Frame();
		string shown = string.Join("|", Host.Drawn);
		// Only open, visible, not-full rooms of the level scene are listed, fullest first. "many"
		// at 3/4 comes before "few" at 1/4, while "full" (2/2) and "other" (a different scene) are
		// dropped.
		Assert.Contains("[TDM] many|3/4|button [Join Room]|[DM] few|1/4|button [Join Room]", shown);
		Assert.DoesNotContain("full", shown);
		Assert.DoesNotContain("other", shown);
		Assert.DoesNotContain("No rooms", shown);
		few.visible = false;
		Host.OpenRoom("new", 4, Props(Scenes.Level, "DM"), "a", "b");
		Host.Frame();
		shown = string.Join("|", Host.Drawn);
		// Hiding "few" removes it, and "new" at 2/4 slots in after "many".
		Assert.Contains("[TDM] many|3/4|button [Join Room]|[DM] new|2/4|button [Join Room]", shown);
		Assert.DoesNotContain("few", shown);
		Host.Click("Join Room");
		Host.Frame();
		Assert.True(photon_mainmenu.Instance.m_txtLoading.enabled);
		// Closing the room while the join is pending makes the join fail, which returns to the
		// lobby and hides the loading text.
		many.open = false;
		Host.Frame();
		Assert.Equal(PeerState.JoinedLobby, PhotonNetwork.connectionStateDetailed);
		Assert.False(photon_mainmenu.Instance.m_txtLoading.enabled);
		many.open = true;
		Host.Click("Join Room");
		Host.Frame(2);
		Assert.Equal("many", PhotonNetwork.room.name);
		// There are four players: the three already in "many" plus the local one.
		Assert.Equal(4, PhotonNetwork.room.playerCount);
		Assert.Equal(Scenes.Level, Application.loadedLevelName);
		Assert.False(photon_mainmenu.Instance.m_txtLoading.enabled);
		NoErrors();
	}

	static GameObject Hider(bool invert)
	{
		GameObject g = null;
		// The hider is kept across loads so the same object can be checked before and after
		// joining; invert flips which state hides it.
		Host.Build(() => { g = Scenes.Go("hider"); g.AddComponent<block3d_hideIfMultiplayer>().invert = invert; Object.DontDestroyOnLoad(g); });
		return g;
	}

	[Fact]
	public void MultiplayerButtonAndHidersFollowTheConnection()
	{
		InLobby();
		block3d_hideIfPhotonState state = Find<block3d_hideIfPhotonState>();
		GameObject shown = Hider(false), hidden = Hider(true);
		Host.Frame();
		Assert.True(shown.activeSelf);
		Assert.False(hidden.activeSelf);
		Assert.Equal("MULITPLAYER", state.m_btnText.text);
		Assert.True(state.m_btnScript.enabled);
		// A press at this screen point puts the button into its connecting state and disables it
		// until the join finishes.
		Host.Mouse(512, 154);
		Host.Frame();
		Assert.Equal("CONNECTING...", state.m_btnText.text);
		Assert.False(state.m_btnScript.enabled);
		Host.Frame(3);
		Assert.Equal(PeerState.Joined, PhotonNetwork.connectionStateDetailed);
		// An inverted hider created after joining stays active, so hiders act on the state they
		// find when they start.
		GameObject stays = Hider(true);
		Host.Frame(2);
		Assert.False(shown.activeSelf);
		Assert.True(stays.activeSelf);
	}

	/// <summary>
	/// Parses the integer after the 13-character "Time Offset: " prefix of the drawn label.
	/// </summary>
	static int Offset() { return int.Parse(Host.Drawn.First(d => d.Text.StartsWith("Time Offset: ")).Text.Substring(13)); }

	[Fact]
	public void ServerTimeFetchesTheOffsetAndOneSupportLoggerSurvives()
	{
		InLobby();
		int offset = Offset();
		Assert.NotInRange(offset, -1, 1);
		// Moving the fake server clock 5000 ahead leaves the shown offset unchanged until "fetch"
		// asks the server again.
		Host.ServerClock(5000);
		Host.Frame();
		Assert.InRange(Offset() - offset, -1, 1);
		Host.Click("fetch");
		Host.Frame(2);
		Assert.InRange(Offset() - offset, 4999, 5001);

		Find<bg3d_MainPhoton>().OnCreateLevel0_Clicked();
		Host.Frame(5);
		// After a second logger is added, exactly one logger remains, named "PunSupportLogger",
		// with traffic logging on, even though the added one set it off.
		Host.Build(() => Scenes.Go("second").AddComponent<SupportLogger>().LogTrafficStats = false);
		Host.Frame();
		SupportLogging log = Assert.Single(Object.FindObjectsOfType<SupportLogging>());
		Assert.Equal("PunSupportLogger", log.name);
		Assert.True(log.LogTrafficStats);
		NoErrors();
	}
}
