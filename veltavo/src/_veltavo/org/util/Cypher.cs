using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace _veltavo.org.util
{
	/// <summary>
	/// Reversible encryption of short secrets (stored passwords) under a key phrase: AES with a
	/// key derived from the phrase and a random IV, given as Base64 of IV and cipher text.
	/// </summary>
	public class Cypher
	{
		private byte[] _key;

		public Cypher(string keyPhrase)
		{
			using(SHA256 sha = SHA256.Create())
			{
				_key = sha.ComputeHash(Encoding.UTF8.GetBytes(keyPhrase));
			}
		}

		public string SimpleEncrypt(string text)
		{
			using(Aes aes = Aes.Create())
			{
				aes.Key = _key;
				aes.GenerateIV();
				using(MemoryStream ms = new MemoryStream())
				{
					ms.Write(aes.IV, 0, aes.IV.Length);
					using(CryptoStream cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write))
					{
						byte[] data = Encoding.UTF8.GetBytes(text);
						cs.Write(data, 0, data.Length);
					}
					return Convert.ToBase64String(ms.ToArray());
				}
			}
		}

		/// <summary>
		/// Throws on text that was not encrypted under this key phrase.
		/// </summary>
		public string SimpleDecrypt(string encrypted)
		{
			byte[] data = Convert.FromBase64String(encrypted);
			using(Aes aes = Aes.Create())
			{
				aes.Key = _key;
				byte[] iv = new byte[aes.BlockSize / 8];
				Array.Copy(data, iv, iv.Length);
				aes.IV = iv;
				using(ICryptoTransform decryptor = aes.CreateDecryptor())
				{
					byte[] plain = decryptor.TransformFinalBlock(data, iv.Length, data.Length - iv.Length);
					return Encoding.UTF8.GetString(plain);
				}
			}
		}
	}
}
