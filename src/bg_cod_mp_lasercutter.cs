/*
 * Shows the blade objects only while the arm animation named by m_AnimToCheck plays, polling once
 * per frame in a coroutine started on enable. Disabling stops the coroutine and hides every blade.
 */
using System.Collections;
using UnityEngine;

public class bg_cod_mp_lasercutter : MonoBehaviour {

	public Animation m_ArmAnimation;

	public GameObject[] m_Blades;

	private bool m_IsEnabled;
	public string m_AnimToCheck = "ChainSawAttack";

	private void OnEnable () {
		Debug.Log ("Laser Cutter enabled");

		m_IsEnabled = true;

		StartCoroutine (syncLaserBlades());
	}

	IEnumerator syncLaserBlades(){

		while(true){

			if(m_IsEnabled){

				if(m_ArmAnimation!=null){

					if(m_ArmAnimation.IsPlaying(m_AnimToCheck)){

						toggleBlades(true);

					}else{

						toggleBlades(false);

					}

				}



				yield return null;

			}

		}

	}

	void toggleBlades(bool _val){

		for(int i=0; i<m_Blades.Length; i++){

			m_Blades[i].SetActive(_val);

		}

	}

	private void OnDisable(){

		// Stopping the coroutine first keeps it from showing the blades again after they are
		// hidden below.
		StopAllCoroutines ();

		m_IsEnabled = false;
		toggleBlades (false);

	}
	
}
