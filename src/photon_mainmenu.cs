using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The menu's controller: keeps what a room's level registers (level, room camera, spawn points),
/// spawns the local player and shows the loading and death texts.
/// </summary>
public class photon_mainmenu : MonoBehaviour
{
	private static photon_mainmenu m_Instance = null;
	public static photon_mainmenu Instance
	{
		get
		{
			return m_Instance;
		}
	}

	public GameObject m_PlayerPFB;
	public GUIText m_txtLoading;
	public GUIText m_txtKilledBy;

	private photon_level m_CurrentLevel;
	private GameObject m_RoomCamera;
	private List<bg_Spawnpoint> m_SpawnPoints = new List<bg_Spawnpoint>();
	private GameObject m_Player;

	private void Awake()
	{
		m_Instance = this;
	}

	public void OnJoinRoomName()
	{
		m_txtLoading.enabled = true;
	}

	public void SetStateToJoinedRoom()
	{
		m_txtLoading.enabled = false;
	}

	private void OnPhotonJoinRoomFailed()
	{
		m_txtLoading.enabled = false;
	}

	public void SetCurrentLevel(photon_level _level)
	{
		m_CurrentLevel = _level;
	}

	public void SetRoomCamera(GameObject _cam)
	{
		m_RoomCamera = _cam;
	}

	public void AddSpawnPoint(bg_Spawnpoint _spawnPoint)
	{
		m_SpawnPoints.Add(_spawnPoint);
	}

	/// <summary>
	/// Spawns the local player at the first free spawn point; reached from the level's spawn button.
	/// </summary>
	public void SpawnPlayer()
	{
		if (m_Player)
		{
			return;
		}
		foreach (bg_Spawnpoint sp in m_SpawnPoints)
		{
			if (sp.CanSpawn())
			{
				m_Player = PhotonNetwork.Instantiate(m_PlayerPFB.name, sp.transform.position, sp.transform.rotation, 0);
				m_txtKilledBy.enabled = false;
				if (m_RoomCamera != null)
				{
					m_RoomCamera.SetActive(false);
				}
				if (block3d_mp_ChatSystem.Instance != null)
				{
					block3d_mp_ChatSystem.Instance.SendMessage("OnPlayerSpawned");
				}
				return;
			}
		}
	}

	public void OnGotKilled(string _killer)
	{
		m_txtKilledBy.text = "Killed by " + _killer;
		m_txtKilledBy.enabled = true;
	}

	public void OnDeath()
	{
		if (m_Player != null)
		{
			PhotonNetwork.Destroy(m_Player);
		}
		if (m_RoomCamera != null)
		{
			m_RoomCamera.SetActive(true);
		}
	}

	private void OnLeftRoom()
	{
		if (m_CurrentLevel != null)
		{
			m_CurrentLevel.OnPhotonLevelEnded();
		}
		m_CurrentLevel = null;
		m_txtKilledBy.enabled = false;
		m_RoomCamera = null;
		m_SpawnPoints.Clear();
	}
}
