// Stand-in for Photon's PUN (classic API) and Photon's cloud: one client and a game server in
// this process. Operations complete on the next frame's dispatch with the callbacks PUN sends to
// every MonoBehaviour of an active object; messages through the server wait for the message queue.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public enum PeerState { PeerCreated, Connecting, ConnectedToMaster, JoinedLobby, Joining, Joined, Leaving }

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered, AllViaServer, AllBufferedViaServer }

public class NetworkingPeer
{
	internal int m_ServerOffset, m_KnownOffset;
	/// <summary>The client's estimate of the server clock: local ticks plus the last fetched offset.</summary>
	public int ServerTimeInMilliSeconds { get { return Environment.TickCount + m_KnownOffset; } }
}

public static class PhotonNetwork
{
	static Queue<Action> s_Operations = new Queue<Action>(), s_Incoming = new Queue<Action>();
	internal static List<Room> s_Rooms = new List<Room>();
	static bool s_Offline;
	static int s_RoomCount, s_ViewCount;

	public static NetworkingPeer networkingPeer { get; private set; }
	public static PeerState connectionStateDetailed { get; private set; }
	public static PhotonPlayer player { get; private set; }
	public static Room room { get; private set; }
	public static bool isMessageQueueRunning = true;

	internal static void Reset(System.Random rng)
	{
		s_Operations.Clear(); s_Incoming.Clear(); s_Rooms.Clear();
		s_Offline = false; s_RoomCount = 0; s_ViewCount = 0;
		networkingPeer = new NetworkingPeer { m_ServerOffset = rng.Next(-100000, 100000) };
		connectionStateDetailed = PeerState.PeerCreated;
		player = new PhotonPlayer(true, -1, "");
		room = null;
		isMessageQueueRunning = true;
	}

	internal static void Dispatch()
	{
		int n = s_Operations.Count;
		for (int i = 0; i < n; i++) s_Operations.Dequeue()();
		while (isMessageQueueRunning && s_Incoming.Count > 0) s_Incoming.Dequeue()();
	}

	/// <summary>Sends a PUN callback to every MonoBehaviour of an active object that has the method.</summary>
	internal static void Callback(string method, params object[] args)
	{
		foreach (UnityEngine.MonoBehaviour mb in UnityEngine.Object.FindObjectsOfType<UnityEngine.MonoBehaviour>()) Engine.Call(mb, method, args);
	}

	public static bool offlineMode
	{
		get { return s_Offline; }
		set { s_Offline = value; connectionStateDetailed = value ? PeerState.ConnectedToMaster : PeerState.PeerCreated; }
	}
	public static bool connected { get { return connectionStateDetailed != PeerState.PeerCreated && connectionStateDetailed != PeerState.Connecting; } }
	public static bool connectedAndReady { get { return connected && connectionStateDetailed != PeerState.Joining && connectionStateDetailed != PeerState.Leaving; } }
	public static bool isMasterClient { get { return room != null && room.m_Players[0] == player; } }
	public static PhotonPlayer[] playerList { get { return room != null ? room.m_Players.ToArray() : new[] { player }; } }

	/// <summary>
	/// gameVersion is ignored in this stub, unlike PUN, where only clients with the same game
	/// version meet in the lobby and in rooms.
	/// </summary>
	public static bool ConnectUsingSettings(string gameVersion)
	{
		if (connectionStateDetailed != PeerState.PeerCreated) { Debug.LogWarning("ConnectUsingSettings() is only allowed while not connected. State: " + connectionStateDetailed); return false; }
		connectionStateDetailed = PeerState.Connecting;
		s_Operations.Enqueue(() =>
		{
			networkingPeer.m_KnownOffset = networkingPeer.m_ServerOffset;
			connectionStateDetailed = PeerState.JoinedLobby;
			Callback("OnConnectedToPhoton");
			Callback("OnJoinedLobby");
		});
		return true;
	}

	public static void FetchServerTimestamp()
	{
		s_Operations.Enqueue(() => { if (connected && !s_Offline) networkingPeer.m_KnownOffset = networkingPeer.m_ServerOffset; });
	}

	public static RoomInfo[] GetRoomList() { return s_Offline ? new RoomInfo[0] : s_Rooms.Where(r => r.visible).ToArray(); }

	static bool ready(string op)
	{
		if (s_Offline || connectionStateDetailed == PeerState.JoinedLobby) return true;
		Debug.LogError(op + " failed: not connected to the lobby. State: " + connectionStateDetailed);
		return false;
	}

	static void enter(Room r)
	{
		Join(r, player);
		room = r;
		connectionStateDetailed = PeerState.Joined;
		Callback("OnJoinedRoom");
	}

	static void back() { connectionStateDetailed = s_Offline ? PeerState.ConnectedToMaster : PeerState.JoinedLobby; }

	public static bool JoinRandomRoom()
	{
		if (!ready("JoinRandomRoom")) return false;
		if (s_Offline) { CreateRoom(null); return true; }
		connectionStateDetailed = PeerState.Joining;
		s_Operations.Enqueue(() =>
		{
			Room r = s_Rooms.FirstOrDefault(x => x.open && x.visible && (x.maxPlayers == 0 || x.playerCount < x.maxPlayers));
			if (r != null) enter(r);
			else { back(); Callback("OnPhotonRandomJoinFailed"); }
		});
		return true;
	}

	public static bool CreateRoom(string roomName)
	{
		if (!ready("CreateRoom")) return false;
		connectionStateDetailed = PeerState.Joining;
		s_Operations.Enqueue(() =>
		{
			// A null name gives "Room" plus a counter here, whereas the Photon server assigns a
			// unique generated name.
			string name = roomName ?? "Room" + ++s_RoomCount;
			if (s_Rooms.Any(x => x.name == name)) { back(); Callback("OnPhotonCreateRoomFailed"); return; }
			Room r = new Room(name, 0, new Hashtable());
			if (!s_Offline) s_Rooms.Add(r);
			Callback("OnCreatedRoom");
			enter(r);
		});
		return true;
	}

	public static bool JoinRoom(string roomName)
	{
		if (!ready("JoinRoom")) return false;
		connectionStateDetailed = PeerState.Joining;
		s_Operations.Enqueue(() =>
		{
			Room r = s_Rooms.FirstOrDefault(x => x.name == roomName);
			if (r != null && r.open && (r.maxPlayers == 0 || r.playerCount < r.maxPlayers)) enter(r);
			else { back(); Callback("OnPhotonJoinRoomFailed"); }
		});
		return true;
	}

	public static bool LeaveRoom()
	{
		if (room == null) return false;
		connectionStateDetailed = PeerState.Leaving;
		s_Operations.Enqueue(() =>
		{
			room.m_Players.Remove(player);
			if (room.m_Players.Count == 0) s_Rooms.Remove(room);
			room = null;
			player.ID = -1;
			back();
			Callback("OnLeftRoom");
			if (!s_Offline) Callback("OnJoinedLobby");
		});
		return true;
	}

	public static void LoadLevel(string levelName) { Application.LoadLevel(levelName); }

	/// <summary>
	/// The group argument is ignored in this stub, whereas PUN gives the new views that interest
	/// group.
	/// </summary>
	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group) { return InstantiateFor(player, prefabName, position, rotation); }

	/// <summary>Clones the prefab registered under that name and gives its views IDs and an owner.</summary>
	internal static GameObject InstantiateFor(PhotonPlayer owner, string prefabName, Vector3 position, Quaternion rotation)
	{
		if (room == null) { Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room."); return null; }
		if (!Engine.s_Prefabs.TryGetValue(prefabName, out GameObject prefab)) { Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder."); return null; }
		// The prefab's views carry the IDs and owner while it is cloned, so the copies have them before Awake.
		s_ViewCount++;
		int first = owner.ID * 1000 + s_ViewCount;
		foreach (PhotonView v in prefab.GetComponentsInChildren<PhotonView>())
		{
			v.viewID = owner.ID * 1000 + s_ViewCount++;
			v.instantiationId = first;
			v.m_Owner = owner;
		}
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation);
		foreach (PhotonView v in prefab.GetComponentsInChildren<PhotonView>()) { v.viewID = v.instantiationId = 0; v.m_Owner = null; }
		return go;
	}

	/// <summary>
	/// This stub destroys the object only locally and without an ownership check, whereas PUN also
	/// removes it on the other clients.
	/// </summary>
	public static void Destroy(GameObject targetGo) { UnityEngine.Object.Destroy(targetGo); }

	internal static void Rpc(PhotonView view, string methodName, PhotonTargets target, object[] parameters)
	{
		if (view.viewID == 0) { Debug.LogError("Illegal view ID:0 method: " + methodName + " GO:" + view.name); return; }
		bool viaServer = target == PhotonTargets.AllViaServer || target == PhotonTargets.AllBufferedViaServer;
		if (target == PhotonTargets.Others || target == PhotonTargets.OthersBuffered || (target == PhotonTargets.MasterClient && !isMasterClient)) return;
		PhotonMessageInfo info = new PhotonMessageInfo(player, view);
		if (viaServer) s_Incoming.Enqueue(() => { if (view != null) view.Execute(methodName, parameters, info); });
		else view.Execute(methodName, parameters, info);
	}

	internal static void Join(Room r, PhotonPlayer p)
	{
		p.ID = r.m_NextId++;
		r.m_Players.Add(p);
		if (r == room) Callback("OnPhotonPlayerConnected", p);
	}
}
