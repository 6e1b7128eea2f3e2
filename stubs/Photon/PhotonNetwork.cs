// Stand-in for Photon PUN classic (1.7x/1.8x): PhotonNetwork, the client, with an in-process lobby server in place of
// Photon's (rooms and players in memory). Callbacks are queued and reach every script by name on later frames,
// one a frame, from a handler object named like PUN's "PhotonMono".
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using ExitGames.Client.Photon;
using UnityEngine;

public static class PhotonNetwork
{
	enum State { Disconnected, Connecting, Master, Lobby, Joining, Room, Leaving, Disconnecting }

	public static float BackgroundTimeout = 60f;

	static State state;
	static State stateBeforeJoin;
	static Room current;
	static PhotonHandler handler;
	static int lastViewID;
	static readonly Queue<Action> queue = new Queue<Action>();
	internal static PhotonPlayer local = new PhotonPlayer(true, "");
	internal static readonly List<Room> rooms = new List<Room>();
	internal static readonly List<PhotonPlayer> others = new List<PhotonPlayer>();
	internal static readonly List<PhotonView> views = new List<PhotonView>();
	internal static readonly List<PhotonTest.Rpc> sent = new List<PhotonTest.Rpc>();

	public static bool connected { get { return state != State.Disconnected && state != State.Connecting && state != State.Disconnecting; } }
	public static bool inRoom { get { return state == State.Room; } }
	public static Room room { get { return current; } }
	public static PhotonPlayer player { get { return local; } }
	public static int countOfPlayers { get { return others.Count + (connected ? 1 : 0); } }
	public static bool isMasterClient { get { return local.isMasterClient; } }

	// PUN's autoJoinLobby: connecting ends in the lobby
	public static bool ConnectUsingSettings(string gameVersion)
	{
		if (state != State.Disconnected) {
			Debug.LogWarning("ConnectUsingSettings: already connected or on the way (" + state + ")");
			return false;
		}
		state = State.Connecting;
		Send(() => { state = State.Master; EngineLoop.Broadcast("OnConnectedToPhoton"); });
		Send(EnterLobby);
		return true;
	}

	public static bool JoinLobby()
	{
		if (state != State.Master && state != State.Lobby)
			return false;
		Send(EnterLobby);
		return true;
	}

	public static bool CreateRoom(string roomName)
	{
		return CreateRoom(roomName, null, null);
	}

	/// <summary>
	/// A null or empty roomName is kept as the room's name here, whereas PUN's server makes up a
	/// unique name for it.
	/// </summary>
	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		if (!StartJoin("CreateRoom"))
			return false;
		RoomOptions o = roomOptions ?? new RoomOptions();
		Send(() => {
			if (Find(roomName) != null) {
				Failed("OnPhotonCreateRoomFailed");
				return;
			}
			Room r = new Room(roomName, o.maxPlayers, o.IsVisible);
			rooms.Add(r);
			Joined(r, true);
		});
		return true;
	}

	public static bool JoinRoom(string roomName)
	{
		if (!StartJoin("JoinRoom"))
			return false;
		Send(() => {
			Room r = Find(roomName);
			if (r == null)
				Failed("OnPhotonJoinRoomFailed");
			else if (r.full)
				Failed("OnPhotonJoinRoomFailed");
			else
				Joined(r, false);
		});
		return true;
	}

	public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers)
	{
		if (!StartJoin("JoinRandomRoom"))
			return false;
		// rooms here have no custom properties: a non-empty filter matches none
		bool noPropsFilter = expectedCustomRoomProperties == null || expectedCustomRoomProperties.Count == 0;
		Send(() => {
			Room r = rooms.Find(x => x.visible && !x.full && noPropsFilter && (expectedMaxPlayers == 0 || x.maxPlayers == expectedMaxPlayers));
			if (r == null)
				Failed("OnPhotonRandomJoinFailed");
			else
				Joined(r, false);
		});
		return true;
	}

	// leaving goes back to the master server and, with autoJoinLobby, into the lobby
	public static bool LeaveRoom()
	{
		if (state != State.Room) {
			Debug.LogWarning("LeaveRoom: not in a room");
			return false;
		}
		state = State.Leaving;
		Send(() => { LeftRoom(); state = State.Master; EngineLoop.Broadcast("OnLeftRoom"); });
		Send(EnterLobby);
		return true;
	}

	// answers still under way are lost with the connection
	public static void Disconnect()
	{
		if (state == State.Disconnected || state == State.Disconnecting)
			return;
		queue.Clear();
		state = State.Disconnecting;
		Send(() => { LeftRoom(); state = State.Disconnected; EngineLoop.Broadcast("OnDisconnectedFromPhoton"); });
	}

	// the lobby's list: visible rooms, known only while inside the lobby
	public static RoomInfo[] GetRoomList()
	{
		if (state != State.Lobby)
			return new RoomInfo[0];
		return rooms.FindAll(r => r.visible).ToArray();
	}

	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
	{
		if (!inRoom) {
			Debug.LogError("PhotonNetwork.Instantiate " + prefabName + ": not in a room (" + state + ")");
			return null;
		}
		return Spawn(local, prefabName, position, rotation);
	}

	// the clone's view gets its id and owner before Awake; a prefab without a view gets one
	internal static GameObject Spawn(PhotonPlayer owner, string prefabName, Vector3 position, Quaternion rotation)
	{
		GameObject prefab = Resources.Load(prefabName) as GameObject;
		if (prefab == null) {
			Debug.LogError("PhotonNetwork.Instantiate: no prefab " + prefabName + " among the resources");
			return null;
		}
		PhotonView view = null;
		GameObject go = EngineLoop.Instantiate(prefab, position, rotation, clone => {
			view = clone.GetComponent<PhotonView>();
			if (view == null) {
				// the engine's AddComponent would wake the clone's other behaviours before the owner is set
				bool loading = EngineLoop.Loading;
				EngineLoop.Loading = true;
				view = clone.AddComponent<PhotonView>();
				EngineLoop.Loading = loading;
			}
			view.viewID = ++lastViewID;
			view.owner = owner;
		});
		views.Add(view);
		return go;
	}

	internal static void RPC(PhotonView view, string methodName, PhotonTargets target, object[] parameters)
	{
		if (current == null) {
			Debug.LogWarning("RPC " + methodName + " not sent: not in a room");
			return;
		}
		sent.Add(new PhotonTest.Rpc { view = view, method = methodName, target = target, args = parameters });
		// AllViaServer and AllBufferedViaServer run on this client at once here, while PUN runs
		// them only when the server sends them back. Targets without this client are only recorded
		// in sent, since no other client exists.
		bool here = target == PhotonTargets.All || target == PhotonTargets.AllBuffered || target == PhotonTargets.AllViaServer
			|| target == PhotonTargets.AllBufferedViaServer || (target == PhotonTargets.MasterClient && isMasterClient);
		if (here && !ExecuteRpc(view, methodName, parameters))
			Debug.LogError("RPC " + methodName + ": view " + view.viewID + " has no [PunRPC] method for " + parameters.Length + " argument(s)");
	}

	// runs every [PunRPC] method of that name and fitting parameters on the view's object
	internal static bool ExecuteRpc(PhotonView view, string methodName, object[] args)
	{
		bool found = false;
		foreach (UnityEngine.MonoBehaviour mb in view.GetComponents<UnityEngine.MonoBehaviour>())
			foreach (MethodInfo m in mb.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
				if (m.Name == methodName && m.IsDefined(typeof(PunRPC), true) && Fits(m.GetParameters(), args)) {
					found = true;
					Call(m, mb, args);
				}
		return found;
	}

	// OnPhotonSerializeView on the view's behaviours, all with the same stream
	internal static void Serialize(PhotonView view, PhotonStream stream, PhotonPlayer sender)
	{
		PhotonMessageInfo info = new PhotonMessageInfo(sender, view);
		Type[] sig = { typeof(PhotonStream), typeof(PhotonMessageInfo) };
		foreach (UnityEngine.MonoBehaviour mb in view.GetComponents<UnityEngine.MonoBehaviour>()) {
			MethodInfo m = mb.GetType().GetMethod("OnPhotonSerializeView", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, sig, null);
			if (m != null)
				Call(m, mb, new object[] { stream, info });
		}
	}

	static bool Fits(ParameterInfo[] ps, object[] args)
	{
		if (ps.Length != args.Length)
			return false;
		for (int i = 0; i < ps.Length; i++)
			if (args[i] != null && !ps[i].ParameterType.IsInstanceOfType(args[i]))
				return false;
		return true;
	}

	static void Call(MethodInfo m, object target, object[] args)
	{
		try {
			m.Invoke(target, args);
		} catch (TargetInvocationException e) {
			ExceptionDispatchInfo.Capture(e.InnerException).Throw();
		}
	}

	internal static void Send(Action callback)
	{
		if (handler == null)
			handler = new GameObject("PhotonMono").AddComponent<PhotonHandler>();
		queue.Enqueue(callback);
	}

	internal static void Deliver()
	{
		// Only one queued callback runs per frame, so ConnectUsingSettings reaches the lobby over
		// two frames; PUN's handler dispatches every received message each frame.
		if (queue.Count > 0)
			queue.Dequeue()();
	}

	static bool StartJoin(string op)
	{
		if (state != State.Master && state != State.Lobby) {
			Debug.LogError(op + ": not on the master server or not ready (" + state + ")");
			return false;
		}
		stateBeforeJoin = state;
		state = State.Joining;
		return true;
	}

	static void EnterLobby()
	{
		if (state != State.Master && state != State.Lobby)
			return;
		state = State.Lobby;
		EngineLoop.Broadcast("OnJoinedLobby");
	}

	static void Joined(Room r, bool created)
	{
		r.Add(local);
		current = r;
		state = State.Room;
		if (created)
			EngineLoop.Broadcast("OnCreatedRoom");
		EngineLoop.Broadcast("OnJoinedRoom");
	}

	static void Failed(string callback)
	{
		state = stateBeforeJoin;
		EngineLoop.Broadcast(callback);
	}

	// PUN cleans up on leaving: every object instantiated over the network is destroyed
	static void LeftRoom()
	{
		if (current == null)
			return;
		current.Remove(local);
		current = null;
		foreach (PhotonView v in views)
			if (v != null)
				UnityEngine.Object.Destroy(v.gameObject);
		views.Clear();
	}

	static Room Find(string roomName)
	{
		return rooms.Find(r => r.name == roomName);
	}

	internal static void ResetStub()
	{
		state = State.Disconnected;
		current = null;
		handler = null;
		lastViewID = 0;
		BackgroundTimeout = 60f;
		queue.Clear();
		local = new PhotonPlayer(true, "");
		rooms.Clear();
		others.Clear();
		views.Clear();
		sent.Clear();
	}
}

class PhotonHandler : UnityEngine.MonoBehaviour
{
	void Update()
	{
		PhotonNetwork.Deliver();
	}
}
