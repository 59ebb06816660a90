/*
 * Drives the Photon session. In single-player mode it switches PhotonNetwork to offline mode;
 * otherwise it connects with stored settings. The create button joins a random room and falls back
 * to creating one, and joining loads m_LevelToLoad through PhotonNetwork. Once that level has
 * loaded, SetStateToJoinedRoom is sent to this object, and the go button then spawns the networked
 * player and sets it up for local control.
 */
using UnityEngine;

public class bg3d_MainPhoton : MonoBehaviour {

	public bool m_IsSinglePlayer = false;
	public string m_LevelToLoad = string.Empty;
	public GameObject m_PlayerPFB = null;
	public GameObject m_FirstPersonControlsWiz = null;

	bg3d_LevelManager m_CurrentLevel = null;

	GameObject m_Player = null;
	// Use this for initialization
	void Start () {
		if( m_IsSinglePlayer ) {
			PhotonNetwork.offlineMode = true;
		}
		else {
			PhotonNetwork.ConnectUsingSettings( "tests1" );
		}
	}

	void OnLevelWasLoaded( int _level ) {
		Debug.Log( "OnLevelWasLoaded " + Application.loadedLevelName + " " + m_LevelToLoad );
		if( Application.loadedLevelName == m_LevelToLoad ) {
			// SendMessage reaches components on this GameObject that define the method; by default
			// Unity logs an error if none does.
			gameObject.SendMessage( "SetStateToJoinedRoom" );
		}
	}


	public void OnCreateLevel0_Clicked() {
		PhotonNetwork.JoinRandomRoom();
	}


	public void OnBtnGo_Clicked() {
		createPlayer();
	}

	void OnJoinedRoom() {
		Debug.Log( "Joined room" );
		PhotonNetwork.LoadLevel( m_LevelToLoad );
	}
	

	void OnJoinedLobby() {
		Debug.Log ("Joined Lobby");
	}
	
	void OnPhotonRandomJoinFailed() {
		Debug.Log ("FAiled to join random");
		// A null name lets the server assign the room name.
		PhotonNetwork.CreateRoom( null );
	}

	void createPlayer() {
		m_FirstPersonControlsWiz.SetActive(false);
		// The level manager is found once and cached; if the loaded scene has none, no player is
		// created.
		if( m_CurrentLevel == null ) {
			m_CurrentLevel = GameObject.FindObjectOfType<bg3d_LevelManager>();
		}

		if( m_CurrentLevel != null ) {
			// The prefab is passed by name, so this spawns a networked copy in the room at the
			// origin, in group 0.
			m_Player = PhotonNetwork.Instantiate( m_PlayerPFB.name, Vector3.zero, Quaternion.identity, 0 );
			
			CharacterController controller = m_Player.GetComponentInChildren<CharacterController>();
			controller.enabled = true;
			GameObject go = controller.gameObject;
			MonoBehaviour[] comps = go.GetComponents<MonoBehaviour>();
			foreach( MonoBehaviour m in comps ) {
				Debug.Log( m.ToString() );
				switch( m.name ) {
				case "Audio Source":
					m.enabled = true;
					break;
				}
			}
			
			// This turns on the child named cam and hides remote_character. The level camera is
			// then switched off so only the player's camera renders.
			foreach (Transform t in go.transform){
				switch( t.gameObject.name ) {
				case "cam":
					t.gameObject.SetActive( true );
					break;
				case "remote_character":
					t.gameObject.SetActive( false );
					break;
				}
			}
			m_CurrentLevel.m_LevelCam.SetActive( false );
		}
	}
}
