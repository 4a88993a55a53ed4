using QuareDex;
using Dorvirel.ObjectEditorAttributes;
using System;
using System.Linq;
using System.IO;

namespace QuareDex
{
    /// <summary>
    /// Provides methods to read bits from a stream.
    /// </summary>
    public class BitStreamReader : BitReader
    {
        /// <summary>
        /// Size of the refill window in bytes; the buffer holds this many bytes plus 8 more, so a
        /// multi-byte read near the end of the window can run past it without a refill.
        /// </summary>
        const int WindowSize = 65536;
        FileStream FileStream;
        /// <summary>
        /// Buffer[i] holds the file byte at offset bufferFilePosition + i; only indexes below
        /// validBytes hold data.
        /// </summary>
        byte[] Buffer;
        long bufferFilePosition;
        int bytePosition; //current position in buffer
        int validBytes;//number of valid bytes in buffer
        /// <summary>
        /// Bits of Buffer[bytePosition] already consumed, counted from the most significant bit;
        /// always 0 to 7 between calls.
        /// </summary>
        byte bitPosition;

        private ulong PeekBufferBits(byte count)
        {
            int savedBytePosition = bytePosition;
            byte savedBitPosition = bitPosition;

            // ReadBufferBits moves the byte and bit positions; they are saved first and restored after so
            // the read leaves the position unchanged.
            ulong ret = ReadBufferBits(count);

            bytePosition = savedBytePosition;
            bitPosition = savedBitPosition;

            return ret;
        }

        /// <summary>
        /// Reads <paramref name="count"/> bits from buffer
        /// </summary>
        /// <param name="count">The number of bits to read.</param>
        /// <returns>The read bits</returns>
        private ulong ReadBufferBits(byte count)
        {
            // A count of zero returns 0 without moving, unless the position is already at
            // validBytes, which throws. Counts up to 64 fit: from a bit offset of at most 7 they
            // touch at most nine bytes, and the public methods leave bytePosition below
            // WindowSize, so the last byte is within the eight spare ones.
            ulong ret;

            if (bytePosition >= validBytes) throw new UeofException();

            //read "count" bits that fit in the current byte
            if (count <= 8 - bitPosition)
            {
                // Shifting left by the bit offset and casting to byte drops the bits already
                // consumed; shifting right by 8 - count keeps the top count bits. Example: byte
                // 0xB4, offset 2, count 3 gives (0xB4<<2) as byte 0xD0, then >>5 = 6.
                ret = (ulong)(byte)(Buffer[bytePosition] << bitPosition) >> (8 - count);
                bitPosition += count;

                if (bitPosition == 8)
                {
                    bytePosition++;
                    bitPosition = 0;
                }

                return ret;
            }

        
            // From here the read spans bytes: take what is left of the current byte, then whole
            // bytes, then the high bits of a final byte.
            count -= (byte)(8 - bitPosition);
            ret = (byte)(Buffer[bytePosition] << bitPosition);

            // Places the leftover bits of the first byte so that the bits still to come fill the
            // low count positions below them.
            if (count < bitPosition)
            {
                // Example: offset 6 and count 3 leave 2 bits in this byte and 1 still to read;
                // they sit at bits 7 and 6, and shifting right by 5 moves them to bits 2 and 1.
                ret >>= bitPosition - count;
            }
            else
            {
                // Example: offset 5 and count 12 leave 3 bits here and 9 still to read; shifting
                // left by 4 moves the 3 bits to positions 11 to 9.
                ret <<= count - bitPosition;
            }

            // The current byte is fully used at this point, whatever the offset was.
            bytePosition++;

            while (count >= 8)
            {
                if (bytePosition >= validBytes) throw new UeofException();

                count -= 8;
                ret |= (ulong)Buffer[bytePosition] << count;
                bytePosition++;
            }

            // Only touch the final byte when bits are still needed from it; with count zero the
            // read ends on a byte boundary.
            if (count != 0 && bytePosition >= validBytes) throw new UeofException();

            // With count zero the byte is shifted out entirely and nothing is added.
            ret |= (ulong)Buffer[bytePosition] >> (8 - count);
            // The bit offset becomes the number of bits taken from the final byte, which is not
            // yet consumed, so bytePosition stays on it.
            bitPosition = count; //bit read pos



            
            return ret;
        }

        /// <summary>
        /// Slides the window forward by WindowSize bytes, and is only called once bytePosition has
        /// reached WindowSize. It takes the file position to be just past the last byte loaded, so
        /// Position - 8 is the file offset of the byte that was at Buffer[WindowSize].
        /// </summary>
        private void FillBuffer()
        {
            // The file offset of Buffer[0] is eight bytes before the read position, because the
            // eight carried-over bytes come first.
            bufferFilePosition = (FileStream.Position - 8);


            //keep the last 8 bytes at the front of the buffer
            for (int idx = 0; idx < 8; ++idx)
                Buffer[idx] = Buffer[WindowSize + idx];

            // Read may return fewer bytes than asked near end of file, and zero when nothing is
            // left.
            int count = FileStream.Read(Buffer, 8, WindowSize);

           
            // Moves the in-buffer offset back by the window size, which lines it up with the
            // carried bytes now at the front.
            bytePosition -= WindowSize;

            // Valid bytes are the eight carried bytes plus whatever this read returned; at end of
            // file this is fewer than the full buffer.
            validBytes = count + 8;
         
            
        }

        /// <summary>
        /// Creates a new instance of the <see cref="BitStreamReader"/> class using the underlying stream.
        /// </summary>
        /// <param name="stream">The stream from which to read.</param>
        public BitStreamReader(FileStream stream)
        {
            //ininitalise class vars
            Buffer = new byte[WindowSize + 8];
            bufferFilePosition = 0;
            bytePosition = 0;
            bitPosition = 0;
            validBytes = WindowSize + 8;

            FileStream = stream;
            //first read, treat it as 'fill buffer'
            int count = stream.Read(Buffer, 0, validBytes);
            // A file shorter than the buffer leaves validBytes below its size, which Eof and the
            // read checks rely on.
            validBytes = count;
        }

        /// <summary>
        /// Gets or sets the current position in the stream.
        /// </summary>
        public Int64 Position
        {
            get
            {
                // The byte position only; a partly read byte counts as not yet consumed.
                return bufferFilePosition + bytePosition;
            }

            // Moving within the window only changes bytePosition. The range test uses WindowSize
            // rather than validBytes, so a target past the loaded data is taken here and the next
            // bit read throws UeofException.
            set
            {
                // A partly read byte is finished first, so setting the position also realigns to a
                // byte boundary.
                if (bitPosition != 0)
                {
                    bitPosition = 0;
                    bytePosition++;

                    if (bytePosition >= validBytes) throw new UeofException();
                    if (bytePosition >= WindowSize) FillBuffer();
                }

                
                //move to position
                if ((value >= bufferFilePosition) && (value < bufferFilePosition + WindowSize))
                {
                    bytePosition = (int)(value - bufferFilePosition);
                    return;
                }

                // Otherwise the file is sought to value and the whole buffer is reloaded, so
                // Buffer[0] is the byte at value.
                FileStream.Position = value;
                bufferFilePosition = value;
                int count = FileStream.Read(Buffer, 0, WindowSize + 8);
          
                bytePosition = 0;
                validBytes = count; 
            }
        }

        /// <summary>
        /// Gets the length of the stream.
        /// </summary>
        public Int64 Length
        {
            get { return FileStream.Length; }
        }

        /// <summary>
        /// Gets the file name of the stream.
        /// </summary>
        public string FileName
        {
            get { return FileStream.Name; }
        }

        /// <summary>
        /// Gets a value indicating whether whether the end of stream has been reached.
        /// </summary>
        public bool Eof
        {
            // True once the read offset reaches the count of valid bytes, which after a refill
            // near end of file can be fewer than the buffer size.
            get { return bytePosition >= validBytes; }
        }

        /// <summary>
        /// Gets a value indicating whether whether the current position is byte-aligned.
        /// </summary>
        public bool ByteAligned
        {
            get { return bitPosition == 0; }
        }

        /// <summary>
        /// Reads <paramref name="count"/> bits without moving the position.
        /// </summary>
        /// <param name="count">The number of bits to read.</param>
        /// <returns>The read bits.</returns>
        public override UInt64 NextBits(byte count)
        {
            // No refill happens here; a peek near the window end reads from the eight spare bytes.
            return PeekBufferBits(count);
        }

        /// <summary>
        /// Reads <paramref name="count"/> bits and moves the position.
        /// </summary>
        /// <param name="count">The number of bits to read.</param>
        /// <returns>The read bits.</returns>
        public override UInt64 GetBits(byte count)
        {
            // Refilling right after the read keeps bytePosition below WindowSize before the next
            // read, so no read needs more than the spare bytes.
            ulong ret = ReadBufferBits(count);

            //refill buffer when its end has been reached
            if (bytePosition >= WindowSize)
                FillBuffer();

            return ret;
        }


        /// <summary>
        /// Closes the stream.
        /// </summary>
        public void Close()
        {
            FileStream.Close();
        }

		//added this function for reading in complete files
		public void SkipBytes(long Length)
		{
			// Skipping works in whole bytes, so a partly read byte is dropped first.
			if (bitPosition != 0)
			{
				bitPosition = 0;
				bytePosition++;

				if (bytePosition >= validBytes) throw new UeofException();
				if (bytePosition >= WindowSize) FillBuffer();
			}

			// A skip that stays inside the window only moves the offset; a longer one reseeks the
			// file and reloads the buffer from the new position.
			if (bytePosition + Length < WindowSize)
			{
                
				bytePosition += (int)Length;
			}
			else
			{
                //skip after buffer
				bufferFilePosition += bytePosition + Length;
				// bufferFilePosition now holds the target offset, which becomes the file offset of
				// Buffer[0] after the reload.
				FileStream.Position = bufferFilePosition;
				validBytes = FileStream.Read(Buffer, 0, WindowSize + 8);
				bytePosition = 0;
				bitPosition = 0;
			}

            
		}

		//added this function for reading in complete files
		public void ReadBytes(byte[] array, int offset, int count)
		{
			// Byte copies start on a byte boundary, so a partly read byte is dropped first.
			if (bitPosition != 0)
			{
				bitPosition = 0;
				bytePosition++;

				if (bytePosition >= validBytes) throw new UeofException();
				if (bytePosition >= WindowSize) FillBuffer();
			}

			// Short reads that fit in the window are copied from the buffer, as far as it holds
			// valid bytes; longer ones read straight from the file and then reload the buffer
			// after them.
			if (bytePosition + count < WindowSize)
			{
				if (bytePosition + count > validBytes) throw new UeofException();
				//we have enough data in buffer
                //fill array with data in buffer
				Array.Copy(Buffer, bytePosition, array, offset, count);
				bytePosition += count;
			}
			else
			{
				// This is the file offset of the current read position.
				FileStream.Position = bufferFilePosition + bytePosition;
				// A read from the file that returns fewer bytes than asked counts as end of file.
				if (FileStream.Read(array, offset, count) < count) throw new UeofException();
				// The buffer is reloaded from just after the copied bytes, so the next read
				// continues there.
				bufferFilePosition = FileStream.Position;
				validBytes = FileStream.Read(Buffer, 0, WindowSize + 8);
				bytePosition = 0;
				bitPosition = 0;
			}
		}
    }
}
