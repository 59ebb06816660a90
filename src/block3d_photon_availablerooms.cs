/*
 * Draws an IMGUI list of the Photon lobby's rooms that still have free places and whose SceneName
 * custom property equals m_LevelToFilter, each with a join button. Start copies the room list from
 * PhotonNetwork, and Update refreshes and sorts it every frame while in the lobby. OnGUI draws
 * only in that same lobby state and sizes its styles from the screen size. A join first notifies
 * the main menu and then asks PhotonNetwork to join the room by name.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class block3d_photon_availablerooms : MonoBehaviour
{
	public GUISkin m_GUISkin;

	/// <summary>
	/// Reference rectangle, passed through BRASANIA_HELPERS.SCALE before use.
	/// </summary>
	public Rect m_RoomsPos = new Rect( 64, 168, 360, 184 );

	/// <summary>
	/// Fractions of screen width and height. On a 1280x720 screen a button is 345.6 by 43.2 pixels,
	/// and text size is 720 × 0.02 = 14.4, cast down to 14.
	/// </summary>
	public Vector2 m_BtnScale = new Vector2( 0.27f, 0.06f );
	public float m_LblScale = 0.02f;
	public string m_AreaStyle = string.Empty;

	private List<RoomInfo> m_AvailableRooms;
	public string m_LevelToFilter;
	
	private Vector2 m_RoomScroll;
	
	void Start ()
	{
		m_AvailableRooms = new List<RoomInfo>();

		if (PhotonNetwork.connectionStateDetailed == PeerState.JoinedLobby)
		{
			m_AvailableRooms.AddRange(PhotonNetwork.GetRoomList());
		}
	}

	void Update()
	{
		// The list is rebuilt every frame in the lobby, so rooms that come, go or change are picked up.
		if( PhotonNetwork.connectionStateDetailed == PeerState.JoinedLobby ) {
			m_AvailableRooms.Clear();
			m_AvailableRooms.AddRange(PhotonNetwork.GetRoomList());
			m_AvailableRooms.Sort( sortRooms );
		}
	}

	
	void OnGUI()
	{
		if (PhotonNetwork.connectionStateDetailed == PeerState.JoinedLobby)
		{
			GUI.skin = m_GUISkin;
			GUIStyle lblStyle = new GUIStyle("Label");
			GUIStyle btnStyle = new GUIStyle("Button");
			btnStyle.fixedWidth = Screen.width * m_BtnScale.x;
			btnStyle.fixedHeight = Screen.height * m_BtnScale.y;
			btnStyle.fontSize = (int)(Screen.height *  m_LblScale );
			lblStyle.fontSize = (int)(Screen.height *  m_LblScale ) ;
			lblStyle.normal.textColor = Color.black;
			lblStyle.normal.textColor = Color.black;
			// A non-empty style name gives the area that skin style; otherwise the area is drawn
			// plainly.
			if( m_AreaStyle != string.Empty ){
				GUILayout.BeginArea( BRASANIA_HELPERS.SCALE( m_RoomsPos ), string.Empty, m_AreaStyle );
			}
			else {
				GUILayout.BeginArea( BRASANIA_HELPERS.SCALE( m_RoomsPos ) );
			}
			m_RoomScroll = GUILayout.BeginScrollView( m_RoomScroll );
			m_AvailableRooms.Sort( sortRooms );
			int shownRooms = 0;
			foreach (RoomInfo room in m_AvailableRooms)
			{
				if (m_AvailableRooms.Count > 0 && room.playerCount < room.maxPlayers )
				{
					// Rooms for other scenes are skipped and do not count toward shownRooms.
					if( (string) room.customProperties["SceneName"] == m_LevelToFilter ) {
						shownRooms++;
						GUILayout.BeginHorizontal( "box" );
						string roomName = string.Format("[{0}] {1}", (string) room.customProperties["GameMode"], room.name);
						GUILayout.Label( roomName, lblStyle );
						GUILayout.FlexibleSpace();
						GUILayout.Label( room.playerCount.ToString() + "/" + room.maxPlayers.ToString(), lblStyle );
						GUILayout.FlexibleSpace();
						btnStyle.normal.textColor = Color.black;
						if (GUILayout.Button("Join Room", btnStyle))
						{
							
							Hashtable customProps = new Hashtable();
							customProps.Add( "room", room.name );
		
							// The main menu is told before the join request is sent.
							photon_mainmenu.Instance.OnJoinRoomName();
							PhotonNetwork.JoinRoom( room.name );
						}
						GUILayout.EndHorizontal();	
					}
				}
			}
			
			// The empty message shows when no room matches the filter and has space.
			if (shownRooms == 0)
			{
				GUILayout.Label("No rooms available...", lblStyle);
			}

			GUILayout.EndScrollView();
			GUILayout.EndArea();
		}
	}

	/// <summary>
	/// Puts rooms with more players first, but only when both rooms have players. Any pair that
	/// includes an empty room compares as equal. For example, 3 and 5 players returns 5 - 3 = 2,
	/// which places the 5-player room first.
	/// </summary>
	private static int sortRooms(RoomInfo A, RoomInfo B)
	{
		if (B.playerCount > 0 && A.playerCount > 0) {
			return B.playerCount - A.playerCount;
		} else {
			return 0;
		}
	}	
	
}
