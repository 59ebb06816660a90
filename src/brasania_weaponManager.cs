/*
 * Creates special projectiles on every client. A weapon calls an OnFire method, which sets the
 * flamer or slimer flag where needed and goes through onFireProjectile. The owning copy packs the
 * request and sends an RPC for the matching OnCreate method to all clients. Each client then
 * builds its own local prefab instance in createProjectile. Start registers the static Instance,
 * links each local weapon back to this manager, and finds the player's sync PhotonView for sound
 * RPCs.
 */
using UnityEngine;
using System.Collections;


public class brasania_weaponManager : Photon.MonoBehaviour {
	/// <summary>
	/// Each manager's Start overwrites this, so Instance refers to the last one started.
	/// </summary>
	static brasania_weaponManager m_Instance;
	public static brasania_weaponManager Instance { get { return m_Instance; } }	
	public brasania_rangedWeapon[] m_LocalRangedWeapons;
	public GameObject[] m_Weapons;
	
	
	public GameObject m_pfb_Rocket;
	public GameObject m_pfb_Grenade;
	public GameObject m_pfb_Laser;
	public GameObject m_pfb_Flamer;
	
	public GameObject m_pfb_Slimer;
	
	public PhotonView m_PlayerSyncPV;
	
	public GameObject m_pfb_MegaLaser;
	
	int m_NewWeaponIdx;
	void Start() {
		m_Instance = this;
		foreach(brasania_rangedWeapon r in m_LocalRangedWeapons) {
			r.m_WM = this;
		}
		block3d_photonPlayerSync _bp = this.gameObject.GetComponentInParent<block3d_photonPlayerSync>();
		if(_bp != null) {
			PhotonView _pv = _bp.gameObject.GetComponent<PhotonView>();
			if(_pv != null) {
				m_PlayerSyncPV = _pv;
			}
		}
		
	}
	
	void FixedUpdate() {
		
	}
	
	/// <summary>
	/// Activates only the slot at _idx and deactivates the rest. An out-of-range index deactivates
	/// every slot and leaves m_NewWeaponIdx unchanged.
	/// </summary>
	public void SwapWeapon(int _idx) {
		for(int i= 0; i < m_Weapons.Length; i++) {
			if(i == _idx) {
				if(m_Weapons[i] != null)
				m_Weapons[i].SetActive(true);
				
				m_NewWeaponIdx = _idx;
			}
			else {
				if(m_Weapons[i] != null)
				m_Weapons[i].SetActive(false);
				
			}
		}
	}
	
	/// <summary>
	/// Set by OnFireFlamer or OnFireSlimer just before onFireProjectile and copied into that call's
	/// payload.
	/// </summary>
	bool m_isFlamer = false;
	bool m_isSlimer = false;
	private void onFireProjectile(Hashtable _data,string _funcName) {
		if(_data != null) {
			if(photonView.isMine) {
				
				// The caller's table must contain pos, rot, velocity, speed, dmg and realvec,
				// because createProjectile unboxes them on every client.
				ExitGames.Client.Photon.Hashtable _cpy = new ExitGames.Client.Photon.Hashtable();
				_cpy.Add("pos",_data["pos"]);
				_cpy.Add("rot",_data["rot"]);
				_cpy.Add("velocity",_data["velocity"]);
				_cpy.Add("speed",_data["speed"]);
				
				_cpy.Add("dmg",_data["dmg"]);
				_cpy.Add("realvec",_data["realvec"]);
				
				_cpy.Add("isflamer",m_isFlamer);
				_cpy.Add("isSlimer",m_isSlimer);
				
				
				
				photonView.RPC(_funcName,PhotonTargets.All,_cpy);
			}//end if
		}//end not null
		// Reset on every path, including null data or a copy the player does not own, so a flag
		// cannot carry over into the next shot.
		m_isFlamer = m_isSlimer = false;
	}//end onfirerpg
	
	void createProjectile(GameObject _proj,ExitGames.Client.Photon.Hashtable _data) {
		Vector3 _pos = (Vector3)_data["pos"];
		Quaternion _rot =(Quaternion) _data["rot"];
		float _dmg =(float) _data["dmg"];
		
		Vector3 _realvec = (Vector3)_data["realvec"];
		bool _isflamer = (bool)_data["isflamer"];
		bool _isSlimer = (bool)_data["isSlimer"];
		
		// Plain Instantiate, so every client owns a separate local copy of the projectile.
		GameObject _go = Instantiate(_proj,_pos,_rot) as GameObject;
		
		// Normal projectiles take their damage through block3d_normal_projectile. Flamer and
		// slimer shots instead get a 3 s lifetime and 1 damage through SetValues, and they send
		// the "flamer2" sound to the other clients.
		if(_isSlimer == false && _isflamer == false) {
		block3d_normal_projectile _proj_scr = _go.GetComponent<block3d_normal_projectile>();
		
		_proj_scr.m_Dmg = _dmg;
		
		_go.rigidbody.velocity = _realvec;
		}
		
		if(_isflamer) {
			
			
			if(m_PlayerSyncPV != null) {
				m_PlayerSyncPV.RPC("PlaySfx",PhotonTargets.Others,"flamer2");
			}
			_go.rigidbody.velocity = _realvec;
			Hashtable _emt_ht = new Hashtable();
			
			_emt_ht.Add("time",3f); //seconds to live
			_emt_ht.Add("dmg",1);
			
			_go.SendMessage("SetValues",_emt_ht,SendMessageOptions.DontRequireReceiver);
		}
		
		
		if(_isSlimer) {
			if(m_PlayerSyncPV != null) {
				m_PlayerSyncPV.RPC("PlaySfx",PhotonTargets.Others,"flamer2");
			}
			_go.rigidbody.velocity = _realvec;
			Hashtable _emt_ht = new Hashtable();
			
			_emt_ht.Add("time",3f); //seconds to live
			_emt_ht.Add("dmg",1);
			
			_go.SendMessage("SetValues",_emt_ht,SendMessageOptions.DontRequireReceiver);
		}
		
	}//end createrocket
	
	
	public void OnFireFlamer(Hashtable _data) {
		m_isFlamer = true;
			onFireProjectile(_data,"OnCreateFlamer");
	}
	[RPC]
	void OnCreateFlamer(ExitGames.Client.Photon.Hashtable _data,PhotonMessageInfo _info) {
		createProjectile(m_pfb_Flamer,_data);
		
	}
	
	
	
	public void OnFireSlimer(Hashtable _data) {
		m_isSlimer = true;
			onFireProjectile(_data,"OnCreateSlimer");
	}
	[RPC]
	void OnCreateSlimer(ExitGames.Client.Photon.Hashtable _data,PhotonMessageInfo _info) {
		createProjectile(m_pfb_Slimer,_data);
		
	}
	
	public void OnFireLaser(Hashtable _data) {
			onFireProjectile(_data,"OnCreateLaser");
	}
	
		[RPC]
	void OnCreateLaser(ExitGames.Client.Photon.Hashtable _data,PhotonMessageInfo _info) {
		
		createProjectile(m_pfb_Laser,_data);
	}
	
	public void OnFireMegaLaser(Hashtable _data) {
			onFireProjectile(_data,"OnCreateMegaLaser");
	}
	
		[RPC]
	void OnCreateMegaLaser(ExitGames.Client.Photon.Hashtable _data,PhotonMessageInfo _info) {
		
		createProjectile(m_pfb_MegaLaser,_data);
	}
	public void OnFireGrenade(Hashtable _data) {
			onFireProjectile(_data,"OnCreateGrenade");
	}
	
	
	[RPC]
	void OnCreateGrenade(ExitGames.Client.Photon.Hashtable _data,PhotonMessageInfo _info) {
		
	
		createProjectile(m_pfb_Grenade,_data);
	
	}
	public void OnFireRPG(Hashtable _data) {
			onFireProjectile(_data,"OnCreateRocket");
	}
	
	
	[RPC]
	void OnCreateRocket(ExitGames.Client.Photon.Hashtable _data,PhotonMessageInfo _info) {
		createProjectile(m_pfb_Rocket,_data);
	
	}
}
