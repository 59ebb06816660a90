/*
 * Each frame, tweens the optional remote head and hand objects toward a local z rotation of
 * m_HeadRotX plus each one's own offset, keeping their current x and y. Both follow one shared
 * angle smoothly.
 */
using UnityEngine;

public class block3d_remoteHeadRot : MonoBehaviour {

	public GameObject m_RemoteHead = null;
	public GameObject m_RemoteHand = null;
	public float m_HeadRotX = 0;
	public float m_HeadOffset = 0;
	public float m_HandOffset = 0;
	public float m_TweenSpeed = 2.0f;
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// Unity's object test is false both when the head is unassigned and when it has been
		// destroyed.
		if( m_RemoteHead ) {
			// RotateUpdate is called every frame with the newest target and eases toward it over
			// m_TweenSpeed seconds, so a larger value follows more slowly. For example, m_HeadRotX
			// 30 with m_HeadOffset -90 aims for z = -60 degrees.
			iTween.RotateUpdate( m_RemoteHead,
			                    iTween.Hash( "rotation",new Vector3(m_RemoteHead.transform.localEulerAngles.x,
			                                                        m_RemoteHead.transform.localEulerAngles.y,
			                                                        m_HeadRotX + m_HeadOffset),
			                                "time", m_TweenSpeed,
			                                "islocal", true )
			                    );
		}
		// The hand uses the same angle with its own offset, so it turns together with the head.
		if( m_RemoteHand ) {
			iTween.RotateUpdate( m_RemoteHand,
			                    iTween.Hash( "rotation",new Vector3(m_RemoteHand.transform.localEulerAngles.x,
			                                                        m_RemoteHand.transform.localEulerAngles.y,
			                                                        m_HeadRotX + m_HandOffset),
			                                "time", m_TweenSpeed,
			                                "islocal", true )
			                    );
		}
	}
}
