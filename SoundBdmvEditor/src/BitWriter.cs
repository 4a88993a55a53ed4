/*
 * Builds a byte array bit by bit in an in-memory stream, packing each value most significant bit
 * first, then saves it to a file or returns it. A partly filled byte waits in bufferByte until
 * eight bits collect. Compensate pads that byte with zero bits and flushes it, and every
 * byte-level write calls Compensate first. Size and address fields start as zero placeholders,
 * recorded under a string key by ReserveSize or ReserveAddress. WriteSize or WriteAddress later
 * seeks back to the placeholder, ORs the big-endian value in and restores the position. A key must
 * be reserved before it is written, and writing removes it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace SoundBdmvEditor {
  public class BitWriter {
    private MemoryStream memStream;
    private byte bufferByte;
    private int bitCount; // Count of the bits which was already written in stream.
    /// <summary>
    /// Number of bits already filled in bufferByte, taken from bitCount modulo 8; 0 means no
    /// partial byte is pending.
    /// </summary>
    protected byte bufferByteFullBits { get { return (byte)(bitCount & 7); } }
    /// <summary>
    /// Placeholders from the obsolete keyless ReserveSize, patched by WriteSize in last-in,
    /// first-out order.
    /// </summary>
    private Stack<SizeStackItem> sizeStack;
    /// <summary>
    /// size is the placeholder width in bytes; position is the stream offset where the placeholder
    /// begins.
    /// </summary>
    private struct SizeStackItem {
      public byte size;
      public long position;
    }

    /// <summary>
    /// Pending size placeholders by key; reserving a key that is already pending throws from
    /// Dictionary.Add.
    /// </summary>
    private Dictionary<string, SizeStackItem> sizeDictionary = new Dictionary<string, SizeStackItem>();
    private Dictionary<string, SizeStackItem> addressDictionary = new Dictionary<string, SizeStackItem>();

    /// <summary>
    /// Appends the low count bits of value (at most 8), most significant first. Example: 3 bits
    /// already buffered leaves 5 free; with count 6, the top 5 of the 6 bits complete the byte,
    /// which is written, and the last bit becomes the top bit of the new bufferByte. When count
    /// exactly fills the byte, the shift at the end leaves bufferByte 0.
    /// </summary>
    protected void AddBitsFromByte(byte value, byte count) {
      if (count > 8)
        count = 8;
      // Clear bits after count
      value &= (byte)(0xFF >> (8 - count));
      byte totalFullBits = bufferByteFullBits;
      byte availableBits = (byte)(8 - totalFullBits);
      if (count < availableBits)
        bufferByte |= (byte)((value << (availableBits - count)));
      else {
        bufferByte |= (byte)((value >> (count - availableBits)));
        memStream.WriteByte(bufferByte);
        bufferByte = (byte)((value << (8 - (count - availableBits))));
      }
      bitCount += count;
    }

    public BitWriter() {
      memStream = new MemoryStream();
      sizeStack = new Stack<SizeStackItem>();
    }

    public int LengthInBits {
      get {
        return bitCount;
      }
    }

    /// <summary>
    /// Pads any partial byte first, so reading this property changes the stream; the result is in
    /// whole bytes.
    /// </summary>
    public int Length {
      get {
        Compensate();
        return LengthInBits / 8;
      }
    }

    /// <summary>
    /// The unused low bits of bufferByte are already zero, because bits are only ORed in. Writing
    /// the byte and rounding bitCount up to a multiple of 8 aligns the stream.
    /// </summary>
    public void Compensate() {
      if (bufferByteFullBits > 0) {
        memStream.WriteByte(bufferByte);
        bitCount += (8 - bufferByteFullBits);
        bufferByte = 0;
      }
    }

    /// <summary>
    /// MemoryStream.WriteTo writes the whole buffer, whatever its current position. Create
    /// truncates an existing file, while Append adds to its end.
    /// </summary>
    private void WriteOrAppendToFile(string fileName, bool append) {
      this.Compensate();
      FileStream fs = new FileStream(fileName, (append ? FileMode.Append : FileMode.Create));
      memStream.WriteTo(fs);
      fs.Close();
    }

    public void WriteToFile(string fileName) {
      WriteOrAppendToFile(fileName, false);
    }

    public void AppendToFile(string fileName) {
      this.WriteOrAppendToFile(fileName, true);
    }

    /// <summary>
    /// Writes the low Count bits of Bits in byte-sized pieces, taken from the highest needed byte
    /// of BitConverter.GetBytes down to byte 0. Example: Count 12 writes the low 4 bits of byte 1,
    /// then all 8 bits of byte 0. Always returns 0.
    /// </summary>
    public int SetBits(long Bits, int Count) {
      int i;
      byte WordCount;

      for (i = 7; i >= 0; i--) {
        WordCount = (byte)(i * 8);
        if (Count > WordCount) {
          this.AddBitsFromByte(BitConverter.GetBytes(Bits)[i], (byte)(Count - WordCount));
          Count = WordCount;
        }
      }
      return 0;
    }

    //Добавляет несколько байт в поток.
    public void AddBuffer(byte[] buffer, int offset, int count) {
      // Aligns to a byte boundary so the raw bytes start on one.
      Compensate();
      memStream.Write(buffer, offset, count);
      bitCount += (count * 8);
    }
    public void AddBuffer(byte[] buffer) {
      this.AddBuffer(buffer, 0x0, buffer.Length);
    }
    public void FillByByte(byte value, int count) {
      Compensate();
      for (int i = 0; i < count; i++) {
        memStream.WriteByte(value);
      }
      bitCount += (count * 8);
    }

    /// <summary>
    /// Returns a copy of every byte written, after padding the last partial byte.
    /// </summary>
    public byte[] GetBuffer() {
      Compensate();
      return memStream.ToArray();
    }

    public int GetResultBuffer(out byte[] Buffer) {
      Buffer = GetBuffer();
      return 0;
    }

    [Obsolete]
    public void ReserveSize(byte length) {
      SizeStackItem ssi = new SizeStackItem();
      ssi.size = length;
      ssi.position = this.memStream.Position;
      sizeStack.Push(ssi);
      if (bufferByteFullBits > 0) {
        Compensate();
        length--;
      }
      for (byte i = 0; i < length; i++)
        memStream.WriteByte(0x0);
      bitCount += length * 8;
    }

    [Obsolete]
    public int WriteSize(int addition) {
      Compensate();
      long t = memStream.Position;
      SizeStackItem ssi = sizeStack.Pop();
      int size = (int)(memStream.Position - (ssi.position + ssi.size) + addition);
      if (size > ((1L << (ssi.size * 8)) - 1))
        return size;
      memStream.Position = ssi.position;
      byte b;
      // Writes the value big-endian, with its highest needed byte first. Each byte is read, the
      // stream steps back one and the byte is rewritten ORed with the size byte.
      for (int i = ssi.size - 1; i >= 0; i--) {
        b = (byte)(memStream.ReadByte());
        memStream.Seek(-1, SeekOrigin.Current);
        memStream.WriteByte((byte)(BitConverter.GetBytes(size)[i] | b));
      }
      memStream.Position = t;
      return size;
    }
    [Obsolete]
    public int WriteSize() {
      return WriteSize(0);
    }

    public void ReserveSize(string key, byte length) {
      SizeStackItem ssi = new SizeStackItem();
      ssi.size = length;
      ssi.position = this.memStream.Position;
      sizeDictionary.Add(key, ssi);

      if (bufferByteFullBits > 0) {
        Compensate();
        length--;
      }
      for (byte i = 0; i < length; i++)
        memStream.WriteByte(0x0);
      bitCount += length * 8;
    }

    /// <summary>
    /// Keyed form of WriteSize. A key that was never reserved throws KeyNotFoundException, and the
    /// entry is removed even when the size does not fit.
    /// </summary>
    public int WriteSize(string key, int addition) {
      Compensate();
      long t = memStream.Position;
      var ssi = sizeDictionary[key];
      sizeDictionary.Remove(key);
      int size = (int)(memStream.Position - (ssi.position + ssi.size) + addition);
      if (size > ((1L << (ssi.size * 8)) - 1))
        return size;
      memStream.Position = ssi.position;
      byte b;
      for (int i = ssi.size - 1; i >= 0; i--) {
        b = (byte)(memStream.ReadByte());
        memStream.Seek(-1, SeekOrigin.Current);
        memStream.WriteByte((byte)(BitConverter.GetBytes(size)[i] | b));
      }
      memStream.Position = t;
      return size;
    }
    public int WriteSize(string key) {
      return WriteSize(key, 0);
    }

    /// <summary>
    /// Reserves a placeholder the same way ReserveSize does, with the same partial-byte handling,
    /// but it is later filled with a position rather than a length.
    /// </summary>
    public void ReserveAddress(string key, byte length) {
      SizeStackItem ssi = new SizeStackItem();
      ssi.size = length;
      ssi.position = this.memStream.Position;
      addressDictionary.Add(key, ssi);

      if (bufferByteFullBits > 0) {
        Compensate();
        length--;
      }
      for (byte i = 0; i < length; i++)
        memStream.WriteByte(0x0);
      bitCount += length * 8;
    }
    /// <summary>
    /// Stores the offset of the next byte to be written plus addition. A negative addition, such as
    /// minus an earlier length, makes the offset relative to that earlier point.
    /// </summary>
    public int WriteAddress(string key, int addition) {
      Compensate();
      long t = memStream.Position;
      var ssi = addressDictionary[key];
      addressDictionary.Remove(key);
      int size = (int)(memStream.Position + addition);
      if (size > ((1L << (ssi.size * 8)) - 1))
        return size;
      memStream.Position = ssi.position;
      byte b;
      for (int i = ssi.size - 1; i >= 0; i--) {
        b = (byte)(memStream.ReadByte());
        memStream.Seek(-1, SeekOrigin.Current);
        memStream.WriteByte((byte)(BitConverter.GetBytes(size)[i] | b));
      }
      memStream.Position = t;
      return size;
    }
    public int WriteAddress(string key) {
      return WriteAddress(key, 0);
    }

    /// <summary>
    /// Writes one byte per char, keeping only the low 8 bits of each UTF-16 code unit.
    /// </summary>
    public void WriteASCIIString(string value) {
      Compensate();
      char c;
      byte b;
      foreach (var c_ in value) {
        c = (char)c_;
        b = (byte)c;
        memStream.WriteByte(b);
        bitCount += 8;
      }
    }
  }
}
