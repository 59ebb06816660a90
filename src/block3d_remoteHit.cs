using UnityEngine;

/// <summary>
/// Empty placeholder; it adds nothing to the object it sits on.
/// </summary>
public class block3d_remoteHit : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
