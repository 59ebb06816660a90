/*
 * Chooses between the idle and walk clips from how fast the parent transform moves across the
 * horizontal plane since the previous frame. Both clips are limited to the two leg transforms and
 * sit on separate layers.
 */
using UnityEngine;

public class bg_AnimationSync : MonoBehaviour {

	Transform m_ParentTrans = null;
	Vector3 m_PrePos;
	
	Animation m_Animation;
	public Transform m_Head;
	public Transform m_ArmR;
	public Transform m_ArmL;
	public Transform m_LegR;
	public Transform m_LegL;
	
	
	public string m_AnimIdle = "idle";
	public string m_AnimWalk = "walk";
	
	public float m_WalkRatioSpeed = 1.0f;
	public float m_Buffer = 1.0f;
	
	// Use this for initialization
	void Start () {
		m_Animation = GetComponent<Animation>();
		
		m_ParentTrans = transform.parent;
		
		m_Animation[ m_AnimWalk ].layer = 1;
		// Mixing transforms limit the clip to the leg bones, so other parts of the rig are left
		// alone.
		m_Animation[ m_AnimWalk ].AddMixingTransform( m_LegL );
		m_Animation[ m_AnimWalk ].AddMixingTransform( m_LegR );

		m_Animation[ m_AnimIdle ].layer = 2;
		m_Animation[ m_AnimIdle ].AddMixingTransform( m_LegL );
		m_Animation[ m_AnimIdle ].AddMixingTransform( m_LegR );
	}
	
	// Update is called once per frame
	void Update () {
		
		// On the first frame m_PrePos is still the zero vector, so speed is measured from the
		// world origin. For example, moving 0.05 on x in a 0.02 s frame gives xVel 2.5, which is
		// above the default buffer of 1 and selects walk.
		Vector3 subVec = ( m_PrePos - m_ParentTrans.position ) / Time.deltaTime;
		float xVel = Mathf.Abs(subVec.x);
		float zVel = Mathf.Abs(subVec.z);
		
		// Vertical speed is ignored, so rising or falling alone keeps the idle clip.
		if( xVel < m_Buffer && zVel < m_Buffer ) {
			playAnim( m_AnimIdle );
		}
		else {
			float vel = Mathf.Abs( (( m_PrePos - m_ParentTrans.position ).magnitude) / Time.deltaTime );
			vel = Mathf.Clamp( vel, 0, 5 );
			
			playAnim( m_AnimWalk );
		}
		
		m_PrePos = m_ParentTrans.position;
	}
	
	void playAnim( string _anim ) {
		if( m_Animation != null ) {
			if( _anim == m_AnimIdle ) {
				m_Animation.Stop( m_AnimWalk );
			}
			m_Animation.Play( _anim );
		}
	}
}
