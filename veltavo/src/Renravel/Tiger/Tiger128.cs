/*
 * Shortens the 20-byte Tiger160 digest to 16 bytes by dropping its first four. SelfTest hashes a
 * fixed ASCII string and returns the digest only if it matches a stored answer, otherwise null.
 */
using System;

namespace Renravel.Tiger
{
	/// <summary>
	/// Summary description for Tiger128.
	/// </summary>
	public class Tiger128 : Tiger160
	{
		public const int HashSizeInBytes = 16;

		public Tiger128()
		{
		}

		public Tiger128( int passes ): base( passes )
		{
		}


		protected override byte[] HashFinal()
		{
			byte[] full = base.HashFinal();
			byte[] digest = new byte[ HashSizeInBytes ];
			// Offset 4 with length 16 keeps bytes 4..19 of the 20-byte Tiger160 result, which ends
			// exactly at its last byte.
			Array.Copy( full, sizeof(UInt32), digest, 0, digest.Length );
			return digest;
		}

		public override byte[] SelfTest()
		{
			byte[] answer = {
				0xB7,0x61,0x0D,0xF7,
				0xE8,0x4F,0x0A,0xC3,
				0xA7,0x1C,0x63,0x1E,
				0x7B,0x53,0xF7,0x8E
			};
			
			System.Text.ASCIIEncoding encoding = new System.Text.ASCIIEncoding();
			Initialize();			
			byte[] data = encoding.GetBytes("abcdbcdecdefdefgefghfghighijhijkijkljklmklmnlmnomnopnopq");
			byte[] result = ComputeHash( data );
			if( result.Length != answer.Length ) return null;
			
			for( int n = 0; n < answer.Length; n++ )
				if( result[n] != answer[n] )
					return null;

			return result;
		}
	}
}
