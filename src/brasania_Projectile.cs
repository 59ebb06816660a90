/*
 * Moves a networked projectile and applies its damage once, on first contact. The owner keeps
 * physics, streams position and rotation, and destroys the projectile after 5 seconds. Other
 * clients strip the collider and rigidbody and ease toward the last pose they received. The first
 * collision or trigger with anything not named "collector" sends Hit unless the projectile is
 * fake. It then has every client play the impact effects and run RPC_Destroy, and only the owner
 * calls PhotonNetwork.Destroy.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(PhotonView))]
public class brasania_Projectile : Photon.MonoBehaviour
{
	public int m_SyncSpeed = 8;
	private Vector3 m_PosOnClients = Vector3.zero;
	private Quaternion m_RotOnClients;
	
	
	public float m_Dmg;
	public bool m_IsFake;
	
	public bool m_ExplodeOnCollision;
	
	public AudioClip m_ImpactSFX;
	
	public GameObject m_PfbDebris;
	
	public int m_DebrisCnt;
	public float m_ExplosionForce;
	public float m_ExplosionVol;
	
	private Transform transform;
	/// <summary>
	/// Latches the first contact so that later overlaps cannot deal damage or send the RPCs a
	/// second time.
	/// </summary>
	private bool m_Hit = false;
	void Start ()
	{
		
		
		transform = base.transform;
		
		// Without physics, only the owner's copy detects contacts, so each shot deals its damage
		// once.
		if(photonView.isMine == false) {
		if(this.collider)
			Destroy(this.collider);
		if(this.rigidbody)
			Destroy(this.rigidbody);
		
		m_PosOnClients = transform.position;
		m_RotOnClients = transform.rotation;
		}
		else {
			Invoke("destroyMe",5);	
		}
		
		
	}
	
	void destroyMe() {
		
		// Clears every pending destroyMe, so the 5 s timer and a DestroyIn timer cannot both fire.
		CancelInvoke();
		
		
		if(photonView != null){
		if(photonView.isMine)
			if(this.gameObject != null)
				PhotonNetwork.Destroy(this.gameObject);
		}
		else {
			Debug.Log("photonview is null");
		}
	}
	
	
	
	void Update ()
	{
		if(photonView != null)
		if(photonView.isMine == false) {
		
			// Example: with deltaTime 0.02 and m_SyncSpeed 8, the factor is 0.16, so each frame
			// covers 16% of the remaining gap.
			transform.position = Vector3.Lerp(transform.position,m_PosOnClients, Time.deltaTime * m_SyncSpeed);
		
			transform.rotation = Quaternion.Lerp(transform.rotation,m_RotOnClients, Time.deltaTime * m_SyncSpeed);
		
		}
	}
	
	public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
	
        // The order of SendNext calls must match the order of the ReceiveNext calls below.
        if (stream.isWriting)
        {
            //We own this player: send the others our data
			stream.SendNext(this.transform.position);
			stream.SendNext(this.transform.rotation);
        
        }
        else
        {
            //Network player, receive data
		m_PosOnClients = (Vector3)stream.ReceiveNext();
			m_RotOnClients  = (Quaternion)stream.ReceiveNext();;
        }
	}
	
	
	
	/// <summary>
	/// Only the owner schedules destruction; remote copies wait for the owner's network destroy.
	/// </summary>
	public void DestroyIn(float _time) {
		if(photonView != null){
		if(photonView.isMine)
				Invoke("destroyMe",_time);
		}
		else {
			Debug.Log("brasania_Projectile->DestroyIn photonView is null");	
		}
	}//end destryin
	
	
	
	[RPC]
	public void CreateDebris() {
		if(m_ImpactSFX != null) {
		AudioSource.PlayClipAtPoint(m_ImpactSFX,transform.position, m_ExplosionVol);
		}
		if(m_PfbDebris == null) {
		Debug.Log("Debris is null");
			return;
		}
		else {
			
			if(m_ExplodeOnCollision) {
				// Each piece flies in a random direction at m_ExplosionForce and receives a 3 s
				// lifetime and 1 damage through SetValues.
				for(int i = 0; i < m_DebrisCnt; i++) {
				Vector3 dir = UnityEngine.Random.onUnitSphere;
				
				GameObject _go = GameObject.Instantiate(m_PfbDebris,transform.position,Quaternion.identity) as GameObject;
				_go.AddComponent<Rigidbody>();
				_go.rigidbody.velocity = dir * m_ExplosionForce;
				Hashtable ht = new Hashtable();
				ht.Add("time",3f); //seconds to live
				ht.Add("dmg",1);
				if(_go != null)
				_go.SendMessage("SetValues",ht,SendMessageOptions.DontRequireReceiver);
				
				}//for cnt
			}//if explosion
		}
	}//end cre
	
	void OnCollisionEnter(Collision _other) {
		
		dodmg(_other.gameObject);
	}
	
	void OnTriggerEnter(Collider _other) {
		dodmg(_other.gameObject);
	}
	
	private void dodmg(GameObject _other) {
		if(_other.name == "collector" || m_Hit)
			return;
		m_Hit = true;
		
		// Fake projectiles skip the damage but still trigger debris and destruction on all
		// clients.
		if(m_IsFake == false)
		_other.SendMessage("Hit",m_Dmg,SendMessageOptions.DontRequireReceiver);		
		if(photonView != null) {
			photonView.RPC("CreateDebris",PhotonTargets.All);
			photonView.RPC("RPC_Destroy",PhotonTargets.All);
		}
		
		
	}//end dodmg
	
	[RPC]
	void RPC_Destroy() {
		CancelInvoke();
		if(photonView.isMine)
			if(this.gameObject != null)
				PhotonNetwork.Destroy(this.gameObject);
	}
}
