// Stand-in for Photon PUN classic (1.7x/1.8x): test hooks that play the other side of the network as Photon's server
// and the other clients would (other players, their rooms, cars, streams and RPCs; what the local client sent).
using UnityEngine;

public static class PhotonTest
{
	public class Rpc
	{
		public PhotonView view;
		public string method;
		public PhotonTargets target;
		public object[] args;
	}

	// another client connected to the server (counted in countOfPlayers)
	public static PhotonPlayer AddPlayer(string name)
	{
		PhotonPlayer p = new PhotonPlayer(false, name);
		PhotonNetwork.others.Add(p);
		return p;
	}

	// a room that player created; it is listed in the lobby when visible
	public static Room CreateRoom(PhotonPlayer owner, string name, int maxPlayers, bool visible = true)
	{
		Room r = new Room(name, maxPlayers, visible);
		PhotonNetwork.rooms.Add(r);
		r.Add(owner);
		return r;
	}

	// the player joins that room (default: the local player's room), leaving the one it is in;
	// the local client hears of it on a later frame
	public static void JoinRoom(PhotonPlayer player, Room room = null)
	{
		Room r = room ?? PhotonNetwork.room;
		LeaveRoom(player);
		r.Add(player);
		if (r == PhotonNetwork.room)
			PhotonNetwork.Send(() => EngineLoop.Broadcast("OnPhotonPlayerConnected", player));
	}

	// the player leaves its room: its networked objects are destroyed, an empty room disappears
	public static void LeaveRoom(PhotonPlayer player)
	{
		Room r = player.room;
		if (r == null)
			return;
		if (r == PhotonNetwork.room) {
			foreach (PhotonView v in PhotonNetwork.views.FindAll(x => x == null || x.owner == player))
				if (v != null)
					Object.Destroy(v.gameObject);
			PhotonNetwork.views.RemoveAll(x => x == null || x.owner == player);
			PhotonNetwork.Send(() => EngineLoop.Broadcast("OnPhotonPlayerDisconnected", player));
		}
		r.Remove(player);
	}

	// the player leaves its room and the server
	public static void RemovePlayer(PhotonPlayer player)
	{
		LeaveRoom(player);
		PhotonNetwork.others.Remove(player);
	}

	// that player's PhotonNetwork.Instantiate as it arrives here: a view they own (isMine false already in Awake)
	public static GameObject Instantiate(PhotonPlayer owner, string prefabName, Vector3 position, Quaternion rotation)
	{
		return PhotonNetwork.Spawn(owner, prefabName, position, rotation);
	}

	// an update of that view from its owner: OnPhotonSerializeView reads these values
	public static void SendStream(PhotonView view, params object[] values)
	{
		PhotonNetwork.Serialize(view, new PhotonStream(false, view, values), view.owner);
	}

	// an RPC received on that view: its [PunRPC] method runs now
	public static void SendRpc(PhotonView view, string method, params object[] args)
	{
		if (!PhotonNetwork.ExecuteRpc(view, method, args))
			throw new System.MissingMethodException("no [PunRPC] " + method + " taking " + args.Length + " argument(s) on " + view.gameObject.name);
	}

	// the RPCs the local client sent since the last call
	public static Rpc[] TakeRpcs()
	{
		Rpc[] r = PhotonNetwork.sent.ToArray();
		PhotonNetwork.sent.Clear();
		return r;
	}
}
