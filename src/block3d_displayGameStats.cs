/*
 * While joined to a Photon room, draws a scrollable box listing every player with kills and deaths
 * from their custom properties, highest kills first. Each OnGUI pass rebuilds the list from the
 * network player list and re-sorts it. Activate and Deactivate toggle the component, which resumes
 * or stops the drawing.
 */
using System.Collections.Generic;
using UnityEngine;

public class block3d_displayGameStats : MonoBehaviour
{
	public GUISkin m_GUISkin;
	public float m_LblScale;
	public Rect m_BoxPos;
	public int m_Zindex;

    private Vector2 m_StatsScroll;

    private List<PhotonPlayer> m_AllPlayers = new List<PhotonPlayer>();

	private void Start()
	{
	}

	private void Update()
	{
	}

	private void FixedUpdate()
	{
	}

	private void OnGUI()
	{
		if (PhotonNetwork.connectionStateDetailed != PeerState.Joined)
			return;
		GUI.skin = m_GUISkin;
		GUI.depth = m_Zindex;
		var styleLbl = new GUIStyle("Label");
		// Font size follows screen height: a scale of 0.05 on a 720-pixel screen gives 36.
		styleLbl.fontSize = (int) (Screen.height*m_LblScale);
		GUILayout.BeginArea(BRASANIA_HELPERS.SCALE(m_BoxPos), string.Empty, "box");
        m_StatsScroll = GUILayout.BeginScrollView(m_StatsScroll);
        doSortPlayers();
        foreach (var player in m_AllPlayers)
	    {
            GUILayout.BeginHorizontal();
            GUILayout.Label(player.name, styleLbl);
	        GUILayout.FlexibleSpace();
            // Each label appears only when its property exists, so a player without either one
            // shows just the name.
            if (player.customProperties.ContainsKey("Kills_Buffer"))
            {
                GUILayout.Label("Kills: " + ((int)player.customProperties["Kills_Buffer"]).ToString(), styleLbl);
            }
            if (player.customProperties.ContainsKey("Deaths_Buffer"))
            {
                GUILayout.Label("Deaths: " + ((int)player.customProperties["Deaths_Buffer"]).ToString(), styleLbl);
            }
	       
	        GUILayout.EndHorizontal();
	    }
        GUILayout.EndScrollView();

		GUILayout.EndArea();
	}

	public void Activate()
	{
		enabled = true;
	}

	public void Deactivate()
	{
		enabled = false;
	}

	private void doSortPlayers()
	{
		m_AllPlayers.Clear();

		foreach (PhotonPlayer _player in PhotonNetwork.playerList)
		{
            m_AllPlayers.Add(_player);
		}

		if (m_AllPlayers != null)
        m_AllPlayers.Sort(sortPlayers);
	}


    static int sortPlayers(PhotonPlayer A, PhotonPlayer B)
    {
        if (B.customProperties["Kills_Buffer"] != null && A.customProperties["Kills_Buffer"] != null)
        {
            // This gives descending order: A with 3 kills and B with 7 returns 4, which places B
            // first.
            return (int)B.customProperties["Kills_Buffer"] - (int)A.customProperties["Kills_Buffer"];
        }
        else {
            // If either player lacks a kill count, the pair counts as equal.
            return 0;
        }
    }
}
