/*
 * Tracks a networked character's hit points and runs its death on every client. A local hit, from
 * the editor test box or from Hit and HitByRocketOrGrenade, becomes an RPC_DoDamage call sent
 * through the server to all copies. Each copy flashes red, subtracts the damage and, at zero or
 * below, hides its children and releases the ragdoll. Only the owning copy then posts the kill
 * message, adds a kill to the shooter and a death to itself, and notifies the menu, chat and
 * spawner singletons. m_weAreKilled stops any further damage once death has run.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(PhotonView))]
public class brasania_PhotonHit : Photon.MonoBehaviour
{
	public float m_DelayAfterDeath = 2.0f;
	public Rect m_TESTINGBOXPOS = new Rect(0,50,100,100);
	
	public float m_Currenthp = 10.0f;
	public GameObject m_Mesh;
	
	public GameObject m_pfbRagDoll;
	private Color m_DefaultColor;
	/// <summary>
	/// Set when HP reaches zero; both gotHit and RPC_DoDamage check it, so a dead character sends
	/// and applies no more damage.
	/// </summary>
	private bool m_weAreKilled = false;
	
	/// <summary>
	/// Hides the inherited transform and is filled in Start, so it is null for any code that runs
	/// before Start.
	/// </summary>
	private Transform transform;
	public bool m_SHOWTESTINGBOX;
	
	private CharacterController m_CC;
	public void Hit_SetPlayerHP(int hp)
	{
		// AllBuffered keeps the call on the server, so players who join later also receive this HP
		// value.
		photonView.RPC("RPC_SetHP", PhotonTargets.AllBuffered, hp);	
	}
	
	[RPC]
	void RPC_SetHP(int _hp) {
		m_Currenthp = _hp;	
	}
	void Awake() {
		
		// Caches the mesh's starting color so resetColor can restore it after the red hit flash.
		if(m_Mesh) 
			m_DefaultColor = m_Mesh.renderer.material.color;
	}
	
  void Start() {
		transform = base.transform;
		m_CC = base.gameObject.GetComponent<CharacterController>();

	}
	
	void OnGUI() {
		if(!Application.isEditor)
			return;
		if(photonView.isMine == false)
			return;
		if(m_SHOWTESTINGBOX==false)
			return;
		GUILayout.BeginArea(BRASANIA_HELPERS.SCALE(m_TESTINGBOXPOS),string.Empty,"box");
		// OnGUI runs for several events a frame; the key is read in the frame's one repaint.
		if(GUILayout.Button("HIT") || (Event.current.type == EventType.Repaint && Input.GetKeyUp(KeyCode.Backslash))) {
			Hit(1);
		}
	
		
		if(GUILayout.Button("RPG")|| (Event.current.type == EventType.Repaint && Input.GetKeyUp(KeyCode.Backspace))) {
			HitByRocketOrGrenade(5);
		}
		GUILayout.Label("HP " + m_Currenthp);
		GUILayout.EndArea();
	}

	public void HitByRocketOrGrenade(float _dmg) {
			gotHit(_dmg);
	}
	
	public void Hit(float _dmg) {
			gotHit(_dmg);
	}
	
	private void gotHit(float _dmg) {
		if(m_weAreKilled == false)
		if(photonView != null)
			photonView.RPC("RPC_DoDamage", PhotonTargets.AllViaServer, _dmg,PhotonNetwork.player);
	}
	
	
	private void resetColor() {
		if(m_Mesh != null)
		if(m_Mesh.renderer != null)
			m_Mesh.renderer.material.color = m_DefaultColor;
	}
	
	[RPC]
	void RPC_DoDamage(float _dmg,PhotonPlayer _shooter) {
		try {
			
			if(m_weAreKilled)
				return;
			if(m_Mesh)
			{
				m_Mesh.renderer.material.color  = Color.red;
				// Each hit schedules its own reset 0.5 s later, so two quick hits leave the mesh
				// red until the later reset runs.
				Invoke("resetColor",0.5f);
			}
			if(photonView.isMine) {
				gameObject.SendMessage("BeenHit",_dmg, SendMessageOptions.DontRequireReceiver);
			}
			
			
			// Example: at 10 HP, two rocket hits of 5 go 10 to 5 to 0, and the second hit starts
			// the death branch.
			m_Currenthp -= _dmg;
			if(m_Currenthp <= 0) {
				m_weAreKilled = true;
				for(int i = 0; i < transform.childCount; i++) {
					transform.GetChild(i).gameObject.SetActive(false);
				}
				
				m_pfbRagDoll.SetActive(true);
				m_pfbRagDoll.transform.parent = null;
				
				m_pfbRagDoll.SendMessage("SleepRagdoll",m_DelayAfterDeath);
				if(!photonView.isMine) {
					Debug.Log("Im dead on remote " + m_Currenthp);
				}
				else {
					
					// The shooter is this same player, so the death is reported as a self kill.
					if(PhotonNetwork.player==_shooter) {
		                    sendMsgOfKill(string.Format("{0} got killed",PhotonNetwork.player.name));
					}
					else {
						sendMsgOfKill(string.Format("{0} killed {1}",_shooter.name,PhotonNetwork.player.name));
		
					}
					// No kill is credited for a self kill or when there is no shooter.
					if(_shooter !=null)
						if(_shooter != PhotonNetwork.player)
						updateKills(_shooter);
					updateProperty("Deaths");
					if(photon_mainmenu.Instance!= null)
						photon_mainmenu.Instance.OnGotKilled(_shooter.name);
					if(block3d_mp_ChatSystem.Instance != null)
						block3d_mp_ChatSystem.Instance.OnGotKilled();
					if(block3d_ObjectSpawner.Instance != null)
						block3d_ObjectSpawner.Instance.OnRxSpawnEvent(transform.position);
					m_pfbRagDoll.SendMessage("SetCamOn",true);
					
					gameObject.SendMessage("resetOnDeath",SendMessageOptions.DontRequireReceiver);
					
					notifyDeath();
				}
				// Clamps the result, so a hit of 5 at 3 HP shows 0 rather than -2.
				m_Currenthp = 0;
			}
		}
		catch(System.NullReferenceException e) {
			Debug.Log("Null ref " + e.Message);	
		}
	}
	
	void notifyDeath() {
		if(photon_mainmenu.Instance!=null)
				photon_mainmenu.Instance.OnDeath();
	}
	/// <summary>
	/// Runs only when the shooter has both keys. Kills 3 and Kills_Buffer 1 become 4 and 2, sent as
	/// two separate property updates.
	/// </summary>
	void updateKills(PhotonPlayer _shooter) {
		
		if(_shooter.customProperties.ContainsKey("Kills") ==true && _shooter.customProperties.ContainsKey("Kills_Buffer")==true) {
			int _currentkills = (int)_shooter.customProperties["Kills"];
			int killbuff = (int)_shooter.customProperties["Kills_Buffer"];
			++_currentkills;
			++killbuff;
			ExitGames.Client.Photon.Hashtable setPlayerCustomProperties;
			 setPlayerCustomProperties = new ExitGames.Client.Photon.Hashtable(){ {"Kills",_currentkills}};
			_shooter.SetCustomProperties(setPlayerCustomProperties);
			
			 setPlayerCustomProperties = new ExitGames.Client.Photon.Hashtable(){ {"Kills_Buffer",killbuff}};
			_shooter.SetCustomProperties(setPlayerCustomProperties);
			
		}
	}
	/// <summary>
	/// Adds one to the local player's key if it is present, then recurses once into the matching
	/// _Buffer key. The buffer keys have no mapping of their own, so the recursion stops at depth
	/// two.
	/// </summary>
	void updateProperty(string _key) {
		if(PhotonNetwork.player.customProperties.ContainsKey(_key) ==true) {
		int _currentkills = (int)PhotonNetwork.player.customProperties[_key];
		++_currentkills;
		ExitGames.Client.Photon.Hashtable setPlayerCustomProperties;
		 setPlayerCustomProperties = new ExitGames.Client.Photon.Hashtable(){ {_key,_currentkills}};
		
		PhotonNetwork.player.SetCustomProperties(setPlayerCustomProperties);
			if(_key == "Kills")
			updateProperty("Kills_Buffer");
			else if(_key == "Deaths")
			updateProperty("Deaths_Buffer");
		}
	}
	
	void sendMsgOfKill(string msg) {
		if(block3d_mp_ChatSystem.Instance != null)
	block3d_mp_ChatSystem.Instance.OnRxChatMsg(msg);
	}
}
