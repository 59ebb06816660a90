using UnityEngine;

/// <summary>
/// Shows an opponent's name label only when its renderer is in the main camera view and a ray from
/// the player towards the camera hits another object tagged Player.
/// </summary>
public class block3d_VisibilityDetection : MonoBehaviour {
	public Transform m_PlayerTransform;
	public Vector3 m_Offset;
	public GameObject m_Target;
	//Nickname above them
	public GUIText m_Lbl;
	public bool m_IsVisible;
	public bool m_MainPlayerPaused;
	// Visibility  Test
	private Plane[] planes; 
	//private cached values
	private Transform m_lblTransform;
	private Transform m_lblBGTransform;
	// Use this for initialization
	void Start () {
		setLblState(false);
	}
	void OnDestroy()
	{
	}
	void OnPlayerDied()
	{
		setLblState(false);
	}
	// Update is called once per frame
	void Update () {
		if(m_MainPlayerPaused)
		{
			setLblState(false);
			return;
		}
		if(Camera.main == null)
		{
			setLblState(false);
			return;
		}
		if(renderer.IsVisibleFrom(Camera.main))
		{
			m_IsVisible = true;
			// The ray aims one unit below the camera, from the point offset above the tracked
			// player.
			Vector3 _rayDir = Camera.main.gameObject.transform.position - (Vector3.up)- (m_PlayerTransform.position + m_Offset);
			float _rayDis = _rayDir.magnitude;
			Vector3 _rayDirNormalized = _rayDir/_rayDis;
			RaycastHit hit;//raycast for seeing if what we are hitting is a player or not
			if(Physics.Raycast((m_PlayerTransform.position + m_Offset), _rayDirNormalized,out hit))
			{
				string _goName = hit.collider.gameObject.name;
				//we make sure the object is a player and not any other
				if((m_Target == null || _goName != m_Target.name) && hit.collider.gameObject.tag == "Player" && Camera.main != null && m_Lbl != null)
				{
					// Viewport coordinates go straight to the label position, since GUIText is
					// placed in 0..1 screen space.
					setLblPos(Camera.main.WorldToViewportPoint (m_PlayerTransform.position + m_Offset));
					if(m_Target != null)
					{//we want to turn it only when we do have a player
						setLblState(true);
						m_Lbl.text = m_Target.name;
						return;
					}
				}
			}
			// Reached when the ray misses or hits something other than another player, so the
			// label hides.
			m_IsVisible = false;
			setLblState(false);
		}
		else
		{
			m_IsVisible = false;
			setLblState(false);
		}
	}
	void OnBecameVisible() {
	}
	void OnBecameInvisible() {
	}
	void OnDrawGizmos() {
		Gizmos.color = Color.yellow;
		if(m_PlayerTransform != null)
		{
			Gizmos.DrawSphere(m_PlayerTransform.position + m_Offset,1);
		}
	}
	void setLblState(bool _val)
	{
		if(m_Lbl != null){
			m_Lbl.enabled = _val;
		}
	}
	void setLblPos(Vector3 _pos)
	{
		if(m_lblTransform == null && m_Lbl != null){
			m_lblTransform = m_Lbl.gameObject.transform;
		}
		m_lblTransform.position = _pos;
	}
}
