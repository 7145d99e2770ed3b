/*
 * Keeps one manager instance that tracks networked players and drives Photon connection, lobby and
 * room joining. Static fields hold this client's user index and session ID, plus the last game
 * server and room joined, so a later call can reconnect straight to that room. Start registers the
 * instance in s_Singleton, and the static helpers reach it through s_Singleton.m_Value. A connect
 * request made while a peer is still active is stored in the m_Connecting* fields with
 * m_IsConnecting set, and Update starts it once IsDisconnected reports true.
 * UpdateFromPhotonNetwork reorders m_ActivePlayers to match PhotonNetwork.playerList slot for slot
 * and picks m_MyPlayer and m_MasterPlayer.
 */
using UnityEngine;
using System;
using System.Security.Cryptography.X509Certificates;
using System.Collections.Generic;

namespace TALDELOR
{
    public abstract class CLHSNetworkPlayerManagerBase : UnityEngine.MonoBehaviour
    {
        // 객체
        public static long s_MyUserIndex = 0;
        /// <summary>
        /// SendPacket writes both this value and s_MyUserIndex into outgoing parameters.
        /// ResetNetworkData sets both back to 0.
        /// </summary>
        public static long s_MySessionID = 0;

        /// <summary>
        /// Start sets the instance and OnDestroy resets it. The static methods test m_Value for
        /// null first, so they can be called before any manager exists.
        /// </summary>
        public static CLHSSingleton<CLHSNetworkPlayerManagerBase> s_Singleton = new CLHSSingleton<CLHSNetworkPlayerManagerBase>();
        /// <summary>
        /// When this is set, WWWPost and WWWGet run their inner request coroutine on this behaviour
        /// instead of on the manager.
        /// </summary>
        public static UnityEngine.MonoBehaviour s_MasterGameBehavior = null;

        // 매니저
        protected List<CLHSNetworkPlayerBase> m_Players = new List<CLHSNetworkPlayerBase>();
        /// <summary>
        /// m_Players owns every known player object, including inactive ones whose network ID is
        /// -1. Only ClearAllPlayers and ClearAllInactivePlayers dispose them. m_ActivePlayers is
        /// index-aligned with PhotonNetwork.playerList and may hold null slots for Photon players
        /// that have no matching object.
        /// </summary>
        protected List<CLHSNetworkPlayerBase> m_ActivePlayers = new List<CLHSNetworkPlayerBase>();

        // 게임 서버 연결
        protected static string _GameServerIPPort = null;
        /// <summary>
        /// Only RoomJoined assigns both values. LeaveRoom and Disconnect set the room name to
        /// empty, and ResetNetworkData sets it to null.
        /// </summary>
        protected static string _RoomName = null;

        /// <summary>
        /// These survive Disconnect and LeaveRoom. ResetLastConnectedInfos is the only place that
        /// empties all three.
        /// </summary>
        public static string s_LastConnectedMasterServerIP = string.Empty;
        public static string s_LastConnectedGameServerIPPort = string.Empty;
        public static string s_LastConnectedRoomName = string.Empty;

        /// <summary>
        /// m_IsConnecting means a connect is queued until the peer is fully disconnected.
        /// m_IsFindingRoom means OnJoinedLobby should go on to select a room. m_IsWaitingLeave
        /// makes Update call OnJoinedLobby again each frame until the lobby state is reached.
        /// </summary>
        protected bool m_IsConnecting = false;
        protected bool m_IsFindingRoom = false;
        protected bool m_IsWaitingLeave = false;
        /// <summary>
        /// Saved arguments for the deferred connect in Update. On the direct path, m_ConnectingIP
        /// holds the combined ip:port string and m_ConnectingPort is not read.
        /// </summary>
        protected string m_ConnectingIP = null;
        protected int m_ConnectingPort = 0;
        protected string m_ConnectingID = null;
        protected string m_ConnectingVersion = null;

        /// <summary>
        /// Tells Update which connect path to retry: master-server Connect when false, or
        /// _ConnectDirectGameServer with m_DirectConnectingRoomName when true.
        /// </summary>
        protected bool m_IsDirectConnect = false;
        protected string m_DirectConnectingRoomName = null;

        public static string s_GameServerIPPort
        {
            get { return _GameServerIPPort; }
        }

        public static string s_RoomName
        {
            get { return _RoomName; }
        }

        /// <summary>
        /// Leaves the current room if there is one, or aborts a connection still in the Connecting
        /// state. It also clears the three flags so Update does not start a queued connect
        /// afterwards. Unlike Disconnect, it keeps the active player list.
        /// </summary>
        public static void LeaveRoom()
        {
            if (PhotonNetwork.room != null)
            {
                PhotonNetwork.LeaveRoom();
            }
            else if (PhotonNetwork.connectionStateDetailed == PeerState.Connecting)
            {
                PhotonNetwork.Disconnect();
            }

            _RoomName = string.Empty;
            if (s_Singleton.m_Value != null)
            {
                s_Singleton.m_Value.m_IsConnecting = false;
                s_Singleton.m_Value.m_IsFindingRoom = false;
                s_Singleton.m_Value.m_IsWaitingLeave = false;
            }
        }

        /// <summary>
        /// Drops the whole connection and cancels any queued connect. It also marks every active
        /// player's network ID -1, and clears m_MyPlayer and m_MasterPlayer.
        /// </summary>
        public static void Disconnect()
        {
            _RoomName = string.Empty;
            PhotonNetwork.Disconnect();
            if (s_Singleton.m_Value != null)
            {
                s_Singleton.m_Value.m_IsConnecting = false;
                s_Singleton.m_Value.m_IsFindingRoom = false;
                s_Singleton.m_Value.m_IsWaitingLeave = false;
                s_Singleton.m_Value.ClearAllActivePlayers();
            }
        }

        /// <summary>
        /// Writes keys 1 and 3 into the caller's dictionary in place, overwriting any values
        /// already there. Key 1 gets the given player's user index, or s_MyUserIndex when player is
        /// null. Key 3 always gets s_MySessionID. The final true argument asks Photon for reliable
        /// delivery.
        /// </summary>
        public static void SendPacket(CLHSNetworkPlayerBase player, byte packetindex, Dictionary<byte, object> parameters)
        {
            if (player != null)
            {
                parameters[1] = player.m_UserIndex;
                parameters[3] = s_MySessionID;
            }
            else
            {
                parameters[1] = s_MyUserIndex;
                parameters[3] = s_MySessionID;
            }
            PhotonNetwork.networkingPeer.OpCustom(packetindex, parameters, true);
        }

        /// <summary>
        /// Returns true whenever both stored values are non-empty, even if no manager instance
        /// exists to start the connection.
        /// </summary>
        public static bool CheckAndReconnectLastConnectedServer(string id, string version)
        {
            if (string.IsNullOrEmpty(s_LastConnectedGameServerIPPort) || string.IsNullOrEmpty(s_LastConnectedRoomName))
            {
                return false;
            }

            if (s_Singleton.m_Value != null)
            {
                s_Singleton.m_Value.ConnectDirectGameServer(s_LastConnectedGameServerIPPort, id, version, s_LastConnectedRoomName);
            }

            return true;
        }

        public static void ResetLastConnectedInfos()
        {
            s_LastConnectedMasterServerIP = string.Empty;
            s_LastConnectedGameServerIPPort = string.Empty;
            s_LastConnectedRoomName = string.Empty;
        }

        /// <summary>
        /// Clears the reconnect target and this client's identity, so later packets carry 0 until
        /// new values are assigned.
        /// </summary>
        public static void ResetNetworkData()
        {
            ResetLastConnectedInfos();
            _RoomName = null;
            s_MyUserIndex = 0;
            s_MySessionID = 0;
        }

        /// <summary>
        /// Filled in only by CheckMyPlayer during UpdateFromPhotonNetwork. Both are null while not
        /// in a room.
        /// </summary>
        public CLHSNetworkPlayerBase m_MasterPlayer { get; protected set; }
        public CLHSNetworkPlayerBase m_MyPlayer { get; protected set; }
        public PhotonView m_PhotonView;

        /// <summary>
        /// Disposes every owned player. The active list is emptied first so it holds no references
        /// to disposed objects.
        /// </summary>
        public void ClearAllPlayers()
        {
            m_ActivePlayers.Clear();
            for (int i = 0; i < m_Players.Count; ++i)
            {
                m_Players[i].Dispose();
            }

            m_Players.Clear();
        }

        /// <summary>
        /// Disposes and removes players whose network ID is -1. The index is stepped back after
        /// RemoveAt so the element that shifted into slot i is still checked. With IDs [-1,-1,5],
        /// both leading entries go and [5] remains.
        /// </summary>
        public void ClearAllInactivePlayers()
        {
            for (int i = 0; i < m_Players.Count; ++i)
            {
                if (m_Players[i].m_NetworkID == -1)
                {
                    m_Players[i].Dispose();
                    m_Players.RemoveAt(i);

                    --i;
                }
            }
        }

        public int GetNumActivePlayers()
        {
            return m_ActivePlayers.Count;
        }

        /// <summary>
        /// Setting each network ID to -1 marks these players as inactive, so
        /// ClearAllInactivePlayers can dispose them later.
        /// </summary>
        public void ClearAllActivePlayers()
        {
            for (int i = 0; i < m_ActivePlayers.Count; ++i)
            {
                var player = m_ActivePlayers[i];
                if (player != null)
                {
                    player.m_NetworkID = -1;
                }
            }

            m_ActivePlayers.Clear();
            m_MyPlayer = null;
            m_MasterPlayer = null;
        }

        /// <summary>
        /// A user index of 0 means no user and never matches. Otherwise the first player in
        /// m_Players with that index is returned.
        /// </summary>
        public CLHSNetworkPlayerBase GetPlayer(long userindex)
        {
            if (userindex == 0)
            {
                return null;
            }

            for (int i = 0; i < m_Players.Count; ++i)
            {
                var player = m_Players[i];
                if (player.m_UserIndex == userindex)
                {
                    return player;
                }
            }
            return null;
        }

        public CLHSNetworkPlayerBase GetActivePlayerWithIndex(int index)
        {
            if (index < 0 || index >= m_ActivePlayers.Count)
            {
                return null;
            }
            return m_ActivePlayers[index];
        }

        /// <summary>
        /// Negative IDs mark inactive players, so they are rejected up front and can never match.
        /// </summary>
        public CLHSNetworkPlayerBase GetActivePlayerWithNetworkID(int id)
        {
            if (id < 0)
            {
                return null;
            }

            for (int i = 0; i < m_ActivePlayers.Count; ++i)
            {
                var player = m_ActivePlayers[i];
                if (player != null && player.m_NetworkID == id)
                {
                    return player;
                }
            }

            return null;
        }

        /// <summary>
        /// If the player is already active, only its network ID changes. If a different player
        /// already holds networkID, the method throws. Otherwise the player is appended, and
        /// UpdateFromPhotonNetwork moves it into the slot whose playerList entry has that ID.
        /// </summary>
        public void AddActivePlayer(CLHSNetworkPlayerBase player, int networkID)
        {
            for (int i = 0; i < m_ActivePlayers.Count; ++i)
            {
                var activeplayer = m_ActivePlayers[i];

                // Same Player?
                if (activeplayer == player)
                {
                    player.m_NetworkID = networkID;
                    UpdateFromPhotonNetwork();
                    return;
                }

                // Check Empty or Same NetwokID?
                else if (activeplayer != null && activeplayer.m_NetworkID == networkID)
                {
                    if (activeplayer != player)
                    {
                        throw new CLHSThrowCommon(string.Format("Duplicated network ID {0}: old-{1}, new-{2}", networkID, activeplayer.m_UserIndex, player.m_UserIndex));
                    }
                    return;
                }
            }

            player.m_NetworkID = networkID;
            m_ActivePlayers.Add(player);
            UpdateFromPhotonNetwork();
        }

        /// <summary>
        /// Treats the uninitialized, just-created and disconnected peer states as disconnected. The
        /// Disconnecting state does not count, which is why ConnectServer handles it separately.
        /// </summary>
        public bool IsDisconnected()
        {
            return (PhotonNetwork.connectionStateDetailed == PeerState.Uninitialized ||
                 PhotonNetwork.connectionStateDetailed == PeerState.PeerCreated ||
                 PhotonNetwork.connectionStateDetailed == PeerState.Disconnected);

        }

        /// <summary>
        /// Uses one of three paths. While disconnecting, the connect is queued for Update. When
        /// disconnected, it connects now and sets m_IsFindingRoom so OnJoinedLobby picks a room.
        /// When connected, it either keeps the joined room (dontroomchange) by rerunning
        /// RoomJoined, or disconnects and queues a fresh connect.
        /// </summary>
        public virtual void ConnectServer(string ip, int port, string id, string version, bool dontroomchange)
        {
            m_ConnectingIP = ip;
            m_ConnectingPort = port;
            m_ConnectingID = id;
            m_ConnectingVersion = version;
            m_IsWaitingLeave = false;
            if (PhotonNetwork.connectionStateDetailed == PeerState.Disconnecting)
            {
                m_IsConnecting = true;
                m_IsDirectConnect = false;
                m_IsFindingRoom = true;
            }
            else
            {
                m_IsConnecting = false;
                if (IsDisconnected())
                {
                    m_IsFindingRoom = true;
                    PhotonNetwork.Connect(ip, port, id, version);
                }
                else
                {
                    if (dontroomchange && PhotonNetwork.connectionStateDetailed == PeerState.Joined)
                    {
                        RoomJoined(false);
                    }
                    else
                    {
                        Disconnect();
                        // The flags are set after Disconnect because Disconnect clears all of
                        // them. Setting them earlier would lose the queued connect.
                        m_IsConnecting = true;
                        m_IsDirectConnect = false;
                        m_IsFindingRoom = true;
                    }
                }
            }
        }

        /// <summary>
        /// Skips the master server and lobby. It presets the room to get into, connects to the
        /// given game-server address, and marks the peer as connecting to a game server for a
        /// join-game request. The appended suffix makes the application version differ from the one
        /// used by ConnectServer.
        /// </summary>
        private void _ConnectDirectGameServer(string ipport, string id, string version, string roomname)
        {
            PhotonNetwork.networkingPeer.mAppVersion = version + "1.20"; // Although InRoom, Still const value is used to split with normal server

            PhotonNetwork.networkingPeer.mRoomToGetInto = new Room(roomname, null);
            PhotonNetwork.networkingPeer.Connect(ipport, id);
            PhotonNetwork.networkingPeer.State = PeerState.ConnectingToGameserver;
            PhotonNetwork.networkingPeer.mLastJoinType = JoinType.JoinGame;
            m_IsDirectConnect = false;
        }

        /// <summary>
        /// Clears m_IsFindingRoom so OnJoinedLobby never selects a room on this path. If a
        /// connection is active, the arguments are stored and Update calls _ConnectDirectGameServer
        /// once the disconnect completes. Disconnect runs first because it clears m_IsConnecting.
        /// </summary>
        public virtual void ConnectDirectGameServer(string ipport, string id, string version, string roomname)
        {
            m_IsFindingRoom = false;
            m_IsWaitingLeave = false;
            if (!IsDisconnected())
            {
                Disconnect();

                m_IsConnecting = true;
                m_IsDirectConnect = true;
                m_ConnectingIP = ipport;
                m_ConnectingID = id;
                m_ConnectingVersion = version;
                m_DirectConnectingRoomName = roomname;
            }
            else
            {
                _ConnectDirectGameServer(ipport, id, version, roomname);
            }
        }

        /// <summary>
        /// Negative IDs are skipped. A single player can become both the master and this client's
        /// own player.
        /// </summary>
        protected void CheckMyPlayer(CLHSNetworkPlayerBase player)
        {
            if (player.m_NetworkID < 0)
            {
                return;
            }
            if (player.m_NetworkID == PhotonNetwork.masterClient.ID)
            {
                m_MasterPlayer = player;
            }
            if (player.m_NetworkID == PhotonNetwork.player.ID)
            {
                m_MyPlayer = player;
            }
        }

        /// <summary>
        /// Realigns m_ActivePlayers so slot i holds the object whose network ID equals
        /// playerList[i].ID, or null. Example with playerList IDs [1,2,3] and active [B(2),A(1)]:
        /// at i=0, ID 1 is found at index 1 and swapped to give [A,B]. At i=1, ID 2 is already in
        /// place. At i=2, ID 3 is missing, so the list is padded to [A,B,null].
        /// </summary>
        public void UpdateFromPhotonNetwork()
        {
            if (PhotonNetwork.player.ID < 0 || PhotonNetwork.connectionState == ConnectionState.Disconnected)
            {
                ClearAllActivePlayers();
                return;
            }

            m_MasterPlayer = null;
            m_MyPlayer = null;

            for (int i = 0; i < PhotonNetwork.playerList.Length; ++i)
            {
                var player = PhotonNetwork.playerList[i];
                if (player.ID < 0)
                {
                    throw new CLHSThrowCommon("Invalid player");
                }

                int activeindex = 0;
                for (activeindex = 0; activeindex < m_ActivePlayers.Count; ++activeindex)
                {
                    var activeplayer = m_ActivePlayers[activeindex];
                    if (activeplayer != null && activeplayer.m_NetworkID == player.ID)
                    {
                        break;
                    }
                }
                // No object has this ID. If slot i is occupied, its object is moved to the end
                // rather than lost; a later playerList entry can still find it there, and
                // otherwise the trim below deactivates it. Slot i is then left null.
                if (activeindex == m_ActivePlayers.Count)
                {
                    if (i >= m_ActivePlayers.Count)
                    {
                        for (activeindex = m_ActivePlayers.Count; activeindex <= i; ++activeindex)
                        {
                            m_ActivePlayers.Add(null);
                        }
                    }
                    else if (m_ActivePlayers[i] != null)
                    {
                        m_ActivePlayers.Add(m_ActivePlayers[i]);
                    }
                    m_ActivePlayers[i] = null;
                    continue;
                }

                if (i != activeindex)
                {
                    var insteaded = m_ActivePlayers[i];

                    m_ActivePlayers[i] = m_ActivePlayers[activeindex];
                    m_ActivePlayers[activeindex] = insteaded;
                }
                CheckMyPlayer(m_ActivePlayers[i]);
            }

            // Objects beyond the playerList length belong to players who have left. They are
            // removed and marked inactive with ID -1.
            while (m_ActivePlayers.Count > PhotonNetwork.playerList.Length)
            {
                var index = PhotonNetwork.playerList.Length;
                var player = m_ActivePlayers[index];
                m_ActivePlayers.RemoveAt(index);
                if (player != null)
                {
                    player.m_NetworkID = -1;
                }
            }

            // Debug-build checks only: the list length and every non-null slot's ID must match
            // playerList. If any slot is filled, this client's own player must have been found.
            if (UnityEngine.Debug.isDebugBuild)
            {
                if (m_ActivePlayers.Count != PhotonNetwork.playerList.Length)
                {
                    throw new CLHSThrowCommon(string.Format("Player Count Mismatch: {0}, {1}", m_ActivePlayers.Count, PhotonNetwork.playerList.Length));
                }

                bool allmissing = true;
                for (int i = 0; i < m_ActivePlayers.Count; ++i)
                {
                    var player = m_ActivePlayers[i];
                    if (player != null)
                    {
                        allmissing = false;
                        if (player.m_NetworkID != PhotonNetwork.playerList[i].ID)
                        {
                            throw new CLHSThrowCommon(string.Format("Player ID Mismatch: {0}, {1}", player.m_NetworkID, PhotonNetwork.playerList[i].ID));
                        }
                    }
                }

                if (m_ActivePlayers.Count > 0)
                {
                    if (!allmissing)
                    {
                        if (m_MyPlayer == null)
                        {
                            throw new CLHSThrowCommon("Myplayer or Masterplayer is null");
                        }

                        if (m_MyPlayer.m_NetworkID != PhotonNetwork.player.ID)
                        {
                            throw new CLHSThrowCommon("Cannot find myplayer");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stays alive across scene loads and picks up the PhotonView on the same GameObject.
        /// </summary>
        public void Start()
        {
            s_Singleton.Set(this);
            DontDestroyOnLoad(this);
            m_PhotonView = GetComponent<PhotonView>();
        }

        /// <summary>
        /// Disposes all owned players and clears the singleton, so static helpers stop reaching
        /// this instance.
        /// </summary>
        public void OnDestroy()
        {
            ClearAllPlayers();
            s_Singleton.Reset();
        }

        /// <summary>
        /// Syncs players every frame. Then either starts the queued connect once the peer is fully
        /// disconnected, or keeps calling OnJoinedLobby while a room leave is pending.
        /// </summary>
        public virtual void Update()
        {
            UpdateFromPhotonNetwork();

            if (m_IsConnecting)
            {
                if (IsDisconnected())
                {
                    m_IsConnecting = false;

                    if (!m_IsDirectConnect)
                    {
                        m_IsFindingRoom = true;
                        PhotonNetwork.Connect(m_ConnectingIP, m_ConnectingPort, m_ConnectingID, m_ConnectingVersion);
                    }
                    else
                    {
                        _ConnectDirectGameServer(m_ConnectingIP, m_ConnectingID, m_ConnectingVersion, m_DirectConnectingRoomName);
                    }
                }
            }
            else
            {
                if (PhotonNetwork.connected && m_IsFindingRoom && m_IsWaitingLeave)
                {
                    OnJoinedLobby();
                }
            }
        }

        /// <summary>
        /// Runs the POST coroutine on s_MasterGameBehavior when set, otherwise on this manager. On
        /// failure it leaves m_Result false and empties m_ResultStr.
        /// </summary>
        public System.Collections.IEnumerator WWWPost(CLHSNetwork.CWWWPostResult result, string url, string param)
        {
            if (s_MasterGameBehavior == null)
            {
                yield return StartCoroutine(CLHSNetwork.WWWPost(result, url, param));
            }
            else
            {
                yield return s_MasterGameBehavior.StartCoroutine(CLHSNetwork.WWWPost(result, url, param));
            }

            if (result.m_Result)
            {
                yield break;
            }

            result.m_Result = false;
            result.m_ResultStr = string.Empty;
        }

        /// <summary>
        /// Same flow as WWWPost but issues a GET.
        /// </summary>
        public System.Collections.IEnumerator WWWGet(CLHSNetwork.CWWWPostResult result, string url)
        {
            if (s_MasterGameBehavior == null)
            {
                yield return StartCoroutine(CLHSNetwork.WWWGet(result, url));
            }
            else
            {
                yield return s_MasterGameBehavior.StartCoroutine(CLHSNetwork.WWWGet(result, url));
            }

            if (result.m_Result)
            {
                yield break;
            }

            result.m_Result = false;
            result.m_ResultStr = string.Empty;
        }

        /// <summary>
        /// SelectRoom is called from OnJoinedLobby once the lobby is reached while finding a room.
        /// SendMyData gets null after joining a room that has other players, and gets the newcomer
        /// from OnPhotonPlayerConnected.
        /// </summary>
        protected abstract void SelectRoom();
        protected abstract void SendMyData(PhotonPlayer player);

        /// <summary>
        /// Records the master-server address. When a room is wanted but the peer is not yet in the
        /// lobby, it leaves any room and sets m_IsWaitingLeave, so Update calls this again each
        /// frame until the JoinedLobby state appears. Then it clears the flags and calls
        /// SelectRoom.
        /// </summary>
        protected virtual void OnJoinedLobby()
        {
            s_LastConnectedMasterServerIP = m_ConnectingIP;

            if (m_IsFindingRoom)
            {
                if (PhotonNetwork.connectionStateDetailed != PeerState.JoinedLobby)
                {
                    if (PhotonNetwork.room != null)
                    {
                        PhotonNetwork.LeaveRoom();
                    }
                    m_IsWaitingLeave = true;
                }
                else
                {
                    m_IsConnecting = false;
                    m_IsFindingRoom = false;
                    m_IsWaitingLeave = false;
                    SelectRoom();
                }
            }
            else
            {
                m_IsConnecting = false;
                m_IsFindingRoom = false;
                m_IsWaitingLeave = false;
            }
        }

        protected virtual void OnPhotonRandomJoinFailed()
        {
            // Creates a room with a null name, visible and open, for at most 2 players.
            PhotonNetwork.CreateRoom(null, true, true, 2);
        }

        // 추가 함수
        protected virtual void RoomJoined(bool newlyjoined)
        {
            // Stores the game server and room name both as current and as last-connected, so
            // CheckAndReconnectLastConnectedServer can rejoin this room later. It then clears all
            // connect flags and syncs players.
            s_LastConnectedGameServerIPPort = _GameServerIPPort = PhotonNetwork.networkingPeer.mGameserver;
            s_LastConnectedRoomName = _RoomName = PhotonNetwork.room.name;
            m_IsConnecting = false;
            m_IsFindingRoom = false;
            m_IsWaitingLeave = false;
            UpdateFromPhotonNetwork();
        }

        /// <summary>
        /// Announces this client's data only when other players are already present. It then always
        /// sends packet 1 with the hardware ID under key 4.
        /// </summary>
        protected virtual void OnJoinedRoom()
        {
            RoomJoined(true);

            if (PhotonNetwork.playerList.Length != 1)
            {
                SendMyData(null);
            }

            Dictionary<byte, object> parameters = new Dictionary<byte, object>();
            parameters[4] = CLHSCommonDatum.s_HardwareID;
            SendPacket(null, 1, parameters);
            UnityEngine.Debug.Log("Joined");
        }

        /// <summary>
        /// Syncs first so the newcomer has a slot before SendMyData runs.
        /// </summary>
        protected virtual void OnPhotonPlayerConnected(PhotonPlayer player)
        {
            UnityEngine.Debug.Log("OnPhotonPlayerConnected: " + player.ID);
            UpdateFromPhotonNetwork();
            SendMyData(player);
        }

        protected virtual void OnPhotonPlayerDisconnected(PhotonPlayer player)
        {
            UnityEngine.Debug.Log("OnPhotonPlayerDisconnected: " + player.ID);
            UpdateFromPhotonNetwork();
        }

        protected virtual void OnMasterClientSwitched()
        {
            UnityEngine.Debug.Log("OnMasterClientSwitched");
            UpdateFromPhotonNetwork();
        }

        /// <summary>
        /// Besides resetting players and flags, this also forgets the master-server address.
        /// OnConnectionFail below keeps it.
        /// </summary>
        public virtual void OnFailedToConnectToPhoton(DisconnectCause cause)
        {
            UnityEngine.Debug.Log("OnFailedToConnectToPhoton: " + cause.ToString());
            m_MasterPlayer = null;
            m_MyPlayer = null;
            ClearAllActivePlayers();
            m_IsConnecting = false;
            m_IsFindingRoom = false;
            m_IsWaitingLeave = false;
            s_LastConnectedMasterServerIP = string.Empty;
        }

        public virtual void OnConnectionFail(DisconnectCause cause)
        {
            UnityEngine.Debug.Log("OnConnectionFail: " + cause.ToString());
            m_MasterPlayer = null;
            m_MyPlayer = null;
            ClearAllActivePlayers();
            m_IsConnecting = false;
            m_IsFindingRoom = false;
            m_IsWaitingLeave = false;
        }

        public virtual void OnCustomAuthenticationFailed(string msg)
        {
            UnityEngine.Debug.Log("OnCustomAuthenticationFailed:" + msg);
            m_MasterPlayer = null;
            m_MyPlayer = null;
            ClearAllActivePlayers();
            m_IsConnecting = false;
            m_IsFindingRoom = false;
            m_IsWaitingLeave = false;
        }

        /// <summary>
        /// Sets m_IsFindingRoom so OnJoinedLobby selects another room, or waits for the lobby state
        /// first.
        /// </summary>
        public virtual void OnPhotonCreateRoomFailed()
        {
            UnityEngine.Debug.Log("OnPhotonCreateRoomFailed");
            m_IsFindingRoom = true;
            OnJoinedLobby();
        }

        /// <summary>
        /// Same retry path as a failed room creation.
        /// </summary>
        public virtual void OnPhotonJoinRoomFailed()
        {
            UnityEngine.Debug.Log("OnPhotonJoinRoomFailed");
            m_IsFindingRoom = true;
            OnJoinedLobby();
        }

        /// <summary>
        /// Removing this client's own player drops the whole connection. For any other player, its
        /// slots are set to null rather than removed, so indices stay aligned with playerList.
        /// </summary>
        public virtual void PlayerIsRemoved(CLHSNetworkPlayerBase player)
        {
            if (player == m_MyPlayer)
            {
                Disconnect();
                return;
            }

            for (int i = 0; i < m_ActivePlayers.Count; ++i)
            {
                if (m_ActivePlayers[i] == player)
                {
                    m_ActivePlayers[i] = null;
                }
            }

            if (player == m_MasterPlayer)
            {
                m_MasterPlayer = null;
            }
        }

        /// <summary>
        /// Key 1 is read as a long before the switch, so every response passed here must carry it.
        /// Returns false for operation codes not handled here, so the caller can handle them. For
        /// code 2, keys 5 and 6 give a user index and an int whose value above 0 means on. An
        /// unknown user shows an error and disconnects.
        /// </summary>
        public virtual bool ProcessCustomResponse(ExitGames.Client.Photon.OperationResponse operationResponse)
        {
            var parameters = operationResponse.Parameters;
			var playeruserindex = (long)parameters[1];

			switch (operationResponse.OperationCode)
            {

				case 2:
					{
						long userindex = (long)parameters[5];
						int autoonoff = (int)parameters[6];

						var otherplayer = GetPlayer(userindex);
						if (otherplayer == null)
						{
							CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_ERROR, "PACKET_AUTOONOFF: Invalid UserIndex {0}", userindex);
							Disconnect();
						}
						else
						{
							AutoOnOffReceived(otherplayer, autoonoff > 0);
						}
					}
					break;

				default:
					return false;
            }

            return true;
        }

        protected abstract void AutoOnOffReceived(CLHSNetworkPlayerBase otherplayer, bool onoff);
    };
}
