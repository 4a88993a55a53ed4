/*
 * Parses a RIFF WAVE file and returns its PCM samples with each 16-bit pair byte-swapped. Anything
 * other than 16-bit, 48 kHz, mono or stereo PCM is rejected. GetWAVHeader reads the RIFF, fmt and
 * data chunk headers through a BitStreamReader. It passes every numeric field read by GetBits
 * through Order.Change, which reverses its bytes into the file's little-endian value, and it skips
 * other chunks until the data chunk. GetWavData then checks the header, reads exactly the data
 * chunk's length and closes the file even when a check throws.
 */
using System;
using System.IO;

namespace SoundBdmvEditor {
  class WavReader {
    /// <summary>
    /// Reverses the byte order of a 32- or 16-bit value in place.
    /// </summary>
    private static class Order {
      public static void Change(ref uint Value) {
        Value = (uint)(
            ((Value << 24) & 0xFF000000) |
            ((Value << 8) & 0x00FF0000) |
            ((Value >> 8) & 0x0000FF00) |
            ((Value >> 24) & 0x000000FF));
      }
      public static void Change(ref ushort Value) {
        Value = (ushort)
            (((Value << 8) & 0xFF00) |
            ((Value >> 8) & 0x00FF));
      }
    }
    public class WavException : Exception {
      public WavException(string message)
        : base(message) {
      }
    }
    public struct TRiff {
      public char[] ID;
      public uint Length;
      public char[] WaveID;
    }
    /// <summary>
    /// A chunk tag and its byte length; the same type also holds the data chunk header.
    /// </summary>
    public struct TFormatChunk {
      public char[] ID;
      public uint Length;
    }
    public struct TFormatCommon {
      public ushort wFormatTag; // Audio format
      public ushort wChannels;
      public uint dwSamplesPerSec;
      public uint dwAvgBytesPerSec;
      public ushort wBlockAlign;
      public ushort wBitsPerSample;
    }
    public struct WAVHeader {
      public TRiff Riff;
      public TFormatChunk FormatChunk;
      public TFormatCommon FormatCommon;
      public byte[] ExtData;
      public TFormatChunk DataLength;
      public int HeaderSize;
      /// <summary>
      /// An odd channel count is rounded up to the next even number, for example 1 to 2 or 5 to 6;
      /// XChannelPresent flags that case.
      /// </summary>
      public byte NumberOfChannels {
        get {
          if (this.XChannelPresent)
            return (byte)(FormatCommon.wChannels + 1);
          else
            return (byte)(FormatCommon.wChannels);
        }
      }
      public bool XChannelPresent {
        get {
          return FormatCommon.wChannels % 2 == 1;
        }
      }
      /// <summary>
      /// Maps the low 16 bits of the WAVE_FORMAT_EXTENSIBLE channel mask (extension bytes 4–5) to a
      /// channel assignment code. Two different masks both give 0x05, and an unlisted mask gives 0.
      /// </summary>
      public byte ChannelAssign {
        get {
          // Extension data too short to hold a channel mask counts as none.
          if (ExtData == null || ExtData.Length < 6) {
            if (FormatCommon.wChannels == 1)
              return 0x1;
            else
              return 0x3;
          }
          if (ExtData[4] == 0x03 && ExtData[5] == 0x00)
            return 0x03;
          else if (ExtData[4] == 0x07 && ExtData[5] == 0x00)
            return 0x04;
          else if (ExtData[4] == 0x03 && ExtData[5] == 0x01)
            return 0x05;
          else if (ExtData[4] == 0x0B && ExtData[5] == 0x00)
            return 0x05;
          else if (ExtData[4] == 0x07 && ExtData[5] == 0x01)
            return 0x06;
          else if (ExtData[4] == 0x33 && ExtData[5] == 0x00)
            return 0x07;
          else if (ExtData[4] == 0x37 && ExtData[5] == 0x00)
            return 0x08;
          else if (ExtData[4] == 0x3F && ExtData[5] == 0x00)
            return 0x09;
          else if (ExtData[4] == 0xF7 && ExtData[5] == 0x00)
            return 0x0A;
          else if (ExtData[4] == 0xFF && ExtData[5] == 0x00)
            return 0x0B;
          else
            return 0x00;
        }
      }
      /// <summary>
      /// Each listed value equals rate/200 samples × bytes per sample (3 for 20 or 24 bits) × the
      /// even channel count. Example: 48000 Hz, 16 bits, 2 channels gives 240 × 2 × 2 = 960. Any
      /// unlisted case falls back to the largest value in its branch, and an unknown rate gives
      /// 17280.
      /// </summary>
      public int GetAudioDataPayloadSize() {
        switch (FormatCommon.dwSamplesPerSec) {
          case 48000:
            switch (FormatCommon.wBitsPerSample) {
              case 16:
                switch (NumberOfChannels) {
                  case 2:
                    return 960;
                  case 4:
                    return 1920;
                  case 6:
                    return 2880;
                  case 8:
                    return 3840;
                  default:
                    return 3840;
                }
              case 20:
              case 24:
                switch (NumberOfChannels) {
                  case 2:
                    return 1440;
                  case 4:
                    return 2880;
                  case 6:
                    return 4320;
                  case 8:
                    return 5760;
                  default:
                    return 5760;
                }
              default:
                return 5760;
            }
          case 96000:
            switch (FormatCommon.wBitsPerSample) {
              case 16:
                switch (NumberOfChannels) {
                  case 2:
                    return 1920;
                  case 4:
                    return 3840;
                  case 6:
                    return 5760;
                  case 8:
                    return 7680;
                  default:
                    return 7680;
                }
              case 20:
              case 24:
                switch (NumberOfChannels) {
                  case 2:
                    return 2880;
                  case 4:
                    return 5760;
                  case 6:
                    return 8640;
                  case 8:
                    return 11520;
                  default:
                    return 11520;
                }
              default:
                return 11520;
            }
          case 192000:
            switch (FormatCommon.wBitsPerSample) {
              case 16:
                switch (NumberOfChannels) {
                  case 2:
                    return 3840;
                  case 4:
                    return 7680;
                  case 6:
                    return 11520;
                  default:
                    return 11520;
                }
              case 20:
              case 24:
                switch (NumberOfChannels) {
                  case 2:
                    return 5760;
                  case 4:
                    return 11520;
                  case 6:
                    return 17280;
                  default:
                    return 17280;
                }
              default:
                return 17280;
            }
          default:
            return 17280;
        }
      }
      /// <summary>
      /// Removes the padded channel's share. Example: 5 channels at 48 kHz and 16 bits round up to
      /// 6, so 2880 × 5 / 6 = 2400.
      /// </summary>
      public int GetSourceAudioDataPayloadSize() {
        int Result = GetAudioDataPayloadSize();
        if (this.XChannelPresent)
          Result = Result * (NumberOfChannels - 1) / NumberOfChannels;
        return Result;
      }
    }

    /// <summary>
    /// Reads from the reader's current position, which must be the start of the RIFF header.
    /// HeaderSize ends up as the offset of the first sample byte.
    /// </summary>
    private static WAVHeader GetWAVHeader(BitStreamReader BS) {
      WAVHeader Header = new WAVHeader();

      Header.Riff.ID = new char[4];
      for (int i = 0; i < 4; i++)
        Header.Riff.ID[i] = (char)BS.GetBits(8);
      if (new string(Header.Riff.ID) != "RIFF")
        throw new WavException("Incorrect header.");

      Header.Riff.Length = (uint)BS.GetBits(32);
      Order.Change(ref Header.Riff.Length);
      Header.Riff.WaveID = new char[4];
      for (int i = 0; i < 4; i++)
        Header.Riff.WaveID[i] = (char)BS.GetBits(8);
      if (new string(Header.Riff.WaveID) != "WAVE")
        throw new WavException("Incorrect header.");

      Header.FormatChunk.ID = new char[4];
      for (int i = 0; i < 4; i++)
        Header.FormatChunk.ID[i] = (char)BS.GetBits(8);
      if (new string(Header.FormatChunk.ID) != "fmt ")
        throw new WavException("Incorrect header.");

      Header.FormatChunk.Length = (uint)BS.GetBits(32);
      Order.Change(ref Header.FormatChunk.Length);
      Header.FormatCommon.wFormatTag = (ushort)BS.GetBits(16);
      Order.Change(ref Header.FormatCommon.wFormatTag);
      Header.FormatCommon.wChannels = (ushort)BS.GetBits(16);
      Order.Change(ref Header.FormatCommon.wChannels);
      Header.FormatCommon.dwSamplesPerSec = (uint)BS.GetBits(32);
      Order.Change(ref Header.FormatCommon.dwSamplesPerSec);
      Header.FormatCommon.dwAvgBytesPerSec = (uint)BS.GetBits(32);
      Order.Change(ref Header.FormatCommon.dwAvgBytesPerSec);
      Header.FormatCommon.wBlockAlign = (ushort)BS.GetBits(16);
      Order.Change(ref Header.FormatCommon.wBlockAlign);
      Header.FormatCommon.wBitsPerSample = (ushort)BS.GetBits(16);
      Order.Change(ref Header.FormatCommon.wBitsPerSample);

      // Bytes of the fmt chunk beyond the 16 common ones are kept as ExtData; for example, a
      // 40-byte chunk gives 24.
      if (Header.FormatChunk.Length > 16) {
        Header.ExtData = new byte[Header.FormatChunk.Length - 16];
        for (int i = 16; i < Header.FormatChunk.Length; i++) {
          Header.ExtData[i - 16] = (byte)BS.GetBits(8);
        }
      }

      //DataChunk:
      while (!BS.Eof) {
        Header.DataLength.ID = new char[4];
        for (int i = 0; i < 4; i++)
          Header.DataLength.ID[i] = (char)BS.GetBits(8);
        Header.DataLength.Length = (uint)BS.GetBits(32);
        Order.Change(ref Header.DataLength.Length);
        if (Header.DataLength.ID[0] == 'd' &&
            Header.DataLength.ID[1] == 'a' &&
            Header.DataLength.ID[2] == 't' &&
            Header.DataLength.ID[3] == 'a')
          break;
        else
          // A chunk of odd size is followed by a pad byte.
          BS.SkipBytes(Header.DataLength.Length + (Header.DataLength.Length & 1));
      }
      // Reaching the end of the stream here rejects both a missing data chunk and a data chunk
      // whose header ends the file.
      if (BS.Eof)
        throw new WavException("Incorrect header.");

      Header.HeaderSize = (int)BS.Position;
      return Header;
    }

    public static byte[] GetWavData(string fileName, out bool Stereo) {
      FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
      try {
        BitStreamReader BS = new BitStreamReader(fs);
        WAVHeader Header = GetWAVHeader(BS);
        // Stereo is set as soon as the header parses, before the format checks run.
        Stereo = Header.FormatCommon.wChannels == 2;
        if (Header.FormatCommon.wFormatTag != 1)
          throw new WavException("Wrong format. FormatTag not equal 1(PCM).");

        if (!(Header.FormatCommon.wChannels == 1 || Header.FormatCommon.wChannels == 2))
          throw new WavException("Wrong format. The sound file should be mono or stereo.");

        if (Header.FormatCommon.dwSamplesPerSec != 48000)
          throw new WavException("Wrong format. Sampling frequency should equally 48000.");

        if (Header.FormatCommon.wBitsPerSample != 16)
          throw new WavException("Wrong format. Bits per sample should equally 16.");

        // A length with all bits set is treated as unknown.
        if (Header.DataLength.Length == UInt32.MaxValue)
          throw new WavException("Wrong format. Unknown data length.");

        // Keeps the length within an int, so both the array and the ReadBytes count can hold it.
        if (Header.DataLength.Length >= Int32.MaxValue)
          throw new WavException("Wrong format. Data length too big.");

        // The data must hold whole sample frames of 2 bytes per channel, for example 4 bytes per
        // stereo frame.
        if (Header.DataLength.Length % (Header.FormatCommon.wChannels * 2) != 0)
          throw new WavException("Wrong data. Data length is not proportional.");

        // Read wav sound data
        byte[] SourceData = new byte[Header.DataLength.Length];
        BS.ReadBytes(SourceData, 0, (int)Header.DataLength.Length);

        // Swap byte order
        for (int i = 0; i < SourceData.Length - 1; i += 2) {
          byte temp = SourceData[i];
          SourceData[i] = SourceData[i + 1];
          SourceData[i + 1] = temp;
        }

        return SourceData;
      } finally {
        fs.Close();
        fs.Dispose();
      }
    }
  }
}
