/*
 * Turns a fire request into a shot, in one of three ways chosen by flags. The request is a
 * Hashtable of pos, rot, velocity, speed, dmg and related values. A raycast shot aims from the
 * screen center, damages the hit object directly and spawns a visual-only projectile. Remote types
 * are handed to brasania_weaponManager. Otherwise a networked physics projectile carries the
 * damage itself. After any request, the player's sync PhotonView has the other clients play the
 * gun sound by clip name. The weapon manager's Start assigns m_WM.
 */
using UnityEngine;
using System.Collections;

public class brasania_rangedWeapon : MonoBehaviour
{
	
	public GameObject m_Projectile;
	public bool m_IsRayCastAttack = false;
	public bool m_RemoteProjectile = false;
	public REMOTE_PROJECTILE_TYPE m_RemoteProjType;
	public AudioSource m_GunShootSfx;
	public brasania_weaponManager m_WM;
	
	public PhotonView m_PlayerSyncPV;
	bool m_canPlaySound = false;
	void Start ()
	{
		m_canPlaySound = true;
		// Searches this object and its parents for the player sync component whose PhotonView
		// carries the sound RPC.
		block3d_photonPlayerSync _bp = this.gameObject.GetComponentInParent<block3d_photonPlayerSync>();
		if(_bp != null) {
			PhotonView _pv = _bp.gameObject.GetComponent<PhotonView>();
			if(_pv != null) {
				m_PlayerSyncPV = _pv;
			}
		}
	}
	
	void Update ()
	{
	}
	
	
	public void DoMuzzleFlush() {
		
	}
	
	public void BRASANIA_RangedWeaponFire(object _ht) {
		if(_ht != null) {
		// The raycast mode takes precedence over the remote mode, which takes precedence over the
		// plain projectile.
		if(m_IsRayCastAttack) {
			StartCoroutine(doRayCastFire(_ht));
		}
			else if(m_RemoteProjectile) {
				doRemoteProjectile(_ht);
			}
		else {
			doProjectileFire(_ht);
		}
		}//end not null
		if(m_PlayerSyncPV != null) {
			// Runs even when _ht is null. m_GunShootSfx and its clip must be assigned.
			m_PlayerSyncPV.RPC("PlaySfx",PhotonTargets.Others,m_GunShootSfx.clip.name);
		}
	}//end
	
	IEnumerator doRayCastFire(object _ht) {
		if(_ht == null) {
			// This only waits one frame; the coroutine then continues, finds no table and logs
			// "List is null".
			yield return null;	
		}
		System.Collections.Hashtable _list = _ht as System.Collections.Hashtable;
		if(_list != null) {
			Vector3 _pos = (Vector3)_list["pos"];
			Quaternion _rot = (Quaternion)_list["rot"];
			Vector3 _vec = (Vector3)_list["velocity"];
			float _speed = (float)_list["speed"];
			float _dmg = (float)_list["dmg"];
			float _varx = (float)_list["varx"];
			float _vary = (float)_list["vary"];
		
			
			if(transform != null)
			{
				Vector3 _dir = transform.TransformDirection((_vec * _speed));
				_dir.z = 0;
				
				if(Camera.main != null) {
					// The aim point is offset from the screen center by spread times speed.
					// Example: on a 1920-wide screen with varx 0.1 and speed 20, x is 960 + 2 =
					// 962.
					Ray _ray = Camera.main.ScreenPointToRay(new Vector3(Screen.width * 0.5f + _varx * _speed,Screen.height * 0.5f + _vary * _speed ,0));
					
					RaycastHit _hitinfo;
					if(Physics.Raycast(_ray,out _hitinfo,Mathf.Infinity)) {
						Debug.DrawLine(_pos,_hitinfo.point,Color.cyan,1);
		
						// Example: a hit 40 units away at speed 20 gives 2 s, so the visual
						// projectile is removed about when it reaches the hit point.
						float time = _hitinfo.distance / _speed;
						
						GameObject _go = PhotonNetwork.Instantiate(m_Projectile.name, _pos, _rot, 0);
						if(_go.collider) {
						Destroy(_go.collider);
						}
						
						brasania_Projectile _proj = _go.GetComponent<brasania_Projectile>();
						// The projectile is marked fake and stripped of its collider, so it only
						// shows the shot; the raycast delivers the damage itself.
						_proj.m_IsFake = true;
						_go.rigidbody.velocity = _ray.direction * _speed;
						_proj.DestroyIn(time);
						
						if(_hitinfo.collider != null)
						if(_hitinfo.collider.gameObject != null)
							_hitinfo.collider.gameObject.SendMessage("Hit",_dmg,SendMessageOptions.DontRequireReceiver);
			
					}//if
				}//end camera is null
				else {
					Debug.Log("Main camera is null");	
				}
			}//end transform null
			else {
			Debug.Log("transform is null");		
			}
		}//end list null
		else {
			Debug.Log("List is null");	
		}
		
		yield return new WaitForSeconds(0);
	}//end co routine
	
	void doRemoteProjectile(object _ht) {
		switch(m_RemoteProjType) {
			case REMOTE_PROJECTILE_TYPE.rpg:
			m_WM.OnFireRPG(_ht as Hashtable);
			break;
			
			case REMOTE_PROJECTILE_TYPE.grenade:
			m_WM.OnFireGrenade(_ht as Hashtable);
			break;
			
			case REMOTE_PROJECTILE_TYPE.laser:
			m_WM.OnFireLaser(_ht as Hashtable);
			break;
			case REMOTE_PROJECTILE_TYPE.flamer:
			m_WM.OnFireFlamer(_ht as Hashtable);
			break;
			
			case REMOTE_PROJECTILE_TYPE.slimer:
			m_WM.OnFireSlimer(_ht as Hashtable);
			break;
			
			case REMOTE_PROJECTILE_TYPE.megabusterlaser:
			m_WM.OnFireMegaLaser(_ht as Hashtable);
			break;
		}
	}
	
	void doProjectileFire(object _ht) {
			Hashtable _list = _ht as Hashtable;
			Vector3 _pos = (Vector3)_list["pos"];
			Quaternion _rot = (Quaternion)_list["rot"];
			Vector3 _vec = (Vector3)_list["velocity"];
			float _speed = (float)_list["speed"];
			float _dmg = (float)_list["dmg"];
			
			GameObject _go = PhotonNetwork.Instantiate(m_Projectile.name, _pos, _rot, 0);
			
			brasania_Projectile _proj = _go.GetComponent<brasania_Projectile>();
			_proj.m_Dmg = _dmg;
			// The velocity is given in the weapon's local frame and converted here to world space.
			_go.rigidbody.velocity = transform.TransformDirection((_vec * _speed));
		
	}
}
