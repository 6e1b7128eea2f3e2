// Stand-in for Photon PUN classic (1.7x/1.8x): the small classes (rooms, players, options, targets, the serialize
// stream, message info, the PunRPC attribute, Photon.MonoBehaviour / PunBehaviour and ExitGames' Hashtable).
using System;
using System.Collections.Generic;

public class RoomInfo
{
	internal string nameField;
	internal int maxPlayersField;
	internal bool visibleField = true;
	internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
	internal int lastActor;

	public string name { get { return nameField; } }
	public int playerCount { get { return players.Count; } }
	public byte maxPlayers { get { return (byte)maxPlayersField; } }

	internal bool full { get { return maxPlayersField > 0 && players.Count >= maxPlayersField; } }

	// the room's lowest actor number is its master client
	internal PhotonPlayer master
	{
		get
		{
			PhotonPlayer m = null;
			foreach (PhotonPlayer p in players)
				if (m == null || p.ID < m.ID)
					m = p;
			return m;
		}
	}
}

public class Room : RoomInfo
{
	internal Room(string roomName, int max, bool isVisible)
	{
		nameField = roomName;
		maxPlayersField = max;
		visibleField = isVisible;
	}

	public new string name { get { return nameField; } set { nameField = value; } }
	public new int maxPlayers { get { return maxPlayersField; } set { maxPlayersField = value; } }
	public bool visible { get { return visibleField; } set { visibleField = value; } }

	internal void Add(PhotonPlayer p)
	{
		players.Add(p);
		p.room = this;
		p.ID = ++lastActor;
	}

	// the server drops a room when its last player leaves
	internal void Remove(PhotonPlayer p)
	{
		players.Remove(p);
		p.room = null;
		p.ID = -1;
		if (players.Count == 0)
			PhotonNetwork.rooms.Remove(this);
	}
}

public class RoomOptions
{
	public bool IsVisible = true;
	public byte maxPlayers;
}

/// <summary>
/// Empty in this stub; PUN's TypedLobby carries a lobby name and type.
/// </summary>
public class TypedLobby
{
}

public class PhotonPlayer
{
	internal Room room;
	readonly bool local;

	internal PhotonPlayer(bool isLocal, string playerName)
	{
		local = isLocal;
		name = playerName;
		ID = -1;
	}

	public string name { get; set; }
	public int ID { get; internal set; }
	public bool isLocal { get { return local; } }
	public bool isMasterClient { get { return PhotonNetwork.room != null && PhotonNetwork.room.master == this; } }
}

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered, AllViaServer, AllBufferedViaServer }

public class PhotonStream
{
	readonly bool write;
	readonly List<object> data;
	int current = 3;

	// like PUN's serialized view data: items 0..2 are the view id, the compression flag and the null-value list
	internal PhotonStream(bool isWrite, PhotonView view, object[] values)
	{
		write = isWrite;
		data = new List<object> { view.viewID, false, null };
		if (values != null)
			data.AddRange(values);
	}

	public bool isWriting { get { return write; } }
	public int Count { get { return data.Count; } }

	public void SendNext(object obj)
	{
		// Throws when the stream is being read; PUN's SendNext only logs an error and returns.
		if (!write)
			throw new InvalidOperationException("SendNext on a stream that is being read");
		data.Add(obj);
	}

	public object ReceiveNext()
	{
		// Throws on a writing stream; PUN's ReceiveNext logs an error and returns null instead.
		if (write)
			throw new InvalidOperationException("ReceiveNext on a stream that is being written");
		return data[current++];
	}
}

public struct PhotonMessageInfo
{
	public readonly PhotonPlayer sender;
	public readonly PhotonView photonView;

	public PhotonMessageInfo(PhotonPlayer player, PhotonView view)
	{
		sender = player;
		photonView = view;
	}
}

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView { get { return PhotonView.Get(this); } }
	}

	/// <summary>
	/// Only two callbacks are virtual here; PUN's PunBehaviour declares the whole set, such as
	/// OnJoinedRoom and OnLeftRoom.
	/// </summary>
	public class PunBehaviour : MonoBehaviour
	{
		public virtual void OnConnectedToPhoton() { }
		public virtual void OnJoinedLobby() { }
	}
}

namespace ExitGames.Client.Photon
{
	public class Hashtable : Dictionary<object, object>
	{
	}
}
