/*
 * Checks networked gameplay objects from two sides: copies the local client instantiates, and
 * copies owned by a fake remote player named "Bob". Sync writes the owner's state into a writing
 * PhotonStream and feeds those bytes to the remote copy's reading stream. Each stream check is
 * therefore one owner-to-remote update with no network in between. RPCs are sent to all and are
 * expected to apply within the call, so their effects are asserted straight after.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class SyncTests : GameTest
{
	/// <summary>
	/// Receives GotNewWeapon through SendMessage and keeps the weapon names in the order they
	/// arrive.
	/// </summary>
	class Got : MonoBehaviour { public List<string> w = new List<string>(); void GotNewWeapon(string s) { w.Add(s); } }

	/// <summary>
	/// Instantiated by the local player, so its PhotonView is mine.
	/// </summary>
	static GameObject Mine(string prefab) { return PhotonNetwork.Instantiate(prefab, Vector3.zero, Quaternion.identity, 0); }
	/// <summary>
	/// Each call adds a new player named Bob and instantiates the prefab for it at (1, 1, 1),
	/// giving a copy the local client does not own.
	/// </summary>
	static GameObject Other(string prefab) { return Host.InstantiateAs(Host.AddPlayer("Bob"), prefab, Vector3.one, Quaternion.identity); }
	static AudioSource Sfx(GameObject go, string clip) { AudioSource a = go.AddComponent<AudioSource>(); a.clip = new AudioClip(clip); return a; }
	static Animation Anim(GameObject go, params string[] clips) { Animation a = go.AddComponent<Animation>(); foreach (string c in clips) a.AddClip(new AnimationClip(), c); return a; }
	/// <summary>
	/// dynamic lets any component with OnPhotonSerializeView be passed in. The owner writes, and
	/// the remote reads the same bytes in the same order.
	/// </summary>
	static void Sync(dynamic owner, dynamic remote) { PhotonStream w = new PhotonStream(true, null); owner.OnPhotonSerializeView(w, null); remote.OnPhotonSerializeView(new PhotonStream(false, w.ToArray()), null); }

	[Fact]
	public void PickUpGrantsWeaponsOnTheOwnerOnly()
	{
		InRoom();
		// The Cubes count is set before spawning so the pickup can show it.
		PhotonNetwork.player.SetCustomProperties(new Hashtable { { "Cubes", 7 } });
		photon_mainmenu.Instance.SpawnPlayer();
		GameObject me = Find<block3d_photonPlayerSync>().gameObject;
		block3d_PlayerPickUp pick = me.GetComponentInChildren<block3d_PlayerPickUp>();
		pick.m_Cubetxt = Scenes.Text("cubes", "", 0, 0);
		Got got = me.AddComponent<Got>();
		List<GameObject> items = new List<GameObject> { Mine("collect_cube") };
		// The four extra pickups are plain objects with a PhotonView, a collider and a blank
		// m_PrefName; only their names differ.
		Host.Build(() => { foreach (string n in new[] { "PickUp_SilverCube", "PickUp_RPG", "PickUp_Gun", "PickUp_LazerGun" }) { GameObject p = Scenes.Go(n); p.AddComponent<PhotonView>(); p.AddComponent<Collider>(); p.AddComponent<block3d_pickup_obj>().m_PrefName = ""; items.Add(p); } });
		Host.Frame(2);
		Assert.Equal("7", pick.m_Cubetxt.text);
		foreach (GameObject p in items) pick.SendMessage("OnTriggerEnter", p.collider);
		// One trigger per item gives one weapon name, in order: the cube gives COLOR, followed by
		// SILVERCUBE, RPG, PISTOL and LAZER.
		Assert.Equal(new[] { "COLOR", "SILVERCUBE", "RPG", "PISTOL", "LAZER" }, got.w);
		Host.Frame(2);
		// Collected items are destroyed within two frames.
		Assert.All(items, p => Assert.True(p == null));

		GameObject other = Other("Player"), cube = Mine("collect_cube");
		got = other.AddComponent<Got>();
		// A trigger on Bob's player copy grants nothing and leaves the cube in place, so only the
		// owner collects.
		other.GetComponentInChildren<block3d_PlayerPickUp>().SendMessage("OnTriggerEnter", cube.collider);
		Host.Frame(2);
		Assert.True(got.w.Count == 0 && cube != null);
		NoErrors();
	}

	[Fact]
	public void PickupObjHidesWithoutItsKeyBobsExpiresAndFollowsTheStream()
	{
		// The prefab hides its mesh and trigger unless the preference named by m_PrefName is set.
		// It also removes itself m_DestroyAfterSecs after spawning.
		Host.Prefab(() => { GameObject p = Scenes.Go("PickUp_RPG"); p.AddComponent<PhotonView>(); p.AddComponent<Collider>(); Scenes.Go("mesh", p.transform); block3d_pickup_obj o = p.AddComponent<block3d_pickup_obj>(); o.m_PrefName = "RPG"; o.m_DestroyAfterSecs = 2; return p; });
		InRoom();
		GameObject other = Other("PickUp_RPG");
		Host.Frame();
		// Bob's copy is built before "RPG" is saved, so it loses its mesh child and its collider
		// stays off.
		Assert.True(!other.collider.enabled && other.transform.childCount == 0);
		PlayerPrefs.SetInt("RPG", 1);
		GameObject mine = Mine("PickUp_RPG");
		Host.Wait(0.5f);
		Assert.True(mine.collider.enabled && mine.transform.childCount == 1);
		Assert.InRange(mine.transform.position.y, 0.1f, 1f);
		// After half a second the pickup has bobbed upward and turned 45 degrees about y.
		Assert.Equal(45, mine.transform.eulerAngles.y, 1);
		Sync(mine.GetComponent<block3d_pickup_obj>(), other.GetComponent<block3d_pickup_obj>());
		Host.Frame();
		// One stream update plus one frame moves Bob's copy only part of the way from x 1 toward
		// the owner's 0, to 0.84. Its yaw eases into the 5 to 10 degree range instead of jumping
		// to 45.
		Assert.Equal(0.84f, other.transform.position.x, 3);
		Assert.InRange(other.transform.eulerAngles.y, 5, 10);
		Host.Wait(1.5f);
		// Two seconds after spawning, the owned pickup is gone and has logged its destroy.
		Assert.True(mine == null);
		Assert.True(Logged("block3d_pickup_obj->DestroyMe start"));
		NoErrors();
	}

	[Fact]
	public void CollectCubeColourExpiryPopAndUses()
	{
		InRoom();
		GameObject cube = Mine("collect_cube"), other = Other("collect_cube"), plain = Mine("collect_cube");
		block3d_CollectableCube c = cube.GetComponent<block3d_CollectableCube>();
		c.m_IsPopCorn = true;
		// Popcorn mode with a zero m_DestroyAfter is checked below through the cube's upward
		// velocity and its removal on use.
		c.m_DestroyAfter = Vector2.zero;
		Host.Frame();
		Color col = cube.renderer.material.color;
		Assert.Contains(col, c.m_Colrs);
		// A copy owned by Bob is a trigger and has no rigidbody.
		Assert.True(other.collider.isTrigger && other.rigidbody == null);
		block3d_CollectableCube r = other.GetComponent<block3d_CollectableCube>();
		Sync(c, r);
		Assert.Equal(col, other.renderer.material.color);
		// Replacing the remote palette and syncing again, then sending index 3 (past the end of
		// the three colours), still leaves the colour from the first sync.
		r.m_Colrs = new[] { Color.black, Color.black, Color.black };
		Sync(c, r);
		other.GetComponent<PhotonView>().RPC("RPC_SetColorIdx", PhotonTargets.All, 3);
		Assert.Equal(col, other.renderer.material.color);
		Host.Wait(3);
		// Three seconds later the popcorn cube moves upward at about 4 units per second.
		Assert.InRange(cube.rigidbody.velocity.y, 3.5f, 4.5f);
		c.OnUsed();
		// OnUsed hides the cube at once, and it is destroyed within two frames.
		Assert.False(cube.collider.enabled || cube.renderer.enabled);
		Host.Frame(2);
		Assert.True(cube == null);
		Host.Wait(3.8f);
		// Counting every earlier wait, the plain cube is still alive about 6.8 seconds after
		// spawning and gone by about 13 seconds.
		Assert.True(plain != null);
		Host.Wait(6.2f);
		Assert.True(plain == null);
		NoErrors();
	}

	[Fact]
	public void PlayerSetsItselfUpAndItsRemoteCopyFollowsStreamAndRpcs()
	{
		InRoom();
		PhotonNetwork.player.name = "Ann";
		// Skin 1 is expected to paint the local body blue.
		PlayerPrefs.SetInt("PlayerSkin", 1);
		photon_mainmenu.Instance.SpawnPlayer();
		block3d_photonPlayerSync s = Find<block3d_photonPlayerSync>();
		GameObject other = Other("Player");
		block3d_photonPlayerSync r = other.GetComponent<block3d_photonPlayerSync>();
		s.m_LocalPlayerStuff.AddComponent<Renderer>();
		s.m_LocalArmAnimation = Anim(s.gameObject, "Saw");
		s.m_LocalChainsawSFX = Sfx(s.gameObject, "saw");
		s.m_LocalKnifeSFX = Sfx(s.gameObject, "knife");
		r.m_RemoteArmAnimation = Anim(other, "Saw");
		r.m_RemoteChainsawSFX = Sfx(other, "saw");
		r.m_RemoteKnifeSFX = Sfx(other, "knife");
		r.m_RemoteChainsaw = other;
		r.m_RemoteGunSounds = new[] { Sfx(other, "shot") };
		Host.Frame(2);
		// On the owner, the remote body and name text are removed, and the camera, collector,
		// mouse look and controller are on, while the remote head script is off.
		Assert.True(s.m_RemoteCharacter == null && s.m_txtMyName == null && s.m_LocalCam.activeSelf && s.m_Collector.activeSelf);
		Assert.True(s.m_MouseLook.enabled && s.m_CC.enabled && !s.m_RemoteHeadScript.enabled);
		Assert.Equal("Ann", s.name);
		Assert.Equal(Color.blue, s.m_LocalPlayerStuff.renderer.material.color);
		// Spawning logs the first weapon swap and draws a spawn message with the player's name.
		Assert.True(Logged("Swap weapon 0") && Drew("Ann Spawned"));
		Assert.Equal("Enemy", other.tag);
		Assert.True(r.m_RemoteCharacter.activeSelf && r.m_LocalCam == null && r.m_Collector == null);
		// Bob's copy is tagged Enemy, keeps only its remote body, and has no camera, collector,
		// movement or look components.
		Assert.True(other.GetComponent<MouseLook>() == null && other.GetComponent<FPSInputController>() == null && other.GetComponent<CharacterMotor>() == null);

		s.transform.position = new Vector3(1, 2, 3);
		s.transform.rotation = Quaternion.Euler(0, 90, 0);
		s.m_LocalCam.transform.localEulerAngles = new Vector3(30, 0, 0);
		s.m_LocalArmAnimation.Play("Saw");
		s.m_LocalChainsawSFX.Play();
		s.m_HitScript.m_Currenthp = 7;
		// The knife sound is started only on the remote, so the sync is expected to stop it to
		// match the owner.
		r.m_RemoteKnifeSFX.Play();
		Sync(s, r);
		Assert.Equal(new Vector3(1, 2, 3), other.transform.position);
		Assert.Equal(90, other.transform.eulerAngles.y, 3);
		// The camera's 30-degree pitch reaches the remote head as m_HeadRotX.
		Assert.Equal(30, r.m_RemoteHeadScript.m_HeadRotX, 3);
		Assert.True(r.m_RemoteArmAnimation.IsPlaying("Saw") && r.m_RemoteChainsawSFX.isPlaying && !r.m_RemoteKnifeSFX.isPlaying);
		Assert.Equal(7, r.m_HitScript.m_Currenthp);

		PhotonView v = other.GetComponent<PhotonView>();
		v.RPC("RPC_SetName", PhotonTargets.All, "Bob");
		v.RPC("RPC_SetSkin", PhotonTargets.All, 1);
		// Skin 1 followed by skin 2 is expected to leave both the body and the ragdoll blue.
		v.RPC("RPC_SetSkin", PhotonTargets.All, 2);
		// Weapon 1 becomes the only active weapon in the remote weapon manager.
		v.RPC("PRC_SetWeapon", PhotonTargets.All, 1);
		// PlaySfx with "shot" plays the remote gun sound whose clip has that name.
		v.RPC("PlaySfx", PhotonTargets.All, "shot");
		Assert.Equal("Bob", other.name);
		Assert.Equal(Color.blue, r.m_RemotePlayerStuff.renderer.material.color);
		Assert.Equal(Color.blue, r.m_RemoteRagdollPlayerStuff.renderer.material.color);
		Assert.True(r.m_RemoteWeaponManager.m_Weapons[1].activeSelf && !r.m_RemoteWeaponManager.m_Weapons[0].activeSelf);
		Assert.Contains("shot", Host.Sounds);
		NoErrors();
	}

	[Fact]
	public void HeadHandWalkAndBladesFollowWhatPlays()
	{
		GameObject head = null, hand = null, avatar = null, blade = null;
		Animation body = null, arm = null;
		bg_cod_mp_lasercutter saw = null;
		Host.Build(() =>
		{
			block3d_remoteHeadRot h = Scenes.Go("remote").AddComponent<block3d_remoteHeadRot>();
			h.m_RemoteHead = head = Scenes.Go("head", h.transform);
			h.m_RemoteHand = hand = Scenes.Go("hand", h.transform);
			// The head angle is m_HeadRotX plus m_HeadOffset, 20 + 10 = 30; the hand angle is 20 -
			// 5 = 15.
			h.m_HeadRotX = 20; h.m_HeadOffset = 10; h.m_HandOffset = -5; h.m_TweenSpeed = 0.02f;
			avatar = Scenes.Go("avatar");
			body = Anim(Scenes.Go("mesh", avatar.transform), "idle", "walk", "wave");
			bg_AnimationSync a = body.gameObject.AddComponent<bg_AnimationSync>();
			a.m_LegL = Scenes.Go("legL", body.transform).transform;
			a.m_LegR = Scenes.Go("legR", body.transform).transform;
			arm = Anim(Scenes.Go("arm"), "idle", "ChainSawAttack");
			saw = Scenes.Go("saw").AddComponent<bg_cod_mp_lasercutter>();
			saw.m_ArmAnimation = arm;
			saw.m_Blades = new[] { blade = Scenes.Go("blade", saw.transform) };
		});
		Host.Frame();
		Assert.Equal(30, head.transform.localEulerAngles.z, 3);
		Assert.Equal(15, hand.transform.localEulerAngles.z, 3);
		Assert.True(body.IsPlaying("idle"));
		body.Play("wave");
		// Moving the avatar switches the body to walk for that frame. Once it stops moving, the
		// body returns to idle, and the wave clip started alongside keeps playing.
		avatar.transform.position = new Vector3(0.1f, 0, 0);
		Host.Frame();
		Assert.True(body.IsPlaying("walk"));
		Host.Frame();
		Assert.True(body.IsPlaying("idle") && !body.IsPlaying("walk") && body.IsPlaying("wave"));

		// Blades show only while the arm plays ChainSawAttack, and they are switched off when the
		// saw script is disabled.
		Assert.False(blade.activeSelf);
		arm.Play("ChainSawAttack");
		Host.Frame();
		Assert.True(blade.activeSelf);
		arm.Play("idle");
		Host.Frame();
		Assert.False(blade.activeSelf);
		arm.Play("ChainSawAttack");
		Host.Frame();
		saw.enabled = false;
		Host.Frame();
		Assert.False(blade.activeSelf);
		NoErrors();
	}
}
