/*
 * Sets up a networked player and keeps its copies in sync. Start splits on photonView.isMine. The
 * owner keeps its camera, controls and touch pads, drops the remote model, and announces its name,
 * skin, first weapon and spawn through buffered RPCs and chat. Remote copies keep the remote
 * model, get the Enemy tag and lose the local input components. OnPhotonSerializeView streams
 * pose, camera pitch, arm animation, chainsaw and knife sound states and health from the owner,
 * and Update eases each copy toward the received pose. Instance points at the last started copy.
 */
using UnityEngine;


public class block3d_photonPlayerSync : Photon.MonoBehaviour
{
	
	private static block3d_photonPlayerSync m_Instance = null;
	public static block3d_photonPlayerSync Instance
    {
        get
        {
            return m_Instance;
        }
    }
	/// <summary>
	/// Scales the per-frame lerp toward the received pose: at 8 and 60 fps each frame covers about
	/// 13% of the remaining gap.
	/// </summary>
	public int m_SyncSpeed = 8;
	public GameObject m_RemoteCharacter = null;
	public GameObject m_TouchPads = null;
	public GameObject m_LocalCam = null;
	public GameObject m_Collector = null;
	public GameObject m_txtMyName = null;
	
	public MonoBehaviour m_FPSInputController = null;
	public CharacterMotor m_CharacterMotor = null;
	public CharacterController m_CC = null;
	public MonoBehaviour m_FirstPersonControlCustom = null;
	public MonoBehaviour m_PlayerController = null;
	public MouseLook m_MouseLook = null;

	public Animation m_LocalArmAnimation = null;
	public Animation m_RemoteArmAnimation = null;

	public brasania_weaponManager m_RemoteWeaponManager = null;
	
	public Material[] m_Skins = null;
	
	public GameObject m_LocalPlayerStuff = null;
	public GameObject m_RemotePlayerStuff = null;
	public GameObject m_RemoteRagdollPlayerStuff = null;
	
	public block3d_remoteHeadRot m_RemoteHeadScript = null;
	
	public AudioSource m_LocalChainsawSFX = null;
	public AudioSource m_RemoteChainsawSFX = null;

	public AudioSource m_LocalKnifeSFX = null;
	public AudioSource m_RemoteKnifeSFX = null;
	
	public GameObject m_RemoteChainsaw = null;
	
	public brasania_PhotonHit m_HitScript = null;
	
	public AudioSource[] m_LocalGunSounds;
	public AudioSource[] m_RemoteGunSounds;
	
	private AudioSource m_SFXSource = null;
	private Vector3 m_PosOnClients = Vector3.zero;
	private Quaternion m_RotOnClients = Quaternion.identity;
	
	/// <summary>
	/// Set by the first received update, which snaps the copy into place instead of easing it from
	/// the spawn point.
	/// </summary>
	private bool m_firstUpdate = false;
	
	// Use this for initialization
	void Start ()
	{
		m_Instance = this;

		if (photonView.isMine)
		{
			Destroy(m_RemoteCharacter);
			
			if (Application.platform == RuntimePlatform.Android ||
				Application.platform == RuntimePlatform.IPhonePlayer ||
				Application.platform == RuntimePlatform.WP8Player)
			{
				m_TouchPads.SetActive(true);
			}			
			m_LocalCam.SetActive(true);
			m_Collector.SetActive(true);
			
			Destroy(m_txtMyName);

			gameObject.GetComponent<CharacterController>().enabled = true;
			gameObject.SendMessage("EnableComps",true,SendMessageOptions.DontRequireReceiver);
			
			if (Application.isEditor ||  Application.isWebPlayer || Application.platform==RuntimePlatform.WindowsPlayer)
			{
				m_LocalCam.GetComponent<MouseLook>().enabled = true;
				gameObject.GetComponent<FPSInputController>().enabled = true;
				gameObject.GetComponent<MouseLook>().enabled = true;
				gameObject.GetComponent<CharacterMotor>().enabled = true;
			}
			gameObject.GetComponent<AudioSource>().enabled = true;
			gameObject.GetComponent<block3d_remoteHeadRot>().enabled = false;
			// Names the object after the network player, adding _E in the editor, and this name is
			// sent to the other clients below.
			name = string.Format("{0}", PhotonNetwork.player.name);
			if (Application.isEditor)
			{
				name += "_E";
			}
						
			if (PlayerPrefs.HasKey("PlayerSkin"))
			{
				int skinIdx = PlayerPrefs.GetInt("PlayerSkin");
				// The stored skin index picks the local material and is sent buffered, so players
				// who join later also receive it.
				m_LocalPlayerStuff.renderer.material = m_Skins[skinIdx];

				this.photonView.RPC("RPC_SetSkin", PhotonTargets.OthersBuffered, skinIdx);
			}
			

			this.photonView.RPC("RPC_SetName", PhotonTargets.OthersBuffered, name);
			
			OnSwapWeapon(0);
			
			
			// Needs block3d_mp_ChatSystem.Instance, which that component sets in its Start.
			block3d_mp_ChatSystem.Instance.OnRxChatMsg(name + " Spawned");
		}
		else
		{
			m_RemoteCharacter.SetActive(true);
			
			Destroy(m_TouchPads);
			Destroy(m_LocalCam);
			Destroy(m_Collector);

			m_SFXSource = gameObject.AddComponent<AudioSource>();
			m_SFXSource.playOnAwake = false;
			
			
			gameObject.tag = "Enemy";
			
			Destroy(m_FPSInputController);
			Destroy(m_CharacterMotor);
			Destroy(m_FirstPersonControlCustom);
			Destroy(m_PlayerController);
			Destroy(m_MouseLook);
								
		}
	}
	
	
	// Update is called once per frame
	void Update ()
	{
		if (! PhotonNetwork.connected) 
		{ 
		}
		else if (!photonView.isMine)  
		{
			//Non Local Player here
			if (m_PosOnClients != Vector3.zero) 
			{
				// Runs only once a non-zero position has arrived, so a copy is not pulled to the
				// origin before its first update.
				transform.position = Vector3.Lerp(transform.position,m_PosOnClients, Time.deltaTime * m_SyncSpeed);
			}
			else
			{
				Debug.Log("!!! Delete !!!");
			}
			
			if (m_RotOnClients != Quaternion.identity)
			{
				// An identity rotation is likewise treated as not yet received.
				transform.rotation = Quaternion.Lerp(transform.rotation, m_RotOnClients, Time.deltaTime * m_SyncSpeed);
			}
		}
		else
		{
			//Local Player here
		}
	}
	
	public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		if (stream.isWriting) 
		{
			//Local Player Here
			stream.SendNext(transform.position);
			// Values are read back in the order they are written. The chainsaw and knife flags are
			// written only when those sources are set, so the owner and its copies need the same
			// setup for the values to line up.
			stream.SendNext(transform.rotation);
			stream.SendNext(m_LocalCam.transform.eulerAngles.x);
			
			string armAnimPlaying = string.Empty;
			if (m_LocalArmAnimation)
			{
				// Sends the first enabled arm animation state, or an empty string when none is
				// playing.
				foreach(AnimationState state in m_LocalArmAnimation)
				{
					if (state.enabled)
					{
						armAnimPlaying = state.name;
						break;
					}
				}
			}
			stream.SendNext(armAnimPlaying);
			//Chainsaw SFX
			if (m_LocalChainsawSFX)
			{
				stream.SendNext(m_LocalChainsawSFX.isPlaying);
			}
			
			if (m_LocalKnifeSFX)
			{
				stream.SendNext(m_LocalKnifeSFX.isPlaying);
			}
			
			stream.SendNext(m_HitScript.m_Currenthp);
		}	
		else 
		{
			//For other players players here
			m_PosOnClients = (Vector3) stream.ReceiveNext();
			m_RotOnClients = (Quaternion) stream.ReceiveNext();
			
			if (!m_firstUpdate)
			{
				m_firstUpdate = true;
				transform.position = m_PosOnClients;
				transform.rotation = m_RotOnClients;
			}

			if (m_RemoteHeadScript)
			{
				m_RemoteHeadScript.m_HeadRotX = (float) stream.ReceiveNext();
			}
			
			string animName = (string) stream.ReceiveNext();
			if (animName != string.Empty)
			{
				if (m_RemoteArmAnimation)
				{
					m_RemoteArmAnimation.CrossFade(animName);	
				}
			}
			
			
			if (m_RemoteChainsawSFX)
			{
				// Passes the flag to the remote chainsaw model and starts or stops its sound,
				// provided that source is enabled.
				bool b = (bool) stream.ReceiveNext();
				m_RemoteChainsaw.SendMessage("PlayAnim",b,SendMessageOptions.DontRequireReceiver);
				if (b && m_RemoteChainsawSFX.enabled)
				{
					m_RemoteChainsawSFX.Play();
				}
				else if (m_RemoteChainsawSFX.enabled)
				{
					m_RemoteChainsawSFX.Stop();
				}
			}
			
			if (m_RemoteKnifeSFX)
			{
				bool b = (bool) stream.ReceiveNext();
				
				if (b && m_RemoteKnifeSFX.enabled)
				{
					m_RemoteKnifeSFX.Play();
				}
				else if (m_RemoteKnifeSFX.enabled)
				{
					m_RemoteKnifeSFX.Stop();
				}	
			}
			
			// Health is the last value in the stream and is copied into the hit script on every
			// update.
			m_HitScript.m_Currenthp = (float) stream.ReceiveNext();
		}
	}
	
	public void OnPlaySfx(string _sfxName)
	{
		// Sent only to other clients, which look the name up among their remote gun sounds.
		this.photonView.RPC("PlaySfx", PhotonTargets.Others, _sfxName);
	}
	
	public void OnSwapWeapon(int _idx)
	{
		Debug.Log("Swap weapon " + _idx);
		// Buffered, so players joining later replay the swaps and end on the current weapon.
		this.photonView.RPC("PRC_SetWeapon", PhotonTargets.OthersBuffered, _idx);
	}
	
	
	[RPC]
	void PRC_SetWeapon(int _idx)
	{
		Debug.Log(name + " RPC Swap weapon " + _idx);
		m_RemoteWeaponManager.SwapWeapon(_idx);
	}
	
	[RPC]
	void RPC_SetName(string _name)
	{
		name = _name;
	}
	
	[RPC]
	void RPC_SetSkin( int _skinIdx)
	{
		// Missing skins and out-of-range indexes are ignored rather than throwing.
		if (m_Skins == null || _skinIdx < 0 || _skinIdx >= m_Skins.Length)
		{
			return;
		}
		m_RemotePlayerStuff.renderer.material = m_Skins[_skinIdx];
		m_RemoteRagdollPlayerStuff.renderer.material = m_Skins[_skinIdx];
	}
	
	[RPC]
	void PlaySfx(string _sfx,PhotonMessageInfo _info)
	{
		// Plays every active, enabled remote gun sound whose clip name matches the received name.
		foreach(AudioSource a in m_RemoteGunSounds)
		{
			if (a!=  null && a.gameObject.activeSelf)
			{
				if (a.clip.name == _sfx)
				{
					Debug.Log(_sfx + " " + a.clip.name);
					
					if (a.enabled && a.gameObject.activeSelf)
					{
						a.Play();
					}
				}
			}
		}
	}
	
}
