/*
 * Spawns networked pick-ups around a position. OnRxSpawnEvent passes the position to spawnNow,
 * which rolls each SpawnableGO group's chance and creates that group's objects with
 * PhotonNetwork.Instantiate, optionally scattered on a sphere and pushed outward. In the editor,
 * ticking m_TEST_SPAWNING runs TESTSPAWN once, and it cycles through the prefabs in order rather
 * than at random.
 */
using UnityEngine;
[System.Serializable]
public class SpawnableGO{
	public string m_Name;
	public GameObject[] m_Prefabs;
	public int m_MinCount;
	public bool m_UseUnitSphere = true;
	public float m_DisFromSpawner;
	public float m_Force;
	public bool m_AddRigidbody;
	public float m_Chance;
	public Vector3 m_Offset;
	public SpawnType m_Type;
	public int TESTSPAWNIDX = 0;
}
public class block3d_ObjectSpawner : Photon.MonoBehaviour {
	/// <summary>
	/// Instance of the GameObjectSpawner
	/// </summary>
	private static block3d_ObjectSpawner m_Instance;//in case we want to use other spawns
	public SpawnableGO[] m_Spawnables;
	public bool m_JustSpawn;
	public bool m_TEST_SPAWNING;
	/// <summary>
	/// Null until Start has run; if several spawners exist, the last one to start is kept.
	/// </summary>
	public static block3d_ObjectSpawner Instance{
		get{
			return m_Instance;		
		}
	}
	// Use this for initialization
	void Start ()
	{
		m_Instance = this;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(Application.isEditor && m_TEST_SPAWNING)
		{
			//do TEST SPAWN
			m_TEST_SPAWNING = false;
			GameObject go = GameObject.FindGameObjectWithTag("Player");
			if(go != null)
			{
				TESTSPAWN(go.transform.position + (go.transform.forward * 3));	
			}
		}
	}
	void spawnNow(Vector3 _pos)
	{
		try
		{
			m_JustSpawn = false;
			foreach(SpawnableGO go in m_Spawnables)
			{
				_pos += go.m_Offset;
				// A group spawns when Random.value exceeds 1 - m_Chance: m_Chance 0.25 gives _perc
				// 0.75, so about a quarter of calls pass, while m_Chance 0 never passes.
				float _perc = 1f-go.m_Chance;
				if(UnityEngine.Random.value > _perc)
				{	
					// m_MinCount is the exact number of objects created for a group that passes
					// its roll.
					for(int i=0;i < go.m_MinCount;i++)
					{
						// The same direction sets both the offset and the velocity, so objects fly
						// outward from the centre; with the sphere off they all sit at _pos and
						// get zero velocity.
						Vector3 unit = UnityEngine.Random.onUnitSphere;
						if(!go.m_UseUnitSphere)
						{
							unit = Vector3.zero;
						}
						GameObject gobj = PhotonNetwork.Instantiate(go.m_Prefabs[Random.Range(0, go.m_Prefabs.Length)].name,(unit)*go.m_DisFromSpawner + _pos,transform.rotation, 0);
						if(go.m_AddRigidbody)
						{
							gobj.AddComponent<Rigidbody>();
						}
						if(gobj.rigidbody != null)
						{
							gobj.rigidbody.velocity = unit*go.m_Force;
						}
							
					}
				}
			}//end of for each
		}
		catch(System.NullReferenceException err)
		{
			// A null reference stops the remaining groups for this call and is only logged.
			Debug.Log("Null ref " +err.Message);
		}
	}
	public void OnRxSpawnEvent(Vector3 _pos)
	{
			spawnNow(_pos);
	}
	void TESTSPAWN(Vector3 _pos)
	{
		foreach(SpawnableGO go in m_Spawnables)
		{
			_pos += go.m_Offset;
			float _perc = 1f-go.m_Chance;
			if(UnityEngine.Random.value > _perc)
			{	
				for(int i=0;i < go.m_MinCount;i++)
				{
					Vector3 unit = UnityEngine.Random.onUnitSphere;
					if(!go.m_UseUnitSphere)
					{
						unit = Vector3.zero;
					}
					GameObject gobj = PhotonNetwork.Instantiate(go.m_Prefabs[go.TESTSPAWNIDX].name,(unit)*go.m_DisFromSpawner + _pos,transform.rotation, 0);
					if(go.m_AddRigidbody)
					{
						gobj.AddComponent<Rigidbody>();
					}
					if(gobj.rigidbody != null)
					{
						gobj.rigidbody.velocity = unit*go.m_Force;
					}
					go.TESTSPAWNIDX++;
					if(go.TESTSPAWNIDX >= go.m_Prefabs.Length)
					{
						go.TESTSPAWNIDX = 0;	
					}
				}
			}
		}
	}
}
