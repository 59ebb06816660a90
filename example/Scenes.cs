/*
 * Builds in code the prefabs and levels the game's scripts run in, with fields set as an editor
 * would set them. Register makes the player and collect-cube prefabs once and registers a builder
 * under each of the three level names, and those builders capture the two prefabs. Go, Text and
 * Button make each object, and scripts are wired together by assigning fields directly. The
 * multiplayer and spawn buttons look up _menu by name, and only the Menu builder creates it, so
 * the other levels rely on it surviving from a Menu load. If it is absent, GameObject.Find gives
 * null and so does the button's target.
 */
using UnityEngine;

/// <summary>
/// What the scene files and prefabs would hold (engine scenes are not written): the levels and
/// prefabs built from the game's own scripts with their fields set as the editor would set them.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Each name is both the key a builder is registered under and a value handed to scripts: Level
	/// is also the level bg3d_MainPhoton is given and the one the room list filters by.
	/// </summary>
	public const string Menu = "block3d_mainmenu", MpMenu = "block3d_mp_mainmenu", Level = "block3d_mp_level0";

	/// <summary>Registers the prefabs and levels; the urls point the config and the stats at a server.</summary>
	public static void Register(string configUrl = null, string statsUrl = null)
	{
		GameObject cube = Host.Prefab(CollectCube);
		GameObject player = Host.Prefab(Player);
		// The _menu object is built before the screen because BuildMenuScreen looks it up by name
		// for the multiplayer button's target.
		Host.Level(Menu, () => { BuildMenuObject(player, configUrl, statsUrl); BuildMenuScreen(); });
		Host.Level(MpMenu, BuildMenuScreen);
		Host.Level(Level, () => BuildLevel(player, cube));
	}

	public static GameObject Go(string name, Transform parent = null, bool active = true)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		go.SetActive(active);
		return go;
	}

	/// <summary>
	/// x and y go into the transform's position, which a GUIText reads as a viewport point, so 0.5,
	/// 0.5 is the screen centre; enabled false leaves the text hidden.
	/// </summary>
	public static GUIText Text(string name, string text, float x, float y, Transform parent = null, bool enabled = true)
	{
		GameObject go = Go(name, parent);
		go.transform.position = new Vector3(x, y, 0);
		GUIText t = go.AddComponent<GUIText>();
		t.text = text;
		t.enabled = enabled;
		return t;
	}

	/// <summary>A GUITexture button at a viewport point, 200x50 pixels, with its label.</summary>
	public static block3d_gui_btn Button(string name, string label, float x, float y, GameObject target, string function)
	{
		GameObject go = Go(name);
		go.transform.position = new Vector3(x, y, 0);
		// The inset is centred on the point: -100, -25 with 200 by 50 spans from 100 px left to
		// 100 px right of it and from 25 px below to 25 px above.
		go.AddComponent<GUITexture>().pixelInset = new Rect(-100, -25, 200, 50);
		block3d_gui_btn btn = go.AddComponent<block3d_gui_btn>();
		btn.m_BtnType = BTN_TYPE.callfunction;
		btn.m_FunctionGameObject = target;
		btn.m_FuncName = function;
		Text("label", label, x, y, go.transform);
		return btn;
	}

	/// <summary>The menu object, kept over level loads.</summary>
	static void BuildMenuObject(GameObject player, string configUrl, string statsUrl)
	{
		// BuildMenuScreen and BuildLevel find this object by the name _menu, so renaming it leaves
		// their buttons without a target.
		GameObject menu = Go("_menu");
		menu.AddComponent<TestDontDestroyOnLoad>();
		bg3d_MainPhoton main = menu.AddComponent<bg3d_MainPhoton>();
		main.m_LevelToLoad = Level;
		main.m_PlayerPFB = player;
		main.m_FirstPersonControlsWiz = Go("FirstPersonControls", menu.transform);
		photon_mainmenu mm = menu.AddComponent<photon_mainmenu>();
		mm.m_PlayerPFB = player;
		mm.m_txtLoading = Text("txtLoading", "LOADING...", 0.5f, 0.5f, menu.transform, false);
		mm.m_txtKilledBy = Text("txtKilledBy", "", 0.5f, 0.6f, menu.transform, false);
		block3d_ConfigServer config = menu.AddComponent<block3d_ConfigServer>();
		// A null url leaves the field as the component sets it, so Register's defaults keep each
		// script's own address.
		if (configUrl != null) config.m_url = configUrl;
		menu.AddComponent<AdStandIn>();
		bg_GoogleSheetsReader sheets = menu.AddComponent<bg_GoogleSheetsReader>();
		if (statsUrl != null) sheets.m_URL = statsUrl;
		menu.AddComponent<SupportLogger>();
	}

	/// <summary>The name field, the room list, the server time and the multiplayer button.</summary>
	static void BuildMenuScreen()
	{
		GameObject gui = Go("MenuGUI");
		gui.AddComponent<block3d_PlayerName>();
		gui.AddComponent<block3d_photon_availablerooms>().m_LevelToFilter = Level;
		gui.AddComponent<ServerTime>();
		block3d_gui_btn btn = Button("btnMultiplayer", "CONNECTING...", 0.5f, 0.2f, GameObject.Find("_menu"), "OnCreateLevel0_Clicked");
		block3d_hideIfPhotonState state = btn.gameObject.AddComponent<block3d_hideIfPhotonState>();
		state.m_btnText = btn.GetComponentInChildren<GUIText>();
		state.m_OnlyVisOnState = PeerState.JoinedLobby;
		state.m_btnScript = btn;
	}

	static void BuildLevel(GameObject player, GameObject cube)
	{
		GameObject level = Go("Level");
		GameObject floor = Go("Floor", level.transform);
		// The collider is 100 by 1 by 100 and centred one unit below the origin, so its top face
		// is at y = -0.5.
		floor.AddComponent<Collider>().size = new Vector3(100, 1, 100);
		floor.transform.position = new Vector3(0, -1, 0);
		GameObject single = Go("SinglePlayerOnly");
		photon_level pl = level.AddComponent<photon_level>();
		pl.m_LevelObjects = new[] { floor };
		pl.m_SinglePlayer = new[] { single };

		GameObject cam = Go("RoomCamera");
		// Tagged MainCamera with an enabled camera, so Camera.main finds it while each player's
		// own cam child is inactive.
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0, 10, -20);
		cam.AddComponent<Camera>();
		cam.AddComponent<AudioListener>();
		bg_RoomCam rc = cam.AddComponent<bg_RoomCam>();
		rc.m_CamAnimationRot = new Vector3(0, 20, 0);
		rc.m_CamAnimationSpeed = 5;
		rc.m_CamAnimationIdleTime = 2;

		Transform[] points = new Transform[2];
		for (int i = 0; i < 2; i++)
		{
			// Point i is at x = 20·i and its team is enum value i, so point 0 at x 0 is TEAM_A and
			// point 1 at x 20 is TEAM_B; a third point would get value 2, which names no team.
			GameObject sp = Go("Spawnpoint" + i);
			sp.transform.position = new Vector3(i * 20, 0, 0);
			sp.AddComponent<bg_Spawnpoint>().m_Team = (BG_TEAM_NAMES)i;
			points[i] = sp.transform;
		}
		bg3d_LevelManager lm = level.AddComponent<bg3d_LevelManager>();
		lm.m_LevelCam = cam;
		// bg3d_LevelManager and block3d_InGamePhoton share this one array, so an element changed
		// through one is seen by the other.
		lm.m_SpawnPoints = points;
		lm.m_SinglePlayerGO = new[] { single };

		GameObject game = Go("Game");
		block3d_InGamePhoton ig = game.AddComponent<block3d_InGamePhoton>();
		game.AddComponent<AdStandIn>();
		ig.m_txtLoading = Text("txtLoading", "LOADING...", 0.5f, 0.5f, game.transform, false);
		ig.m_PauseText = Text("txtPause", "", 0.5f, 0.9f, game.transform);
		ig.m_txtTime = Text("txtTime", "", 0.9f, 0.95f, game.transform);
		ig.m_Music = game.AddComponent<AudioSource>();
		ig.m_Music.clip = new AudioClip("music");
		ig.m_RoomCamera = cam;
		ig.m_SpawnPoints = points;
		ig.m_pfb_Player = player;
		ig.m_MaxKillsToWin = 3;
		ig.m_BoxPos = new Rect(16, 16, 240, 120);
		ig.m_LblScale = 0.03f;
		block3d_displayGameStats stats = game.AddComponent<block3d_displayGameStats>();
		// The two boxes sit side by side: the in-game box spans x 16 to 256 and the stats box 256
		// to 496, both 120 high.
		stats.m_BoxPos = new Rect(256, 16, 240, 120);
		stats.m_LblScale = 0.03f;

		GameObject chat = Go("Chat");
		// The chat's view gets ID 1 by hand because PhotonNetwork.Rpc refuses a view whose ID is
		// 0; with no owner it is a scene view.
		chat.AddComponent<PhotonView>().viewID = 1;
		chat.AddComponent<block3d_mp_ChatSystem>().m_LblScale = 0.03f;

		block3d_ObjectSpawner spawner = Go("Spawner").AddComponent<block3d_ObjectSpawner>();
		spawner.m_Spawnables = new[] { new SpawnableGO { m_Name = "cubes", m_Prefabs = new[] { cube }, m_MinCount = 3, m_DisFromSpawner = 1, m_Force = 2, m_Chance = 1 } };

		GameObject catcher = Go("FallingCatcher");
		// A 200 by 1 by 200 trigger 30 units below the origin, twice the floor's width, so it lies
		// under the floor and past all its edges.
		catcher.transform.position = new Vector3(0, -30, 0);
		Collider trigger = catcher.AddComponent<Collider>();
		trigger.size = new Vector3(200, 1, 200);
		trigger.isTrigger = true;
		catcher.AddComponent<bg_FallingCatcher>();

		// SpawnPlayer is called on _menu, not on Game, so this button depends on the menu object
		// carried over from the Menu level; its object is handed to the in-game script.
		ig.m_BTNGO = Button("btnSpawn", "SPAWN", 0.5f, 0.1f, GameObject.Find("_menu"), "SpawnPlayer").gameObject;
		Button("btnMainMenu", "MAIN MENU", 0.85f, 0.1f, game, "OnMainMenuClicked");
	}

	/// <summary>The networked player: its scripts on the root, and the children the scripts look up.</summary>
	public static GameObject Player()
	{
		GameObject root = Go("Player");
		root.tag = "Player";
		root.AddComponent<PhotonView>();
		CharacterController cc = root.AddComponent<CharacterController>();
		cc.size = new Vector3(1, 2, 1);
		// These root scripts start disabled, as do the cam, remote_character, touchpads, collector
		// and ragdoll children, so the prefab is made with all of them off.
		root.AddComponent<FPSInputController>().enabled = false;
		root.AddComponent<MouseLook>().enabled = false;
		root.AddComponent<CharacterMotor>().enabled = false;
		root.AddComponent<AudioSource>().enabled = false;

		GameObject cam = Go("cam", root.transform, false);
		cam.tag = "MainCamera";
		cam.transform.localPosition = new Vector3(0, 1.5f, 0);
		cam.AddComponent<Camera>();
		cam.AddComponent<MouseLook>().enabled = false;
		GameObject arms = Go("arms", cam.transform);
		arms.AddComponent<Renderer>();
		GameObject remote = Go("remote_character", root.transform, false);
		remote.AddComponent<Renderer>();
		GameObject head = Go("head", remote.transform);
		GameObject gun = Go("gun", remote.transform);
		GameObject rpg = Go("rpg", remote.transform);
		GameObject touchpads = Go("touchpads", root.transform, false);
		GameObject collector = Go("collector", root.transform, false);
		Collider pickCollider = collector.AddComponent<Collider>();
		pickCollider.isTrigger = true;
		block3d_PlayerPickUp pick = collector.AddComponent<block3d_PlayerPickUp>();
		pick.m_ParentPhotonView = root.GetComponent<PhotonView>();
		pick.m_ParentCollider = cc;
		GUIText myName = Text("txtMyName", "", 0.5f, 0.5f, root.transform);

		GameObject ragdoll = Go("ragdoll", root.transform, false);
		GameObject chest = Go("chest", ragdoll.transform);
		chest.AddComponent<Rigidbody>();
		chest.AddComponent<Renderer>();
		GameObject spectator = Go("spectator", ragdoll.transform, false);
		spectator.AddComponent<Camera>();
		block3d_ragdoll rd = ragdoll.AddComponent<block3d_ragdoll>();
		rd.m_Cam = spectator;
		rd.m_Chest = chest;
		rd.m_Force = 100;

		block3d_remoteHeadRot headRot = root.AddComponent<block3d_remoteHeadRot>();
		headRot.m_RemoteHead = head;
		brasania_PhotonHit hit = root.AddComponent<brasania_PhotonHit>();
		hit.m_Mesh = remote;
		hit.m_pfbRagDoll = ragdoll;
		hit.m_SHOWTESTINGBOX = true;
		brasania_weaponManager wm = root.AddComponent<brasania_weaponManager>();
		wm.m_Weapons = new[] { gun, rpg };

		block3d_photonPlayerSync sync = root.AddComponent<block3d_photonPlayerSync>();
		sync.m_RemoteCharacter = remote;
		sync.m_TouchPads = touchpads;
		sync.m_LocalCam = cam;
		sync.m_Collector = collector;
		sync.m_txtMyName = myName.gameObject;
		sync.m_FPSInputController = root.GetComponent<FPSInputController>();
		sync.m_CharacterMotor = root.GetComponent<CharacterMotor>();
		sync.m_CC = cc;
		sync.m_MouseLook = root.GetComponent<MouseLook>();
		sync.m_RemoteWeaponManager = wm;
		// Each Player() call makes two fresh materials, white at index 0 and blue at index 1.
		sync.m_Skins = new[] { new Material { color = Color.white }, new Material { color = Color.blue } };
		sync.m_LocalPlayerStuff = arms;
		sync.m_RemotePlayerStuff = remote;
		sync.m_RemoteRagdollPlayerStuff = chest;
		sync.m_RemoteHeadScript = headRot;
		sync.m_HitScript = hit;
		return root;
	}

	/// <summary>The colour cube the spawner drops where a player died.</summary>
	public static GameObject CollectCube()
	{
		GameObject cube = Go("collect_cube");
		// Like the player root, the cube carries a PhotonView, so a networked clone of it gets a
		// view ID and owner.
		cube.AddComponent<PhotonView>();
		cube.AddComponent<Collider>();
		cube.AddComponent<Renderer>();
		cube.AddComponent<Rigidbody>();
		block3d_CollectableCube c = cube.AddComponent<block3d_CollectableCube>();
		c.m_Colrs = new[] { Color.red, Color.green, Color.blue };
		c.m_DestroyAfter = new Vector2(10, 3);
		return cube;
	}
}
