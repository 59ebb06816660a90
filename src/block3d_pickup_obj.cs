using UnityEngine;

public class block3d_pickup_obj : Photon.MonoBehaviour {

	public string m_PrefName;                       // name of the PlayerPrefs parameter that must be above zero for the pickup to be available
	public Vector3 m_Rot = new Vector3(0, 90, 0);	// rotation to turn object on y axis
	public int m_SyncSpeed = 8;						// the speed that we move to serialized object positions
	public float m_YVar = 1.0f;						// the amount that the object moves up and down
	public float m_DestroyAfterSecs = 10.0f;		// the time to wait before destroying the object
													
	private Vector3 m_PosOnClients;
	private Quaternion m_RotOnClients;
	private Vector3 m_StartPos;
	/// <summary>
	/// Hides the inherited transform property. It is cached in Start, so every use goes through
	/// this field once Start has run.
	/// </summary>
	private Transform transform;


	void Start()
	{	
		transform = base.transform;

		try
		{
			// if object isbeing pickedup is unavailable by this player then disable collider and destroy the visuals
			if( m_PrefName != string.Empty )
			{
				// PlayerPrefs.GetInt returns 0 for a missing key, so a name that was never saved
				// also disables the pickup.
				if(PlayerPrefs.GetInt(m_PrefName) <= 0)
				{
					collider.enabled = false;	//disable the collider so the object can't be picked up
					foreach (Transform child in transform) 
					{
						Destroy(child.gameObject);
					}
				}
			}
			
			// if this isn't my object then take the current position as the synced one
			if(!photonView.isMine)
			{
				// Seeds the lerp target so the object is not pulled toward the origin before the
				// first serialized update arrives.
				m_PosOnClients = transform.position;
			}
			else
			{
				// else if its mine then remember the start position
				// and destroy the object after a certain amount of time
				m_StartPos = transform.position;
				// Only the owner schedules removal, so only one client starts the network destroy.
				Invoke("OnUsed", m_DestroyAfterSecs);
			}
		}
		catch (System.NullReferenceException nullref)
		{
			Debug.Log("block3d_pickup_obj->Start nullref "+nullref.Message);
		}
	}


	void Update () 
	{
		float deltaTime = Time.deltaTime;

		try
		{
			// An instantiationId of 0 means the object was not created through the network, so it
			// animates locally.
			if(photonView.instantiationId > 0)
			{
				if(!photonView.isMine)
				{
					// if it is a networked object and its not mine
					// then lerp the positions and rotations on top of the serialized
					// versions to better appear smooth
					transform.position = Vector3.Lerp(transform.position, m_PosOnClients, deltaTime*m_SyncSpeed);
					// The lerp factor scales with frame time. At 60 fps and speed 8 it closes
					// about 13% of the gap each frame.
					transform.rotation = Quaternion.Lerp(transform.rotation, m_RotOnClients, deltaTime*m_SyncSpeed);
				}
				else
				{
					// if its mine then just bounce up and down and rotate on y axis
					anim();
				}
			}
			else
			{
				// if its not networked then just bounce up and down and rotate on y axis
				anim();
			}
		}
		catch (System.NullReferenceException nullref)
		{
			Debug.Log("block3d_pickup_obj->Update nullref "+nullref.Message);
		}
	}

	void anim()
	{
		try
		{
			// Oscillates between 0 and m_YVar over 2*m_YVar seconds. With 1.0 it rises one unit in
			// one second, then falls back.
			float val = Mathf.PingPong(Time.time, m_YVar);
			Vector3 newPos = new Vector3(transform.position.x, m_StartPos.y+val, transform.position.z);
			transform.position = Vector3.Lerp(transform.position, newPos, Time.deltaTime * m_SyncSpeed);

			if(m_Rot != Vector3.zero)
			{
				// m_Rot is in degrees per second. The default of 90 on y makes one full turn every
				// 4 seconds.
				transform.Rotate(m_Rot * Time.deltaTime);
			}
		}
		catch (System.NullReferenceException nullref)
		{
			Debug.Log("block3d_pickup_obj->anim nullref "+nullref.Message);
		}
	}

	public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		try
		{
			if(stream.isWriting)
			{
				// send paramters if it's my object
				stream.SendNext(transform.position);
				stream.SendNext(transform.rotation);
			}
			else
			{
				// assign other clients object's parameters
				m_PosOnClients = (Vector3)stream.ReceiveNext();
				// Reads must stay in the same order as the writes above: position, then rotation.
				m_RotOnClients = (Quaternion)stream.ReceiveNext();
			}
		}
		catch (System.NullReferenceException nullref)
		{
			Debug.Log("block3d_pickup_obj->OnPhotonSerializeView nullref "+nullref.Message);
		}
	}

	public void OnUsed()	// triggered after m_DestroyAfterSecs
	{
		Debug.Log("block3d_pickup_obj->OnUsed start");
	
		try
		{
			// if object hasnt been networked then destroy locally
			if(photonView.instantiationId == 0)
			{
				Destroy(gameObject);
				return;
			}

			// else call RPC call to destroy over network
			photonView.RPC("DestroyMe", PhotonTargets.All);
		}
		catch (System.NullReferenceException nullref)
		{
			Debug.Log("block3d_pickup_obj->OnUsed nullref "+nullref.Message);
		}
	}

	[RPC]
	void DestroyMe()
	{
		if(photonView.viewID == 0)
		{
			Destroy(gameObject);
		}


		Debug.Log("block3d_pickup_obj->DestroyMe start");

		try
		{
			// this is called if its my object or not

			if(photonView.isMine)
			{
				if(gameObject != null)
				{
					// Only the owner may destroy a networked object. Other clients wait for the
					// network removal.
					PhotonNetwork.Destroy(gameObject);
				}
			}
		}
		catch (System.NullReferenceException nullref)
		{
			Debug.Log("block3d_pickup_obj->DestroyMe nullref "+nullref.Message);
		}
	}
}
