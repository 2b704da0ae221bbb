/*
 * Reduces the 16-byte Tiger128 digest to its last eight bytes, which are also the last eight of
 * the full inherited digest. SelfTest then checks the result against a fixed answer.
 */
using System;

namespace Renravel.Tiger
{
	/// <summary>
	/// Summary description for Tiger64.
	/// </summary>
	public class Tiger64 : Tiger128 
	{
		public const int HashSizeInBytes = 8;

		// construct
		public Tiger64()
		{
		}

		public Tiger64( int passes ) : base( passes )
		{
		}

		
		protected override byte[] HashFinal()
		{
			byte[] full = base.HashFinal();
			byte[] digest = new byte[ HashSizeInBytes ];
			// The offset is 16 - 8 = 8, so bytes 8..15 are kept. The offset comes from full.Length
			// rather than a constant, so the copy always takes the tail.
			Array.Copy( full, full.Length - digest.Length, digest, 0, digest.Length );
			return digest;
		}

		public override byte[] SelfTest()
		{
			byte[] answer = {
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
