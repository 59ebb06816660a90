using UnityEngine;
using System.Collections;

public class block3d_ragdoll : MonoBehaviour {

	public GameObject m_Cam;			// spectator camera for dead players
	public GameObject m_fade;			// the fadeout texture (2d plane with the cameras texture)
	public GameObject m_Chest;			// raggdoll bind
	public float m_Force;				// the amount of force used to launch the ragdoll into the air on respawn
	public Texture2D m_cameraTexture;	// the texture that is applied to the fadeout plane

	public void SleepRagdoll(float _sleeptime)
	{
		if(m_Chest != null)
		{
			// Pushes once along the chest's own up axis. The chest needs a Rigidbody.
			m_Chest.rigidbody.AddForce (m_Chest.transform.up * m_Force);
		}

		StartCoroutine (sleepRigidbody (_sleeptime));
	}

	IEnumerator sleepRigidbody(float _sleeptime)
	{
		yield return new WaitForSeconds (_sleeptime);

		//set all the bind kinematic to true (freeze)

		try
		{
			// Uses the root, so every rigidbody in the whole hierarchy is frozen, not just those
			// under this object.
			Rigidbody[] rb = transform.root.GetComponentsInChildren<Rigidbody>();
			
			foreach(Rigidbody r in rb)
			{
				r.isKinematic = true;
			}
		}
		catch (System.NullReferenceException nullref)
		{
			Debug.Log("block3d_ragdoll->sleepRigidbody "+nullref.Message);
		}

		// Runs even if freezing threw, so the ragdoll is always removed.
		explode ();
	}

	void explode()
	{
		try
		{
			if(m_fade != null)
				Destroy(m_fade);

			Destroy(gameObject);
		}
		catch (System.NullReferenceException nullref)
		{
			Debug.Log("block3d_ragdoll->explode "+nullref.Message);
		}
	}

	public void SetCamOn(bool _spawnCubes)
	{
		if(m_Cam != null)
		{
			m_Cam.SetActive(true);   //spectator camera for where we died to watch our raggdoll rotate over us
		}
		else
		{
			Debug.Log("m_Cam is null");
		}

		fadeOut ();
	}

	void fadeOut()
	{
		try
		{
			// The returned fade object is kept so explode can remove it along with the ragdoll.
			m_fade = iTween.CameraFadeAdd (m_cameraTexture, 200); // this is the bright shinny texture (2d plane with the cameras texture)
			iTween.CameraFadeFrom (0, 0);
			// Starts fully transparent at once, then fades to opaque over 3 seconds.
			iTween.CameraFadeTo (1, 3);
		}
		catch (System.NullReferenceException nullref)
		{
			Debug.Log("block3d_ragdoll->fadeOut "+nullref.Message);
		}
	}
}
