/*
 * Describes one sound clip as 16-bit, 48 kHz, mono or stereo PCM, stored with the two bytes of
 * each sample in the reverse of WAV order. GetDataAsWave builds a 44-byte WAV header from a fixed
 * template, appends the samples and swaps each byte pair back. GetDuration derives the playing
 * time from the byte count. The enums list only the supported values and carry Description texts
 * for display.
 */
using System;
using System.ComponentModel;
using Dorvirel.ObjectEditorAttributes;
using System.IO;
using System.Text;

namespace SoundBdmvEditor {
  [TypeConverter(typeof(PropertySorter))]
  public class Sound_entry : FilterablePropertyBase {
    public Sound_entry() {
    }

    [PropertyOrder(10), TypeConverter(typeof(EnumTypeConverter))]
    public ChannelConfigurationType channel_configuration {
      get { return _channel_configuration; }
      set { _channel_configuration = value; }
    }
    ChannelConfigurationType _channel_configuration = ChannelConfigurationType.cct1;

    [PropertyOrder(20), TypeConverter(typeof(EnumTypeConverter))]
    public SamplingFrequency sampling_frequency {
      get { return _sampling_frequency; }
      set { _sampling_frequency = value; }
    }
    SamplingFrequency _sampling_frequency = SamplingFrequency.sf1;

    [PropertyOrder(30), TypeConverter(typeof(EnumTypeConverter))]
    public BitsPerSample bits_per_sample {
      get { return _bits_per_sample; }
      set { _bits_per_sample = value; }
    }
    BitsPerSample _bits_per_sample = BitsPerSample.bps1;

    byte[] _sound_data = new byte[0];
    [PropertyOrder(40), TypeConverter(typeof(ArrayTypeConverter))]
    public byte[] sound_data {
      get { return _sound_data; }
      set { _sound_data = value; }
    }

    /// <summary>
    /// Reverses the four bytes of a 32-bit value.
    /// </summary>
    private static class Order {
      public static uint Change(uint Value) {
        return (
        ((Value << 24) & 0xFF000000) |
        ((Value << 8) & 0x00FF0000) |
        ((Value >> 8) & 0x0000FF00) |
        ((Value >> 24) & 0x000000FF));
      }
    }

    /// <summary>
    /// Copies the template in pieces and splices the computed fields in at their offsets. Any
    /// configuration other than cct1 is written as two channels. The byte rate is 96000 per
    /// channel, that is 48000 samples × 2 bytes.
    /// </summary>
    private byte[] GetWavHeader(ChannelConfigurationType channelConfigurationType, UInt32 dataLength) {
      byte[] staticHeader = {
        0x52,0x49,0x46,0x46,        // +00  "RIFF"
        0x00,0x00,0x00,0x00,        // +04  dataLength + 36
        0x57,0x41,0x56,0x45,        // +08  "WAVE"
        0x66,0x6D,0x74,0x20,        // +0C  "fmt "
        0x10,0x00,0x00,0x00,        // +10  00 00 00 10
        0x01,0x00,                  // +14  Audio format = 1 (PCM)
        0x00,0x00,                  // +16  Channels
        0x80,0xBB,0x00,0x00,        // +18  48000 Hz (hardcoded)
        0x00,0x00,0x00,0x00,        // +1C  Byte rate
        0x00,0x00,                  // +20  Block align = channels * 2 (2 or 4)
        0x10,0x00,                  // +22  16 bits per sample
        0x64,0x61,0x74,0x61,        // +24  "data"
        0x00,0x00,0x00,0x00         // +28  dataLength
      };
      var ms = new MemoryStream(44);
      ms.Write(staticHeader, 0, 4);
      ms.Write(BitConverter.GetBytes(dataLength + 36), 0, 4);
      // Template bytes 8–21: "WAVE", "fmt ", the format chunk length and format 1.
      ms.Write(staticHeader, 8, 14);
      ms.WriteByte((byte)(channelConfigurationType == ChannelConfigurationType.cct1 ? 1 : 2));
      // Template bytes 23–27: the channel count's high byte and the sample rate.
      ms.Write(staticHeader, 23, 5);
      ms.Write(BitConverter.GetBytes((UInt32)(96000 * (channelConfigurationType == ChannelConfigurationType.cct1 ? 1 : 2))), 0, 4);
      ms.WriteByte((byte)(channelConfigurationType == ChannelConfigurationType.cct1 ? 2 : 4));
      // Template bytes 33–39: the block align high byte, the bits per sample and the "data" tag.
      ms.Write(staticHeader, 33, 7);
      ms.Write(BitConverter.GetBytes(dataLength), 0, 4);
      return ms.ToArray();
    }

    /// <summary>
    /// The swap loop stops before a trailing odd byte, leaving that byte in place.
    /// </summary>
    public byte[] GetDataAsWave() {
      var waveData = GetWavHeader(channel_configuration, (uint)sound_data.Length);
      Array.Resize<byte>(ref waveData, sound_data.Length + 44);
      Array.Copy(sound_data, 0, waveData, 44, sound_data.Length);
      for (int i = 44; i < waveData.Length - 1; i += 2) {
        byte temp = waveData[i];
        waveData[i] = waveData[i + 1];
        waveData[i + 1] = temp;
      }
      return waveData;
    }

    public TimeSpan GetDuration() {
      // Mono uses 96 bytes per millisecond (48000 × 2 / 1000), and a millisecond is 10000 ticks,
      // so stereo halves the result. Example: 96000 mono bytes give 10,000,000 ticks, or 1 second.
      long durationTics = (sound_data.Length * 10000L) / 96;
      if (channel_configuration != ChannelConfigurationType.cct1)
        durationTics = durationTics / 2;
      return new TimeSpan(durationTics);
    }

    public enum ChannelConfigurationType {
      [Description("1 (mono)")]
      cct1 = 0x01,
      [Description("3 (stereo)")]
      cct3 = 0x03
    }

    public enum SamplingFrequency {
      [Description("1 (48 kH)")]
      sf1 = 0x01
    }

    public enum BitsPerSample {
      [Description("1 (16 bits/sample)")]
      bps1 = 0x01
    }
  }
}
