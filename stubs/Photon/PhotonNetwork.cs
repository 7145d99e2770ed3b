// Stand-in for PUN 1.x's PhotonNetwork, PhotonPlayer, Room, PhotonView (no Photon here): the game's calls, carried out over NetworkingPeer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using ExitGames.Client.Photon;

public static class PhotonNetwork
{
	public const string versionPUN = "1.20";
	public const int MAX_VIEW_IDS = 1000;
	public static readonly NetworkingPeer networkingPeer = new NetworkingPeer();
	public static bool autoJoinLobby = true;
	static readonly HashSet<int> s_AllocatedViewIDs = new HashSet<int>();
	static PhotonHandler s_Handler;

	public static bool connected { get { return networkingPeer.IsConnected; } }
	public static PeerState connectionStateDetailed { get { return networkingPeer.State; } }
	public static Room room { get { return networkingPeer.mCurrentGame; } }
	public static PhotonPlayer player { get { return networkingPeer.mLocalActor; } }
	public static PhotonPlayer[] playerList { get { return networkingPeer.mPlayerList; } }
	/// The player with the lowest ID; null outside a room.
	public static PhotonPlayer masterClient { get { return playerList.Length > 0 ? playerList[0] : null; } }
	public static bool isMasterClient { get { return player.ID >= 0 && masterClient == player; } }

	public static ConnectionState connectionState
	{
		get
		{
			switch (networkingPeer.State)
			{
			case PeerState.Uninitialized:
			case PeerState.PeerCreated:
			case PeerState.Disconnected: return ConnectionState.Disconnected;
			case PeerState.Connecting:
			case PeerState.ConnectingToGameserver: return ConnectionState.Connecting;
			case PeerState.Disconnecting: return ConnectionState.Disconnecting;
			}
			return ConnectionState.Connected;
		}
	}

	/// An address that names its port ("127.0.0.1:4530") keeps it; port is used otherwise.
	public static bool Connect(string serverAddress, int port, string appID, string gameVersion)
	{
		if (connectionState != ConnectionState.Disconnected)
		{
			UnityEngine.Debug.LogWarning("Connect() failed. Can only connect while in state 'Disconnected'. Current state: " + networkingPeer.State);
			return false;
		}
		networkingPeer.mAppVersion = gameVersion + versionPUN;
		return networkingPeer.Connect(serverAddress.Contains(":") ? serverAddress : serverAddress + ":" + port, appID);
	}

	/// No settings asset here: the self-hosted default, 127.0.0.1:5055.
	public static bool ConnectUsingSettings(string gameVersion)
	{
		return Connect("127.0.0.1", 5055, string.Empty, gameVersion);
	}

	public static void Disconnect()
	{
		networkingPeer.Disconnect();
	}

	public static bool CreateRoom(string roomName, bool isVisible, bool isOpen, int maxPlayers)
	{
		return CreateRoom(roomName, isVisible, isOpen, maxPlayers, null, null);
	}

	public static bool CreateRoom(string roomName, bool isVisible, bool isOpen, int maxPlayers, Hashtable customRoomProperties, string[] propsToListInLobby)
	{
		if (!OnMaster("CreateRoom"))
			return false;
		networkingPeer.mRoomToGetInto = new Room(roomName, customRoomProperties) { maxPlayers = maxPlayers, open = isOpen, visible = isVisible };
		networkingPeer.mLastJoinType = JoinType.CreateGame;
		return networkingPeer.OpJoin(null, 0);
	}

	public static bool JoinRoom(string roomName)
	{
		if (!OnMaster("JoinRoom"))
			return false;
		networkingPeer.mRoomToGetInto = new Room(roomName, null);
		networkingPeer.mLastJoinType = JoinType.JoinGame;
		return networkingPeer.OpJoin(null, 0);
	}

	public static bool JoinRandomRoom()
	{
		return JoinRandomRoom(null, 0);
	}

	public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers)
	{
		if (!OnMaster("JoinRandomRoom"))
			return false;
		networkingPeer.mLastJoinType = JoinType.JoinRandomGame;
		return networkingPeer.OpJoin(expectedCustomRoomProperties, expectedMaxPlayers);
	}

	public static bool LeaveRoom()
	{
		return networkingPeer.OpLeave();
	}

	public static void FetchServerTimestamp()
	{
		networkingPeer.FetchServerTimestamp();
	}

	/// <summary>
	/// Unlike PUN, which throws once a player's block of 1000 IDs is used up, this stub keeps
	/// counting into the next block; player 2 starts at 2001.
	/// </summary>
	public static int AllocateViewID()
	{
		int owner = Math.Max(0, player.ID), id = owner * MAX_VIEW_IDS + 1;
		while (s_AllocatedViewIDs.Contains(id))
			++id;
		s_AllocatedViewIDs.Add(id);
		return id;
	}

	public static void UnAllocateViewID(int viewID)
	{
		s_AllocatedViewIDs.Remove(viewID);
	}

	/// Destroys the object here and, in a room, on the other clients.
	public static void Destroy(UnityEngine.GameObject go)
	{
		var view = go.GetPhotonView();
		// Unlike PUN, which refuses to network-destroy an object this client neither owns nor is
		// master for, this stub sends the destroy event for any view while in a room.
		if (view != null && room != null)
			networkingPeer.OpRaise(PhotonWire.EvDestroy, new object[] { view.viewID }, false, false);
		UnityEngine.Object.Destroy(go);
	}

	/// The hidden object whose Update runs the peer's service step once a frame.
	internal static void EnsureHandler()
	{
		if (s_Handler != null)
			return;
		var go = new UnityEngine.GameObject("PhotonMono");
		s_Handler = go.AddComponent<PhotonHandler>();
		UnityEngine.Object.DontDestroyOnLoad(go);
	}

	static bool OnMaster(string what)
	{
		if (networkingPeer.State == PeerState.JoinedLobby || networkingPeer.State == PeerState.ConnectedToMaster)
			return true;
		UnityEngine.Debug.LogError(what + " failed. Client is not on the master server or not yet ready. State: " + networkingPeer.State);
		return false;
	}
}

public class PhotonHandler : UnityEngine.MonoBehaviour
{
	void Update()
	{
		PhotonNetwork.networkingPeer.Service();
	}

	void OnApplicationQuit()
	{
		PhotonNetwork.Disconnect();
	}
}

public class PhotonPlayer
{
	public int ID { get; internal set; }

	public PhotonPlayer(int actorID)
	{
		ID = actorID;
	}

	public override string ToString()
	{
		return "#" + ID.ToString("00");
	}
}

public class Room
{
	public string name { get; internal set; }
	public int maxPlayers;
	public bool open = true;
	public bool visible = true;
	public Hashtable customProperties;

	public Room(string roomName, Hashtable properties)
	{
		name = roomName;
		customProperties = properties ?? new Hashtable();
	}
}

public class PhotonView : UnityEngine.MonoBehaviour
{
	public int viewID;
	public int instantiationId;
	public int prefix = -1;

	public int ownerId { get { return viewID / PhotonNetwork.MAX_VIEW_IDS; } }
	public bool isSceneView { get { return ownerId == 0; } }
	public bool isMine { get { return isSceneView ? PhotonNetwork.isMasterClient : ownerId == PhotonNetwork.player.ID; } }

	public static PhotonView Find(int viewID)
	{
		foreach (PhotonView view in FindObjectsOfType(typeof(PhotonView)))
			if (view.viewID == viewID)
				return view;
		return null;
	}

	/// Runs here for All/AllBuffered (and MasterClient when this client is it); goes through the room server to the others.
	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		parameters = parameters ?? new object[0];
		bool master = target == PhotonTargets.MasterClient;
		if (PhotonNetwork.room != null && !(master && PhotonNetwork.isMasterClient))
			PhotonNetwork.networkingPeer.OpRaise(PhotonWire.EvRpc, new object[] { viewID, methodName, parameters }, master,
				target == PhotonTargets.AllBuffered || target == PhotonTargets.OthersBuffered);
		if (target == PhotonTargets.All || target == PhotonTargets.AllBuffered || (master && (PhotonNetwork.room == null || PhotonNetwork.isMasterClient)))
			ExecuteRpc(methodName, parameters);
	}

	internal void ExecuteRpc(string methodName, object[] parameters)
	{
		foreach (var mb in GetComponents<UnityEngine.MonoBehaviour>())
		{
			// Unlike PUN, which calls only methods marked with Unity's RPC attribute, this stub
			// takes the first method on any component with that name and argument count, without
			// checking the argument types.
			var m = Array.Find(mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic),
				x => x.Name == methodName && x.GetParameters().Length == parameters.Length);
			if (m != null)
			{
				m.Invoke(mb, parameters);
				return;
			}
		}
		UnityEngine.Debug.LogError("PhotonView with ID " + viewID + " has no method \"" + methodName + "\" that takes " + parameters.Length + " argument(s)");
	}
}

public static class GameObjectExtensions
{
	public static PhotonView GetPhotonView(this UnityEngine.GameObject go)
	{
		return go.GetComponent<PhotonView>();
	}
}

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
	}
}
