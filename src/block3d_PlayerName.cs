/*
 * Shows an editable player-name field, keeps the name in PlayerPrefs under PlayerName, and copies
 * the cleaned name to the Photon player on every GUI pass.
 */
using UnityEngine;

public class block3d_PlayerName : MonoBehaviour {
	private string m_PlayerName;
	public GUISkin m_Skin;
	public Rect m_TextBoxPos = new Rect(60,50,200,32);
	public int m_NameLimit = 15;
	// Use this for initialization
	void Start () {
		if(PlayerPrefs.HasKey("PlayerName"))
		{
			m_PlayerName = PlayerPrefs.GetString ("PlayerName");
		}
		else
		{
			// The first run gets a default such as Player42; the upper bound is exclusive, so the
			// number runs from 1 to 998.
			string _name = string.Format("Player{0}",Random.Range(1,999));
			PlayerPrefs.SetString("PlayerName",_name);
			m_PlayerName = _name;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	void OnGUI(){
		if(gameObject.activeInHierarchy)
		{
			GUI.skin = m_Skin;
			m_PlayerName = GUI.TextField(BRASANIA_HELPERS.SCALE(m_TextBoxPos),m_PlayerName,"textfield");
			checkName();
			if(GUI.changed)
			{
				PlayerPrefs.SetString("PlayerName",	m_PlayerName);
			}
		}
	}
	/// <summary>
	/// Strips all spaces, truncates to m_NameLimit (15 by default), and replaces an empty result
	/// with a new random name.
	/// </summary>
	void checkName()
	{
		string _name = m_PlayerName.Replace(" ",string.Empty);
		if(_name == string.Empty)
		{
			m_PlayerName = string.Format("Player{0}",Random.Range(1,999));
		}
		else if(_name.Length > m_NameLimit)
		{
			m_PlayerName = _name.Substring(0,m_NameLimit);
		}
		else
		{
			m_PlayerName = _name;
		}
		PhotonNetwork.player.name = m_PlayerName;
	}
	public void Activate()
	{
		gameObject.SetActive(true);
	}
	public void Deactivate()
	{
		gameObject.SetActive(false);
	}
}
