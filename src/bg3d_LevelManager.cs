/*
 * When the level starts inside a joined Photon room, it destroys every object listed as
 * single-player only.
 */
using UnityEngine;

public class bg3d_LevelManager : MonoBehaviour {

	public GameObject m_LevelCam;	
	public Transform[] m_SpawnPoints;
	public GameObject[] m_SinglePlayerGO;

	void Start () {
		if( PhotonNetwork.connectionStateDetailed == PeerState.Joined ) {
			foreach( GameObject g in m_SinglePlayerGO ) {
				Destroy( g );
			}
		}
	}
}
