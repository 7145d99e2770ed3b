/*
 * Wraps .NET cryptography behind string keys. CLHSHashSHA1 reduces a string to a 64-bit number
 * through a keyed HMAC-SHA1 digest. CLHSAES256 encrypts and decrypts with a Rijndael transform in
 * CBC mode with PKCS7 padding, either as Base64 text or as raw byte ranges. Each instance keeps
 * one configured algorithm object and creates a new transform per call, so encrypt and decrypt on
 * instances built from the same key string are inverses. The MD5 helper is static and shares one
 * hasher across all calls.
 */
using System.Security.Cryptography;

namespace TALDELOR
{
    // simple HMAC-SHA1 wrapper
    public class CLHSHashSHA1
    {
        /// <summary>
        /// Built once from the key and reused by every GetHashCode call, so the key fixes all
        /// hashes produced by this instance.
        /// </summary>
        private System.Security.Cryptography.HMACSHA1 m_SHA1;

        public CLHSHashSHA1(string key)
        {
            // ASCIIEncoding turns non-ASCII characters into '?', so keys that differ only in such
            // characters give the same HMAC key.
            byte[] password = new System.Text.ASCIIEncoding().GetBytes(key);
            m_SHA1 = new System.Security.Cryptography.HMACSHA1(password);
        }

        public ulong GetHashCode(string str)
        {
            byte[] hashValue;

            // The same ASCII rule applies to the hashed text: strings differing only in non-ASCII
            // characters hash alike.
            byte[] message = new System.Text.ASCIIEncoding().GetBytes(str);
            hashValue = m_SHA1.ComputeHash(message);

            // Packs the leading digest bytes into a ulong by ORing each byte into the low bits and
            // then shifting left by 8 bits.
            ulong result = 0;
            for (int i=0; i<8; ++i)
            {
                result |= hashValue[i];
                result <<= 8;
            }
            return result;
        }
    }

    public class CLHSAES256
    {
        private RijndaelManaged m_AES;

        public CLHSAES256(string key)
        {
            m_AES = new RijndaelManaged();
            // Assigning Key below resets the effective key size from its byte count, so the key
            // string's UTF-8 length must be one Rijndael accepts (16, 24 or 32 bytes), otherwise
            // that assignment throws.
            m_AES.KeySize = 256;
            m_AES.BlockSize = 128;
            m_AES.Mode = CipherMode.CBC;
            m_AES.Padding = PaddingMode.PKCS7;
            m_AES.Key = System.Text.UTF8Encoding.UTF8.GetBytes(key);
            m_AES.IV = new byte[16];
        }
        
        private static System.Security.Cryptography.MD5 _MD5Hasher = System.Security.Cryptography.MD5.Create();
        public string AESEncrypt256(string Input)
        {
            // Set encryption settings
            System.Security.Cryptography.ICryptoTransform encryptor = m_AES.CreateEncryptor();
            byte[] output = null;
            // Encrypt bytes
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
            {
                // The CryptoStream must be disposed before ms.ToArray(), because disposing writes
                // the final padded block: 5 input bytes become 16 output bytes (24 Base64
                // characters), and exactly 16 input bytes become 32.
                using (CryptoStream cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
                {
                    byte[] xXml = System.Text.UTF8Encoding.UTF8.GetBytes(Input);
                    cs.Write(xXml, 0, xXml.Length);
                }

                output = ms.ToArray();
            }

            // return converted encrypted bytes
            string retval = System.Convert.ToBase64String(output);
            
            return retval;
        }
        
        /// <summary>
        /// Encrypts only Input[start .. start+length) into a new array, with the same padding rule
        /// as the string overload.
        /// </summary>
        public byte[] AESEncrypt256(byte[] Input, int start, int length)
        {
            // Set encryption settings
            System.Security.Cryptography.ICryptoTransform encryptor = m_AES.CreateEncryptor();
            byte[] output = null;
            // Encrypt bytes
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
            {
                using (CryptoStream cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
                {
                    cs.Write(Input, start, length);
                }

                output = ms.ToArray();
            }

            return output;
        }

        /// <summary>
        /// Reverses AESEncrypt256(string). Text that is not valid Base64 throws FormatException,
        /// and a wrong key or damaged ciphertext throws CryptographicException when the stream is
        /// disposed and the padding is checked.
        /// </summary>
        public string AESDecrypt256(string Input)
        {
            // Set decryption settings
            System.Security.Cryptography.ICryptoTransform encryptor = m_AES.CreateDecryptor();
        
            // Decrypt bytes
            byte[] output = null;
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
            {
                using (CryptoStream cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
                {
                    byte[] xXml = System.Convert.FromBase64String(Input);
                    cs.Write(xXml, 0, xXml.Length);
                }

                output = ms.ToArray();
            }

            // return converted decrypted bytes
            string retval = System.Text.UTF8Encoding.UTF8.GetString(output);

            return retval;
        }
        
        /// <summary>
        /// The byte range must be a whole number of 16-byte blocks produced by the matching
        /// encrypt, or disposing the stream throws.
        /// </summary>
        public byte[] AESDecrypt256(byte[] input, int start, int length)
        {
            // Set decryption settings
            System.Security.Cryptography.ICryptoTransform encryptor = m_AES.CreateDecryptor();
        
            // Decrypt bytes
            byte[] output = null;
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
            {
                using (CryptoStream cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
                {
                    cs.Write(input, start, length);
                }

                output = ms.ToArray();
            }

            return output;
        }

        /// <summary>
        /// Produces the 16-byte MD5 digest as 32 lowercase hex characters; the input bytes come
        /// from Encoding.Default, so non-ASCII text can hash differently on platforms with
        /// different default encodings.
        /// </summary>
        public static string GetMD5Hash(string input)
        {
            byte[] data = _MD5Hasher.ComputeHash(System.Text.Encoding.Default.GetBytes(input));
            System.Text.StringBuilder sBuilder = new System.Text.StringBuilder();
            for (int i= 0; i < data.Length; i++)
            {
                sBuilder.Append(data[i].ToString("x2"));
            }
            return sBuilder.ToString();
        }
    }
}
