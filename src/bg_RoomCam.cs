/*
 * Keeps this camera active only while joined to a Photon room and registers it with the main menu.
 * With a nonzero animation offset, it swings to and fro around its start rotation and pauses
 * between swings.
 */
using UnityEngine;

public class bg_RoomCam : MonoBehaviour
{
	private Vector3 m_CamStartRot;
	public Vector3 m_CamAnimationRot;
	public float m_CamAnimationSpeed;
	public float m_CamAnimationIdleTime;
	private float m_RotToggle = 1f;

	// Use this for initialization
	private void Start()
	{
		m_CamStartRot = transform.localEulerAngles;

		var tmp = gameObject.GetComponent<AudioListener>();
		if (tmp != null)
		{
		}

		if (PhotonNetwork.connectionStateDetailed == PeerState.Joined)
		{
			photon_mainmenu.Instance.SetRoomCamera(gameObject);
		}
		else
		{
			gameObject.SetActive(false);
		}

		if (m_CamAnimationRot != Vector3.zero)
		{
			doRotAnim();
		}
	}

	private void doRotAnim()
	{
		iTween.RotateTo(gameObject, iTween.Hash("rotation", m_CamStartRot + m_CamAnimationRot*m_RotToggle, "time", m_CamAnimationSpeed, "islocal", true, "oncomplete", "onrotdone"));
		// Flipping the sign alternates the targets: an offset of (0,30,0) gives start+30, then
		// start-30, then start+30 again.
		m_RotToggle *= -1f;
	}

	private void onrotdone()
	{
		Debug.Log("Rotation done");
		Invoke("doRotAnim", m_CamAnimationIdleTime);
	}
}
