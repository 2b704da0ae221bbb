/*
 * Cuts the inherited full digest to 20 bytes by skipping its first four. SelfTest hashes a fixed
 * ASCII string and returns the digest only when its length and every byte match a stored answer,
 * else null.
 */
using System;

namespace Renravel.Tiger
{
	/// <summary>
	/// Summary description for Tiger160.
	/// </summary>
	public class Tiger160 : Tiger192
	{
		public const int HashSizeInBytes = 20;

		public Tiger160()
		{
		}

		public Tiger160( int passes ): base( passes )
		{
		}


		protected override byte[] HashFinal()
		{
			byte[] full = base.HashFinal();
			byte[] digest = new byte[ HashSizeInBytes ];
			// With a 24-byte full digest, offset 4 plus 20 bytes keeps bytes 4..23. Tiger128 and
			// Tiger64 start from this result, because their base.HashFinal call lands here.
			Array.Copy( full, sizeof(UInt32), digest, 0, digest.Length );
			return digest;			
		}

		public override byte[] SelfTest()
		{
			byte[] answer = {
				0x9B,0x9C,0x58,0xF2,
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
