using UnityEngine;

/// <summary>
///     checks if we're connected to photon and activates a given button
/// </summary>
public class block3d_hideIfPhotonState : MonoBehaviour {

    public GUIText m_btnText;
    public PeerState m_OnlyVisOnState;
    public MonoBehaviour m_btnScript;

	// Use this for initialization
	private void Start () {
	
	}
	
	// Update is called once per frame
	private void Update () {
	
        // The button script is enabled only while the Photon state equals m_OnlyVisOnState. Both
        // m_btnText and m_btnScript must be assigned.
        if (gameObject.activeSelf)
        {

            if (PhotonNetwork.connectionStateDetailed == m_OnlyVisOnState)
            {
                m_btnText.text = "MULITPLAYER";

                if (!m_btnScript.enabled)
                {
                    m_btnScript.enabled = true;
                }
            }
            else
            {
                // This is reapplied every frame, so enabling the button elsewhere is undone.
                m_btnScript.enabled = false;
                m_btnText.text = "CONNECTING...";
                //don't show the button

            }
        }
	}
}
