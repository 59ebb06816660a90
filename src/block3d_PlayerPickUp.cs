/*
 * Sits on a child collider of the local player and turns contact with pick-ups into weapon grants.
 * Every collision and trigger callback funnels into checkCol. It acts only for the owning client,
 * matches the other object's name against pick-up keys, sends GotNewWeapon with a weapon key to
 * the parent object, and tells the pick-up OnUsed. It also shows the local Cubes count once at
 * start.
 */
using UnityEngine;

public class block3d_PlayerPickUp : Photon.MonoBehaviour {
	public GUIText m_Cubetxt;
	public PhotonView m_ParentPhotonView;
	public Collider m_ParentCollider;
	public AudioClip m_CubeCollectionSound;//sound for Cube Collection
	public AudioClip m_SilverCubeCollectionSound;//sound for SilverCube Collection
	// Use this for initialization
	void Start () {
		
		// Stops this collider from touching the player's own body collider, so only other objects
		// reach checkCol.
		Physics.IgnoreCollision(m_ParentCollider,collider);
		if(m_Cubetxt)
		{
			// The Cubes property must already exist, as block3d_InGamePhoton.Start sets it to 0;
			// this file sets the text only here.
			m_Cubetxt.text = ((int)PhotonNetwork.player.customProperties["Cubes"]).ToString();
		}
	}
	/// <summary>
	/// Stay, Enter, Exit and trigger Enter all feed checkCol; since Stay repeats on each physics
	/// step during contact, the same pick-up can be handled more than once.
	/// </summary>
	void OnCollisionStay (Collision other) {
		checkCol(other.gameObject,"Col Stay");
	}
	void OnCollisionEnter (Collision other) {
		checkCol(other.gameObject,"Col Enter");
	}
	void OnCollisionExit (Collision other) {
		checkCol(other.gameObject,"Col Exit");
	}
	void OnTriggerEnter(Collider other){
		checkCol(other.gameObject,"Trigger Enter");
	}
	void checkCol(GameObject _go,string _debug)
	{
		// Only the client that owns the parent view grants pickups, so remote copies of this
		// player on other clients do nothing.
		if(m_ParentPhotonView.isMine)
			{
			// Contains rather than equality lets instantiated copies, whose names gain a (Clone)
			// suffix, still match. Branches are tried in order and the first match wins.
			if(_go.name.Contains("collect_cube"))//color cube
			{
			    // The parent, not this collider object, receives GotNewWeapon with the weapon key
			    // string.
			    gameObject.transform.parent.SendMessage("GotNewWeapon","COLOR",SendMessageOptions.DontRequireReceiver);
				AudioSource.PlayClipAtPoint(m_CubeCollectionSound,transform.position);
				_go.SendMessage("OnUsed");
			}
			else if(_go.name.Contains("PickUp_SilverCube"))//silver cube
			{
				// Only the two cube pick-ups play a sound; weapon pick-ups are silent here.
				AudioSource.PlayClipAtPoint(m_SilverCubeCollectionSound,transform.position);
				gameObject.transform.parent.SendMessage("GotNewWeapon","SILVERCUBE",SendMessageOptions.DontRequireReceiver);
				_go.SendMessage("OnUsed");
			}
			else if(_go.name.Contains("PickUp_Shotgun"))
			{
				gameObject.transform.parent.SendMessage("GotNewWeapon","SHOTGUN",SendMessageOptions.DontRequireReceiver);
				_go.SendMessage("OnUsed");
			}
			else if(_go.name.Contains("PickUp_GG"))
			{
				gameObject.transform.parent.SendMessage("GotNewWeapon","GOLDGUN",SendMessageOptions.DontRequireReceiver);
				_go.SendMessage("OnUsed");
			}
			else if(_go.name.Contains("PickUp_RPG"))
			{
				gameObject.transform.parent.SendMessage("GotNewWeapon","RPG",SendMessageOptions.DontRequireReceiver);
				_go.SendMessage("OnUsed");
			}
			else if(_go.name.Contains ("PickUp_AK"))
			{
				gameObject.transform.parent.SendMessage ("GotNewWeapon","AK47",SendMessageOptions.DontRequireReceiver);
				_go.SendMessage("OnUsed");
			}
			else if(_go.name.Contains ("PickUp_Chainsaw"))
			{
				gameObject.transform.parent.SendMessage ("GotNewWeapon","CHAINSAW",SendMessageOptions.DontRequireReceiver);
				_go.SendMessage("OnUsed");
			}
			else if(_go.name.Contains ("PickUp_Flamer"))
			{
				gameObject.transform.parent.SendMessage ("GotNewWeapon","FLAMER",SendMessageOptions.DontRequireReceiver);
				_go.SendMessage("OnUsed");
			}
			else if(_go.name.Contains ("PickUp_GL"))
			{
				gameObject.transform.parent.SendMessage("GotNewWeapon","GRENADE",SendMessageOptions.DontRequireReceiver);
				_go.SendMessage("OnUsed");
			}
			else if(_go.name.Contains ("PickUp_HK416"))
			{
				gameObject.transform.parent.SendMessage("GotNewWeapon","HK416",SendMessageOptions.DontRequireReceiver);
				_go.SendMessage("OnUsed");
			}
			else if(_go.name.Contains("PickUp_Knife"))//knife
			{
				gameObject.transform.parent.SendMessage("GotNewWeapon","KNIFE",SendMessageOptions.DontRequireReceiver);
				_go.SendMessage("OnUsed");
			}
			else if(_go.name.Contains("PickUp_LazerGun"))//LazerGun
			{
				gameObject.transform.parent.SendMessage("GotNewWeapon","LAZER",SendMessageOptions.DontRequireReceiver);
				_go.SendMessage("OnUsed");
			}
			else if(_go.name.Contains("PickUp_Gun"))//Gun
			{
				gameObject.transform.parent.SendMessage("GotNewWeapon","PISTOL",SendMessageOptions.DontRequireReceiver);
				_go.SendMessage("OnUsed");
			}
			else if(_go.name.Contains("PickUp_QuadRPG"))//QuadRPG
			{
				gameObject.transform.parent.SendMessage("GotNewWeapon","QUADRPG",SendMessageOptions.DontRequireReceiver);
				_go.SendMessage("OnUsed");
			}
			else if(_go.name.Contains("PickUp_ScatterGun"))//ScatterGun
			{
				gameObject.transform.parent.SendMessage("GotNewWeapon","SCATTERGUN",SendMessageOptions.DontRequireReceiver);
				_go.SendMessage("OnUsed");
			}
			else if(_go.name.Contains("PickUp_Sword"))//sword
			{
				gameObject.transform.parent.SendMessage("GotNewWeapon","SWORD",SendMessageOptions.DontRequireReceiver);
				_go.SendMessage("OnUsed");
			}
			else if(_go.name.Contains("PickUp_BigLazer"))//BigLazer
			{
				gameObject.transform.parent.SendMessage("GotNewWeapon","BIGLAZER",SendMessageOptions.DontRequireReceiver);
				_go.SendMessage("OnUsed");
			}
		}
	}
}
