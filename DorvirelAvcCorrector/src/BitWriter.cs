/*
 * Builds a byte buffer from bit fields written most-significant first. Unfinished bits wait in
 * currentByte, and each full byte goes to a MemoryStream, while bitCount counts every bit.
 * Byte-level writes first pad the pending byte with zeros. Size and offset fields reserve zero
 * bytes under a name, and the End call with the same name later patches the value in place.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Dorvirel.AvcCorrector
{
	internal class BitWriter
	{
		private MemoryStream stream;

		private byte currentByte;

		/// <summary>
		/// Includes the bits still pending in currentByte, so its low three bits tell how full that
		/// byte is.
		/// </summary>
		private int bitCount;

		private Stack<SizeStackItem> sizeStack;

		private Dictionary<string, SizeStackItem> sizeFields;

		private Dictionary<string, SizeStackItem> offsetFields;

		protected byte GetBitOffset()
		{
			return (byte)(bitCount & 7);
		}

		protected void WriteBits(byte value, byte count)
		{
			if (count > 8)
			{
				count = 8;
			}
			// Keeps the low count bits. If they exactly fill the free bits, the byte is emitted
			// and the shift by 8 leaves currentByte at zero. Example: at offset 6, bits 10110 put
			// 10 here and 110 at the top of the next byte.
			value = (byte)(value & (255 >> 8 - count));
			byte bitOffset = GetBitOffset();
			byte freeBits = (byte)(8 - bitOffset);
			if (count < freeBits)
			{
				currentByte |= (byte)(value << freeBits - count);
			}
			else
			{
				currentByte |= (byte)(value >> count - freeBits);
				stream.WriteByte(currentByte);
				currentByte = (byte)(value << 8 - (count - freeBits));
			}
			bitCount += count;
		}

		public BitWriter()
		{
			sizeFields = new Dictionary<string, SizeStackItem>();
			offsetFields = new Dictionary<string, SizeStackItem>();
			stream = new MemoryStream();
			sizeStack = new Stack<SizeStackItem>();
		}

		public int GetBitCount()
		{
			return bitCount;
		}

		public int GetByteLength()
		{
			FlushPartialByte();
			return GetBitCount() / 8;
		}

		public void FlushPartialByte()
		{
			if (GetBitOffset() > 0)
			{
				stream.WriteByte(currentByte);
				// The offset is read before bitCount changes, so bitCount rounds up to a multiple
				// of 8.
				bitCount += 8 - GetBitOffset();
				currentByte = 0;
			}
		}

		private void WriteToFile(string path, bool append)
		{
			FlushPartialByte();
			using (FileStream fileStream = new FileStream(path, append ? FileMode.Append : FileMode.Create))
			{
				stream.WriteTo(fileStream);
			}
		}

		public void Save(string path)
		{
			WriteToFile(path, false);
		}

		public void Append(string path)
		{
			WriteToFile(path, true);
		}

		public int WriteLongBits(long value, int count)
		{
			byte shift;
			// Emits the low count bits big-endian, one source byte at a time; on a little-endian
			// machine, BitConverter's index 7 is the most significant byte. Example: count 12 with
			// 0xABC writes 4 bits of 0x0A, then 0xBC.
			for (int index = 7; index >= 0; index--)
			{
				shift = (byte)(index * 8);
				if (count > shift)
				{
					WriteBits(BitConverter.GetBytes(value)[index], (byte)(count - shift));
					count = shift;
				}
			}
			return 0;
		}

		public void WriteByteRange(byte[] buffer, int offset, int count)
		{
			FlushPartialByte();
			stream.Write(buffer, offset, count);
			bitCount += count * 8;
		}

		public void WriteBytes(byte[] buffer)
		{
			WriteByteRange(buffer, 0, buffer.Length);
		}

		public void WriteRepeatedByte(byte value, int count)
		{
			FlushPartialByte();
			for (int index = 0; index < count; index++)
			{
				stream.WriteByte(value);
			}
			bitCount += count * 8;
		}

		public byte[] ToByteArray()
		{
			FlushPartialByte();
			return stream.ToArray();
		}

		public int CopyBytesOut(out byte[] buffer)
		{
			buffer = ToByteArray();
			return 0;
		}

		public void BeginSizeField(string name, byte length)
		{
			SizeStackItem item = default(SizeStackItem);
			item.size = length;
			// The position is taken before flushing, so a pending partial byte becomes the field's
			// first byte and only length - 1 zeros follow. End ORs the value in to keep those
			// bits.
			item.position = stream.Position;
			sizeFields.Add(name, item);
			if (GetBitOffset() > 0)
			{
				FlushPartialByte();
				length -= 1;
			}
			for (byte index = 0; index < length; index += 1)
			{
				stream.WriteByte(0);
			}
			bitCount += length * 8;
		}

		public int EndSizeField(string name, int adjustment)
		{
			FlushPartialByte();
			long savedPosition = stream.Position;
			SizeStackItem item = sizeFields[name];
			sizeFields.Remove(name);
			// Counts the bytes after the reserved field, plus adjustment. Example: a 2-byte field
			// followed by 300 bytes stores 0x01 0x2C.
			int size = (int)(stream.Position - (item.position + item.size) + adjustment);
			// A value too wide for the field is returned unwritten.
			if (size > (1L << item.size * 8) - 1L)
			{
				return size;
			}
			stream.Position = item.position;
			// Writes the most significant byte first, then restores the write position.
			for (int index = item.size - 1; index >= 0; index--)
			{
				byte existing = (byte)stream.ReadByte();
				stream.Seek(-1L, SeekOrigin.Current);
				stream.WriteByte((byte)(BitConverter.GetBytes(size)[index] | existing));
			}
			stream.Position = savedPosition;
			return size;
		}

		public int EndSizeFieldNoOffset(string name)
		{
			return EndSizeField(name, 0);
		}

		public void BeginOffsetField(string name, byte length)
		{
			SizeStackItem item = default(SizeStackItem);
			item.size = length;
			item.position = stream.Position;
			offsetFields.Add(name, item);
			if (GetBitOffset() > 0)
			{
				FlushPartialByte();
				length -= 1;
			}
			for (byte index = 0; index < length; index += 1)
			{
				stream.WriteByte(0);
			}
			bitCount += length * 8;
		}

		public int EndOffsetField(string name, int adjustment)
		{
			FlushPartialByte();
			long savedPosition = stream.Position;
			SizeStackItem item = offsetFields[name];
			offsetFields.Remove(name);
			// The value is the absolute output position after flushing, plus adjustment.
			int offset = (int)(stream.Position + adjustment);
			if (offset > (1L << item.size * 8) - 1L)
			{
				return offset;
			}
			stream.Position = item.position;
			for (int index = item.size - 1; index >= 0; index--)
			{
				byte existing = (byte)stream.ReadByte();
				stream.Seek(-1L, SeekOrigin.Current);
				stream.WriteByte((byte)(BitConverter.GetBytes(offset)[index] | existing));
			}
			stream.Position = savedPosition;
			return offset;
		}

		public int EndOffsetFieldNoOffset(string name)
		{
			return EndOffsetField(name, 0);
		}

		public void WriteAsciiString(string text)
		{
			FlushPartialByte();
			for (int index = 0; index < text.Length; index++)
			{
				// Each char keeps only its low 8 bits.
				stream.WriteByte((byte)text[index]);
				bitCount += 8;
			}
		}

		public void WriteUnsignedExpGolomb(ulong value)
		{
			// Codes value + 1 as n zeros, then n + 1 bits, where n is the index of its highest set
			// bit. Example: 6 becomes 7, written as 00111.
			value += 1ul;
			byte leadingZeros = 0;
			ulong remaining = value;
			while (remaining != 1ul)
			{
				remaining >>= 1;
				leadingZeros++;
			}
			WriteLongBits(0L, leadingZeros);
			WriteLongBits((long)value, leadingZeros + 1);
		}

		public void WriteSignedExpGolomb(long value)
		{
			// Positive v maps to 2v - 1 and the rest to -2v, so 3 gives 5 and -3 gives 6.
			if (value <= 0L)
			{
				WriteUnsignedExpGolomb((ulong)(-value * 2L));
			}
			else
			{
				WriteUnsignedExpGolomb((ulong)(value * 2L - 1L));
			}
		}

		public void WriteStopBit()
		{
			// A single 1 bit, then zero padding to the byte boundary.
			WriteLongBits(1L, 1);
			FlushPartialByte();
		}

		private struct SizeStackItem
		{
			public byte size;

			public long position;
		}
	}
}
