/*
 * Turns a GUITexture into a button. On mobile it fires on a touch that begins on the texture, and
 * in the editor, web player and Windows on a left mouse press over it. Each press enables and
 * disables the listed objects, then acts by type: it loads a level, sends a named message to a
 * chosen object, or, with m_DestroyAll, destroys every root object except a few kept by name and
 * asks the one named _txtLoading to load the scene. Deactivate stops all further presses.
 */
using UnityEngine;
using System.Collections;

public class block3d_gui_btn : MonoBehaviour
{
	public GUISkin m_Skin;
	
	public BTN_TYPE m_BtnType;
	
	public string m_LevelToLoad;
	
	public string m_FuncName;
	public GameObject m_FunctionGameObject;
	
	public bool m_DestroyAll = false;
	public GameObject[] m_GUI_ToDisable;
	public GameObject[] m_GUI_ToEnable;
	
	public string m_NavigationNotification;
	public GUIText m_LoadingText;
	
	private bool m_IsDeactivating = false;
	
	private GUITexture m_BtnTexture;

	// Use this for initialization
	void Start ()
	{
		m_BtnTexture = GetComponent<GUITexture>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (m_IsDeactivating) { return; }
		
		if (Application.platform == RuntimePlatform.Android ||
			Application.platform == RuntimePlatform.IPhonePlayer ||
			Application.platform == RuntimePlatform.WP8Player)
		{
			for (int i = 0, len = Input.touchCount; i < len; i++)
			{
				Touch touch = Input.GetTouch(i);
				// Only the Began phase counts, so holding a finger on the button fires it once.
				if (m_BtnTexture.HitTest(touch.position) && touch.phase == TouchPhase.Began)
				{
					doBtnfucntions();
				}
			}	
		}
		else if (Application.isEditor ||  Application.isWebPlayer || Application.platform==RuntimePlatform.WindowsPlayer)
		{
			if (Input.GetMouseButtonDown(0))
			{
				if (m_BtnTexture.HitTest(Input.mousePosition))
				{
					doBtnfucntions();
				}
			}
		}
	}
	/// <summary>
	/// Deactivate when an action is taking place. Need this to prevent multiple actions within the same touch phase
	/// </summary>
	public void Deactivate()
	{
		// Nothing resets this flag, so Update keeps returning early even if the object is
		// activated again.
		m_IsDeactivating = true;
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Do the button actions
	/// </summary>
	public void doBtnfucntions()
	{
		foreach(GameObject go in m_GUI_ToEnable)
		{
			go.SetActive(true);
		}
		// Disabling runs after enabling, so an object listed in both arrays ends up inactive.
		foreach(GameObject go in m_GUI_ToDisable)
		{
			go.SetActive(false);
		}	
		
		switch (m_BtnType)
		{
		case BTN_TYPE.loadlevel:
			
			if (m_LoadingText)
			{
				m_LoadingText.enabled = true;	
			}

			if (m_DestroyAll)
			{
				destroyAllGO();
			}
			else
			{
				Application.LoadLevel(m_LevelToLoad);
			}
			break;
		case BTN_TYPE.callfunction:
			m_FunctionGameObject.SendMessage(m_FuncName,SendMessageOptions.DontRequireReceiver);
			break;
		case BTN_TYPE.navigation:
			if(m_NavigationNotification != string.Empty)
			{}
			break;
		}
	}
	void destroyAllGO()
	{
		GameObject[] allRootGO = FindObjectsOfType<GameObject>();
		foreach(GameObject rootGO in allRootGO)
		{
			if (rootGO.transform.parent == null)
			{
				// Root objects named Guys, Camera or _txtLoading survive, and only _txtLoading is
				// told to load the level.
				if (rootGO.name =="Guys"||rootGO.name =="Camera" || rootGO.name =="_txtLoading")
				{
					if (rootGO.name == "_txtLoading")
					{
						rootGO.SendMessage("LoadScene",m_LevelToLoad,SendMessageOptions.DontRequireReceiver);
					}
				}
				else
				{
					Destroy(rootGO);
				}
			}
		}
	}
	
	IEnumerator LoadMap(string sceneName)
	{
		PhotonNetwork.isMessageQueueRunning = false;
		yield return new WaitForSeconds(15f);
		Application.backgroundLoadingPriority = ThreadPriority.High;
		AsyncOperation loadOp = Application.LoadLevelAsync(sceneName);
		yield return loadOp;
	}

}
