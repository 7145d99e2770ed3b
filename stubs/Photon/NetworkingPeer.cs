// Stand-in for PUN 1.x's NetworkingPeer (no Photon here): connection states, rooms and players, PUN's callbacks sent by name to MonoBehaviours.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using ExitGames.Client.Photon;

// The game sets NetworkingPeer.mLastJoinType, typed with PUN's internal JoinType.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Game")]

public enum PeerState
{
	Uninitialized,
	PeerCreated,
	Connecting,
	ConnectedToMaster,
	JoinedLobby,
	ConnectingToGameserver,
	Joining,
	Joined,
	Leaving,
	Disconnecting,
	Disconnected,
}

public enum DisconnectCause
{
	DisconnectByServerUserLimit,
	ExceptionOnConnect,
	DisconnectByServer,
	TimeoutDisconnect,
	Exception,
	InvalidRegion,
	MaxCcuReached,
	DisconnectByServerLogic,
	SecurityExceptionOnConnect,
}

public class ParameterCode
{
	public const byte RoomName = PhotonWire.PRoomName;
}

public class NetworkingPeer : PhotonPeer
{
	public string mAppVersion = string.Empty;
	public string mAppId = string.Empty;
	public string mGameserver;
	public Room mRoomToGetInto;
	public Room mCurrentGame;
	internal JoinType mLastJoinType;
	public PeerState State = PeerState.PeerCreated;
	public PhotonPlayer mLocalActor = new PhotonPlayer(-1);
	public PhotonPlayer[] mPlayerList = new PhotonPlayer[0];
	bool m_InLobby;

	public override bool Connect(string serverAddress, string applicationName)
	{
		mAppId = applicationName;
		State = PeerState.Connecting;
		m_InLobby = false;
		PhotonNetwork.EnsureHandler();
		return base.Connect(serverAddress, applicationName);
	}

	public override void Disconnect()
	{
		if (State == PeerState.Disconnected || State == PeerState.PeerCreated || State == PeerState.Uninitialized)
			return;
		base.Disconnect();
		State = PeerState.Disconnecting;
	}

	public override void Service()
	{
		// A disconnect asked for by the game ends at the next step, as the socket's goodbye would.
		if (State == PeerState.Disconnecting)
		{
			LeftRoom();
			State = PeerState.Disconnected;
			SendMonoMessage("OnDisconnectedFromPhoton");
		}
		base.Service();
	}

	public bool OpJoinLobby()
	{
		return SendOperation(PhotonWire.OpJoinLobby, null, true);
	}

	/// Create, join or join-random, per mLastJoinType, with mRoomToGetInto (name, max players, open/visible, properties).
	public bool OpJoin(Hashtable expectedProperties, byte expectedMaxPlayers)
	{
		var p = new Dictionary<byte, object>();
		var r = mRoomToGetInto;
		byte code = PhotonWire.OpJoinGame;
		if (mLastJoinType == JoinType.JoinRandomGame)
		{
			code = PhotonWire.OpJoinRandomGame;
			p[PhotonWire.PProperties] = expectedProperties ?? new Hashtable();
			p[PhotonWire.PMaxPlayers] = expectedMaxPlayers;
		}
		else
		{
			if (r.name != null)
				p[PhotonWire.PRoomName] = r.name;
			if (mLastJoinType == JoinType.CreateGame)
			{
				code = PhotonWire.OpCreateGame;
				p[PhotonWire.PMaxPlayers] = (byte)r.maxPlayers;
				p[PhotonWire.PIsOpen] = r.open;
				p[PhotonWire.PIsVisible] = r.visible;
				p[PhotonWire.PProperties] = r.customProperties ?? new Hashtable();
			}
		}
		if (!SendOperation(code, p, true))
			return false;
		State = PeerState.Joining;
		return true;
	}

	public bool OpLeave()
	{
		if (State != PeerState.Joined || !SendOperation(PhotonWire.OpLeave, null, true))
			return false;
		State = PeerState.Leaving;
		LeftRoom();
		return true;
	}

	public bool OpRaise(byte code, object[] data, bool toMaster, bool cache)
	{
		return SendOperation(PhotonWire.OpRaiseEvent, new Dictionary<byte, object> { { PhotonWire.PCode, code }, { PhotonWire.PData, data },
			{ PhotonWire.PReceivers, (byte)(toMaster ? 1 : 0) }, { PhotonWire.PCache, cache } }, false);
	}

	protected override void OnStatusChanged(EStatus status)
	{
		if (status == EStatus.Connected)
		{
			SendOperation(PhotonWire.OpAuthenticate, new Dictionary<byte, object> { { PhotonWire.PAppId, mAppId }, { PhotonWire.PAppVersion, mAppVersion } }, true);
			return;
		}
		bool asked = State == PeerState.Disconnecting, connecting = State == PeerState.Connecting || State == PeerState.ConnectingToGameserver;
		LeftRoom();
		State = PeerState.Disconnected;
		if (status == EStatus.ConnectFailed || (status == EStatus.TimedOut && connecting))
			SendMonoMessage("OnFailedToConnectToPhoton", DisconnectCause.ExceptionOnConnect);
		else if (!asked)
			SendMonoMessage("OnConnectionFail", status == EStatus.TimedOut ? DisconnectCause.TimeoutDisconnect : DisconnectCause.DisconnectByServer);
		SendMonoMessage("OnDisconnectedFromPhoton");
	}

	protected override void OnOperationResponse(OperationResponse r)
	{
		switch (r.OperationCode)
		{
		case PhotonWire.OpAuthenticate:
			if (r.ReturnCode != 0)
			{
				Disconnect();
				SendMonoMessage("OnConnectionFail", DisconnectCause.DisconnectByServerLogic);
				break;
			}
			FetchServerTimestamp();
			// A direct connect (the game set State and mRoomToGetInto) goes straight into its room.
			if (State == PeerState.ConnectingToGameserver)
				OpJoin(null, 0);
			else
				ToMaster();
			break;
		case PhotonWire.OpJoinLobby:
			State = PeerState.JoinedLobby;
			m_InLobby = true;
			SendMonoMessage("OnJoinedLobby");
			break;
		case PhotonWire.OpCreateGame:
		case PhotonWire.OpJoinGame:
		case PhotonWire.OpJoinRandomGame:
			if (r.ReturnCode != 0)
			{
				State = m_InLobby ? PeerState.JoinedLobby : PeerState.ConnectedToMaster;
				SendMonoMessage(r.OperationCode == PhotonWire.OpCreateGame ? "OnPhotonCreateRoomFailed" :
					r.OperationCode == PhotonWire.OpJoinGame ? "OnPhotonJoinRoomFailed" : "OnPhotonRandomJoinFailed");
				break;
			}
			var p = r.Parameters;
			mCurrentGame = new Room((string)p[PhotonWire.PRoomName], p.ContainsKey(PhotonWire.PProperties) ? (Hashtable)p[PhotonWire.PProperties] : null);
			if (p.ContainsKey(PhotonWire.PMaxPlayers))
				mCurrentGame.maxPlayers = Convert.ToInt32(p[PhotonWire.PMaxPlayers]);
			// Unlike PUN, which leaves the master server for the game server it is sent to, this
			// stub keeps its one connection and records that address as the game server.
			mGameserver = ServerAddress;
			mLocalActor.ID = (int)p[PhotonWire.PActorNr];
			SetActors((int[])p[PhotonWire.PActorList]);
			State = PeerState.Joined;
			if (r.OperationCode == PhotonWire.OpCreateGame)
				SendMonoMessage("OnCreatedRoom");
			SendMonoMessage("OnJoinedRoom");
			break;
		case PhotonWire.OpLeave:
			SendMonoMessage("OnLeftRoom");
			ToMaster();
			break;
		default:
			// The game's own packets: its network manager takes them (PUN as the game ships it hands them there).
			SendMonoMessage("ProcessCustomResponse", r);
			break;
		}
	}

	/// <summary>
	/// Unlike PUN, this stub acts only on join, leave, RPC and destroy events. Any other code is
	/// dropped, including PUN's instantiation and view-serialization events, and so is every event
	/// that arrives outside a room.
	/// </summary>
	protected override void OnEvent(byte code, Dictionary<byte, object> p)
	{
		if (State != PeerState.Joined)
			return;
		object v;
		int actor = p.TryGetValue(PhotonWire.PActorNr, out v) ? (int)v : 0;
		switch (code)
		{
		case PhotonWire.EvJoin:
		case PhotonWire.EvLeave:
		{
			var oldmaster = PhotonNetwork.masterClient;
			var player = code == PhotonWire.EvJoin ? new PhotonPlayer(actor) : Array.Find(mPlayerList, x => x.ID == actor);
			SetActors((int[])p[PhotonWire.PActorList], player);
			if (player == null)
				break;
			SendMonoMessage(code == PhotonWire.EvJoin ? "OnPhotonPlayerConnected" : "OnPhotonPlayerDisconnected", player);
			if (oldmaster != PhotonNetwork.masterClient)
				SendMonoMessage("OnMasterClientSwitched", PhotonNetwork.masterClient);
			break;
		}
		case PhotonWire.EvRpc:
		case PhotonWire.EvDestroy:
		{
			var data = (object[])p[PhotonWire.PData];
			var view = PhotonView.Find((int)data[0]);
			if (view == null)
				break;
			if (code == PhotonWire.EvDestroy)
				UnityEngine.Object.Destroy(view.gameObject);
			else
				view.ExecuteRpc((string)data[1], (object[])data[2]);
			break;
		}
		}
	}

	void ToMaster()
	{
		State = PeerState.ConnectedToMaster;
		if (PhotonNetwork.autoJoinLobby)
			OpJoinLobby();
		else
			SendMonoMessage("OnConnectedToMaster");
	}

	/// Players sorted by ID; known ones keep their object.
	void SetActors(int[] ids, PhotonPlayer joined = null)
	{
		var list = new List<PhotonPlayer>();
		foreach (int id in ids)
			list.Add(id == mLocalActor.ID ? mLocalActor : joined != null && joined.ID == id ? joined : Array.Find(mPlayerList, x => x.ID == id) ?? new PhotonPlayer(id));
		list.Sort((a, b) => a.ID.CompareTo(b.ID));
		mPlayerList = list.ToArray();
	}

	void LeftRoom()
	{
		mCurrentGame = null;
		mLocalActor.ID = -1;
		mPlayerList = new PhotonPlayer[0];
	}

	/// PUN's callbacks: every MonoBehaviour with a method of that name (any access) gets it, with the argument if the method takes one.
	public static void SendMonoMessage(string method, object arg = null)
	{
		// Unlike PUN, whose SendMonoMessage takes a PhotonNetworkingMessage value and goes through
		// Unity's SendMessage, this stub takes the callback's name and invokes the method by
		// reflection, logging any exception it throws.
		foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(UnityEngine.MonoBehaviour)))
		{
			for (var t = o.GetType(); t != null && t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType)
			{
				var m = Array.Find(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
					x => x.Name == method && x.GetParameters().Length <= 1);
				if (m == null)
					continue;
				try
				{
					UnityEngine.Engine.CallMethod(m, o, arg);
				}
				catch (Exception e)
				{
					UnityEngine.Debug.LogError(method + ": " + e);
				}
				break;
			}
		}
	}
}
