/*
 * Reads and writes binary data files for ILHSSerializable objects through two CLHSSerializerBase
 * processors that follow the same call sequence. An object's _Serialize_DontCall_ drives the same
 * Add, AddArray and Start/End calls on both: the loading processor fills values from an in-memory
 * copy of the file, and the saving processor writes them to a file stream. A file starts with a
 * 4-byte tag and a 4-byte version, then the object's fields. Objects and arrays carry length
 * prefixes so a reader can skip them; the saver writes placeholder lengths and seeks back to patch
 * them. Saved files may be AES-encrypted and followed by a hash of the plaintext, which Load
 * decrypts and checks.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Threading;

using UnityEngine;
using System.Security.Cryptography;

namespace TALDELOR
{
	/// <summary>
	/// Holds the whole file in m_MemoryBuffer and walks it with m_Offset. Each read advances
	/// m_Offset by exactly the bytes it consumed, so reads must come in the same order and with the
	/// same types as the matching CLHSSaveProcessor writes.
	/// </summary>
	public class CLHSLoadProcessor : CLHSSerializerBase
	{
		/// <summary>
		/// Set when Load finds that the disk file is missing, and cleared at the start of every
		/// Load. After Load returns false, callers can use it to tell a missing file from other
		/// failures.
		/// </summary>
		public static bool	s_FileNotExists{ get; private set; }
		
		/// <summary>
		/// Fetches the file with Unity's WWW, blocking the calling thread in 10 ms sleeps until the
		/// request is done, then copies the bytes into the processor's buffer. An empty response
		/// counts as failure.
		/// </summary>
		private static bool	_LoadWWWFile( CLHSLoadProcessor processor, string fullfname, bool userdata )
		{
			WWW	www = new WWW( fullfname );
			
			while (!www.isDone)
			{
			    Thread.Sleep( 10 );
			}

			if (www.bytes.Length == 0)
			{
			    return false;
			}
			
			processor.m_MemoryBuffer = new byte[ www.bytes.Length ];
			www.bytes.CopyTo( processor.m_MemoryBuffer, 0 );
		
			return true;
		}
		
		/// <summary>
		/// The shorter overloads pass defaults: game data directory, no encryption key and no hash
		/// trailer.
		/// </summary>
		public static bool	Load( byte[] header, string name, ILHSSerializable obj )
		{
			return Load( header, name, obj, false, null, false );
		}

		public static bool	Load( byte[] header, string name, ILHSSerializable obj, bool userdata )
		{
			return Load( header, name, obj, userdata, null, false );
		}
		
		public static bool	Load( byte[] header, string name, ILHSSerializable obj, bool userdata, string aes256key )
		{
			return Load( header, name, obj, userdata, aes256key, false );
		}
		
		/// <summary>
		/// Reads the file into memory, optionally decrypts it and checks its hash trailer, then
		/// compares the tag and reads the version before handing the processor to the object.
		/// Expected failures are reported and return false: missing file, failed decryption or
		/// hash, bad tag, or failed object read. Any other exception is reported, passed to
		/// CLHSThrowCommon.Set and rethrown.
		/// </summary>
		public static bool	Load( byte[] header, string name, ILHSSerializable obj, bool userdata, string aes256key, bool md5 )
		{
			CLHSLoadProcessor	processor = new CLHSLoadProcessor();
			string				fname = obj.GetFullFileName( name );
			
			// Reset first so a flag left over from an earlier call can't leak into this result.
			s_FileNotExists = false;
			
			try
			{
				string	fullfname = userdata ? s_UserDataDir + fname : s_GameDataDir + fname;
	
				// WWW is used only for game data when s_UseWWWForGameData is set; user data always
				// comes from the file system.
				if (s_UseWWWForGameData && !userdata)
				{
				    if (!_LoadWWWFile( processor, fullfname, userdata ))
				    {
				        return false;
				    }
				}
				else
				{
    
    				if (!File.Exists( fullfname ))
    				{
    				    CLHSErrorManager.ShowMessage( CLHSErrorManager.EType.MSG_ERROR, string.Format( "File {0} not found.", fullfname ) );
    
    					s_FileNotExists = true;
    
    				    return false;
    				}
    			
    				processor.m_FileStream = File.Open( fullfname, FileMode.Open, FileAccess.Read, FileShare.Read );
    				
    				// The file is read into the buffer and the stream closed at once, so all later
    				// parsing works on memory only.
    				processor.m_MemoryBuffer = new byte[ processor.m_FileStream.Length ];
    				processor.m_FileStream.Read( processor.m_MemoryBuffer, 0, (int)processor.m_FileStream.Length );
    				
    				processor.m_FileStream.Close();
				}
				
				// Length of the hash trailer in bytes, e.g. 16 for a 128-bit hash; zero when no
				// trailer is expected.
				int		md5size = md5 ? (CLHSCommonDatum.s_MD5Hash.HashSize / 8) : 0;
				// src keeps the raw file bytes. Decryption below replaces m_MemoryBuffer, but the
				// stored trailer is still read from the end of the raw bytes.
				byte[]	src = processor.m_MemoryBuffer;
				int		size;
				
				if (!string.IsNullOrEmpty( aes256key ))
				{
					try
					{
						CLHSAES256	aes256 = new CLHSAES256( aes256key );
						
						// Only the bytes before the trailer are decrypted, because Save appends
						// the hash after the ciphertext.
						processor.m_MemoryBuffer = aes256.AESDecrypt256( processor.m_MemoryBuffer, 0, md5 ? processor.m_MemoryBuffer.Length - md5size : processor.m_MemoryBuffer.Length );
						size = processor.m_MemoryBuffer.Length;
					}
					catch (Exception e)
					{
						CLHSErrorManager.ShowMessage( CLHSErrorManager.EType.MSG_ERROR, string.Format( "File {0} decryption failed: {1}", fullfname, e.ToString() ) );
					
						return false;
					}
				}
				else
				{
					// Without encryption the trailer stays at the end of the buffer, and size
					// leaves it out so the hash covers only the body. For example, a 100-byte file
					// with a 16-byte trailer hashes bytes 0 to 83.
					size = processor.m_MemoryBuffer.Length - md5size;
				}
				
				if (md5)
				{
					// A file shorter than its trailer cannot contain one, so it fails before any
					// hashing.
					if (src.Length < md5size)
					{
				    	CLHSErrorManager.ShowMessage( CLHSErrorManager.EType.MSG_ERROR, string.Format( "File {0} load failed: md5 check", fullfname ) );
					
						return false;
					}
					
					// The hash is taken over the plaintext, as Save hashes the data before
					// encrypting it. Each byte is then compared with the trailer at the end of
					// src.
					byte[]	md5sum = CLHSCommonDatum.s_MD5Hash.ComputeHash( processor.m_MemoryBuffer, 0, size );
					
					for (int i=0; i<md5size; i++)
					{
						if (char.ToLower( (char)md5sum[i] ) != char.ToLower( (char)src[src.Length-md5size+i] ))
						{
					    	CLHSErrorManager.ShowMessage( CLHSErrorManager.EType.MSG_ERROR, string.Format( "File {0} load failed: md5 check", fullfname ) );
					
							return false;
						}
					}
				}
				
				// Parsing starts at the first byte, where Save wrote the tag.
				processor.m_Offset = 0;

				// Only the first 4 bytes of header form the tag. Both sides convert it with
				// BitConverter, so the comparison amounts to matching those 4 bytes.
				uint	tag = BitConverter.ToUInt32( header, 0 ), _tag_ = 0;
				
				processor.Add( ref _tag_ );
				
				if (tag != _tag_)
				{
				    CLHSErrorManager.ShowMessage( CLHSErrorManager.EType.MSG_ERROR, string.Format( "Header of {0} invalid..", fname ) );
				    
				    return false;
				}
				
				// The 4-byte version follows the tag and is stored in _Version before any of the
				// object's own fields are read.
				processor.Add( ref processor._Version );
				
				if (!obj._Serialize_DontCall_( processor ))
				{
				    CLHSErrorManager.ShowMessage( CLHSErrorManager.EType.MSG_ERROR, string.Format( "Loading {0} failed.", fname ) );
				    
				    return false;
				}

			}
			catch( Exception ex )
			{
			    // The stream can still be open if reading threw before it was closed.
			    if (processor.m_FileStream != null)
			    {
			        processor.m_FileStream.Close ();
			    }

			    CLHSErrorManager.ShowMessage( CLHSErrorManager.EType.MSG_ERROR, string.Format( "Loading {0} failed: {1}.", fname, ex.Message ) );

				CLHSThrowCommon.Set( ex );
				
			    throw ex;
			}

			return true;
		}
		
		public	CLHSLoadProcessor()
		{
			_IsLoading = true;
			_Failed = false;
		}
		
		/// <summary>
		/// Every object is prefixed with the 4-byte length of its contents. When skipping, the
		/// length is checked against the bytes left, the whole object is jumped over, and false
		/// tells the caller not to read its fields.
		/// </summary>
		protected override bool	StartObject<TypeName>( ref TypeName data, ref int fulloffset, bool skip = false )
		{
			int		len = 0;
			
			Add( ref len );
			
			if (skip)
			{
				_CheckLength( len );
				
				m_Offset += len;
				
				return false;
			}

			return true;
		}
		
		protected override void	EndObject<TypeName>( ref TypeName data, int fulloffset )
		{
		}
		
		/// <summary>
		/// Reads the two 4-byte prefixes Save writes: the byte size of the contents and the element
		/// count. Both must be non-negative and fit in the bytes left. The array is reallocated
		/// only when its length differs, and a count of zero leaves it null, so an empty array
		/// saved comes back as null. Skipping jumps size bytes and returns 0, so the caller's
		/// element loop does nothing.
		/// </summary>
		protected override int	StartArray<TypeName>( ref TypeName[] data, ref int arrfulloffset, bool skip = false )
		{
			int	size = 0, length = 0;
			
			Add( ref size );
			Add( ref length );

			_CheckLength( size );
			_CheckLength( length );

			if (!skip)
			{
				if (data == null || data.Length != length)
				{
					if (length > 0)
					{
						data = new TypeName[length];
					}
					else
					{
						data = null;
					}
				}
			}
			else
			{
				m_Offset += size;
				
				length = 0;
			}

			return length;
		}
		
		protected override void	EndArray<TypeName>( ref TypeName[] data, int arrfulloffset )
		{
		}
		
		/// <summary>
		/// Fills a caller-owned array in place and never reallocates it. A stored count larger than
		/// data.Length is reported and returns -1, which AddFixedArray turns into an exception. A
		/// smaller count leaves the rest of data as it was.
		/// </summary>
		protected override int	StartFixedArray<TypeName>( TypeName[] data, ref int arrfulloffset, bool skip = false )
		{
			int	size = 0, length = 0;
			
			Add( ref size );
			Add( ref length );
			
			_CheckLength( size );
			_CheckLength( length );
			
			if (!skip)
			{
				if (length > data.Length)
				{
				    CLHSErrorManager.ShowMessage( CLHSErrorManager.EType.MSG_ERROR, string.Format( "Too large loading data: {0} vs {1}.", data.Length, length ) );
				    
					return -1;
				}
			}
			else
			{
				m_Offset += size;
				
				length = 0;
			}

			return length;
		}
		
		protected override void	EndFixedArray<TypeName>( TypeName[] data, int arrfulloffset )
		{
		}
		
		/// <summary>
		/// Clears the list and presizes its capacity to the stored count; no elements are added
		/// here.
		/// </summary>
		protected override int	StartList<TypeName>( List<TypeName> data, ref int arrfulloffset, bool skip = false )
		{
			int	size = 0, length = 0;
			
			Add( ref size );
			Add( ref length );
			
			_CheckLength( size );
			_CheckLength( length );
			
			if (!skip)
			{
				data.Clear();

				if (length > 0)
				{
					data.Capacity = length;
				}
			}
			else
			{
				m_Offset += size;
				
				length = 0;
			}

			return length;
		}
		
		protected override void	EndList<TypeName>( List<TypeName> data, int arrfulloffset )
		{
		}
		
		protected override void	SkipData( int size )
		{
			_CheckLength( size );
			
			m_Offset += size;
		}
		
		/// <summary>
		/// For nullable fields a presence byte comes first. If it is zero, data is set to its
		/// default and false stops any further reading of that object. Otherwise a missing instance
		/// is created so its fields can be filled.
		/// </summary>
		protected override bool	CheckObject<T>( ref T data, bool allownull )
		{
			if (allownull)
			{
				bool	valid = false;
				
				Add( ref valid );
				
				if (!valid)
				{
					data = default(T);
					
					return false;
				}
			}
			
			if (data == null)
			{
				data = new T();
			}

			return true;
		}
		
		/// <summary>
		/// Scalar reads take the value at m_Offset and advance by its width: 1 byte for bool, 4 for
		/// int, uint and float, 8 for long and double. A read past the buffer throws from the
		/// indexer or BitConverter and is not caught here.
		/// </summary>
		public override CLHSSerializerBase	Add( ref bool	data )
		{
			data = m_MemoryBuffer[m_Offset] != 0;

			m_Offset++;

			return this;
		}

		public override CLHSSerializerBase	Add( ref uint	data )
		{
			data = BitConverter.ToUInt32( m_MemoryBuffer, m_Offset );
			
			m_Offset += 4;			

			return this;
		}

		public override CLHSSerializerBase	Add( ref int	data )
		{
			data = BitConverter.ToInt32( m_MemoryBuffer, m_Offset );
			
			m_Offset += 4;

			return this;
		}

		public override CLHSSerializerBase	Add( ref long	data )
		{
			data = BitConverter.ToInt64( m_MemoryBuffer, m_Offset );

			m_Offset += 8;

			return this;
		}

		public override CLHSSerializerBase	Add( ref float	data )
		{
			data = BitConverter.ToSingle( m_MemoryBuffer, m_Offset );

			m_Offset += 4;

			return this;
		}

		public override CLHSSerializerBase	Add( ref double	data )
		{
			data = BitConverter.ToDouble( m_MemoryBuffer, m_Offset );

			m_Offset += 8;

			return this;
		}
		
		/// <summary>
		/// A string is a 4-byte byte count followed by that many UTF-8 bytes. A count of 0 gives
		/// string.Empty, so a null string that was saved comes back empty. With skip the bytes are
		/// passed over without decoding.
		/// </summary>
		public override CLHSSerializerBase	Add( ref string	data, bool skip = false )
		{
			int	length = 0;

			Add( ref length );

			_CheckLength( length );

			if (!skip)
			{
				if (length > 0)
				{
					data = Encoding.UTF8.GetString( m_MemoryBuffer, m_Offset, length );
				}
				else
				{
					data = string.Empty;
				}
			}
			
			m_Offset += length;

			return this;
		}
		
		/// <summary>
		/// Rebuilt as a new CLHSIndexedString from the decoded text, which is the form Save writes
		/// it in.
		/// </summary>
		public override CLHSSerializerBase	Add( ref CLHSIndexedString data )
		{
			string	tmp = null;
			
			Add( ref tmp );

			data = new CLHSIndexedString( tmp );

			return this;
		}

		/// <summary>
		/// Same framing as strings. A zero length loads as null, so an empty array that was saved
		/// comes back null.
		/// </summary>
		public override CLHSSerializerBase	AddRaw( ref byte[] data, bool skip = false )
		{
			int	length = 0;

			Add( ref length );
			
			_CheckLength( length );
			
			if (skip)
			{
				m_Offset += length;
				
				return this;
			}
			
			if (length == 0)
			{
				data = null;
				
				return this;
			}
				
			data = new byte[length];
			
			Buffer.BlockCopy( m_MemoryBuffer, m_Offset, data, 0, length );

			m_Offset += length;

			return this;
		}
		
		/// <summary>
		/// Booleans are one byte each and are read straight from the buffer. m_Offset moves once,
		/// by the count, after the loop; on skip the count is 0 because StartArray has already
		/// jumped the data.
		/// </summary>
		public override CLHSSerializerBase	AddArray( ref bool[] data, bool skip = false )
		{
			int	arrfulloffset = 0;
			int arrsize = StartArray( ref data, ref arrfulloffset, skip );
			
			for (int i=0; i<arrsize; i++)
			{
				data[i] = m_MemoryBuffer[m_Offset+i] != 0;
			}
			
			m_Offset += arrsize;

			EndArray( ref data, arrfulloffset );

			return this;
		}

		/// <summary>
		/// Wider element types go through the scalar Add, each call advancing m_Offset by the
		/// element's width.
		/// </summary>
		public override CLHSSerializerBase	AddArray( ref uint[] data, bool skip = false )
		{
			int	arrfulloffset = 0;
			int arrsize = StartArray( ref data, ref arrfulloffset, skip );

			for (int i=0; i<arrsize; i++)
			{
				Add( ref data[i] );
			}

			EndArray( ref data, arrfulloffset );

			return this;
		}

		public override CLHSSerializerBase	AddArray( ref int[] data, bool skip = false )
		{
			int	arrfulloffset = 0;
			int arrsize = StartArray( ref data, ref arrfulloffset, skip );

			for (int i=0; i<arrsize; i++)
			{
				Add( ref data[i] );
			}

			EndArray( ref data, arrfulloffset );

			return this;
		}

		public override CLHSSerializerBase	AddArray( ref long[] data, bool skip = false )
		{
			int	arrfulloffset = 0;
			int arrsize = StartArray( ref data, ref arrfulloffset, skip );

			for (int i=0; i<arrsize; i++)
			{
				Add( ref data[i] );
			}

			EndArray( ref data, arrfulloffset );

			return this;
		}

		public override CLHSSerializerBase	AddArray( ref float[] data, bool skip = false )
		{
			int	arrfulloffset = 0;
			int arrsize = StartArray( ref data, ref arrfulloffset, skip );

			for (int i=0; i<arrsize; i++)
			{
				Add( ref data[i] );
			}

			EndArray( ref data, arrfulloffset );

			return this;
		}

		public override CLHSSerializerBase	AddArray( ref double[] data, bool skip = false )
		{
			int	arrfulloffset = 0;
			int arrsize = StartArray( ref data, ref arrfulloffset, skip );

			for (int i=0; i<arrsize; i++)
			{
				Add( ref data[i] );
			}

			EndArray( ref data, arrfulloffset );

			return this;
		}
		
		public override CLHSSerializerBase	AddArray( ref string[] data, bool skip = false )
		{
			int	arrfulloffset = 0;
			int arrsize = StartArray( ref data, ref arrfulloffset, skip );

			for (int i=0; i<arrsize; i++)
			{
				Add( ref data[i], skip );
			}

			EndArray( ref data, arrfulloffset );

			return this;
		}
		
		public override CLHSSerializerBase	AddArray( ref CLHSIndexedString[] data, bool skip = false )
		{
			int	arrfulloffset = 0;
			int arrsize = StartArray( ref data, ref arrfulloffset, skip );

			for (int i=0; i<arrsize; i++)
			{
				Add( ref data[i] );
			}

			EndArray( ref data, arrfulloffset );

			return this;
		}
		
		/// <summary>
		/// arrsize reports how many elements were actually read, which can be fewer than
		/// data.Length.
		/// </summary>
		public override CLHSSerializerBase	AddFixedArray( bool[] data, ref int arrsize, bool skip = false )
		{
			int	arrfulloffset = 0;
			
			arrsize = StartFixedArray( data, ref arrfulloffset, skip );
			
			if (arrsize < 0)
			{
				throw new CLHSThrowCommon( "Serializing fixed array failed,." );
			}
			
			for (int i=0; i<arrsize; i++)
			{
				data[i] = m_MemoryBuffer[m_Offset+i] != 0;
			}
			
			m_Offset += arrsize;

			EndFixedArray( data, arrfulloffset );

			return this;
		}

		public override CLHSSerializerBase	AddFixedArray( uint[] data, ref int arrsize, bool skip = false )
		{
			int	arrfulloffset = 0;
			
			arrsize = StartFixedArray( data, ref arrfulloffset, skip );
			
			if (arrsize < 0)
			{
				throw new CLHSThrowCommon( "Serializing fixed array failed,." );
			}
			
			for (int i=0; i<arrsize; i++)
			{
				Add( ref data[i] );
			}

			EndFixedArray( data, arrfulloffset );

			return this;
		}

		public override CLHSSerializerBase	AddFixedArray( int[] data, ref int arrsize, bool skip = false )
		{
			int	arrfulloffset = 0;
			
			arrsize = StartFixedArray( data, ref arrfulloffset, skip );
			
			if (arrsize < 0)
			{
				throw new CLHSThrowCommon( "Serializing fixed array failed,." );
			}
			
			for (int i=0; i<arrsize; i++)
			{
				Add( ref data[i] );
			}

			EndFixedArray( data, arrfulloffset );

			return this;
		}

		public override CLHSSerializerBase	AddFixedArray( long[] data, ref int arrsize, bool skip = false )
		{
			int	arrfulloffset = 0;
			
			arrsize = StartFixedArray( data, ref arrfulloffset, skip );
			
			if (arrsize < 0)
			{
				throw new CLHSThrowCommon( "Serializing fixed array failed,." );
			}
			
			for (int i=0; i<arrsize; i++)
			{
				Add( ref data[i] );
			}

			EndFixedArray( data, arrfulloffset );

			return this;
		}

		public override CLHSSerializerBase	AddFixedArray( float[] data, ref int arrsize, bool skip = false )
		{
			int	arrfulloffset = 0;
			
			arrsize = StartFixedArray( data, ref arrfulloffset, skip );
			
			if (arrsize < 0)
			{
				throw new CLHSThrowCommon( "Serializing fixed array failed,." );
			}
			
			for (int i=0; i<arrsize; i++)
			{
				Add( ref data[i] );
			}

			EndFixedArray( data, arrfulloffset );

			return this;
		}

		public override CLHSSerializerBase	AddFixedArray( double[] data, ref int arrsize, bool skip = false )
		{
			int	arrfulloffset = 0;
			
			arrsize = StartFixedArray( data, ref arrfulloffset, skip );
			
			if (arrsize < 0)
			{
				throw new CLHSThrowCommon( "Serializing fixed array failed,." );
			}
			
			for (int i=0; i<arrsize; i++)
			{
				Add( ref data[i] );
			}

			EndFixedArray( data, arrfulloffset );

			return this;
		}

		/// <summary>
		/// Rejects a length that is negative or that runs past the end of the buffer from m_Offset.
		/// For example, with a 50-byte buffer and m_Offset 40, any length above 10 throws
		/// CLHSThrowCommon, which Load reports and rethrows.
		/// </summary>
		private void	_CheckLength( int length )
		{
			if (length < 0 || length > m_MemoryBuffer.Length - m_Offset)
			{
				throw new CLHSThrowCommon( string.Format( "Invalid length {0} in loading data.", length ) );
			}
		}

		/// <summary>
		/// Open only while Load reads the file from disk; Load's exception handler closes it if it
		/// is still open.
		/// </summary>
		protected FileStream	m_FileStream;
		/// <summary>
		/// The whole file after any decryption. The hash trailer stays at its end when no key is
		/// used.
		/// </summary>
		protected byte[]		m_MemoryBuffer;
		/// <summary>
		/// Position of the next byte to read. Every Add, skip and Start method moves it forward.
		/// </summary>
		protected int			m_Offset;
	}
	
	
	/// <summary>
	/// Writes straight to a FileStream. Length prefixes are written as zero placeholders and
	/// patched by seeking back in the matching End method, so each Start must be paired with its
	/// End before the enclosing End runs.
	/// </summary>
	public class CLHSSaveProcessor : CLHSSerializerBase
	{
		public static bool	Save( byte[] header, int version, string name, ILHSSerializable obj )
		{
			return Save( header, version, name, obj, false, null, false );
		}

		public static bool	Save( byte[] header, int version, string name, ILHSSerializable obj, bool userdata )
		{
			return Save( header, version, name, obj, userdata, null, false );
		}
		
		public static bool	Save( byte[] header, int version, string name, ILHSSerializable obj, bool userdata, string aes256key )
		{
			return Save( header, version, name, obj, userdata, aes256key, false );
		}
		
		/// <summary>
		/// Serializes into a file under s_TempDataDir first, then reads it back, optionally
		/// encrypts it, writes it to the user or game data directory, and appends a hash of the
		/// unencrypted bytes when md5 is set. The output file is created only after serialization
		/// succeeded. The temp file is deleted on success and on the handled failures.
		/// </summary>
		public static bool	Save( byte[] header, int version, string name, ILHSSerializable obj, bool userdata, string aes256key, bool md5 )
		{
			CLHSSaveProcessor	processor = new CLHSSaveProcessor();
			string				fname = obj.GetFullFileName( name );

			try
			{
				string	fullfname = s_TempDataDir + fname;
				
				string dirname = Path.GetDirectoryName( fullfname );
				
				if (!Directory.Exists( dirname ))
				{
					Directory.CreateDirectory( dirname );
				}
				
				processor.m_FileStream = File.Open( fullfname, FileMode.Create );
				
				// Only the first 4 bytes of header are written; they are the tag Load compares.
				processor.m_FileStream.Write( header, 0, 4 );
				
				// _Version is set before the object writes itself, and the same value goes to the
				// file right after the tag.
				processor._Version = version;
				
				processor.Add( ref version );
				
				// When serialization fails, the partial temp file is deleted and any existing
				// output file is left untouched.
				if (!obj._Serialize_DontCall_( processor ))
				{
				    CLHSErrorManager.ShowMessage( CLHSErrorManager.EType.MSG_ERROR, string.Format( "Saving {0} failed.", fname ) );
				    
					processor.m_FileStream.Close();
					
					File.Delete( fullfname );
					
				    return false;
				}
				
				processor.m_FileStream.Close();
				
				string	outfullname = userdata ? s_UserDataDir + fname : s_GameDataDir + fname;
				
				dirname = Path.GetDirectoryName( outfullname );
				
				if (!Directory.Exists( dirname ))
				{
					Directory.CreateDirectory( dirname );
				}
				
				FileStream	fs = null;
				bool		outopened = false;

				try
				{
					// The finished temp file is read back whole so it can be encrypted and hashed
					// as one block.
					fs = File.Open( fullfname, FileMode.Open, FileAccess.Read, FileShare.Read );
					
					byte[]	data = new byte[fs.Length];
					
					fs.Read( data, 0, (int)fs.Length );
				
					fs.Close();
					fs = null;
					
					// origin keeps the plaintext, so the trailer matches the hash Load computes
					// after decrypting.
					byte[]	origin = data;
					
					if (!string.IsNullOrEmpty( aes256key ))
					{
						CLHSAES256	aes256 = new CLHSAES256( aes256key );

						data = aes256.AESEncrypt256( data, 0, data.Length );
					}
					
					fs = File.Open( outfullname, FileMode.Create );
					// outopened is set only after the output file has been created, so a failure
					// before this point never deletes an existing output file.
					outopened = true;
					
					fs.Write( data, 0, data.Length );
					
					if (md5)
					{
						byte[]	md5sum = CLHSCommonDatum.s_MD5Hash.ComputeHash( origin, 0, origin.Length );
						
						fs.Write( md5sum, 0, md5sum.Length );
					}
					
					fs.Close();
				}
				catch (Exception e)
				{
				    CLHSErrorManager.ShowMessage( CLHSErrorManager.EType.MSG_ERROR, string.Format( "Save {0} failed: {1}.", fname, e.ToString () ) );
				    
				    if (fs != null)
				    {
				        fs.Close();
				    }
				    
				    File.Delete( fullfname );
				    if (outopened)
				    {
				        File.Delete( outfullname );
				    }
				    
				    return false;
				}

				File.Delete( fullfname );
			}
			catch( Exception ex )
			{
			    // The temp stream can still be open if the object's serialization threw.
			    if (processor.m_FileStream != null)
			    {
			        processor.m_FileStream.Close();
			    }

			    CLHSErrorManager.ShowMessage( CLHSErrorManager.EType.MSG_ERROR, string.Format( "Saving {0} failed: {1}.", fname, ex.Message ) );

				CLHSThrowCommon.Set( ex );
				
			    throw ex;
			}
			
			return true;
		}
		
		public	CLHSSaveProcessor()
		{
			_IsLoading = false;
			_Failed = false;
		}
		
		/// <summary>
		/// Records where the object starts and writes a zero placeholder for its length. skip is
		/// ignored, so saving always writes the object's fields.
		/// </summary>
		protected override bool	StartObject<TypeName>( ref TypeName data, ref int fulloffset, bool skip = false )
		{
			fulloffset = (int)m_FileStream.Position;
			
			int		len = 0;
			
			Add( ref len );
			
			return true;
		}
		
		/// <summary>
		/// Seeks back to the placeholder, writes the content length, then returns to the end. The 4
		/// subtracted is the placeholder itself: an object starting at 200 whose fields end at 230
		/// gets length 26.
		/// </summary>
		protected override void	EndObject<TypeName>( ref TypeName data, int fulloffset )
		{
			int	offset = (int)m_FileStream.Position;
			
			m_FileStream.Seek( fulloffset, SeekOrigin.Begin );
			
			int	len = offset - fulloffset - 4;
			
			Add( ref len );
			
			m_FileStream.Seek( offset, SeekOrigin.Begin );
		}
		
		/// <summary>
		/// Writes a size placeholder and then the element count, which is 0 for a null array.
		/// </summary>
		protected override int	StartArray<TypeName>( ref TypeName[] data, ref int arrfulloffset, bool skip = false )
		{
			arrfulloffset = (int)m_FileStream.Position;
			
			int	size = 0;
			
			Add( ref size );

			int	arrsize = data == null ? 0 : data.Length;
			
			Add( ref arrsize );
			
			return arrsize;
		}
		
		/// <summary>
		/// Patches size with the bytes after both 4-byte prefixes. For example, 3 ints starting at
		/// 100 end at 120, so size = 120 - 100 - 8 = 12, which is what Load skips.
		/// </summary>
		protected override void	EndArray<TypeName>( ref TypeName[] data, int arrfulloffset )
		{
			int	offset = (int)m_FileStream.Position;
			
			m_FileStream.Seek( arrfulloffset, SeekOrigin.Begin );
			
			int	size = offset - arrfulloffset - 8;
			
			Add( ref size );
			
			m_FileStream.Seek( offset, SeekOrigin.Begin );
		}
		
		/// <summary>
		/// Uses the same framing as StartArray, so fixed and ordinary arrays share one layout on
		/// disk.
		/// </summary>
		protected override int	StartFixedArray<TypeName>( TypeName[] data, ref int arrfulloffset, bool skip = false )
		{
			arrfulloffset = (int)m_FileStream.Position;
			
			int	size = 0;
			
			Add( ref size );

			int	arrsize = data == null ? 0 : data.Length;
			
			Add( ref arrsize );
			
			return arrsize;
		}
		
		protected override void	EndFixedArray<TypeName>( TypeName[] data, int arrfulloffset )
		{
			int	offset = (int)m_FileStream.Position;
			
			m_FileStream.Seek( arrfulloffset, SeekOrigin.Begin );
			
			int	size = offset - arrfulloffset - 8;
			
			Add( ref size );
			
			m_FileStream.Seek( offset, SeekOrigin.Begin );
		}
		
		/// <summary>
		/// Lists use the array framing too, with Count as the element count.
		/// </summary>
		protected override int	StartList<TypeName>( List<TypeName> data, ref int arrfulloffset, bool skip = false )
		{
			arrfulloffset = (int)m_FileStream.Position;
			
			int	size = 0;
			
			Add( ref size );
			
			int	arrsize = data == null ? 0 : data.Count;
			
			Add( ref arrsize );
			
			return arrsize;
		}
		
		protected override void	EndList<TypeName>( List<TypeName> data, int arrfulloffset )
		{
			int	offset = (int)m_FileStream.Position;
			
			m_FileStream.Seek( arrfulloffset, SeekOrigin.Begin );
			
			int	size = offset - arrfulloffset - 8;
			
			Add( ref size );
			
			m_FileStream.Seek( offset, SeekOrigin.Begin );
		}
		
		protected override void	SkipData( int size )
		{
			m_FileStream.Seek( size, SeekOrigin.Current );
		}

		/// <summary>
		/// For nullable fields, writes the presence byte Load expects and returns whether there is
		/// an object to write. A null object in a non-nullable field is reported and sets _Failed;
		/// nothing is written.
		/// </summary>
		protected override bool	CheckObject<T>( ref T data, bool allownull )
		{
			if (allownull)
			{
				bool	valid = data != null;
				
				Add( ref valid );
				
				return valid;
			}

			if (data == null)
			{
				CLHSErrorManager.ShowMessage( CLHSErrorManager.EType.MSG_ERROR, "null object cannot be saved." );
				
				_Failed = true;
			    
				return false;
			}

			return true;
		}

		/// <summary>
		/// Each scalar is written as the bytes BitConverter gives, with the same widths the Load
		/// side reads.
		/// </summary>
		public override CLHSSerializerBase	Add( ref bool	data )
		{
			byte[]	bytebool = new byte[1];
			
			bytebool[0] = (byte)(data ? 1 : 0);
			
			m_FileStream.Write( bytebool, 0, 1 );

			return this;
		}

		public override CLHSSerializerBase	Add( ref uint	data )
		{
			byte[]	bytenum = BitConverter.GetBytes( data );
			
			m_FileStream.Write( bytenum, 0, 4 );

			return this;
		}

		public override CLHSSerializerBase	Add( ref int	data )
		{
			byte[]	bytenum = BitConverter.GetBytes( data );
			
			m_FileStream.Write( bytenum, 0, 4 );

			return this;
		}

		public override CLHSSerializerBase	Add( ref long	data )
		{
			byte[]	bytenum = BitConverter.GetBytes( data );
			
			m_FileStream.Write( bytenum, 0, 8 );

			return this;
		}

		public override CLHSSerializerBase	Add( ref float	data )
		{
			byte[]	bytenum = BitConverter.GetBytes( data );
			
			m_FileStream.Write( bytenum, 0, 4 );

			return this;
		}

		public override CLHSSerializerBase	Add( ref double	data )
		{
			byte[]	bytenum = BitConverter.GetBytes( data );
			
			m_FileStream.Write( bytenum, 0, 8 );

			return this;
		}
		
		/// <summary>
		/// Null and empty both write a zero length, which Load turns into string.Empty. The length
		/// counts UTF-8 bytes, not characters.
		/// </summary>
		public override CLHSSerializerBase	Add( ref string	data, bool skip = false )
		{
			byte[]	bytestr = null;
			int		length;
			
			if (!string.IsNullOrEmpty( data ))
			{
				bytestr = Encoding.UTF8.GetBytes( data );
				length = bytestr.Length;
			}
			else
			{
				length = 0;
			}
			
			Add( ref length );
			
			if (length > 0)
			{
				m_FileStream.Write( bytestr, 0, bytestr.Length );
			}

			return this;
		}

		/// <summary>
		/// Stored as its plain text; Load rebuilds a new CLHSIndexedString from it.
		/// </summary>
		public override CLHSSerializerBase	Add( ref CLHSIndexedString	data )
		{
			string	temp = data.GetString();
			
			Add( ref temp );

			return this;
		}

		/// <summary>
		/// Null and an empty array both write length 0, which loads back as null.
		/// </summary>
		public override CLHSSerializerBase	AddRaw( ref byte[] data, bool skip = false )
		{
			if (data == null)
			{
				int	empty = 0;
				
				Add( ref empty );
				
				return this;
			}
			
			int	length = data.Length;
			
			Add( ref length );
			
			if (length > 0)
			{
				m_FileStream.Write( data, 0, length );
			}

			return this;
		}

		/// <summary>
		/// Booleans are packed one byte each and written in a single call; a null or empty array
		/// writes only the two prefixes.
		/// </summary>
		public override CLHSSerializerBase	AddArray( ref bool[] data, bool skip = false )
		{
			int	arrfulloffset = 0;
			int	arrsize = StartArray( ref data, ref arrfulloffset, skip );

			if (arrsize > 0)
			{
				byte[]	bytenum = new byte[arrsize];
				
				for (int i=0; i<arrsize; i++)
				{
					bytenum[i] = (byte)(data[i] ? 1 : 0);
				}
				
				m_FileStream.Write( bytenum, 0, arrsize );
			}

			EndArray( ref data, arrfulloffset );

			return this;
		}

		public override CLHSSerializerBase	AddArray( ref uint[] data, bool skip = false )
		{
			int	arrfulloffset = 0;
			int arrsize = StartArray( ref data, ref arrfulloffset, skip );

			for (int i=0; i<arrsize; i++)
			{
				Add( ref data[i] );
			}

			EndArray( ref data, arrfulloffset );

			return this;
		}

		public override CLHSSerializerBase	AddArray( ref int[] data, bool skip = false )
		{
			int	arrfulloffset = 0;
			int arrsize = StartArray( ref data, ref arrfulloffset, skip );

			for (int i=0; i<arrsize; i++)
			{
				Add( ref data[i] );
			}

			EndArray( ref data, arrfulloffset );

			return this;
		}

		public override CLHSSerializerBase	AddArray( ref long[] data, bool skip = false )
		{
			int	arrfulloffset = 0;
			int arrsize = StartArray( ref data, ref arrfulloffset, skip );

			for (int i=0; i<arrsize; i++)
			{
				Add( ref data[i] );
			}

			EndArray( ref data, arrfulloffset );

			return this;
		}

		public override CLHSSerializerBase	AddArray( ref float[] data, bool skip = false )
		{
			int	arrfulloffset = 0;
			int arrsize = StartArray( ref data, ref arrfulloffset, skip );

			for (int i=0; i<arrsize; i++)
			{
				Add( ref data[i] );
			}

			EndArray( ref data, arrfulloffset );

			return this;
		}

		public override CLHSSerializerBase	AddArray( ref double[] data, bool skip = false )
		{
			int	arrfulloffset = 0;
			int arrsize = StartArray( ref data, ref arrfulloffset, skip );

			for (int i=0; i<arrsize; i++)
			{
				Add( ref data[i] );
			}

			EndArray( ref data, arrfulloffset );

			return this;
		}
		
		public override CLHSSerializerBase	AddArray( ref string[] data, bool skip = false )
		{
			int	arrfulloffset = 0;
			int arrsize = StartArray( ref data, ref arrfulloffset, skip );

			for (int i=0; i<arrsize; i++)
			{
				Add( ref data[i], skip );
			}

			EndArray( ref data, arrfulloffset );

			return this;
		}
		
		public override CLHSSerializerBase	AddArray( ref CLHSIndexedString[] data, bool skip = false )
		{
			int	arrfulloffset = 0;
			int arrsize = StartArray( ref data, ref arrfulloffset, skip );

			for (int i=0; i<arrsize; i++)
			{
				Add( ref data[i] );
			}

			EndArray( ref data, arrfulloffset );

			return this;
		}
		
		public override CLHSSerializerBase	AddFixedArray( bool[] data, ref int arrsize, bool skip = false )
		{
			int	arrfulloffset = 0;
			
			arrsize = StartFixedArray( data, ref arrfulloffset, skip );
			
			if (arrsize > 0)
			{
				byte[]	bytenum = new byte[arrsize];
				
				for (int i=0; i<arrsize; i++)
				{
					bytenum[i] = (byte)(data[i] ? 1 : 0);
				}
				
				m_FileStream.Write( bytenum, 0, arrsize );
			}

			EndFixedArray( data, arrfulloffset );

			return this;
		}

		/// <summary>
		/// StartFixedArray on this side returns data.Length, or 0 for null, so the whole array is
		/// written.
		/// </summary>
		public override CLHSSerializerBase	AddFixedArray( uint[] data, ref int arrsize, bool skip = false )
		{
			int	arrfulloffset = 0;
			
			arrsize = StartFixedArray( data, ref arrfulloffset, skip );
			
			for (int i=0; i<arrsize; i++)
			{
				Add( ref data[i] );
			}

			EndFixedArray( data, arrfulloffset );

			return this;
		}

		public override CLHSSerializerBase	AddFixedArray( int[] data, ref int arrsize, bool skip = false )
		{
			int	arrfulloffset = 0;
			
			arrsize = StartFixedArray( data, ref arrfulloffset, skip );
			
			for (int i=0; i<arrsize; i++)
			{
				Add( ref data[i] );
			}

			EndFixedArray( data, arrfulloffset );

			return this;
		}

		public override CLHSSerializerBase	AddFixedArray( long[] data, ref int arrsize, bool skip = false )
		{
			int	arrfulloffset = 0;
			
			arrsize = StartFixedArray( data, ref arrfulloffset, skip );
			
			for (int i=0; i<arrsize; i++)
			{
				Add( ref data[i] );
			}

			EndFixedArray( data, arrfulloffset );

			return this;
		}

		public override CLHSSerializerBase	AddFixedArray( float[] data, ref int arrsize, bool skip = false )
		{
			int	arrfulloffset = 0;
			
			arrsize = StartFixedArray( data, ref arrfulloffset, skip );
			
			for (int i=0; i<arrsize; i++)
			{
				Add( ref data[i] );
			}

			EndFixedArray( data, arrfulloffset );

			return this;
		}

		public override CLHSSerializerBase	AddFixedArray( double[] data, ref int arrsize, bool skip = false )
		{
			int	arrfulloffset = 0;
			
			arrsize = StartFixedArray( data, ref arrfulloffset, skip );
			
			for (int i=0; i<arrsize; i++)
			{
				Add( ref data[i] );
			}

			EndFixedArray( data, arrfulloffset );

			return this;
		}

		/// <summary>
		/// The temp file being written. The Start and End methods read and seek its Position to
		/// patch length prefixes.
		/// </summary>
		protected FileStream	m_FileStream;
	}
}
