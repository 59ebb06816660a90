/*
 * Connects with the game version on start, joins a random room from the lobby or creates one if
 * that fails, then instantiates the player prefab here. OnGUI shows the connection state.
 */
using UnityEngine;

public class photontester : MonoBehaviour
{

    public GameObject m_pfb_NetworkPlayer;
	// Use this for initialization
	void Start ()
    {

        PhotonNetwork.ConnectUsingSettings(m_GameVersion);

	}

    void OnJoinedLobby()
    {

        PhotonNetwork.JoinRandomRoom();
    }

    void OnPhotonRandomJoinFailed()
    {
        PhotonNetwork.CreateRoom(null);
    }

    void OnJoinedRoom()
    {

        // PhotonNetwork.Instantiate looks the prefab up by name, so it must sit in a Resources
        // folder.
        PhotonNetwork.Instantiate(m_pfb_NetworkPlayer.name, transform.position, transform.rotation, 0);

    }

    void OnGUI()
    {

        GUILayout.Label(PhotonNetwork.connectionStateDetailed.ToString());

    }

    public string m_GameVersion = "tests_0.1";

}
