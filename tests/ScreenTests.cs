/*
 * Checks the on-screen behaviour of buttons, resolution scaling, name labels, pointer info, the
 * camera fade, escape-to-quit and position locking, using the Host's simulated screen, input and
 * clock. Buttons are placed in normalised screen coordinates and clicked by converting that
 * position to pixels, so a click lands on the button at any screen size. Several facts keep
 * objects alive across a level load with TestDontDestroyOnLoad so their state can be checked after
 * the switch.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ScreenTests : GameTest
{
	/// <summary>
	/// Makes a button centred at (0.5, 0.5) that loads the given level when clicked.
	/// </summary>
	static block3d_gui_btn LoadButton(string level)
	{
		block3d_gui_btn b = Scenes.Button("btn", "GO", 0.5f, 0.5f, null, null);
		b.m_BtnType = BTN_TYPE.loadlevel;
		b.m_LevelToLoad = level;
		return b;
	}

	/// <summary>
	/// Multiplies the button's normalised position by the screen size to get the pixel point to
	/// press.
	/// </summary>
	static void ClickOn(block3d_gui_btn b) { Host.Mouse(b.transform.position.x * Screen.width, b.transform.position.y * Screen.height); }

	[Fact]
	public void TesterDrawsItsScaledBoxThenTheMatchTimer()
	{
		Host.SetScreen(1024, 600);
		BRASANIA_ONGUI_TESTER t = null;
		Host.Build(() => { t = Scenes.Go("tester").AddComponent<BRASANIA_ONGUI_TESTER>(); t.m_BoxPos = new Rect(16, 16, 240, 120); t.m_TimerPos = new Rect(0, 8, 64, 32); });
		Host.Frame();
		// At 1024x600 the box scales by 1.5625 and shifts right by 112. So x 16 becomes 25 + 112 =
		// 137, width 240 becomes 375, and height 120 becomes 187.5, with no vertical shift.
		Assert.Equal(new Rect(137, 25, 375, 187.5f), Host.Drawn.Single(d => d.Kind == "box").Rect);
		t.m_StartedMatch = true;
		Host.Wait(65.5f);
		// After 65.5 seconds of match the timer shows minutes and whole seconds. Its rect gets the
		// same scale and shift: 64 wide becomes 100, and y 8 becomes 12.5.
		Assert.Equal(new Rect(112, 12.5f, 100, 50), Host.Drawn.Single(d => d.Text == "01:05").Rect);
	}

	[Fact]
	public void ScaleOnANarrowScreenPutsBarsTopAndBottom()
	{
		Host.SetScreen(1024, 1536);
		// On a tall 1024x1536 screen the factor is 2 and the shift moves to y, so y 20 becomes 40
		// + 384 = 424, while x only doubles.
		Assert.Equal(new Rect(20, 424, 200, 100), BRASANIA_HELPERS.SCALE(new Rect(10, 20, 100, 50)));
		Assert.Equal(20f, BRASANIA_HELPERS.SCALE(10f));
		GUITexture tex = null; GUIText txt = null;
		Host.Build(() => { tex = Scenes.Go("tex").AddComponent<GUITexture>(); txt = Scenes.Text("txt", "", 0, 0); });
		tex.pixelInset = new Rect(-10, -5, 20, 10);
		BRASANIA_HELPERS.SCALE(tex);
		// A GUITexture inset is only multiplied by the factor of 2; no bar shift is added.
		Assert.Equal(new Rect(-20, -10, 40, 20), tex.pixelInset);
		Host.SetScreen(700, 768);
		txt.pixelOffset = new Vector2(4, 8); txt.fontSize = 16;
		BRASANIA_HELPERS.SCALE(txt);
		// At 700x768 the factor is 1.3671875. So x 4 becomes 5.46875, and y 8 becomes 10.9375 plus
		// a 121.5 shift, which gives 132.4375. Font size 16 scales to 21.875 and is stored as 21.
		Assert.Equal(new Vector2(5.46875f, 132.4375f), txt.pixelOffset);
		Assert.Equal(21, txt.fontSize);
	}

	[Fact]
	public void ButtonClickSwapsItsListsAndLoadsItsLevel()
	{
		Host.Level("lvl", () => { });
		GameObject on = null, off = null; GUIText loading = null; block3d_gui_btn b = null;
		Host.Build(() =>
		{
			Transform keep = Scenes.Go("keep").transform;
			keep.gameObject.AddComponent<TestDontDestroyOnLoad>();
			// "on" starts inactive and "off" starts active, both under the kept root so the swap
			// can be checked after the load.
			on = Scenes.Go("on", keep, false); off = Scenes.Go("off", keep);
			b = LoadButton("lvl");
			b.m_GUI_ToEnable = new[] { on }; b.m_GUI_ToDisable = new[] { off };
			b.m_LoadingText = loading = Scenes.Text("loading", "", 0, 0, keep, false);
		});
		Host.Frame();
		// A press away from the button must change nothing.
		Host.Mouse(400, 384); Host.Frame();
		Assert.True(off.activeSelf && !on.activeSelf && !loading.enabled);
		ClickOn(b); Host.Frame();
		Assert.Equal("lvl", Application.loadedLevelName);
		// The click turns on the enable list, turns off the disable list and shows the loading
		// text while the level loads.
		Assert.True(on.activeSelf && !off.activeSelf && loading.enabled);
		NoErrors();
	}

	[Fact]
	public void TouchWithDestroyAllKeepsThreeRootsAndTxtLoadingLoadsTheLevel()
	{
		// On Android the button only reacts to touch, so the mouse press below leaves the level
		// unloaded.
		Host.SetPlatform(RuntimePlatform.Android);
		Host.Level("lvl", () => { });
		GameObject[] roots = null; block3d_gui_btn b = null;
		Host.Build(() =>
		{
			roots = new[] { "Guys", "Camera", "_txtLoading", "Other" }.Select(n => Scenes.Go(n)).ToArray();
			foreach (GameObject r in roots) r.AddComponent<TestDontDestroyOnLoad>();
			roots[2].AddComponent<block3d_txtLoading>();
			b = LoadButton("lvl");
			b.m_DestroyAll = true;
		});
		Host.Frame();
		ClickOn(b); Host.Frame();
		Assert.Equal("", Application.loadedLevelName);
		Host.Touch(512, 384); Host.Frame();
		Assert.Equal("lvl", Application.loadedLevelName);
		// With m_DestroyAll, only the roots Guys, Camera and _txtLoading survive the load. "Other"
		// and the button are destroyed, although all of them carry TestDontDestroyOnLoad.
		Assert.Equal(new[] { true, true, true, false }, roots.Select(r => r != null));
		Assert.True(b == null);
	}

	[Fact]
	public void MenuButtonCallsItsFunctionAndDeactivateStopsAButton()
	{
		InLobby();
		// The multiplayer button's function reaches the level within five frames.
		ClickOn(GameObject.Find("btnMultiplayer").GetComponent<block3d_gui_btn>()); Host.Frame(5);
		Assert.Equal(Scenes.Level, Application.loadedLevelName);
		block3d_gui_btn menu = GameObject.Find("btnMainMenu").GetComponent<block3d_gui_btn>();
		// Deactivate switches off the button's object. After it is reactivated, a click is
		// expected to leave the level and connection as they were.
		menu.Deactivate();
		Assert.False(menu.gameObject.activeSelf);
		menu.gameObject.SetActive(true);
		ClickOn(menu); Host.Frame(3);
		Assert.Equal(Scenes.Level, Application.loadedLevelName);
		Assert.Equal(PeerState.Joined, PhotonNetwork.connectionStateDetailed);
	}

	[Fact]
	public void NameLabelsShowAtTheViewportPointOnlyWhenSeenPastAnotherPlayer()
	{
		GameObject cam = null, wall = null; GUIText lbl = null, hover = null;
		Host.Build(() =>
		{
			GameObject me = Scenes.Go("Me"), enemy = Scenes.Go("Enemy");
			me.tag = enemy.tag = "Player";
			// Both players get 1x2x1 colliders and the Player tag. The wall below starts inactive,
			// so the first check has a clear line of sight.
			me.AddComponent<Collider>().size = enemy.AddComponent<Collider>().size = new Vector3(1, 2, 1);
			cam = Scenes.Go("cam", me.transform);
			cam.tag = "MainCamera";
			cam.transform.position = new Vector3(0, 1.5f, 0);
			cam.AddComponent<Camera>();
			enemy.transform.position = new Vector3(0, 0, 10);
			enemy.AddComponent<Renderer>();
			block3d_VisibilityDetection vis = enemy.AddComponent<block3d_VisibilityDetection>();
			// The name label is placed m_Offset above m_PlayerTransform, which here is (0, 2, 10).
			vis.m_PlayerTransform = enemy.transform; vis.m_Offset = Vector3.up * 2; vis.m_Target = enemy;
			vis.m_Lbl = lbl = Scenes.Text("lbl", "", 0, 0);
			block3d_HoverLabel h = enemy.AddComponent<block3d_HoverLabel>();
			h.m_VisObj = vis; h.m_MyNetworkPlayer = enemy;
			h.m_Lbl = hover = Scenes.Text("hover", "", 0, 0);
			wall = Scenes.Go("Wall", null, false);
			wall.AddComponent<Collider>();
			wall.transform.position = new Vector3(0, 1.25f, 5);
		});
		Host.Frame(2);
		Camera c = cam.GetComponent<Camera>();
		Assert.True(lbl.enabled && hover.enabled);
		Assert.Equal("Enemy", lbl.text); Assert.Equal("Enemy", hover.text);
		Assert.Equal(c.WorldToViewportPoint(new Vector3(0, 2, 10)), lbl.transform.position);
		// The hover label sits at the viewport point of (0, 1, 10), below the name label.
		Assert.Equal(c.WorldToViewportPoint(new Vector3(0, 1, 10)), hover.transform.position);
		// The wall at z 5 stands between the camera and the enemy and hides both labels; turning
		// the camera 180 degrees away hides them too.
		wall.SetActive(true); Host.Frame(2);
		Assert.False(lbl.enabled || hover.enabled);
		wall.SetActive(false);
		cam.transform.eulerAngles = new Vector3(0, 180, 0); Host.Frame(2);
		Assert.False(lbl.enabled || hover.enabled);
	}

	[Fact]
	public void PointedAtInfoLabelsTheViewUnderTheMouse()
	{
		InRoom();
		PhotonPlayer bob = Host.AddPlayer("Bob");
		PhotonView v = Host.InstantiateAs(bob, "collect_cube", new Vector3(0, 10, 0), Quaternion.identity).GetPhotonView();
		Host.Build(() => Scenes.Go("info").AddComponent<PointedAtGameObjectInfo>());
		// The pointer is placed at the cube's screen position on a 1024x768 screen.
		Vector3 p = Camera.main.WorldToViewportPoint(v.transform.position);
		Host.Mouse(p.x * 1024, p.y * 768); Host.Frame();
		Drawn d = Host.Drawn.Single(x => x.Text.StartsWith("ViewID"));
		Assert.Equal(string.Format("ViewID {0} InstID {1} Lvl 0 owner: {2}", v.viewID, v.instantiationId, bob.ID), d.Text);
		// GUI rects count y from the top, so the label sits 5 pixels right of and 15 pixels above
		// the pointer, and is 300 by 30.
		Assert.Equal(new Rect(p.x * 1024 + 5, 768 - p.y * 768 - 15, 300, 30), d.Rect);
		Host.Mouse(0, 0); Host.Frame();
		Assert.DoesNotContain(Host.Drawn, x => x.Text.StartsWith("ViewID"));
	}

	[Fact]
	public void FadeOutQuitOnEscapeLockPosAndKeepOverALoad()
	{
		Host.Level("lvl", () => { });
		Texture2D tex = new Texture2D();
		GameObject a = null, lockGo = null;
		Host.Build(() =>
		{
			GameObject keep = Scenes.Go("keep");
			keep.AddComponent<TestDontDestroyOnLoad>();
			keep.AddComponent<block3d_camera_fade>().m_cameraTexture = tex;
			keep.AddComponent<QuitOnEscapeOrBack>();
			a = Scenes.Go("a");
			a.transform.position = new Vector3(1, 2, 3);
			lockGo = Scenes.Go("lock", a.transform);
			lockGo.transform.position = new Vector3(5, 5, 5);
			lockGo.AddComponent<brasania_lockPos>().m_reposGos = new System.Collections.Generic.List<REPOS_GAMEOBJECT> { new REPOS_GAMEOBJECT { GO = a, Pos = new Vector2(7, 8) } };
		});
		// While it is being built, the lock component has already unparented itself and moved to
		// the origin, before any frame runs.
		Assert.True(lockGo.transform.parent == null && lockGo.transform.position == Vector3.zero);
		Host.Frame();
		// After one frame the listed object takes the 2D Pos (7, 8) and keeps its z of 3.
		Assert.Equal(new Vector3(7, 8, 3), a.transform.position);
		// The fade draws through a GUITexture on an object named "iTween Camera Fade", which
		// carries the given texture.
		GUITexture fade = GameObject.Find("iTween Camera Fade").GetComponent<GUITexture>();
		Assert.Same(tex, fade.texture);
		Assert.Equal(0f, fade.color.a);
		Host.Wait(1.5f);
		// Alpha rises from 0 to about half at 1.5 seconds and is full by 3.1 seconds.
		Assert.InRange(fade.color.a, 0.45f, 0.55f);
		Host.Wait(1.6f);
		Assert.Equal(1f, fade.color.a);
		Host.Key(KeyCode.Escape); Host.Frame();
		Assert.True(Host.QuitRequested);
		Host.Load("lvl");
		Assert.NotNull(GameObject.Find("keep"));
		// After the load only the kept root remains, because "a" was a plain scene object.
		Assert.Null(GameObject.Find("a"));
	}
}
