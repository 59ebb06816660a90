/*
 * A networked collectable cube. The owner picks a random colour, may schedule its own removal and,
 * as popcorn, kicks itself upward every 3 s; it streams position, rotation and colour index. Other
 * clients drop physics, make the collider a trigger and ease toward the received pose. Removal
 * goes through an RPC that only the owner acts on with PhotonNetwork.Destroy.
 */
using UnityEngine;

public class block3d_CollectableCube : Photon.MonoBehaviour
{
	/// <summary>
	/// x is the base delay in seconds and y the random spread; leaving both at zero turns timed
	/// removal off.
	/// </summary>
	public Vector2 m_DestroyAfter;
	public float popVelocity = 4f;
	public float popVelVariance = 1f;
	public int m_SyncSpeed = 8;
	private int m_LocalColorIdx = -1;
	/// <summary>
	/// -1 means no colour has arrived yet; the first valid index received is applied once and later
	/// ones are ignored.
	/// </summary>
	private int m_RemoteColorIdx = -1;
	public Color[] m_Colrs;
	public bool m_IsPopCorn;
	public int m_MaxUsedCount = 1;
	private int m_UsedCount;
	private Vector3 m_RemotePosition;
	private Quaternion m_RemoteRotation;
    private Transform transform;

	void Start ()
	{
        transform = gameObject.transform;
		
		if (!photonView.isMine) {
			
			if (collider != null) {
				
				collider.isTrigger = true;
			}
			
			if (rigidbody) {

                Destroy(rigidbody);

			}
			
			m_RemotePosition = transform.position;
			m_RemoteRotation = transform.rotation;
			
		} else {
			
			m_LocalColorIdx = Random.Range (0, m_Colrs.Length);
			
			transform.renderer.material.color = m_Colrs [m_LocalColorIdx];
			
			if (m_DestroyAfter != Vector2.zero) {
				
				// With (10, 3), the float in -3..3 is truncated toward zero to a whole number, so
				// removal comes after about 7 to 13 seconds.
				int _rdm = (int)(Random.Range (m_DestroyAfter.y * -1f, m_DestroyAfter.y));
				
				Invoke ("OnUsed", m_DestroyAfter.x + _rdm);
				
			}
			
			if (m_IsPopCorn) {
				
				InvokeRepeating ("pop", 3f, 3f);
			}	
		}
	}
	
	void Update ()
	{
		if (photonView != null) {
            if (!photonView.isMine)
            {
				
				transform.position = Vector3.Lerp (transform.position, m_RemotePosition, Time.deltaTime * m_SyncSpeed);
				transform.rotation = Quaternion.Lerp (transform.rotation, m_RemoteRotation, Time.deltaTime * m_SyncSpeed);
			}
		}
	}
	
	public void OnUsed ()
	{
		m_UsedCount++;
		
		if (m_UsedCount >= m_MaxUsedCount) {
			
			if (photonView != null) {
				photonView.RPC ("DestroyMeClients", PhotonTargets.AllViaServer);
			} else {			
				Destroy (gameObject);
			}
			
			// Hiding the collider and renderer at once makes the cube vanish locally while the
			// destroy RPC travels through the server.
			if (collider != null) {
				
				collider.enabled = false;
				
			}
			
			if (transform.renderer != null) {
				
				transform.renderer.enabled = false;
				
			}
			
		}
	}
	
	[RPC]
	void RPC_SetColorIdx (int _idx)
	{

        if (m_Colrs == null) return;

        if (_idx >= 0 && _idx < m_Colrs.Length && transform.renderer != null && transform.renderer.material != null) {

			transform.renderer.material.color = m_Colrs [_idx];

		}
	}
	
	[RPC]
	void DestroyMeClients ()
	{
		if (photonView != null) {

            if (photonView.isMine && gameObject != null) {

				PhotonNetwork.Destroy (gameObject);

			}
		}
	}
	
	void pop ()
	{

        if (gameObject != null) {
            if (photonView != null) {
                if (photonView.isMine) {


                    // With variance 1 this adds an offset in -0.5..0.5, so with the defaults the
                    // upward speed falls between 3.5 and 4.5.
                    float velVariance = popVelVariance * Random.value - popVelVariance / 2f;

                    if (rigidbody != null) {
                        rigidbody.velocity = new Vector3(0f, popVelocity + velVariance, 0f);
                    }
                }
            }
        }
	}
	
	public void OnPhotonSerializeView (PhotonStream stream, PhotonMessageInfo info)
	{
		// The read order must match the write order: position, rotation, then colour index.
		try {
			if (stream.isWriting) {
				
				stream.SendNext (transform.position);
				stream.SendNext (transform.rotation);
				stream.SendNext (m_LocalColorIdx);
				
			} else {

                m_RemotePosition = (Vector3)stream.ReceiveNext();
                m_RemoteRotation = (Quaternion)stream.ReceiveNext();
							
				int _colrIdx = (int)stream.ReceiveNext ();
							
				if (m_RemoteColorIdx == -1 && _colrIdx >= 0) {
							
					m_RemoteColorIdx = _colrIdx;
							
					RPC_SetColorIdx (_colrIdx);
							
				}	
			}
		}
		catch (System.NullReferenceException _exc) {
			
			Debug.Log (_exc.Message);
		}
	}
}
