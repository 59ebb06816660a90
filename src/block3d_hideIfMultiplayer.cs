using UnityEngine;

public class block3d_hideIfMultiplayer : MonoBehaviour {

	public bool invert = false;

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
		// Checked every frame, so the object hides as soon as the state changes; once inactive it
		// is never shown again by this script.
		if( !invert && PhotonNetwork.connectionStateDetailed == PeerState.Joined ) {
			gameObject.SetActive(false);
		}
		else if( invert && PhotonNetwork.connectionStateDetailed != PeerState.Joined ) {
			gameObject.SetActive(false);
		}
	}
}
