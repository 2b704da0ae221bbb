/*
 * Passes the inherited full digest through unchanged and adds a SelfTest that returns it only when
 * it matches a stored 24-byte answer.
 */
namespace Renravel.Tiger
{
	/// <summary>
	/// TigerFull192 release is 24 bytes in size.
	/// </summary>
	public class Tiger192 : TigerFull
	{
		// construct
		public Tiger192()
		{
		}

		public Tiger192( int passes ): base(passes)
		{
		}

		public override byte[] SelfTest()
		{
			// The 20-, 16- and 8-byte answers in the subclasses are trailing slices of these
			// bytes, matching their HashFinal cuts.
			byte[] answer = {
				0x0F,0x7B,0xF9,0xA1,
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
