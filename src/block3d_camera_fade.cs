/*
 * Draws an iTween camera fade texture over the screen. Start runs fadeOut, which brings the cover
 * to full opacity over three seconds; fadeIn clears it over one second.
 */
using UnityEngine;

public class block3d_camera_fade : MonoBehaviour
{
	public Texture2D m_cameraTexture;
	
	// Use this for initialization
	void Start ()
	{
		fadeOut();
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	void fadeIn()
	{
		iTween.CameraFadeAdd(m_cameraTexture,200);
        iTween.CameraFadeFrom(1,0);
        iTween.CameraFadeTo(0,1);
	}
	
	void fadeOut()
	{
		iTween.CameraFadeAdd(m_cameraTexture,200);
        iTween.CameraFadeFrom(0,0);
        iTween.CameraFadeTo(1,3);
	}
}
