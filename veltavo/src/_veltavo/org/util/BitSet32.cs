/*
 * Stores a 32-bit integer as individually addressable bits, and Data converts them back to an int.
 */
using System.Collections;

namespace _veltavo.org.util
{
	/// <summary>
	/// Summary description for BitSet32.
	/// </summary>
	public class BitSet32
	{
		BitArray bits;

		public BitSet32()
		{
			bits = new BitArray( 32 );
		}

		public BitSet32( int value )
		{
			// BitArray maps bit 0 to the lowest bit of the int, so a value of 5 sets bits 0 and 2.
			bits = new BitArray( new int[] { value } );
		}

		public bool this[ int index ]
		{
			get{ return isEnabled( index ); }
			set{ setBit( index, value ); }
		}

		public void setBit( int bit, bool enabled )
		{
			bits[ bit ] = enabled;
		}

		public bool isEnabled( int bit )
		{
			return bits[ bit ];
		}

		public int Data
		{
			get
			{
				int[] val = new int[1];
				bits.CopyTo( val, 0 );
				return val[0];
			}
		}
	}
}
