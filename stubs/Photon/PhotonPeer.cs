// Stand-in for ExitGames' Photon client library (no Photon here): a peer that talks PhotonWire frames over a loopback TCP socket.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;

namespace ExitGames.Client.Photon
{
	public enum ConnectionProtocol : byte
	{
		Tcp = 1,
	}

	public class OperationResponse
	{
		public byte OperationCode;
		public short ReturnCode;
		public Dictionary<byte, object> Parameters;
	}

	/// The socket is read on a background thread; what arrives waits in a queue until Service() hands it on, on the main thread,
	/// once a frame. Service() first waits (up to 5 s, then the peer gives up: TimedOut) for the connect and the replies of built-in
	/// operations sent before it, so a run is repeatable.
	public class PhotonPeer
	{
		protected enum EStatus { Connected, ConnectFailed, Closed, TimedOut }

		class CItem
		{
			public int m_Session;
			public bool m_Awaited;
			public EStatus m_Status;
			public PhotonWire.Frame m_Frame;
		}

		public ConnectionProtocol UsedProtocol { get; protected set; } = ConnectionProtocol.Tcp;
		public string ServerAddress { get; private set; }
		public bool IsConnected { get { return m_Stream != null; } }

		public int ServerTimeInMilliSeconds
		{
			get { return m_ServerTimeAt == 0 ? 0 : m_ServerTime + (Environment.TickCount - m_ServerTimeAt); }
		}

		TcpClient m_Client;
		NetworkStream m_Stream;
		int m_Session, m_Awaiting, m_Arrived, m_ServerTime, m_ServerTimeAt;
		readonly ConcurrentQueue<CItem> m_Inbox = new ConcurrentQueue<CItem>();
		readonly SemaphoreSlim m_Signal = new SemaphoreSlim(0);

		/// serverAddress is "host:port". The outcome comes later, through OnStatusChanged.
		public virtual bool Connect(string serverAddress, string applicationName)
		{
			Close();
			ServerAddress = serverAddress;
			int colon = serverAddress.LastIndexOf(':');
			string host = colon < 0 ? serverAddress : serverAddress.Substring(0, colon);
			int port = colon < 0 ? 5055 : int.Parse(serverAddress.Substring(colon + 1));
			int session = m_Session;
			var client = m_Client = new TcpClient { NoDelay = true };
			++m_Awaiting;
			var thread = new Thread(() =>
			{
				NetworkStream stream;
				try
				{
					if (!client.ConnectAsync(host, port).Wait(3000))
						throw new TimeoutException();
					stream = client.GetStream();
				}
				catch
				{
					Post(new CItem { m_Session = session, m_Awaited = true, m_Status = EStatus.ConnectFailed });
					return;
				}
				Post(new CItem { m_Session = session, m_Awaited = true, m_Status = EStatus.Connected });
				try
				{
					PhotonWire.Frame f;
					while ((f = PhotonWire.Read(stream)) != null)
						Post(new CItem { m_Session = session, m_Frame = f, m_Awaited = f.Kind == PhotonWire.KindDone || f.Kind == PhotonWire.KindResponse && IsBuiltIn(f.Code) });
				}
				catch
				{
				}
				Post(new CItem { m_Session = session, m_Status = EStatus.Closed });
			}) { IsBackground = true, Name = "PhotonPeer" };
			thread.Start();
			return true;
		}

		public virtual void Disconnect()
		{
			Close();
		}

		/// <summary>
		/// sendReliable is ignored, and each operation is written to the socket at once, whereas
		/// Photon's peer queues operations until the next Service or SendOutgoingCommands.
		/// </summary>
		public virtual bool OpCustom(byte customOpCode, Dictionary<byte, object> customOpParameters, bool sendReliable)
		{
			return SendOperation(customOpCode, customOpParameters, true);
		}

		public void FetchServerTimestamp()
		{
			SendOperation(PhotonWire.OpServerTime, null, true);
		}

		/// <summary>
		/// Photon's own Service does not block, but this one can wait for awaited replies before it
		/// dispatches anything.
		/// </summary>
		public virtual void Service()
		{
			long deadline = Environment.TickCount64 + 5000;
			while (Volatile.Read(ref m_Arrived) < m_Awaiting)
			{
				long left = deadline - Environment.TickCount64;
				if (left <= 0)
				{
					Close();
					OnStatusChanged(EStatus.TimedOut);
					return;
				}
				m_Signal.Wait((int)left);
			}

			CItem item;
			while (m_Inbox.TryDequeue(out item))
			{
				if (item.m_Awaited)
					Interlocked.Decrement(ref m_Arrived);
				if (item.m_Session != m_Session)
					continue;
				if (item.m_Awaited)
					m_Awaiting = Math.Max(0, m_Awaiting - 1);
				var f = item.m_Frame;
				if (f == null)
				{
					if (item.m_Status == EStatus.Connected)
						m_Stream = m_Client.GetStream();
					else
						Close();
					OnStatusChanged(item.m_Status);
				}
				else if (f.Kind == PhotonWire.KindDone)
				{
				}
				else if (f.Kind == PhotonWire.KindEvent)
				{
					OnEvent(f.Code, f.Parameters);
				}
				else if (f.Code == PhotonWire.OpServerTime)
				{
					object t;
					if (f.Parameters.TryGetValue(PhotonWire.PServerTime, out t))
					{
						m_ServerTime = (int)t;
						m_ServerTimeAt = Environment.TickCount | 1;
					}
				}
				else
				{
					OnOperationResponse(new OperationResponse { OperationCode = f.Code, ReturnCode = f.ReturnCode, Parameters = f.Parameters });
				}
			}
		}

		protected bool SendOperation(byte code, Dictionary<byte, object> parameters, bool awaitReply)
		{
			if (m_Stream == null)
				return false;
			try
			{
				PhotonWire.Write(m_Stream, new PhotonWire.Frame { Kind = PhotonWire.KindOperation, Code = code, Parameters = parameters });
			}
			catch
			{
				Post(new CItem { m_Session = m_Session, m_Status = EStatus.Closed });
				return false;
			}
			if (awaitReply)
				++m_Awaiting;
			return true;
		}

		protected virtual void OnStatusChanged(EStatus status)
		{
		}

		protected virtual void OnOperationResponse(OperationResponse operationResponse)
		{
		}

		protected virtual void OnEvent(byte eventCode, Dictionary<byte, object> parameters)
		{
		}

		static bool IsBuiltIn(byte code)
		{
			return code == PhotonWire.OpAuthenticate || code == PhotonWire.OpJoinLobby || code == PhotonWire.OpCreateGame || code == PhotonWire.OpJoinGame
				|| code == PhotonWire.OpJoinRandomGame || code == PhotonWire.OpLeave || code == PhotonWire.OpServerTime;
		}

		void Post(CItem item)
		{
			if (item.m_Session != Volatile.Read(ref m_Session))
				return;
			if (item.m_Awaited)
				Interlocked.Increment(ref m_Arrived);	// taken back when Service dequeues it, stale or not
			m_Inbox.Enqueue(item);
			m_Signal.Release();
		}

		/// A new session: whatever the old socket still delivers is dropped.
		void Close()
		{
			Interlocked.Increment(ref m_Session);
			m_Awaiting = 0;
			m_Stream = null;
			if (m_Client != null)
				m_Client.Close();
			m_Client = null;
		}
	}
}
