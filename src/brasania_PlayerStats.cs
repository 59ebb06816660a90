/*
 * Keeps a local HP count that starts at 100 and network-destroys the object once damage brings it
 * to zero. OnGUI draws the value in red across the bottom 32 pixels.
 */
using UnityEngine;

public class brasania_PlayerStats : MonoBehaviour
{

	public GameObject m_pfb_CollectableCube;
	
	int m_HP = 100;
	
	public int m_CudeCnt = 0;
	void Start ()
	{
		
	}
	
	void Update ()
	{
	}
	
	public void ReceiveDmg(int _dmg) {
		m_HP -= _dmg;
		if(m_HP <= 0) {
			if(Camera.main != null)
				Camera.main.gameObject.SetActive(true);
	
			PhotonNetwork.Destroy(this.gameObject); 
		}
	}
	void OnGUI() {
		GUIStyle _style = GUI.skin.GetStyle("Label");
		// This changes the shared skin's Label style, so every GUI label drawn afterwards is red
		// too.
		_style.normal.textColor = Color.red;
		GUI.Label(new Rect(0,Screen.height - 32,Screen.width,32),"HP = " + m_HP.ToString(),_style);
	}
}
