/*
 * In a joined Photon room, disables the single-player objects and registers this level with the
 * main menu. When the level ends, it destroys the listed objects and itself.
 */
using UnityEngine;

public class photon_level : MonoBehaviour
{
	public GameObject[] m_LevelObjects;
    public GameObject[] m_SinglePlayer;

	// Use this for initialization
	private void Start()
	{
		if (PhotonNetwork.connectionStateDetailed == PeerState.Joined)
		{
		    foreach (GameObject l in m_SinglePlayer)
		    {
		        l.SetActive(false);
		    }
		    photon_mainmenu.Instance.SetCurrentLevel(this);
		}
		else
		{

            
            
			//this must be a sp level
		}
	}


	public void OnPhotonLevelEnded()
	{
		Debug.Log("Destroy OnPhotonLevelEnded");

		foreach (var item in m_LevelObjects)
		{
			Destroy(item);
		}
		Destroy(gameObject);
	}
}
