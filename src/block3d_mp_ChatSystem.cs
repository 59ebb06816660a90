/*
 * Shows a short-lived chat feed. OnRxChatMsg broadcasts a text by RPC to every client, including
 * the sender. Each client appends the line with a ten-second timer, FixedUpdate counts the timers
 * down and drops expired lines, and OnGUI lists the rest in a scaled area while the UI is enabled.
 * Instance points at the last started copy, OnGotKilled hides the feed, and OnPlayerSpawned shows
 * it again.
 */
using UnityEngine;
using System.Collections.Generic;

public class block3d_mp_ChatSystem : Photon.MonoBehaviour
{
	public bool m_chatUIEnabled=true;
	private static block3d_mp_ChatSystem m_Instance = null;
	public static block3d_mp_ChatSystem Instance
    {
        get
        {
            return m_Instance;
        }
    }
	
	void Start()
	{
		m_Instance = this;
		m_ChatMsgs = new List<ChatMsg>();
	}
	

	void FixedUpdate()
	{
		if (m_ChatMsgs != null)
		{
			for(int i = 0; i < m_ChatMsgs.Count; i++)
			{
				ChatMsg msg = m_ChatMsgs[i];
				msg.Timer -= Time.deltaTime;
				if (msg.Timer > 0f)
				{
					m_ChatMsgs[i] = new ChatMsg() { Message = msg.Message , Timer = msg.Timer};
				}
				else
				{
					// The index steps back so the line that shifts into this slot is not skipped.
					m_ChatMsgs.RemoveAt(i--);
				}
			}
		}
	}
	
	void OnGUI()
	{
		if (m_chatUIEnabled)
		{
			GUI.skin = m_Skin;
			
			GUIStyle lblstyle = new GUIStyle("Label");
			lblstyle.fontSize = (int) (Screen.height * m_LblScale);
			
			GUILayout.BeginArea(BRASANIA_HELPERS.SCALE(new Rect(0, 85, 254, 200)));
			
			foreach(ChatMsg msg in m_ChatMsgs)
			{
				GUILayout.BeginHorizontal();
				GUILayout.Label(msg.Message,lblstyle);
				GUILayout.EndHorizontal();		
			}
			GUILayout.EndArea();
		}

	}
	
	public GUISkin m_Skin;
	public float m_LblScale;
	
	public List<ChatMsg> m_ChatMsgs;
	
	public void OnRxChatMsg(string _msg)
	{
		this.photonView.RPC("AddChatMessage", PhotonTargets.All, _msg);
	}
	
	public void OnGotKilled()
	{
		m_chatUIEnabled = false;
	}
	private void OnPlayerSpawned()
	{
		m_chatUIEnabled = true;
	}
	
	
	
	[RPC]
	void AddChatMessage(string _msg)
	{
		m_ChatMsgs.Add(new ChatMsg() { Message = string.Format("{0}", _msg), Timer=10});
	}
}

public class ChatMsg
{
	public string Message;
	public float Timer;
}
