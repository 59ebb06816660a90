// The host side of the stand-ins: the part of Unity's player that registers levels and prefabs,
// runs frames and delivers input, plus the other clients of the PUN stand-in. Used by the example
// and the tests only; Reset puts every stand-in back to a fresh start.
using System;
using System.Collections.Generic;
using System.Linq;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace UnityEngine
{
	public static class Host
	{
		public static bool QuitRequested;
		public static List<string> Sounds = new List<string>();

		public static void Reset(int seed = 1)
		{
			Engine.Reset();
			GUI.Reset();
			Input.EndFrame();
			Input.mousePosition = Vector3.zero;
			Debug.s_Lines.Clear();
			PlayerPrefs.s_Prefs.Clear();
			Physics.s_Ignored.Clear();
			Sounds.Clear();
			QuitRequested = false;
			Random.s_Rng = new System.Random(seed);
			Time.time = 0;
			Screen.width = 1024; Screen.height = 768;
			Application.platform = RuntimePlatform.WindowsPlayer;
			Application.isEditor = false;
			Application.loadedLevelName = ""; Application.loadedLevel = -1;
			PhotonNetwork.Reset(new System.Random(seed));
		}

		public static void SetScreen(int width, int height) { Screen.width = width; Screen.height = height; }
		public static void SetPlatform(RuntimePlatform platform, bool isEditor = false) { Application.platform = platform; Application.isEditor = isEditor; }

		/// <summary>Registers a level: build creates what its scene file holds.</summary>
		public static void Level(string name, Action build) { Engine.s_Levels.Add(new KeyValuePair<string, Action>(name, build)); }
		/// <summary>Registers a prefab by its root's name; it lives outside the scene.</summary>
		public static GameObject Prefab(Func<GameObject> build)
		{
			GameObject go = Engine.Asset(build);
			Engine.s_Prefabs[go.name] = go;
			return go;
		}
		/// <summary>Adds objects to the running scene as a scene load would: fields set before Awake.</summary>
		public static void Build(Action build) { Engine.Build(build); }
		/// <summary>Loads a level (at the end of the next frame, as Unity does).</summary>
		public static void Load(string name) { Application.LoadLevel(name); Frame(); }

		public static void Frame(int count = 1) { for (int i = 0; i < count; i++) Engine.Frame(); }
		public static void Wait(float seconds) { Frame(Mathf.FloorToInt(seconds / Time.deltaTime + 0.5f)); }

		public static void Click(string label) { GUI.s_Click = label; }
		public static void Type(string text) { GUI.s_Typed = text; }
		public static void Key(KeyCode key) { Input.s_Keys.Add(key); }
		public static void Mouse(float x, float y) { Input.mousePosition = new Vector3(x, y, 0); Input.s_MouseDown = true; }
		public static void Touch(float x, float y) { Input.s_Touches.Add(new Touch { position = new Vector2(x, y), phase = TouchPhase.Began }); }

		/// <summary>What the last OnGUI pass drew.</summary>
		public static List<Drawn> Drawn { get { return GUI.s_Last; } }
		/// <summary>The lines Debug and print have written.</summary>
		public static List<string> Log { get { return Debug.s_Lines; } }
		/// <summary>The enabled, non-empty GUITexts of active objects, with their screen position.</summary>
		public static List<string> Texts()
		{
			return Object.FindObjectsOfType<GUIText>().Where(t => t.enabled && t.text != "").Select(t => string.Format("{0} @ ({1:F0}, {2:F0})", t.text,
				t.transform.position.x * Screen.width + t.pixelOffset.x, t.transform.position.y * Screen.height + t.pixelOffset.y)).ToList();
		}

		/// <summary>Another client opens a room on the server, with players already in it.</summary>
		public static Room OpenRoom(string name, int maxPlayers, Hashtable properties, params string[] players)
		{
			Room r = new Room(name, maxPlayers, properties ?? new Hashtable());
			foreach (string p in players) PhotonNetwork.Join(r, new PhotonPlayer(false, 0, p));
			PhotonNetwork.s_Rooms.Add(r);
			return r;
		}
		/// <summary>Another player joins the current room.</summary>
		public static PhotonPlayer AddPlayer(string name)
		{
			PhotonPlayer p = new PhotonPlayer(false, 0, name);
			PhotonNetwork.Join(PhotonNetwork.room, p);
			return p;
		}
		/// <summary>The server's clock moves by ms against this client's; the client sees it on its next fetch.</summary>
		public static void ServerClock(int ms) { PhotonNetwork.networkingPeer.m_ServerOffset += ms; }
		/// <summary>Another player's networked object, as this client's remote copy of it.</summary>
		public static GameObject InstantiateAs(PhotonPlayer owner, string prefabName, Vector3 position, Quaternion rotation)
		{
			return PhotonNetwork.InstantiateFor(owner, prefabName, position, rotation);
		}
	}
}
