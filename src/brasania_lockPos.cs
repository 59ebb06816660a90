/*
 * Detaches its object to the world origin in Awake. Then, in Start, it moves each listed object to
 * its stored X and Y while keeping that object's own Z.
 */
using UnityEngine;

[System.Serializable]
public class REPOS_GAMEOBJECT {
	public GameObject GO;
	public Vector2 Pos;
}


public class brasania_lockPos : MonoBehaviour
{
	public System.Collections.Generic.List<REPOS_GAMEOBJECT> m_reposGos;
	
	void Awake() {
		transform.parent = null;
		transform.position = Vector3.zero;
		transform.rotation = Quaternion.identity;
	}
	
	void Start() {
		foreach(REPOS_GAMEOBJECT _repos in m_reposGos) {
			_repos.GO.transform.position = new Vector3(_repos.Pos.x,_repos.Pos.y,_repos.GO.transform.position.z);
		}
	}

	void LateUpdate () {
		
	}//end update
}
