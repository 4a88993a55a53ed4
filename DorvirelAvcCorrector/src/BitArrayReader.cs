/*
 * Reads bits most-significant first from a byte buffer, using a cursor made of a byte index and a
 * bit index (0–7) within that byte. Reads, peeks and skips move or restore that cursor. Going past
 * the end raises UeofException.
 */
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("DorvirelAvcCorrector.Tests")]

namespace Dorvirel.AvcCorrector
{
	internal class BitArrayReader
	{
		public byte[] data;

		public int bytePosition;

		public byte bitPosition;

		public void Reset()
		{
			bytePosition = 0;
			bitPosition = 0;
		}

		public BitArrayReader(byte[] buffer)
		{
			data = buffer;
		}

		private ulong ReadBitsInternal(byte count)
		{
			ulong result;
			// Compares totals in bits, so an overlong read throws before any byte is used.
			if ((bytePosition << 3) + bitPosition + count > data.Length << 3)
			{
				throw new UeofException();
			}
			if (count <= 8 - bitPosition)
			{
				result = (ulong)((byte)(data[bytePosition] << bitPosition) >> 8 - count);
				bitPosition += count;
				if (bitPosition == 8)
				{
					bytePosition++;
					bitPosition = 0;
				}
				return result;
			}
			// When a read spans several bytes, the current byte's remaining bits go to the top of
			// the result, then whole bytes, then the leading bits of one more byte. Example: at
			// bit 5, reading 6 bits takes 3 bits here and 3 from the next byte, and the cursor
			// ends at bit 3.
			count -= (byte)(8 - bitPosition);
			result = (byte)(data[bytePosition] << bitPosition);
			if (count >= bitPosition)
			{
				result <<= count - bitPosition;
			}
			else
			{
				result >>= bitPosition - count;
			}
			bytePosition++;
			while (count >= 8)
			{
				if (bytePosition >= data.Length)
				{
					throw new UeofException();
				}
				count -= 8;
				result |= (ulong)data[bytePosition] << count;
				bytePosition++;
			}
			// A read that ends on the last byte boundary has no bits left to take from a next byte.
			if (count > 0)
			{
				result |= (ulong)data[bytePosition] >> 8 - count;
			}
			bitPosition = count;
			return result;
		}

		public ulong PeekBits(byte count)
		{
			int savedBytePosition = bytePosition;
			byte savedBitPosition = bitPosition;
			ulong result = ReadBitsInternal(count);
			bytePosition = savedBytePosition;
			bitPosition = savedBitPosition;
			return result;
		}

		public ulong ReadBits(byte count)
		{
			return ReadBitsInternal(count);
		}

		public ulong ReadUnsignedExpGolomb()
		{
			int leadingZeros = 0;
			while (ReadBits(1) != 1ul)
			{
				leadingZeros++;
			}
			if (leadingZeros == 0)
			{
				return 0ul;
			}
			// Example: the bits 00111 give two zeros, then 3 + 0b11 = 6.
			return (ulong)(1 << leadingZeros) - 1ul + ReadBits((byte)leadingZeros);
		}

		public long ReadSignedExpGolomb()
		{
			ulong value = ReadUnsignedExpGolomb();
			// Odd codes become positive and even codes negative: 5 gives 3 and 6 gives -3.
			return ((value & 1ul) == 0ul ? -1 : 1) * (long)((value + 1ul) >> 1);
		}

		public bool HasMoreBits()
		{
			byte remainingBits = (byte)(8 - bitPosition);
			// False only when the rest of the current byte is a 1 followed by zeros, the pattern
			// WriteStopBit emits. At bit 0 with no bytes left, the peek throws.
			return PeekBits(remainingBits) << bitPosition != 128ul;
		}

		public void SkipBits(int count)
		{
			int byteCount = count / 8;
			int remainder = count % 8;
			if (bitPosition + remainder >= 8)
			{
				byteCount++;
				remainder = bitPosition + remainder - 8;
			}
			else
			{
				remainder = bitPosition + remainder;
			}
			// A nonzero final bit index needs the byte it points into to exist.
			if (bytePosition + byteCount + ((remainder == 0) ? 0 : 1) > data.Length)
			{
				throw new UeofException();
			}
			bytePosition += byteCount;
			bitPosition = (byte)remainder;
		}
	}
}
