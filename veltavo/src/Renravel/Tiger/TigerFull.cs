/*
 * Computes Tiger digests through HashAlgorithm. HashCore gathers input into 64-byte blocks and
 * runs Compress on each full one, and HashFinal pads the tail, adds the bit length and writes the
 * three state words out as 24 bytes. The shared table is built once by GenerateSBoxes, which
 * itself runs Compress on the table while shuffling it.
 */
using System;
using System.Security.Cryptography;

namespace Renravel.Tiger
{
	/// <summary>
	/// The Tiger hash of Anderson and Biham: 64-byte blocks, three 64-bit words of state, a
	/// 24-byte digest (words a, b, c little-endian). More passes than 3 strengthen the compression.
	/// </summary>
	public abstract class TigerFull : HashAlgorithm
	{
		private const string SBoxSeed = "Tiger - A Fast New Hash Function, by Ross Anderson and Eli Biham";
		private const int SBoxPasses = 5;

		// t1..t4 are the four 256-entry quarters of this table.
		private static readonly ulong[] table = GenerateSBoxes();

		private readonly int _passes;
		private readonly ulong[] _state = new ulong[3];
		private readonly byte[] _block = new byte[64];
		/// <summary>
		/// _blockLength counts the bytes buffered in _block and stays below 64 between calls,
		/// because a full block is compressed and cleared at once.
		/// </summary>
		private int _blockLength;
		private long _length;

		public TigerFull() : this( 3 )
		{
		}

		public TigerFull( int passes )
		{
			_passes = passes;
			Initialize();
			// Each class reports the size of the digest its HashFinal returns.
			HashSizeValue = HashFinal().Length * 8;
			// The size probe above hashed the empty input and changed the state, so the state is
			// reset again.
			Initialize();
		}

		public abstract byte[] SelfTest();

		public override void Initialize()
		{
			SetInitialState( _state );
			_blockLength = 0;
			_length = 0;
		}

		protected override void HashCore( byte[] array, int ibStart, int cbSize )
		{
			_length += cbSize;
			while ( cbSize > 0 )
			{
				// n takes what fits in the block: with 60 bytes buffered and 10 incoming, 4 finish
				// the block, it is compressed, and the other 6 start the next one.
				int n = Math.Min( cbSize, 64 - _blockLength );
				Buffer.BlockCopy( array, ibStart, _block, _blockLength, n );
				_blockLength += n;
				ibStart += n;
				cbSize -= n;
				if ( _blockLength == 64 )
				{
					// ToWords builds a fresh word array because KeySchedule inside Compress
					// changes the words in place.
					Compress( table, ToWords( _block ), _state, _passes );
					_blockLength = 0;
				}
			}
		}

		protected override byte[] HashFinal()
		{
			long bits = _length * 8;
			// Padding is 0x01, then zeros, then the 8-byte little-endian bit count taken before
			// the padding, ending on a block boundary: 10 bytes buffered take 54 bytes (one
			// block), and 60 take 68 (two blocks).
			byte[] pad = new byte[ ( _blockLength < 56 ? 64 : 128 ) - _blockLength ];
			pad[0] = 0x01;
			for ( int i = 0; i < 8; i++ )
			{
				pad[ pad.Length - 8 + i ] = (byte) ( bits >> ( 8 * i ) );
			}
			HashCore( pad, 0, pad.Length );

			byte[] digest = new byte[24];
			for ( int i = 0; i < 24; i++ )
			{
				digest[i] = (byte) ( _state[ i / 8 ] >> ( 8 * ( i % 8 ) ) );
			}
			return digest;
		}

		private static void SetInitialState( ulong[] state )
		{
			state[0] = 0x0123456789ABCDEFUL;
			state[1] = 0xFEDCBA9876543210UL;
			state[2] = 0xF096A5B4C3B2E187UL;
		}

		private static ulong[] ToWords( byte[] block )
		{
			ulong[] x = new ulong[8];
			for ( int i = 0; i < 64; i++ )
			{
				x[ i / 8 ] |= (ulong) block[i] << ( 8 * ( i % 8 ) );
			}
			return x;
		}

		/// <summary>
		/// The published generator: the table starts as bytes i &amp; 255, then its bytes are
		/// shuffled column by column with the state of repeatedly compressing the seed string,
		/// the compression using the table as shuffled so far.
		/// </summary>
		private static ulong[] GenerateSBoxes()
		{
			ulong[] t = new ulong[1024];
			for ( int i = 0; i < 1024; i++ )
			{
				// Each entry starts as its index within its quarter, repeated in all 8 bytes:
				// t[258] is 0x0202020202020202.
				t[i] = (ulong) ( i & 255 ) * 0x0101010101010101UL;
			}
			byte[] seed = new byte[64];
			for ( int i = 0; i < 64; i++ )
			{
				seed[i] = (byte) SBoxSeed[i];
			}
			ulong[] state = new ulong[3];
			SetInitialState( state );

			// abc starts at 2 so the very first step compresses; after that the seed is compressed
			// every third step, and the three state words are used in turn.
			int abc = 2;
			for ( int cnt = 0; cnt < SBoxPasses; cnt++ )
			{
				for ( int i = 0; i < 256; i++ )
				{
					for ( int sb = 0; sb < 1024; sb += 256 )
					{
						abc++;
						if ( abc == 3 )
						{
							abc = 0;
							Compress( t, ToWords( seed ), state, 3 );
						}
						for ( int col = 0; col < 8; col++ )
						{
							int shift = 8 * col;
							// Byte col of the current state word picks a partner entry in the same
							// quarter, and only byte column col is exchanged between the two
							// entries.
							int other = sb + (int) ( ( state[abc] >> shift ) & 0xFF );
							ulong mask = 0xFFUL << shift;
							ulong mine = t[ sb + i ] & mask;
							t[ sb + i ] = ( t[ sb + i ] & ~mask ) | ( t[other] & mask );
							t[other] = ( t[other] & ~mask ) | mine;
						}
					}
				}
			}
			return t;
		}

		private static void Compress( ulong[] t, ulong[] x, ulong[] state, int passes )
		{
			ulong a = state[0], b = state[1], c = state[2];

			Pass( t, ref a, ref b, ref c, x, 5 );
			KeySchedule( x );
			Pass( t, ref c, ref a, ref b, x, 7 );
			KeySchedule( x );
			Pass( t, ref b, ref c, ref a, x, 9 );
			// Any passes value below 4 gives exactly three passes; each extra one runs another key
			// schedule and pass, then rotates the registers.
			for ( int pass = 3; pass < passes; pass++ )
			{
				KeySchedule( x );
				Pass( t, ref a, ref b, ref c, x, 9 );
				ulong tmp = a; a = c; c = b; b = tmp;
			}

			state[0] = a ^ state[0];
			state[1] = b - state[1];
			state[2] = c + state[2];
		}

		private static void Pass( ulong[] t, ref ulong a, ref ulong b, ref ulong c, ulong[] x, ulong mul )
		{
			Round( t, ref a, ref b, ref c, x[0], mul );
			Round( t, ref b, ref c, ref a, x[1], mul );
			Round( t, ref c, ref a, ref b, x[2], mul );
			Round( t, ref a, ref b, ref c, x[3], mul );
			Round( t, ref b, ref c, ref a, x[4], mul );
			Round( t, ref c, ref a, ref b, x[5], mul );
			Round( t, ref a, ref b, ref c, x[6], mul );
			Round( t, ref b, ref c, ref a, x[7], mul );
		}

		private static void Round( ulong[] t, ref ulong a, ref ulong b, ref ulong c, ulong x, ulong mul )
		{
			// The even bytes of c index the four quarters to lower a, the odd bytes index them in
			// reverse order to raise b, and b is then scaled by the pass multiplier.
			c ^= x;
			a -= t[ (int) ( c & 0xFF ) ] ^ t[ 256 + (int) ( ( c >> 16 ) & 0xFF ) ]
				^ t[ 512 + (int) ( ( c >> 32 ) & 0xFF ) ] ^ t[ 768 + (int) ( ( c >> 48 ) & 0xFF ) ];
			b += t[ 768 + (int) ( ( c >> 8 ) & 0xFF ) ] ^ t[ 512 + (int) ( ( c >> 24 ) & 0xFF ) ]
				^ t[ 256 + (int) ( ( c >> 40 ) & 0xFF ) ] ^ t[ (int) ( c >> 56 ) ];
			b *= mul;
		}

		private static void KeySchedule( ulong[] x )
		{
			x[0] -= x[7] ^ 0xA5A5A5A5A5A5A5A5UL;
			x[1] ^= x[0];
			x[2] += x[1];
			x[3] -= x[2] ^ ( ( ~x[1] ) << 19 );
			x[4] ^= x[3];
			x[5] += x[4];
			x[6] -= x[5] ^ ( ( ~x[4] ) >> 23 );
			x[7] ^= x[6];
			x[0] += x[7];
			x[1] -= x[0] ^ ( ( ~x[7] ) << 19 );
			x[2] ^= x[1];
			x[3] += x[2];
			x[4] -= x[3] ^ ( ( ~x[2] ) >> 23 );
			x[5] ^= x[4];
			x[6] += x[5];
			x[7] -= x[6] ^ 0x0123456789ABCDEFUL;
		}
	}
}
