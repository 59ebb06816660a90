/*
 * Exercises combat: damage and death of the local player, hits on a remote copy, the ragdoll, chat
 * visibility, ranged weapons, projectiles and debris, the object spawner and the HP display. Setup
 * enters a room, spawns the local player and fills me, cam and hit, then adds a second player "A"
 * whose kills are scored. Arm reads me, so it must follow Setup; it builds the prefabs and fills
 * bullet. Each test then calls game methods or sends messages, and advances time with Host.Frame
 * or Host.Wait before asserting on the resulting state.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using H = System.Collections.Hashtable;

public class CombatTests : GameTest
{
	/// <summary>
	/// Passed as "realvec" by Ht. The assertions expect every fired projectile's rigidbody velocity
	/// to equal this (0, 0, 50) rather than the "velocity" entry, Vector3.forward.
	/// </summary>
	static readonly Vector3 V = new Vector3(0, 0, 50);
	/// <summary>
	/// me, cam and hit are set by Setup. bullet is set by Arm and used only as the gun's projectile
	/// prefab in the weapon test.
	/// </summary>
	GameObject me, cam, bullet;
	brasania_PhotonHit hit;

	// In a room, the local player spawned, and "A" in it as A's client scores it.
	PhotonPlayer Setup()
	{
		InRoom();
		photon_mainmenu.Instance.SpawnPlayer();
		Host.Frame();
		hit = Find<brasania_PhotonHit>();
		me = hit.gameObject;
		cam = me.GetComponent<block3d_photonPlayerSync>().m_LocalCam;
		PhotonPlayer a = Host.AddPlayer("A");
		// Starts A's counters at 0 so the kill test can expect exactly 1 after one kill.
		a.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { { "Kills", 0 }, { "Kills_Buffer", 0 } });
		return a;
	}
	static GameObject Foe(PhotonPlayer a)
	{
		// A "Player" instance owned by A at (0, 1, 10), followed by one frame before it is
		// returned.
		GameObject foe = Host.InstantiateAs(a, "Player", new Vector3(0, 1, 10), Quaternion.identity);
		Host.Frame();
		return foe;
	}
	/// <summary>
	/// Sends RPC_DoDamage through the server to all, with the damage and the attacker, then runs a
	/// frame so the assertions see its effect.
	/// </summary>
	static void Dmg(GameObject v, float d, PhotonPlayer by) { v.GetComponent<PhotonView>().RPC("RPC_DoDamage", PhotonTargets.AllViaServer, d, by); Host.Frame(); }
	static float Hp(GameObject v) { return v.GetComponent<brasania_PhotonHit>().m_Currenthp; }
	/// <summary>
	/// Reads a custom property of p, or of the local player when p is omitted.
	/// </summary>
	static object Prop(string k, PhotonPlayer p = null) { return (p ?? PhotonNetwork.player).customProperties[k]; }
	static int Debris() { return Object.FindObjectsOfType<block3d_mp_deris>().Length; }
	static bool Chat(string s) { return block3d_mp_ChatSystem.Instance.m_ChatMsgs.Exists(m => m.Message == s); }
	/// <summary>
	/// Shot parameters handed to the fire methods. "dmg" 4 is the value the projectile damage
	/// assertions expect, and "realvec" is V.
	/// </summary>
	static H Ht() { return new H { { "pos", new Vector3(0, 1.5f, 1) }, { "rot", Quaternion.identity }, { "velocity", Vector3.forward }, { "speed", 50f }, { "dmg", 4f }, { "varx", 0f }, { "vary", 0f }, { "realvec", V } }; }

	// Debris without deb, else a projectile (networked with net) making deb.
	static GameObject Pfb(string n, GameObject deb, bool net = false)
	{
		// Each prefab gets a Rigidbody. A projectile prefab carries deb as its debris with a count
		// of 2, which the debris counts in the projectile test rely on.
		return Host.Prefab(() =>
		{
			GameObject g = Scenes.Go(n);
			g.AddComponent<Rigidbody>();
			if (deb == null) g.AddComponent<block3d_mp_deris>();
			else if (net) { g.AddComponent<Collider>(); brasania_Projectile p = g.AddComponent<brasania_Projectile>(); p.m_ExplodeOnCollision = true; p.m_PfbDebris = deb; p.m_DebrisCnt = 2; }
			else { block3d_normal_projectile p = g.AddComponent<block3d_normal_projectile>(); p.m_CreateDebris = true; p.m_PfbDebris = deb; p.m_DebrisCnt = 2; }
			return g;
		});
	}
	brasania_weaponManager Arm()
	{
		brasania_weaponManager wm = me.GetComponent<brasania_weaponManager>();
		GameObject deb = Pfb("debris", null);
		bullet = Pfb("bullet", deb, true);
		wm.m_pfb_Rocket = Pfb("rpg_rocket", deb); wm.m_pfb_Grenade = Pfb("grenade", deb);
		wm.m_pfb_Laser = Pfb("laser", deb); wm.m_pfb_MegaLaser = Pfb("mega", deb);
		// flame and slime are built with no debris prefab, so they get block3d_mp_deris instead of
		// a projectile component. This is why the weapon test checks m_Dmg only for the first four
		// types.
		wm.m_pfb_Flamer = Pfb("flame", null); wm.m_pfb_Slimer = Pfb("slime", null);
		return wm;
	}

	[Fact]
	public void AKillByAnotherScoresTellsTheMenuAndDropsCubesWhereTheVictimDied()
	{
		PhotonPlayer a = Setup();
		GameObject rd = hit.m_pfbRagDoll;
		hit.Hit_SetPlayerHP(100);
		Assert.Equal(100, hit.m_Currenthp);
		// Remembers the death position so the dropped cubes can be checked at distance 1 from (3,
		// 0, 4).
		Vector3 at = me.transform.position = new Vector3(3, 0, 4);
		Dmg(me, 40, a);
		Assert.Equal(60, hit.m_Currenthp);
		// 100 minus 40 left 60, so this 60 reaches 0 and kills the player, with A as the attacker.
		Dmg(me, 60, a);
		Assert.False(cam.activeSelf);
		Assert.True(rd.activeInHierarchy && rd.transform.parent == null);
		Assert.True(Chat("A killed " + PhotonNetwork.player.name));
		Assert.False(block3d_mp_ChatSystem.Instance.m_chatUIEnabled);
		// One kill moves A's Kills and Kills_Buffer from 0 to 1, and the local Deaths and
		// Deaths_Buffer to 1.
		Assert.Equal(new object[] { 1, 1, 1, 1 }, new[] { Prop("Kills", a), Prop("Kills_Buffer", a), Prop("Deaths"), Prop("Deaths_Buffer") });
		Assert.Equal("Killed by A", photon_mainmenu.Instance.m_txtKilledBy.text);
		// me compares equal to null once the player object is destroyed, and the room camera is
		// found in its place.
		Assert.True(me == null && GameObject.Find("RoomCamera") != null);
		block3d_CollectableCube[] cubes = Object.FindObjectsOfType<block3d_CollectableCube>();
		Assert.Equal(3, cubes.Length);
		// The third argument to Assert.Equal is the number of decimal places compared.
		Assert.All(cubes, c => Assert.Equal(1, Vector3.Distance(c.transform.position, at), 3));
		NoErrors();
	}

	[Fact]
	public void AnOwnHitIsADeathWithoutAKill()
	{
		Setup();
		// With no attacker given, the expected result is a death message without a killer, Kills
		// left at 0 and Deaths at 1.
		hit.Hit(10);
		Host.Frame();
		Assert.True(Chat(PhotonNetwork.player.name + " got killed"));
		Assert.Equal(new object[] { 0, 1 }, new[] { Prop("Kills"), Prop("Deaths") });
	}

	[Fact]
	public void AHitFlashesARemoteCopyAndTheDeadTakeNoMoreDamage()
	{
		PhotonPlayer a = Setup();
		GameObject foe = Foe(a);
		brasania_PhotonHit h = foe.GetComponent<brasania_PhotonHit>();
		Material mesh = h.m_Mesh.renderer.material;
		// The foe starts at 10: a hit of 4 leaves 6 and turns the mesh red, and half a second
		// later it is white again.
		h.Hit(4);
		Host.Frame();
		Assert.True(h.m_Currenthp == 6 && mesh.color == Color.red);
		Host.Wait(0.5f);
		Assert.Equal(Color.white, mesh.color);
		// The remaining 6 brings it to 0. Within 0.6 s the remote copy logs its death, hides the
		// mesh and shows the ragdoll.
		h.Hit(6);
		Host.Wait(0.6f);
		Assert.True(Logged("Im dead on remote"));
		Assert.True(!h.m_Mesh.activeSelf && h.m_pfbRagDoll.activeSelf);
		// Further hits, by Hit and by RPC, leave the hit points at 0, do not flash the mesh and
		// score no kill.
		h.Hit(5);
		Dmg(foe, 5, a);
		Assert.True(h.m_Currenthp == 0 && mesh.color == Color.white);
		Assert.Equal(0, Prop("Kills"));
	}

	[Fact]
	public void TheRagdollShowsTheSpectatorCameraThenFreezesAndGoes()
	{
		Setup();
		block3d_ragdoll rd = hit.m_pfbRagDoll.GetComponent<block3d_ragdoll>();
		Rigidbody chest = rd.m_Chest.rigidbody;
		hit.Hit(10);
		Host.Frame();
		GameObject fade = rd.m_fade;
		Assert.True(rd.m_Cam.activeInHierarchy && fade != null);
		// The chest rigidbody is still non-kinematic at 1.9 s after death. By 2.1 s it is
		// kinematic, and the ragdoll component and its fade object are destroyed.
		Host.Wait(1.9f);
		Assert.False(chest.isKinematic);
		Host.Wait(0.2f);
		Assert.True(chest.isKinematic && rd == null && fade == null);
	}

	[Fact]
	public void ChatShowsALineForTenSecondsExceptWhileDead()
	{
		InRoom();
		block3d_mp_ChatSystem chat = block3d_mp_ChatSystem.Instance;
		chat.OnRxChatMsg("hi");
		Host.Frame();
		Assert.True(Drew("hi"));
		// While the local player is dead the line is not drawn; respawning makes it visible again.
		chat.OnGotKilled();
		Host.Frame();
		Assert.False(Drew("hi"));
		photon_mainmenu.Instance.SpawnPlayer();
		// Waiting 9.8 s and then 0.2 s puts the checks on either side of the ten-second limit.
		Host.Wait(9.8f);
		Assert.True(Drew("hi"));
		Host.Wait(0.2f);
		Assert.False(Drew("hi"));
	}

	[Fact]
	public void AWeaponFiresByRayByProjectileAndEachRemoteTypeThroughTheManager()
	{
		GameObject foe = Foe(Setup());
		brasania_weaponManager wm = Arm();
		brasania_rangedWeapon w = null;
		Host.Build(() =>
		{
			GameObject g = Scenes.Go("gun", cam.transform);
			g.AddComponent<AudioSource>().clip = new AudioClip("shot");
			w = g.AddComponent<brasania_rangedWeapon>();
			w.m_WM = wm; w.m_Projectile = bullet; w.m_IsRayCastAttack = true;
		});
		Host.Frame();
		// Ray-cast mode spawns a fake projectile moving at V. One frame later its collider is gone
		// and the foe's 10 hit points drop by the shot's 4 to 6; the fake itself is gone within
		// 0.2 s.
		w.BRASANIA_RangedWeaponFire(Ht());
		brasania_Projectile fake = Find<brasania_Projectile>();
		Assert.True(fake.m_IsFake && fake.rigidbody.velocity == V);
		Host.Frame();
		Assert.True(fake.collider == null && Hp(foe) == 6);
		Host.Wait(0.2f);
		Assert.True(fake == null);
		w.m_IsRayCastAttack = false;
		// Projectile mode spawns a real projectile carrying dmg 4 from the table.
		w.BRASANIA_RangedWeaponFire(Ht());
		brasania_Projectile shot = Find<brasania_Projectile>();
		Assert.True(shot.m_Dmg == 4 && shot.rigidbody.velocity == V);
		w.m_RemoteProjectile = true;
		// Casts 0 to 5 to REMOTE_PROJECTILE_TYPE. The checks below expect them to map, in order,
		// to rocket, grenade, laser, mega, flame and slime.
		for (int t = 0; t < 6; t++)
		{
			w.m_RemoteProjType = (REMOTE_PROJECTILE_TYPE)t;
			w.BRASANIA_RangedWeaponFire(Ht());
		}
		string[] types = { "rpg_rocket", "grenade", "laser", "mega", "flame", "slime" };
		for (int t = 0; t < types.Length; t++)
		{
			GameObject p = GameObject.Find(types[t] + "(Clone)");
			Assert.Equal(V, p.rigidbody.velocity);
			if (t < 4) Assert.Equal(4, p.GetComponent<block3d_normal_projectile>().m_Dmg);
		}
		// Flame and slime clones still exist at 2.9 s, and both are gone by 3.1 s.
		Host.Wait(2.9f);
		Assert.NotNull(GameObject.Find("slime(Clone)"));
		Host.Wait(0.2f);
		Assert.Null(GameObject.Find("flame(Clone)") ?? GameObject.Find("slime(Clone)"));
		// PRC_SetWeapon with index 1 deactivates the foe's first weapon and activates its second.
		foe.GetComponent<PhotonView>().RPC("PRC_SetWeapon", PhotonTargets.All, 1);
		GameObject[] guns = foe.GetComponent<brasania_weaponManager>().m_Weapons;
		Assert.True(!guns[0].activeSelf && guns[1].activeSelf);
		NoErrors();
	}

	[Fact]
	public void AFlamerShotLeavesTheNextRocketItsDamage()
	{
		Setup();
		brasania_weaponManager wm = Arm();
		wm.OnFireFlamer(Ht());
		wm.OnFireRPG(Ht());
		// The rocket fired after the flamer still carries the table's dmg of 4.
		Assert.Equal(4, GameObject.Find("rpg_rocket(Clone)").GetComponent<block3d_normal_projectile>().m_Dmg);
	}

	[Fact]
	public void ProjectilesHitAllButTheCollectorMakeDebrisAndExpire()
	{
		GameObject foe = Foe(Setup()), rocket = Arm().m_pfb_Rocket;
		// Set on the prefab before the clones below are made, so the rocket's debris lives 1 s.
		rocket.GetComponent<block3d_normal_projectile>().m_MaxDebrisAliveTime = 1;
		Collider col = me.GetComponentInChildren<block3d_PlayerPickUp>().collider;
		Collision hit = new Collision(foe.GetComponent<CharacterController>());
		GameObject[] s = new GameObject[4];
		// s[0] and s[2] are networked bullets; s[1] and s[3] are rocket clones.
		for (int i = 0; i < 4; i += 2) { s[i] = PhotonNetwork.Instantiate("bullet", V, Quaternion.identity, 0); s[i + 1] = (GameObject)Object.Instantiate(rocket); }
		s[0].GetComponent<brasania_Projectile>().m_Dmg = 4;
		s[1].GetComponent<block3d_normal_projectile>().m_Dmg = 3;
		Host.Frame();
		// Touching the local player's pickup collider destroys nothing and makes no debris.
		foreach (GameObject g in s) g.SendMessage("OnTriggerEnter", col);
		Host.Frame();
		Assert.True(s.All(g => g != null) && Debris() == 0);
		// Both shots hit the foe: 10 - 4 - 3 leaves 3, both are destroyed, and each leaves 2
		// debris.
		foreach (string m in new[] { "OnCollisionEnter", "OnCollisionEnter", "OnCollisionStay", "OnCollisionExit" }) { s[0].SendMessage(m, hit, SendMessageOptions.DontRequireReceiver); s[1].SendMessage(m, hit); }
		Host.Frame();
		Assert.True(Hp(foe) == 3 && s[0] == null && s[1] == null && Debris() > 2);
		// A debris piece hitting the foe takes 1 more, to 2. After 1 s the rocket's two debris
		// have expired and the bullet's two remain.
		Find<block3d_mp_deris>().SendMessage("OnCollisionEnter", hit);
		Host.Wait(1);
		Assert.Equal(2, Hp(foe));
		Assert.Equal(2, Debris());
		block3d_normal_projectile bouncer = s[3].GetComponent<block3d_normal_projectile>();
		// A bouncing rocket with damage 1 takes the foe to 1 and survives the collision.
		bouncer.m_CanBounce = true; bouncer.m_Dmg = 1;
		foreach (string m in new[] { "OnCollisionEnter", "OnCollisionStay", "OnCollisionExit" }) s[3].SendMessage(m, hit);
		Host.Frame();
		Assert.True(Hp(foe) == 1 && s[3] != null);
		// After 2 more seconds the bullet's debris are gone too; after another 2, both remaining
		// shots have expired.
		Host.Wait(2);
		Assert.Equal(0, Debris());
		Host.Wait(2);
		Assert.True(s[2] == null && s[3] == null);
		NoErrors();
	}

	[Fact]
	public void TheSpawnerDropsByChanceAndTheEditorSpawnCyclesThePrefabs()
	{
		Setup();
		block3d_ObjectSpawner sp = block3d_ObjectSpawner.Instance;
		GameObject b = Host.Prefab(() => Scenes.Go("b")), c = Host.Prefab(() => Scenes.Go("c"));
		// Keeps the first spawnable and adds b with at least 2 copies but no chance set. The
		// expected result is cubes from the first entry and no b clone.
		sp.m_Spawnables = new[] { sp.m_Spawnables[0], new SpawnableGO { m_Prefabs = new[] { b }, m_MinCount = 2 } };
		Vector3 at = new Vector3(5, 0, 5);
		sp.OnRxSpawnEvent(at);
		block3d_CollectableCube[] cubes = Object.FindObjectsOfType<block3d_CollectableCube>();
		Assert.Equal(3, cubes.Length);
		// Each of the 3 cubes lies 1 unit from the event point and moves at twice its offset; an
		// offset of (0.6, 0, 0.8) gives velocity (1.2, 0, 1.6).
		Assert.All(cubes, x => { Vector3 d = x.transform.position - at; Assert.Equal(1, d.magnitude, 3); Assert.Equal(d * 2, x.rigidbody.velocity); });
		Assert.Null(GameObject.Find("b(Clone)"));
		Host.SetPlatform(RuntimePlatform.WindowsEditor, true);
		sp.m_Spawnables = new[] { new SpawnableGO { m_Prefabs = new[] { b, c }, m_MinCount = 3, m_Chance = 1 } };
		// In the editor, with test spawning on and chance 1, one frame spawns 3 objects cycling
		// through the prefabs: b, c, b.
		sp.m_TEST_SPAWNING = true;
		Host.Frame();
		Assert.Equal("b(Clone) c(Clone) b(Clone)", string.Join(" ", Object.FindObjectsOfType<GameObject>().Select(g => g.name).Where(n => n == "b(Clone)" || n == "c(Clone)")));
	}

	[Fact]
	public void PlayerStatsShowsHpAndRemovesThePlayerAtZero()
	{
		Setup();
		brasania_PlayerStats st = me.AddComponent<brasania_PlayerStats>();
		Host.Frame();
		Assert.True(Drew("HP = 100"));
		// 100 minus 60 shows HP = 40 and keeps the player; the last 40 reaches 0 and removes it.
		st.ReceiveDmg(60);
		Host.Frame();
		Assert.True(Drew("HP = 40") && me != null);
		cam.SetActive(false);
		st.ReceiveDmg(40);
		Host.Frame();
		Assert.True(me == null);
	}
}
