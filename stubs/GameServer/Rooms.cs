// Stand-in for the game's Photon room server: connections, rooms and matchmaking over PhotonWire (stubs/Photon/PhotonWire.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using System.Threading;
using ExitGames.Client.Photon;
using TALDELOR;

namespace GameServer
{
	public sealed partial class RoomServer : IDisposable
	{
		sealed class CPeer
		{
			public TcpClient m_Client;
			public string m_Version;
			public CRoom m_Room;
			public int m_Actor;
			public CSide m_Side;
			public bool m_Closing;
		}

		sealed class CRoom
		{
			public string m_Name, m_Version;
			public int m_Max, m_NextActor = 1;
			public bool m_Open, m_Visible;
			public Hashtable m_Props;
			public readonly List<CPeer> m_Peers = new List<CPeer>();
			public readonly List<Dictionary<byte, object>> m_Cached = new List<Dictionary<byte, object>>();
			public CMatch m_Match;
		}

		/// <summary>"127.0.0.1:port", the entry of the web service's server list.</summary>
		public string Address { get; private set; }

		readonly WebServer m_Web;
		readonly CServerState m_State;
		readonly TcpListener m_Listener = new TcpListener(IPAddress.Loopback, 0);
		readonly List<CRoom> m_Rooms = new List<CRoom>();
		int m_NextRoom = 1;

		RoomServer(WebServer web)
		{
			m_Web = web;
			m_State = web.State;
		}

		/// <summary>Listens on a free loopback port and puts itself in the web service's server list (basicinfo4.php's "server").</summary>
		public static RoomServer Start(WebServer web)
		{
			RoomServer server = new RoomServer(web);
			server.m_Listener.Start();
			server.Address = "127.0.0.1:" + ((IPEndPoint)server.m_Listener.LocalEndpoint).Port;
			lock (web.State)
			{
				web.State.m_Servers.Clear();
				web.State.m_Servers.Add(server.Address);
				// The league settings its matches are played by (rounds, fees: CGNStageBase reads them) are its own, the seed's that
				// the web service sends too, not what the hosting program's login filled in (CGNTeamManager_WebStore.SetupGameData).
				JsonNode leagues = web.State.m_Seed["leagueSetting"];
				CGNGameSetting.s_League0Setting.ImportFromIntArray(CServerState.Ints(leagues[0]));
				CGNGameSetting.s_League1Setting.ImportFromIntArray(CServerState.Ints(leagues[1]));
				CGNGameSetting.s_League2Setting.ImportFromIntArray(CServerState.Ints(leagues[2]));
				CGNGameSetting.s_League3Setting.ImportFromIntArray(CServerState.Ints(leagues[3]));
			}
			new Thread(server.Accept) { IsBackground = true, Name = "RoomServer" }.Start();
			return server;
		}

		public void Dispose() { m_Listener.Stop(); }

		void Accept()
		{
			for (;;)
			{
				TcpClient client;
				try { client = m_Listener.AcceptTcpClient(); }
				catch (Exception) { return; }
				client.NoDelay = true;
				new Thread(() => Serve(new CPeer { m_Client = client })) { IsBackground = true, Name = "RoomServerPeer" }.Start();
			}
		}

		void Serve(CPeer peer)
		{
			try
			{
				PhotonWire.Frame f;
				while ((f = PhotonWire.Read(peer.m_Client.GetStream())) != null)
					lock (m_State)
						Handle(peer, f);
			}
			catch (Exception e) when (!(e is ObjectDisposedException || e is System.IO.IOException))
			{
				Console.Error.WriteLine("RoomServer: " + e);
			}
			catch (Exception)
			{
			}
			lock (m_State)
				Leave(peer);
			peer.m_Client.Close();
		}

		void Handle(CPeer peer, PhotonWire.Frame f)
		{
			Dictionary<byte, object> p = f.Parameters;
			switch (f.Code)
			{
			case PhotonWire.OpAuthenticate: peer.m_Version = p.TryGetValue(PhotonWire.PAppVersion, out object v) ? (string)v : ""; Reply(peer, f.Code, 0); break;
			case PhotonWire.OpServerTime: Reply(peer, f.Code, 0, PhotonWire.PServerTime, Environment.TickCount); break;
			case PhotonWire.OpJoinLobby: Reply(peer, f.Code, 0); break;
			case PhotonWire.OpLeave: Leave(peer); Reply(peer, f.Code, 0); break;
			case PhotonWire.OpCreateGame:
			{
				string name = p.TryGetValue(PhotonWire.PRoomName, out object n) ? (string)n : "Room" + m_NextRoom++;
				if (m_Rooms.Any(r => r.m_Name == name))
				{
					Reply(peer, f.Code, 32766);
					break;
				}
				CRoom room = new CRoom { m_Name = name, m_Version = peer.m_Version, m_Max = Convert.ToInt32(p[PhotonWire.PMaxPlayers]),
					m_Open = (bool)p[PhotonWire.PIsOpen], m_Visible = (bool)p[PhotonWire.PIsVisible], m_Props = (Hashtable)p[PhotonWire.PProperties] };
				m_Rooms.Add(room);
				Join(peer, room, f.Code);
				break;
			}
			case PhotonWire.OpJoinGame:
			{
				CRoom room = m_Rooms.Find(r => r.m_Name == (string)p[PhotonWire.PRoomName] && r.m_Version == peer.m_Version);
				if (room == null || !room.m_Open || Full(room))
					Reply(peer, f.Code, room == null ? (short)32758 : (short)32765);
				else
					Join(peer, room, f.Code);
				break;
			}
			case PhotonWire.OpJoinRandomGame:
			{
				Hashtable want = (Hashtable)p[PhotonWire.PProperties];
				int max = Convert.ToInt32(p[PhotonWire.PMaxPlayers]);
				CRoom room = m_Rooms.Find(r => r.m_Visible && r.m_Open && !Full(r) && r.m_Version == peer.m_Version && (max == 0 || r.m_Max == max)
					&& want.Keys.Cast<object>().All(k => r.m_Props.ContainsKey(k) && Same(want[k], r.m_Props[k])));
				if (room == null)
					Reply(peer, f.Code, 32760);
				else
					Join(peer, room, f.Code);
				break;
			}
			case PhotonWire.OpRaiseEvent:
			{
				CRoom room = peer.m_Room;
				if (room == null)
					break;
				Dictionary<byte, object> ev = new Dictionary<byte, object> { [PhotonWire.PActorNr] = peer.m_Actor, [PhotonWire.PData] = p[PhotonWire.PData], [PhotonWire.PCode] = p[PhotonWire.PCode] };
				if ((bool)p[PhotonWire.PCache])
					room.m_Cached.Add(ev);
				CPeer master = room.m_Peers.OrderBy(x => x.m_Actor).First();
				// In this stub, any receiver value other than 0 sends the event only to the
				// lowest-numbered actor, and to nobody when that actor is the sender. Photon's
				// ReceiverGroup is 0 for Others, 1 for All and 2 for MasterClient, and All also
				// delivers the event to the sender and to every other player.
				foreach (CPeer x in room.m_Peers)
					if (x != peer && (Convert.ToInt32(p[PhotonWire.PReceivers]) == 0 || x == master))
						Event(x, (byte)ev[PhotonWire.PCode], ev);
				break;
			}
			default:
				try
				{
					Game(peer, f.Code, p);
				}
				finally
				{
					Send(peer, new PhotonWire.Frame { Kind = PhotonWire.KindDone, Code = f.Code });
					if (peer.m_Closing)
						peer.m_Client.Close();
				}
				break;
			}
		}

		static bool Full(CRoom room) { return room.m_Max > 0 && room.m_Peers.Count >= room.m_Max; }

		// The game puts its encrypted ints in room properties as int[3] (seed, data, seed): those are compared by the value they hold.
		static bool Same(object a, object b)
		{
			if (a is int[] x && b is int[] y)
			{
				if (x.Length == 3 && y.Length == 3)
				{
					StrTALDELOREncryptedInt ex = 0, ey = 0;
					int i = 0, j = 0;
					ex.ImportFromIntArray(x, ref i);
					ey.ImportFromIntArray(y, ref j);
					return (int)ex == (int)ey;
				}
				return x.SequenceEqual(y);
			}
			return Equals(a, b);
		}

		void Join(CPeer peer, CRoom room, byte code)
		{
			Leave(peer);
			peer.m_Room = room;
			peer.m_Actor = room.m_NextActor++;
			room.m_Peers.Add(peer);
			int[] actors = room.m_Peers.Select(x => x.m_Actor).ToArray();
			Reply(peer, code, 0, PhotonWire.PRoomName, room.m_Name, PhotonWire.PActorNr, peer.m_Actor, PhotonWire.PActorList, actors,
				PhotonWire.PMaxPlayers, (byte)room.m_Max, PhotonWire.PProperties, room.m_Props);
			foreach (CPeer x in room.m_Peers)
				if (x != peer)
					Event(x, PhotonWire.EvJoin, new Dictionary<byte, object> { [PhotonWire.PActorNr] = peer.m_Actor, [PhotonWire.PActorList] = actors });
			foreach (Dictionary<byte, object> ev in room.m_Cached)
				Event(peer, (byte)ev[PhotonWire.PCode], ev);
		}

		/// <summary>Out of its room (Leave, a new join, or the connection's end); an empty room goes away.</summary>
		void Leave(CPeer peer)
		{
			CRoom room = peer.m_Room;
			if (room == null)
				return;
			// A failure of the room's match stays in that room: the player still leaves it, and the program goes on.
			try { PlayerLeft(peer); }
			catch (Exception e) { Console.Error.WriteLine("RoomServer: " + e); }
			peer.m_Room = null;
			room.m_Peers.Remove(peer);
			int[] actors = room.m_Peers.Select(x => x.m_Actor).ToArray();
			foreach (CPeer x in room.m_Peers)
				Event(x, PhotonWire.EvLeave, new Dictionary<byte, object> { [PhotonWire.PActorNr] = peer.m_Actor, [PhotonWire.PActorList] = actors });
			if (room.m_Peers.Count == 0)
				m_Rooms.Remove(room);
		}

		void Reply(CPeer peer, byte code, short result, params object[] pairs)
		{
			Dictionary<byte, object> p = new Dictionary<byte, object>();
			for (int i = 0; i + 1 < pairs.Length; i += 2)
				p[(byte)pairs[i]] = pairs[i + 1];
			Send(peer, new PhotonWire.Frame { Kind = PhotonWire.KindResponse, Code = code, ReturnCode = result, Parameters = p });
		}

		void Event(CPeer peer, byte code, Dictionary<byte, object> p) { Send(peer, new PhotonWire.Frame { Kind = PhotonWire.KindEvent, Code = code, Parameters = p }); }

		static void Send(CPeer peer, PhotonWire.Frame f)
		{
			try { PhotonWire.Write(peer.m_Client.GetStream(), f); }
			catch (Exception) { }
		}
	}
}
