/*
 * Holds an int XOR-masked with a 64-bit seed and re-masks it under a new random seed each time its
 * value is set. It converts implicitly to and from int. The value is recovered by XORing with both
 * 32-bit halves of the seed. The struct can be stored as three ints: low seed half, masked data,
 * high seed half.
 */
namespace TALDELOR
{
	///////////////////////////////////////////////////////////////////////////////
	///////////////////////////////////////////////////////////////////////////////
	public struct StrTALDELOREncryptedInt
	{
		///////////////////////////////////////////////////////////////////////////////
		///////////////////////////////////////////////////////////////////////////////
		private int m_Data;
		private long m_Seed; // 32bit * 2 (0~1)
		public StrTALDELOREncryptedInt(int data) // 주의: m_Seed의 초기값이 default(0)이다.
		{
			m_Data = 0;
			m_Seed = 0;
			// With the seed still zero, EncryptData leaves data unchanged, and RandomEncrypt
			// inside SetData then re-masks it under a random seed.
			SetData(data);
		}
		
		///////////////////////////////////////////////////////////////////////////////
		///////////////////////////////////////////////////////////////////////////////
		public static System.Random s_Random =
			new System.Random(System.DateTime.Now.Millisecond);
		
		/// <summary>
		/// XOR order does not matter, so masking high then low here is undone by low then high when
		/// decrypting: data 5 with high half 3 and low half 6 gives 5^3=6, then 6^6=0 stored, and
		/// 0^6^3 returns 5.
		/// </summary>
		public static int EncryptData(int data, long seed)
		{
			// seed의 상위 32bit를 이용
			data = (int)((ulong)data ^ ((ulong)seed & 0xffffffff00000000) >> 32);
			// seed의 하위 32bit를 이용
			data = (int)((ulong)data ^ ((ulong)seed & 0x00000000ffffffff));
			return data;
		}
		
		public void SetData(int data)
		{
			m_Data = EncryptData(data, m_Seed);
			RandomEncrypt();
		}
		
		public int GetDecryptedData()
		{
			int data = m_Data;
			// seed의 하위 32bit를 이용
			data = (int)((ulong)data ^ ((ulong)m_Seed & 0x00000000ffffffff));
			// seed의 상위 32bit를 이용
			data = (int)((ulong)data ^ (((ulong)m_Seed & 0xffffffff00000000) >> 32));
			return data;
		}
		
		public void Encrypt(long seed)
		{
			// Unmasks with the old seed before masking with the new one, which is why m_Seed is
			// replaced only afterwards.
			m_Data = EncryptData(GetDecryptedData(), seed);
			m_Seed = seed;
		}
		
		public void RandomEncrypt()
		{
			// Next() is non-negative, so each seed half fits in 31 bits and the seed is never
			// negative.
			long seed = ((long)s_Random.Next() + ((long)s_Random.Next() << 32));
			Encrypt(seed);
		}
		
		///////////////////////////////////////////////////////////////////////////////
		///////////////////////////////////////////////////////////////////////////////
		public int[] GetIntArrayData()
		{
			int[] outint = new int[3];
			outint[0] = (int)((ulong)m_Seed & 0x00000000ffffffff);
			outint[1] = m_Data;
			outint[2] = (int)((ulong)m_Seed >> 32);
			return outint;
		}
		
		public void SetIntArrayData(int[] data)
		{
			// Reverses GetIntArrayData's layout; data needs at least three elements.
			m_Seed = data[0] + ((long)data[2] << 32);
			m_Data = data[1];
		}
		
		public void ExportToIntArray(int[] data, ref int index)
		{
			data[index] = (int)((ulong)m_Seed & 0x00000000ffffffff);
			data[index + 1] = m_Data;
			data[index + 2] = (int)((ulong)m_Seed >> 32);
			index += 3;
		}
		
		public void ImportFromIntArray(int[] data, ref int index)
		{
			// Reads three ints starting at index and advances it by three, mirroring
			// ExportToIntArray.
			m_Seed = data[index] + ((long)data[index + 2] << 32);
			m_Data = data[index + 1];
			index += 3;
		}
		
		///////////////////////////////////////////////////////////////////////////////
		///////////////////////////////////////////////////////////////////////////////
		public override string ToString() 
		{
			return GetDecryptedData().ToString();
		}
		public static implicit operator int(StrTALDELOREncryptedInt enc)
		{
			return enc.GetDecryptedData();
		}
		public static implicit operator StrTALDELOREncryptedInt(int data)
		{
			return new StrTALDELOREncryptedInt(data);
		}		
		
		public static StrTALDELOREncryptedInt operator ++(StrTALDELOREncryptedInt data)
		{
			// The parameter is a copy, so the changed value comes back only through the return,
			// masked under a new random seed.
			data.SetData(data.GetDecryptedData() + 1);
			return data;
		}
		public static StrTALDELOREncryptedInt operator --(StrTALDELOREncryptedInt data)
		{
			data.SetData(data.GetDecryptedData() - 1);
			return data;
		}
	}
}
