using UnityEngine;
using System.Collections;
using System.Collections.Generic;
/// <summary>
/// Match controller for one room: resets per-player stats on entry, watches the kill limit in
/// deathmatch, draws the scoreboard while paused and returns to the menu scene on leaving.
/// </summary>
public class block3d_InGamePhoton : Photon.MonoBehaviour {
	// Text to show Loading Map screen
	public GUIText m_txtLoading;
	// To see if the game is paused since GoogleMobileAds takes the focus
	[HideInInspector]public bool m_isPaused;
	// Type of Game
	[HideInInspector]public string m_GameMode;
	// Player is dead.
	[HideInInspector]public bool m_IsDead;
	public float m_LblScale;
	// GUI Skin
	public GUISkin m_Skin;
	// Player Mech Prefab
	public GameObject m_pfb_Player;
	// Basic Camera that will look around at the environment initially then at the death screen
	public GameObject m_RoomCamera;
	// Array of Spawn Positions
	public Transform[] m_SpawnPoints;
	// Score BOXES
	public Rect m_BoxPos;
	public Vector2 m_StatsWindowScale;
	// Time in mins
	public GUIText m_txtTime;
	// Max number of kills to win the game.
	public int m_MaxKillsToWin;
	public GUIText m_PauseText;
	public GameObject m_BTNGO;//we do this to change the Alpha levels
	// Background music for the game
	public AudioSource m_Music;
	public Texture2D m_cameraTexture;
	public MP_GAME_STATE m_GameState;
	// Player instance
	private GameObject m_Player;
	// List of Players in Room
	List<PhotonPlayer> m_AllPlayers = new List<PhotonPlayer>();
	/// <summary>
	/// Bool to decide to reload the level or not.
	/// </summary>
	private bool m_RoundEnded;
	private string m_FinshedStr;
	
	#region Unity Functions
	// Use this for initialization
	void Awake ()
	{
		m_GameState = MP_GAME_STATE.joined;
		// Reaching this scene without a connection goes straight back to the menu through the same
		// path as leaving a room.
		if (!PhotonNetwork.connected)
		{
			OnLeftRoom();
		}
		else
		{
			gameObject.SendMessage("FullScreenAd", true, SendMessageOptions.DontRequireReceiver);
		}
	}
	void Start () {
		m_RoundEnded = false;
		// Message handling is paused in LoadMap before a scene switch, so it is turned back on
		// here or no network events would arrive in this scene.
		PhotonNetwork.isMessageQueueRunning = true;
		// Awake has already sent a client that is not connected back to the menu.
		if (!PhotonNetwork.connected)
			return;
		m_isPaused = true;
		m_GameMode = (string)PhotonNetwork.room.customProperties["GameMode"];
		// Each key is set with its own call; the scoreboard and checkKills read "Kills" and
		// "Deaths" and show "Loading..." until they arrive.
		PhotonNetwork.player.SetCustomProperties(new ExitGames.Client.Photon.Hashtable{{"Kills", 0}});//setting the initial properties
		PhotonNetwork.player.SetCustomProperties(new ExitGames.Client.Photon.Hashtable{{"Deaths", 0}});
		PhotonNetwork.player.SetCustomProperties(new ExitGames.Client.Photon.Hashtable{{"Cubes", 0}});
		PhotonNetwork.player.SetCustomProperties(new ExitGames.Client.Photon.Hashtable{{"MaxKills", 0}});
		PhotonNetwork.player.SetCustomProperties(new ExitGames.Client.Photon.Hashtable{{"team", string.Empty}});
		PhotonNetwork.player.SetCustomProperties(new ExitGames.Client.Photon.Hashtable{{"Kills_Buffer", 0}});
		PhotonNetwork.player.SetCustomProperties(new ExitGames.Client.Photon.Hashtable{{"Deaths_Buffer", 0}});
		// The master client publishes its kill limit; other clients take it from the room, so
		// every client ends the round at the same count.
		if(PhotonNetwork.isMasterClient)
		{
			PhotonNetwork.room.SetCustomProperties(new ExitGames.Client.Photon.Hashtable{{"MaxKills", m_MaxKillsToWin}});
		}
		else
		{
			// This cast assumes the master has already stored "MaxKills" in the room; a missing
			// key gives null and the cast throws.
			m_MaxKillsToWin = (int)PhotonNetwork.room.customProperties["MaxKills"];
		}
	}
	void FixedUpdate () {
		if(!PhotonNetwork.connected)
			return;
		// Checks the status of dethmatch
		if(PhotonNetwork.connectionStateDetailed == PeerState.Joined && m_GameMode == "DM")
		{
			CheckDMStatus();
		}
	}
	#endregion
	#region Update Functions
	void CheckDMStatus()
	{
		// m_RoundEnded stops the end-of-round coroutine from starting again on every physics step
		// until Restart clears it.
		if(!m_RoundEnded && checkKills())
		{
			m_RoundEnded = true;
			m_isPaused = true;
			gameObject.SendMessage("SetState",SendMessageOptions.DontRequireReceiver);
			StartCoroutine(RoundEnded());
		}
	}
	void OnGUI()
	{
		GUI.skin = m_Skin;
		GUIStyle style = new GUIStyle("Label");
		style.fontSize = (int)(Screen.height * m_LblScale);
		// Draw if it is paused.
		if(m_isPaused)
		{
			// Once the round has ended, the pause text shows the winner line built in checkKills.
			if(m_RoundEnded)
				m_PauseText.text = m_FinshedStr;
			GUILayout.BeginArea(BRASANIA_HELPERS.SCALE(m_BoxPos),string.Empty, "box");
			// The list is rebuilt from the room every frame, so players who joined or left show up
			// without extra bookkeeping.
			doSortPlayers();
			foreach(PhotonPlayer player in m_AllPlayers)
			{
				// Highlight the local player's own row
				if(PhotonNetwork.player.name == player.name)
				{
					GUI.color =  Color.green;
				}
				else
				{
					GUI.color =  Color.red;
				}
				GUILayout.BeginHorizontal();
				GUILayout.Label(player.name, style);
				if(player.customProperties.ContainsKey("Kills")){
					GUILayout.Label("Kills: " + ((int)player.customProperties["Kills"]).ToString(),style);
				}
				else{
					GUILayout.Label("Loading...",style);
				}
				if(player.customProperties.ContainsKey("Deaths")){
					GUILayout.Label("Deaths: " + ((int)player.customProperties["Deaths"]).ToString(),style);
				}
				else{
					GUILayout.Label("Loading...",style);
				}
				GUILayout.EndHorizontal();
			}
			GUILayout.EndArea();
		}
		else//we want to make sure the time is not there
		{
			m_txtTime.text = string.Empty;
		}
	}
	#endregion
	#region MapLoading Function
	public void OnMainMenuClicked()
	{
		m_txtLoading.enabled = true;
		PhotonNetwork.LeaveRoom();
	}
	void fadeIn()
	{
		// Adds a full-screen fade layer at depth 200 and fades from opaque to clear, hiding the
		// switch to the room camera.
		iTween.CameraFadeAdd(m_cameraTexture, 200);
		iTween.CameraFadeFrom(1f,0f);
		iTween.CameraFadeTo(0f,2f);
	}
	#endregion
	#region Methods
	/// <summary>
	/// Local death: removes this client's networked avatar, switches to the room camera, pauses so
	/// the scoreboard shows, and raises this player's death count by one.
	/// </summary>
	public void OnDeath()
	{
		gameObject.SendMessage("CacheAd",true,SendMessageOptions.DontRequireReceiver);
		Debug.Log("Player dead");
		if (m_Player != null)
		{
			// Destroys instantiated players
			PhotonNetwork.Destroy(m_Player);
		}
		fadeIn();
		m_RoomCamera.SetActive(true);
		m_RoomCamera.camera.enabled = true;
		// Player is dead
		m_Music.Stop();
		//show ad for time its playing
		gameObject.SendMessage("FullScreenAd",true,SendMessageOptions.DontRequireReceiver);
		gameObject.SendMessage("SetState",SendMessageOptions.DontRequireReceiver);
		m_isPaused = true;
		//Setting Deaths+1
		int deathCount = (int)PhotonNetwork.player.customProperties["Deaths"];
		deathCount++;
		var setPlayerDeaths = new ExitGames.Client.Photon.Hashtable{{"Deaths",deathCount}};
		PhotonNetwork.player.SetCustomProperties(setPlayerDeaths);
	}
	bool checkKills()
	{
		doSortPlayers();
		if(m_AllPlayers == null)
			return false;
		// Set only if MaxKills to Win is set
		if(m_MaxKillsToWin > 0)
		{
			foreach(PhotonPlayer player in m_AllPlayers)
			{
				if(player.customProperties.ContainsKey("Kills")){
					int kCount = (int)player.customProperties["Kills"];
					// The first player in list order who reaches the limit wins; the list is
					// sorted by kills above, so ties go to whoever sorts first.
					if(kCount >= m_MaxKillsToWin)
					{
						m_BTNGO.guiTexture.enabled =false;
						m_FinshedStr = string.Format("{0} Won!",player.name);
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Creates new List so it doesnt add new players.
	/// Then it sorts it using highest Kills
	/// </summary>
	void doSortPlayers()//we want to Sort the Players
	{
		//Gets all the players in the room
		m_AllPlayers.Clear();
		foreach(PhotonPlayer player in PhotonNetwork.playerList)
		{
			m_AllPlayers.Add(player);
		}
		if(m_AllPlayers != null)
		{
			m_AllPlayers.Sort(sortPlayers);
		}
	}
	
	/// <summary>
	/// Sort order is highest kills first; B minus A gives descending order, e.g. A=3, B=7 gives 4,
	/// so B comes first.
	/// </summary>
	static int sortPlayers(PhotonPlayer A, PhotonPlayer B)
	{
		// Players whose "Kills" has not arrived compare as equal to everyone.
		if(B.customProperties["Kills"] != null && A.customProperties["Kills"] != null)
		{
			return ((int)B.customProperties["Kills"] - (int)A.customProperties["Kills"]);
		}//we want to sort the players by the kills
		return 0;
	}
	#endregion
	#region RoundEnded Functions
	// Called when a round ended. eg.getting the kills to win
	IEnumerator RoundEnded()
	{
		m_GameMode = (string)PhotonNetwork.room.customProperties["GameMode"];
		if(m_GameMode == "DM")//deathmatch since it will use the respawn button
		{
		}
		// Leaves the winner on screen for five seconds before the reset.
		yield return new WaitForSeconds(5f);
		StartCoroutine(Restart());
	}

	/// <summary>
	/// Resets the room, resetting all the end game condition and 
	/// the game status (except the connection).
	/// </summary>
	IEnumerator Restart()
	{
		Debug.Log("Restart");
		//cleaning up the values, fresh for new round
		var setPlayerKills = new ExitGames.Client.Photon.Hashtable{{"Kills",0}};
		PhotonNetwork.player.SetCustomProperties(setPlayerKills);
		var setPlayerDeaths = new ExitGames.Client.Photon.Hashtable{{"Deaths",0}};
		PhotonNetwork.player.SetCustomProperties(setPlayerDeaths);
		m_RoomCamera.SetActive(true);
		if (m_Player != null)
		{
			m_Player.SendMessage("CleanUp", SendMessageOptions.DontRequireReceiver);
			// Destroys instantiated players
			PhotonNetwork.Destroy(m_Player);
		}
		// Wait one second after destroying the avatar before clearing the round-ended flag, so
		// checkKills does not fire again on the old scores.
		yield return new WaitForSeconds(1);
		//reset the text
		m_PauseText.text = m_FinshedStr = string.Empty;
		m_RoundEnded = false;
		m_BTNGO.guiTexture.enabled = true;
	}
	#endregion
	#region Public Functions
	public void spawnPlayer()
	{
		m_Music.Play();
		// Music is started before this check, so calling again while alive only restarts the
		// music.
		if (m_Player)//if player is already there, do nothing
		{
			return;
		}
		int i = UnityEngine.Random.Range(0,m_SpawnPoints.Length);
		// PhotonNetwork.Instantiate needs the prefab name from a Resources folder, not the
		// reference itself.
		m_Player = PhotonNetwork.Instantiate(m_pfb_Player.name, m_SpawnPoints[i].position, m_SpawnPoints[i].rotation, 0);
		m_Player.GetComponent<CharacterController>().enabled = true;
		m_Player.SendMessage("EnableComps",true,SendMessageOptions.DontRequireReceiver);
		// Enable mouse and keyboard controls on desktop
		if(Application.isEditor || Application.isWebPlayer || Application.platform == RuntimePlatform.WindowsPlayer)
		{
			m_Player.GetComponent<FPSInputController>().enabled = true;
			m_Player.GetComponent<MouseLook>().enabled = true;
			m_Player.GetComponent<CharacterMotor>().enabled = true;
		}
		m_Player.GetComponent<AudioSource>().enabled = true;
		// The remote head rotation script is for copies owned by other clients; the local owner
		// drives its own view.
		m_Player.GetComponent<block3d_remoteHeadRot>().enabled = false;//we want to disable the remote
		m_Player.name = string.Format("{0}", PhotonNetwork.player.name);//naming it
		
		// Disable the wrong part of the control scheme based off the runtime platform
		
		foreach(Transform child in m_Player.transform)
		{
			// The prefab carries both local and remote parts; the local owner removes the remote
			// body and its own name label and keeps touchpads only on mobile platforms.
			switch(child.gameObject.name)
			{
			case "remote_character":
				Destroy(child.gameObject);
				break;
			case "touchpads":
				if(Application.platform == RuntimePlatform.Android ||
				   Application.platform == RuntimePlatform.IPhonePlayer ||
				   Application.platform == RuntimePlatform.WP8Player)
				{
					child.gameObject.SetActive(true);
				}
				else
				{
					Destroy(child.gameObject);
				}
				break;
			case "cam":
				child.gameObject.SetActive(true);
				// Enable mouse look on desktop
				if(Application.isEditor || Application.isWebPlayer || Application.platform == RuntimePlatform.WindowsPlayer)
				{
					child.gameObject.GetComponent<MouseLook>().enabled = true;
				}
				break;
			case "collector":
				child.gameObject.SetActive(true);
				break;
			case "txtMyName":
				Destroy(child.gameObject);
				break;
			default:
				break;
			}
		}
		m_RoomCamera.SetActive(false);
		m_IsDead = false;
	}
	#endregion
	#region map loading
	private IEnumerator LoadMap(string sceneName)
	{
		// Stops network messages during the load so none reach objects in the scene being
		// unloaded; Start turns them back on.
		PhotonNetwork.isMessageQueueRunning = false;
		yield return new WaitForSeconds(1f);
		Application.backgroundLoadingPriority = ThreadPriority.High;
		AsyncOperation async = Application.LoadLevelAsync (sceneName);
		yield return async;
	}
	#endregion

	#region Photon Override Classes
	void OnConnectionFail()
	{
		print("OnConnectionFail");
	}

	void OnPhotonPlayerConnected(PhotonPlayer _newPlayer)
	{
		print("OnPhotonPlayerConnected " + _newPlayer.name);
	}

	void OnPhotonPlayerDisconnected(PhotonPlayer _oldPlayer)
	{
		print("OnPhotonPlayerDisconnected " + _oldPlayer.name);
	}

	void OnPhotonMaxCccuReached()
	{
		print("OnPhotonMaxCccuReached");
	}

	void OnPhotonCustomRoomPropertiesChanged(){
		print("OnPhotonCustomRoomPropertiesChanged");
	}

	void OnPhotonPlayerPropertiesChanged(PhotonPlayer _player)
	{
	}

	void OnUpdatedFriendList()
	{
		print("OnUpdatedFriendList");
	}

	void OnDisconnectedFromPhoton()
	{
		print("OnDisconnectedFromPhoton");
		m_isPaused = false;
		m_RoomCamera.SetActive(true);
	}

	void OnLeftRoom()
	{
		print("OnLeftRoom");
		m_isPaused = false;
		m_RoomCamera.SetActive(true);
		StartCoroutine(LoadMap("block3d_mp_mainmenu"));
	}
	#endregion
}
