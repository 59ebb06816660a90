// Stand-in for PUN's PhotonView, PhotonMessageInfo, PhotonStream, PhotonPlayer, RoomInfo/Room,
// Photon.MonoBehaviour, the GetPhotonView() extension and ExitGames' Hashtable.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class PhotonView : Photon.MonoBehaviour
{
	public int viewID, instantiationId, prefix;
	internal PhotonPlayer m_Owner;
	public PhotonPlayer owner { get { return m_Owner; } }
	public int ownerId { get { return m_Owner != null ? m_Owner.ID : 0; } }
	public bool isSceneView { get { return m_Owner == null; } }
	/// <summary>Instantiated views belong to their owner; scene views to the master client.</summary>
	public bool isMine { get { return m_Owner != null ? m_Owner.isLocal : PhotonNetwork.isMasterClient; } }

	public static PhotonView Get(Component component) { return component.GetComponent<PhotonView>(); }

	public void RPC(string methodName, PhotonTargets target, params object[] parameters) { PhotonNetwork.Rpc(this, methodName, target, parameters); }

	/// <summary>Runs the [RPC] method of that name on this object's scripts, adding the info where it is taken.</summary>
	internal void Execute(string methodName, object[] parameters, PhotonMessageInfo info)
	{
		bool found = false;
		foreach (UnityEngine.MonoBehaviour mb in gameObject.GetComponents<UnityEngine.MonoBehaviour>())
		{
			for (System.Type t = mb.GetType(); t != null; t = t.BaseType)
			{
				MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == methodName && x.IsDefined(typeof(RPC), true));
				if (m == null) continue;
				object[] args = parameters;
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == parameters.Length + 1 && ps[ps.Length - 1].ParameterType == typeof(PhotonMessageInfo)) args = parameters.Concat(new object[] { info }).ToArray();
				if (ps.Length != args.Length || ps.Where((p, i) => args[i] != null && !p.ParameterType.IsInstanceOfType(args[i])).Any())
				{
					Debug.LogError("PhotonView with ID " + viewID + " has no method \"" + methodName + "\" that takes " + args.Length + " argument(s) of these types.");
					return;
				}
				Engine.Invoke(mb, m, args);
				found = true;
				break;
			}
		}
		if (!found) Debug.LogError("PhotonView with ID " + viewID + " has no method \"" + methodName + "\" marked with the [RPC](C#) or @RPC(JS) property!");
	}
}

public class PhotonMessageInfo
{
	public PhotonPlayer sender;
	public PhotonView photonView;
	public double timestamp;
	public PhotonMessageInfo(PhotonPlayer player, PhotonView view) { sender = player; photonView = view; timestamp = PhotonNetwork.networkingPeer.ServerTimeInMilliSeconds / 1000.0; }
}

/// <summary>The values a writer sent, for a reader to take in the same order.</summary>
public class PhotonStream
{
	List<object> m_Data;
	int m_Read;
	public bool isWriting { get; private set; }
	public PhotonStream(bool write, object[] incomingData) { isWriting = write; m_Data = new List<object>(incomingData ?? new object[0]); }
	/// <summary>
	/// isWriting is never checked here, so SendNext and ReceiveNext work on either kind of stream,
	/// whereas PUN logs an error for a read on a writing stream or a write on a reading one.
	/// </summary>
	public void SendNext(object obj) { m_Data.Add(obj); }
	public object ReceiveNext() { return m_Read < m_Data.Count ? m_Data[m_Read++] : null; }
	public object[] ToArray() { return m_Data.ToArray(); }
}

public class PhotonPlayer
{
	public string name;
	public int ID;
	public readonly bool isLocal;
	public Hashtable customProperties = new Hashtable();
	public PhotonPlayer(bool isLocal, int actorID, string name) { this.isLocal = isLocal; ID = actorID; this.name = name; }
	public bool isMasterClient { get { return PhotonNetwork.room != null && PhotonNetwork.room.m_Players[0] == this; } }
	/// <summary>Merges the given properties (a null value removes the key) and tells every script.</summary>
	public void SetCustomProperties(Hashtable propertiesToSet)
	{
		Room.Merge(customProperties, propertiesToSet);
		PhotonNetwork.Callback("OnPhotonPlayerPropertiesChanged", this);
	}
	public override string ToString() { return "#" + ID + " '" + name + "'"; }
}

public class RoomInfo
{
	public string name;
	public int maxPlayers;
	public bool open = true, visible = true;
	public Hashtable customProperties;
	internal List<PhotonPlayer> m_Players = new List<PhotonPlayer>();
	internal int m_NextId = 1;
	public int playerCount { get { return m_Players.Count; } }
}

public class Room : RoomInfo
{
	internal Room(string name, int maxPlayers, Hashtable properties) { this.name = name; this.maxPlayers = maxPlayers; customProperties = properties; }
	public void SetCustomProperties(Hashtable propertiesToSet)
	{
		Merge(customProperties, propertiesToSet);
		PhotonNetwork.Callback("OnPhotonCustomRoomPropertiesChanged");
	}
	internal static void Merge(Hashtable target, Hashtable props)
	{
		foreach (KeyValuePair<object, object> kv in props)
			if (kv.Value == null) target.Remove(kv.Key); else target[kv.Key] = kv.Value;
	}
}

public static class PhotonExtensions
{
	public static PhotonView GetPhotonView(this GameObject go) { return go.GetComponent<PhotonView>(); }
}

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView { get { return PhotonView.Get(this); } }
	}
}

namespace ExitGames.Client.Photon
{
	/// <summary>Photon's Hashtable: a dictionary whose indexer gives null for a missing key.</summary>
	public class Hashtable : Dictionary<object, object>
	{
		public new object this[object key]
		{
			get { return TryGetValue(key, out object v) ? v : null; }
			set { base[key] = value; }
		}
	}
}
