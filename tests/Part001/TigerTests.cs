/*
 * Checks that every Tiger variant reports a digest of its own length, and that feeding data in
 * pieces gives the same hash as one call.
 */
using System;
using System.Text;
using Renravel.Tiger;
using Xunit;

namespace RenraVia.Tests.Part001
{
	public class TigerTests
	{
		[Theory]
		[InlineData(typeof(Tiger192), 24)]
		[InlineData(typeof(Tiger160), 20)]
		[InlineData(typeof(Tiger128), 16)]
		[InlineData(typeof(Tiger64), 8)]
		public void SelfTestReturnsItsDigest(Type type, int length)
		{
			TigerFull tiger = (TigerFull) Activator.CreateInstance(type);
			byte[] digest = tiger.SelfTest();
			Assert.NotNull(digest);
			Assert.Equal(length, digest.Length);
			// HashSize counts bits, so a 24-byte digest gives 192.
			Assert.Equal(length * 8, tiger.HashSize);
		}

		[Fact]
		public void PiecewiseInputHashesLikeOneBlock()
		{
			byte[] data = Encoding.ASCII.GetBytes(new string('x', 130) + "abc");
			Tiger192 whole = new Tiger192();
			Tiger192 pieces = new Tiger192();
			for (int i = 0; i < data.Length; i += 7)
			{
				// 133 bytes in 7-byte steps make exactly 19 pieces. These cross the 64-byte block
				// boundaries at uneven offsets.
				pieces.TransformBlock(data, i, Math.Min(7, data.Length - i), null, 0);
			}
			pieces.TransformFinalBlock(new byte[0], 0, 0);
			Assert.Equal(whole.ComputeHash(data), pieces.Hash);
			// More passes give another digest.
			Assert.NotEqual(whole.ComputeHash(data), new Tiger192(4).ComputeHash(data));
		}
	}
}
