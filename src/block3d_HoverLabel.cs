/*
 * Each frame, while the watched visibility object reports visible, places the GUIText above this
 * transform by m_LblOffset and shows the network player object's name. Otherwise the label is
 * hidden.
 */
using UnityEngine;

public class block3d_HoverLabel : MonoBehaviour {

	public GUIText m_Lbl;
    public Vector3 m_LblOffset = Vector3.up;
    public GameObject m_MyNetworkPlayer;

    public block3d_VisibilityDetection m_VisObj;

    // Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        if (m_VisObj != null) {

            if (m_VisObj.m_IsVisible) {

                if (Camera.main != null && m_Lbl != null) {

                    m_Lbl.enabled = true;

                    // GUIText positions are in viewport space, 0 to 1 across the screen, hence the
                    // conversion from world space.
                    m_Lbl.transform.position = Camera.main.WorldToViewportPoint(transform.position + m_LblOffset);

                    if (m_MyNetworkPlayer != null) {

                        m_Lbl.text = m_MyNetworkPlayer.name;

                    }
                }

            } else {

                m_Lbl.enabled = false;

            }
        }
	}
}
