// Stand-in for Photon's wire protocol (no Photon server here): the frames between the PUN stand-in and the room server stand-in.
//
// TCP, loopback. Frame = int32 length (little endian) + body; body = byte kind, byte code, then by kind:
//   0 Operation (client -> server): parameters               1 Response (server -> client): short returnCode, debugMessage (string value or null), parameters
//   2 Event (server -> client): parameters                   parameters = Dictionary<byte,object>; values tagged as in WriteValue.
// Operations (client -> server; built-in ones are each answered by ONE Response of the same code, returnCode 0 = ok):
//   Authenticate 230 {AppId 224, AppVersion 220}: first op on every connection; the app version splits clients into separate worlds.
//   JoinLobby 229 {}                      Leave 254 {}: leave the room (the connection stays)           ServerTime 201 {} -> {ServerTime 210 int ms}
//   CreateGame 227 {RoomName 255 (absent: the server names it), MaxPlayers 250 byte (0 = no limit), IsOpen 249, IsVisible 248, Properties 251 Hashtable}
//   JoinGame 226 {RoomName 255}           JoinRandomGame 225 {Properties 251 (every key equal by value), MaxPlayers 250 (0 = any)}
//     create/join reply ok: {RoomName 255, ActorNr 254 (own id, from 1, unique in the room), ActorList 252 int[], MaxPlayers 250, Properties 251};
//     failure: returnCode != 0 (name taken / no such room, full or closed / no visible open room matches).
//   RaiseEvent 253 {Code 244, Data 245 object[], Receivers 246 (0 others, 1 master client = lowest ActorNr), Cache 247 bool}: no reply; the server
//     sends Event Code {ActorNr 254 = sender, Data 245} to the receivers, and cached ones to later joiners of the room.
//   any other code: a packet of the game (OpCustom), for the room server's game logic. Its answers are Responses (kind 1) with the game's codes,
//     to the sender or anyone else; a packet of a room carries RoomName 255. Then the sender gets Done (kind 3, same code, no parameters):
//     what the packet brought about has been sent.
// Events (server -> client, to the others in the room): Join 255 {ActorNr, ActorList} when one joins; Leave 254 {ActorNr, ActorList} when one
// leaves or drops. Closing the socket ends the session (a client in a room leaves it).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace ExitGames.Client.Photon
{
	public static class PhotonWire
	{
		public const byte KindOperation = 0, KindResponse = 1, KindEvent = 2, KindDone = 3;
		public const byte OpAuthenticate = 230, OpJoinLobby = 229, OpCreateGame = 227, OpJoinGame = 226, OpJoinRandomGame = 225,
			OpLeave = 254, OpRaiseEvent = 253, OpServerTime = 201;
		public const byte EvJoin = 255, EvLeave = 254, EvRpc = 200, EvDestroy = 204;
		public const byte PRoomName = 255, PActorNr = 254, PActorList = 252, PProperties = 251, PMaxPlayers = 250, PIsOpen = 249, PIsVisible = 248,
			PCache = 247, PReceivers = 246, PData = 245, PCode = 244, PAppId = 224, PAppVersion = 220, PServerTime = 210;

		public class Frame
		{
			public byte Kind, Code;
			public short ReturnCode;
			public string DebugMessage;
			public Dictionary<byte, object> Parameters = new Dictionary<byte, object>();
		}

		public static byte[] Encode(Frame f)
		{
			var ms = new MemoryStream();
			var w = new BinaryWriter(ms);
			w.Write(0);
			w.Write(f.Kind);
			w.Write(f.Code);
			if (f.Kind == KindResponse)
			{
				w.Write(f.ReturnCode);
				WriteValue(w, f.DebugMessage);
			}
			WriteValue(w, f.Parameters ?? new Dictionary<byte, object>());
			w.Flush();
			var bytes = ms.ToArray();
			BitConverter.TryWriteBytes(new Span<byte>(bytes, 0, 4), bytes.Length - 4);
			return bytes;
		}

		public static void Write(Stream s, Frame f)
		{
			var bytes = Encode(f);
			s.Write(bytes, 0, bytes.Length);
			s.Flush();
		}

		/// Null when the stream ended.
		public static Frame Read(Stream s)
		{
			var head = new byte[4];
			if (!ReadAll(s, head))
				return null;
			var body = new byte[BitConverter.ToInt32(head, 0)];
			if (!ReadAll(s, body))
				return null;
			var r = new BinaryReader(new MemoryStream(body));
			var f = new Frame { Kind = r.ReadByte(), Code = r.ReadByte() };
			if (f.Kind == KindResponse)
			{
				f.ReturnCode = r.ReadInt16();
				f.DebugMessage = (string)ReadValue(r);
			}
			f.Parameters = (Dictionary<byte, object>)ReadValue(r);
			return f;
		}

		static bool ReadAll(Stream s, byte[] buf)
		{
			for (int got = 0, n; got < buf.Length; got += n)
				if ((n = s.Read(buf, got, buf.Length - got)) <= 0)
					return false;
			return true;
		}

		// Tags: 0 null, 1 byte, 2 short, 3 int, 4 long, 5 float, 6 double, 7 bool, 8 string, 9 byte[], 10 int[], 11 string[], 12 object[],
		// 13 Hashtable, 14 Dictionary<byte,object>, 15 long[], 16 double[]. Numbers little endian, string as BinaryWriter writes it (7-bit length,
		// UTF-8). Arrays and tables: int32 count, then items (tables: key, value; Dictionary keys as plain bytes).
		public static void WriteValue(BinaryWriter w, object v)
		{
			switch (v)
			{
			case null: w.Write((byte)0); break;
			case byte b: w.Write((byte)1); w.Write(b); break;
			case short s: w.Write((byte)2); w.Write(s); break;
			case int i: w.Write((byte)3); w.Write(i); break;
			case long l: w.Write((byte)4); w.Write(l); break;
			case float f: w.Write((byte)5); w.Write(f); break;
			case double d: w.Write((byte)6); w.Write(d); break;
			case bool b: w.Write((byte)7); w.Write(b); break;
			case string s: w.Write((byte)8); w.Write(s); break;
			case byte[] a: w.Write((byte)9); w.Write(a.Length); w.Write(a); break;
			case int[] a: w.Write((byte)10); w.Write(a.Length); foreach (var x in a) w.Write(x); break;
			case string[] a: w.Write((byte)11); w.Write(a.Length); foreach (var x in a) WriteValue(w, x); break;
			case long[] a: w.Write((byte)15); w.Write(a.Length); foreach (var x in a) w.Write(x); break;
			case double[] a: w.Write((byte)16); w.Write(a.Length); foreach (var x in a) w.Write(x); break;
			case object[] a: w.Write((byte)12); w.Write(a.Length); foreach (var x in a) WriteValue(w, x); break;
			case Hashtable h: w.Write((byte)13); w.Write(h.Count); foreach (DictionaryEntry e in h) { WriteValue(w, e.Key); WriteValue(w, e.Value); } break;
			case Dictionary<byte, object> d: w.Write((byte)14); w.Write(d.Count); foreach (var e in d) { w.Write(e.Key); WriteValue(w, e.Value); } break;
			default: throw new ArgumentException("PhotonWire: can't send a " + v.GetType());
			}
		}

		public static object ReadValue(BinaryReader r)
		{
			byte tag = r.ReadByte();
			int n = tag >= 9 ? r.ReadInt32() : 0;
			switch (tag)
			{
			case 0: return null;
			case 1: return r.ReadByte();
			case 2: return r.ReadInt16();
			case 3: return r.ReadInt32();
			case 4: return r.ReadInt64();
			case 5: return r.ReadSingle();
			case 6: return r.ReadDouble();
			case 7: return r.ReadBoolean();
			case 8: return r.ReadString();
			case 9: return r.ReadBytes(n);
			case 10: { var a = new int[n]; for (int i = 0; i < n; ++i) a[i] = r.ReadInt32(); return a; }
			case 11: { var a = new string[n]; for (int i = 0; i < n; ++i) a[i] = (string)ReadValue(r); return a; }
			case 12: { var a = new object[n]; for (int i = 0; i < n; ++i) a[i] = ReadValue(r); return a; }
			case 13: { var h = new Hashtable(); for (int i = 0; i < n; ++i) { var k = ReadValue(r); h[k] = ReadValue(r); } return h; }
			case 14: { var d = new Dictionary<byte, object>(); for (int i = 0; i < n; ++i) { var k = r.ReadByte(); d[k] = ReadValue(r); } return d; }
			case 15: { var a = new long[n]; for (int i = 0; i < n; ++i) a[i] = r.ReadInt64(); return a; }
			case 16: { var a = new double[n]; for (int i = 0; i < n; ++i) a[i] = r.ReadDouble(); return a; }
			}
			throw new InvalidDataException("PhotonWire: bad type tag " + tag);
		}
	}
}
