/*
 * Projectile that damages what it touches and then explodes. checkCollision ignores objects whose
 * names contain rpg_rocket or SlimeBullet, and the one named collector. It sends
 * HitByRocketOrGrenade or Hit with m_Dmg and, unless the projectile can bounce, calls destroyMe. A
 * bouncing projectile ends only when an impact-exploding hit lands on an Enemy-tagged object, or
 * when the lifetime timer set in Start fires. destroyMe plays the impact sound, optionally
 * scatters debris that receives its lifetime and damage through SetValues, and destroys the
 * object.
 */
using UnityEngine;
using System.Collections;

public class block3d_normal_projectile : Photon.MonoBehaviour
{
	
	public float m_MaxAliveTime = 5;
	public float m_MaxDebrisAliveTime = 3;
	public float m_Dmg;
	
	public bool m_CreateDebris;
	public float m_ExplosionVol = 0;
	public float m_DebrisCnt = 0;
	public float m_ExplosionForce = 0;
	
	public AudioClip m_ImpactSFX = null;
	public AudioClip m_SpawnSFX = null;
	
	public GameObject m_PfbDebris;
	
	public bool m_ExplodePlayerOnImpact = false;
	
	public bool m_CanBounce= false;
	
	private AudioSource m_SFXSource = null;
	
	/// <summary>
	/// Guards destroyMe and checkCollision so that the timer and repeated contacts cannot make the
	/// projectile explode twice.
	/// </summary>
	private bool m_Destroyed = false;
	
	// Use this for initialization
	void Awake()
	{
		m_SFXSource = gameObject.AddComponent<AudioSource>();
		m_SFXSource.playOnAwake = false;	
	}
	
	void Start ()
	{
		if (m_SpawnSFX != null )
		{
			AudioSource.PlayClipAtPoint(m_SpawnSFX,transform.position,100);	
		}
		
		Invoke("destroyMe",m_MaxAliveTime);
	}
	
	void OnCollisionEnter(Collision _other)
	{
		checkCollision(_other.gameObject);
	}

	void OnTriggerEnter(Collider _other)
	{
		checkCollision(_other.gameObject);
	}
	
	/// <summary>
	/// Non-bouncing projectiles also react to stay and exit events, and m_Destroyed keeps this to a
	/// single explosion.
	/// </summary>
	void OnCollisionStay(Collision _other)
	{
		if (!m_CanBounce)
			checkCollision(_other.gameObject);
	}
	
	void OnTriggerStay(Collider _other)
	{
		if (!m_CanBounce)
			checkCollision(_other.gameObject);
	}
	
	void OnCollisionExit(Collision _other)
	{
		if (!m_CanBounce)
			checkCollision(_other.gameObject);
	}
	
	void OnTriggerExit(Collider _other)
	{
		if (!m_CanBounce)
			checkCollision(_other.gameObject);
	}
	void playSfx(AudioClip _clip)
	{
		
		if (_clip && m_SFXSource != null)
		{
			m_SFXSource.clip = _clip;
			m_SFXSource.Play();
			m_SFXSource.minDistance = 10;
		}		
	}
		
	void destroyMe()
	{
		if (gameObject != null && !m_Destroyed)
		{
			m_Destroyed = true;
			AudioSource.PlayClipAtPoint(m_ImpactSFX,transform.position,100);
			
			if (m_CreateDebris)
			{
				createDebris();
			}
			
			Destroy(gameObject);
		}
	}
	void checkCollision(GameObject _other)
	{	
		if (m_Destroyed)
		{ return;}
		
		if (_other.name.Contains("rpg_rocket"))
		{ return;}
		
		if (_other.name.Contains("SlimeBullet"))
		{ return;}
		
		if (_other.name == "collector")
		{ return;}
		
		if(m_ExplodePlayerOnImpact)
		{
			_other.SendMessage("HitByRocketOrGrenade",m_Dmg,SendMessageOptions.DontRequireReceiver);
			if (_other.gameObject.tag == "Enemy"&& m_CanBounce)
			{
				destroyMe();
			}
		}
		else
		{
			_other.SendMessage("Hit",m_Dmg,SendMessageOptions.DontRequireReceiver);
		}
		
		if (!m_CanBounce)
		{
			destroyMe();
		}
	}
	
	void createDebris()
	{
		// Randomises the count to within one of its setting, so 4 gives a float from 3 to 5. The
		// loop runs while i is below it, so 3.2 spawns four pieces.
		m_DebrisCnt = Random.Range(m_DebrisCnt-1,m_DebrisCnt+1);
		
		for (int i = 0; i< m_DebrisCnt; i++)
		{
			Vector3 randomDir = Random.onUnitSphere;
			GameObject debrisCLone =  (GameObject ) Instantiate(m_PfbDebris, transform.position, Quaternion.identity) ;
			debrisCLone.rigidbody.velocity = randomDir*m_ExplosionForce;

			Hashtable ht = new Hashtable();
			ht.Add("time", m_MaxDebrisAliveTime);
			ht.Add("dmg", 1);
			
			debrisCLone.SendMessage("SetValues",ht,SendMessageOptions.DontRequireReceiver);
		}
	}
}
