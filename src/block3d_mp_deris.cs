/*
 * Debris piece that sends HitByRocketOrGrenade with m_Dmg to anything it touches except an object
 * named collector. SetValues reads time and dmg from a hashtable, or keeps the defaults on null,
 * and then schedules its own destruction after that time.
 */
using UnityEngine;
using System.Collections;

public class block3d_mp_deris : MonoBehaviour
{
	public float m_MaxAliveTime = 3;
	public int m_Dmg = 1;
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{

	}
	void OnCollisionEnter(Collision _other)
	{
		checkCollision(_other.gameObject);
	}
	
	void OnTriggerEnter(Collider _other)
	{
		checkCollision(_other.gameObject);
	}
	void checkCollision(GameObject _other)
	{
		if (_other.name == "collector")
		{ return;}
		_other.SendMessage("HitByRocketOrGrenade",m_Dmg,SendMessageOptions.DontRequireReceiver);
	}
		
	public void SetValues(Hashtable _ht)
	{
		if (_ht != null)
		{
			m_MaxAliveTime = (float) _ht["time"];
			m_Dmg = (int) _ht["dmg"];
		}
		
		Destroy(gameObject, m_MaxAliveTime);
	}
}
