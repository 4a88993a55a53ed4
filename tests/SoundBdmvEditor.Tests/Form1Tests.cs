using System;
using System.IO;
using System.Linq;
using SoundBdmvEditor;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SoundBdmvEditor.Tests {
  public class Form1Tests : IDisposable {
    /// <summary>
    /// Each test gets its own folder, and Dispose deletes it with everything the test wrote.
    /// </summary>
    readonly string dir = Path.Combine(Path.GetTempPath(), "sbe-" + Guid.NewGuid().ToString("N"));
    readonly Form1 form = new Form1();

    public Form1Tests() {
      Directory.CreateDirectory(dir);
      // The form is shown before any test selects items in its clip list.
      form.Show();
    }

    public void Dispose() {
      form.Dispose();
      Directory.Delete(dir, true);
    }

    string PathOf(string name) {
      return Path.Combine(dir, name);
    }

    /// <summary>
    /// A PCM WAV file with a ramp of samples, so every clip has different bytes.
    /// </summary>
    string Wav(string name, int channels, int frames, int rate = 48000, int bits = 16) {
      var ms = new MemoryStream();
      var w = new BinaryWriter(ms);
      // Bytes of sample data, for example 4801 mono frames of 16 bits give 9602.
      int dataLength = frames * channels * bits / 8;
      w.Write("RIFF".ToCharArray());
      // The RIFF size counts everything after its own field: the 36 header bytes that follow plus
      // the data.
      w.Write(36 + dataLength);
      w.Write("WAVEfmt ".ToCharArray());
      w.Write(16);
      w.Write((short)1);
      w.Write((short)channels);
      w.Write(rate);
      w.Write(rate * channels * bits / 8);
      w.Write((short)(channels * bits / 8));
      w.Write((short)bits);
      w.Write("data".ToCharArray());
      w.Write(dataLength);
      // Adding the channel count makes mono and stereo clips of the same length differ.
      for (int i = 0; i < dataLength; i++)
        w.Write((byte)(i * 7 + channels));
      File.WriteAllBytes(PathOf(name), ms.ToArray());
      return PathOf(name);
    }

    void Select(int index) {
      form.ClipList.Items[index].Selected = true;
    }

    [Fact]
    public void ClipsFromWavsAreSavedAndOpenedAgain() {
      form.AddWav(Wav("mono.wav", 1, 4801));
      form.AddWav(Wav("stereo.wav", 2, 480));
      var path = PathOf("sound.bdmv");
      form.SaveFile(path);

      form.NewDocument();
      Assert.Empty(form.Document.SoundIndexes.Sound_entries);
      form.OpenFile(path);

      var entries = form.Document.SoundIndexes.Sound_entries;
      Assert.Equal(new[] { Sound_entry.ChannelConfigurationType.cct1, Sound_entry.ChannelConfigurationType.cct3 },
        entries.Select(e => e.channel_configuration).ToArray());
      // 4801 frames × 1 channel × 2 bytes = 9602 and 480 × 2 × 2 = 1920.
      Assert.Equal(new[] { 9602, 1920 }, entries.Select(e => e.sound_data.Length));
      Assert.Equal(2, form.ClipList.Items.Count);
      // 480 frames at 48000 Hz last 0.01 seconds.
      Assert.Equal("00:00:00.0100000", form.ClipList.Items[1].SubItems[5].Text);
    }

    [Fact]
    public void InsertPutsTheClipBeforeTheSelectedOneAndDeleteRemovesTheSelected() {
      form.AddWav(Wav("a.wav", 1, 10));
      form.AddWav(Wav("b.wav", 1, 20));
      Select(1);
      form.InsertWav(Wav("c.wav", 2, 30));
      // Clip c lands before b: a is 10 × 2 = 20 bytes, c is 30 × 2 × 2 = 120 and b is 20 × 2 = 40.
      Assert.Equal(new[] { 20, 120, 40 }, form.Document.SoundIndexes.Sound_entries.Select(e => e.sound_data.Length));

      Select(0);
      form.DeleteClip();
      Assert.Equal(new[] { 120, 40 }, form.Document.SoundIndexes.Sound_entries.Select(e => e.sound_data.Length));
      Assert.Equal(2, form.ClipList.Items.Count);
    }

    [Fact]
    public void ExtractedClipEqualsItsWav() {
      var wav = Wav("stereo.wav", 2, 333);
      form.AddWav(wav);
      Select(0);
      form.ExtractWav(PathOf("out.wav"));
      Assert.Equal(File.ReadAllBytes(wav), File.ReadAllBytes(PathOf("out.wav")));
    }

    [Fact]
    public void XmlExportAndImportKeepTheClips() {
      form.AddWav(Wav("mono.wav", 1, 100));
      form.Document.version_number = "0100";
      form.ExportXml(PathOf("sound.xml"));
      form.NewDocument();
      form.ImportXml(PathOf("sound.xml"));

      Assert.Equal("0100", form.Document.version_number);
      // The samples depend only on channels and frames, so a second file of the same shape gives
      // the expected bytes. Only the data after the 44-byte header is compared.
      Assert.Equal(File.ReadAllBytes(Wav("mono2.wav", 1, 100)).Skip(44), form.Document.SoundIndexes.Sound_entries[0].GetDataAsWave().Skip(44));
      Assert.Single(form.ClipList.Items.Cast<object>());
    }

    [Fact]
    public void AFileOpenedAndSavedUnchangedIsByteIdentical() {
      form.AddWav(Wav("mono.wav", 1, 11));
      form.Document.version_number = "0100";
      form.Document.ExtensionData = new ExtensionData {
        Entries = new[] {
          new ExtensionDataEntry { ID1 = 1, ID2 = 2, Data = new byte[] { 1, 2, 3 } },
          new ExtensionDataEntry { ID1 = 3, ID2 = 4, Data = new byte[] { 9, 8, 7, 6, 5 } }
        }
      };
      form.SaveFile(PathOf("first.bdmv"));
      form.OpenFile(PathOf("first.bdmv"));

      Assert.Equal("0100", form.Document.version_number);
      Assert.Equal(new byte[] { 9, 8, 7, 6, 5 }, form.Document.ExtensionData.Entries[1].Data);
      form.SaveFile(PathOf("second.bdmv"));
      Assert.Equal(File.ReadAllBytes(PathOf("first.bdmv")), File.ReadAllBytes(PathOf("second.bdmv")));
    }

    [Fact]
    public void FilesThatAreNoSoundBdmvAreRefusedAndTheDocumentStays() {
      form.AddWav(Wav("mono.wav", 1, 10));
      var document = form.Document;
      File.WriteAllBytes(PathOf("other.bdmv"), new byte[64]);
      // Throws requires exactly Exception, not a subclass.
      Assert.Throws<Exception>(() => form.OpenFile(PathOf("other.bdmv")));

      form.SaveFile(PathOf("sound.bdmv"));
      var bytes = File.ReadAllBytes(PathOf("sound.bdmv"));
      // Dropping the last 8 bytes must fail with this exact message.
      File.WriteAllBytes(PathOf("truncated.bdmv"), bytes.Take(bytes.Length - 8).ToArray());
      Assert.Equal("Unexpected end of file.", Assert.ThrowsAny<Exception>(() => form.OpenFile(PathOf("truncated.bdmv"))).Message);

      File.WriteAllText(PathOf("broken.xml"), "<SoundBdmv><version_number>");
      Assert.ThrowsAny<InvalidOperationException>(() => form.ImportXml(PathOf("broken.xml")));
      // None of the three failed loads may replace the current document.
      Assert.Same(document, form.Document);
    }

    [Fact]
    public void WavsThatAreNot48kHz16BitAreRefused() {
      Assert.Contains("48000", Assert.ThrowsAny<Exception>(() => form.AddWav(Wav("44k.wav", 2, 10, rate: 44100))).Message);
      Assert.Contains("16", Assert.ThrowsAny<Exception>(() => form.AddWav(Wav("24bit.wav", 2, 10, bits: 24))).Message);
      Assert.Empty(form.Document.SoundIndexes.Sound_entries);
    }

    [Fact]
    public void AnOddSizedChunkIsSkippedWithItsPadByteAndCutDataIsRefused() {
      var wav = File.ReadAllBytes(Wav("mono.wav", 1, 10)).ToList();
      // Offset 36 is just past the fmt chunk. The LIST chunk has an odd size of 3, so one pad byte
      // follows its data.
      wav.InsertRange(36, new byte[] { (byte)'L', (byte)'I', (byte)'S', (byte)'T', 3, 0, 0, 0, 1, 2, 3, 0 });
      File.WriteAllBytes(PathOf("list.wav"), wav.ToArray());
      form.AddWav(PathOf("list.wav"));
      Assert.Equal(File.ReadAllBytes(PathOf("mono.wav")).Skip(44), form.Document.SoundIndexes.Sound_entries[0].GetDataAsWave().Skip(44));

      // 50 bytes keep the 44-byte header but only 6 of the 20 data bytes.
      File.WriteAllBytes(PathOf("cut.wav"), File.ReadAllBytes(PathOf("mono.wav")).Take(50).ToArray());
      Assert.ThrowsAny<Exception>(() => form.AddWav(PathOf("cut.wav")));
      Assert.Single(form.Document.SoundIndexes.Sound_entries);
    }

    [Fact]
    public void The256thClipIsRefused() {
      var wav = Wav("mono.wav", 1, 2);
      for (int i = 0; i < 255; i++)
        form.Document.SoundIndexes.InsertEntry(new byte[4], false, -1);
      Assert.Throws<InvalidOperationException>(() => form.AddWav(wav));
      Assert.Equal(255, form.Document.SoundIndexes.Sound_entries.Length);

      form.Document.SoundIndexes.InsertEntry(new byte[4], false, -1);
      form.ExportXml(PathOf("256.xml"));
      form.NewDocument();
      var document = form.Document;
      Assert.Throws<InvalidOperationException>(() => form.ImportXml(PathOf("256.xml")));
      Assert.Same(document, form.Document);
    }

    [Fact]
    public void AClipCodeThatNoNameDescribesOpensShowsAndSavesUnchanged() {
      form.AddWav(Wav("mono.wav", 1, 10));
      // Code 4 has no enum name, so the list shows the number and saving keeps it as is.
      form.Document.SoundIndexes.Sound_entries[0].channel_configuration = (Sound_entry.ChannelConfigurationType)4;
      form.SaveFile(PathOf("first.bdmv"));
      form.NewDocument();
      form.OpenFile(PathOf("first.bdmv"));

      Assert.Equal("4", form.ClipList.Items[0].SubItems[1].Text);
      form.SaveFile(PathOf("second.bdmv"));
      Assert.Equal(File.ReadAllBytes(PathOf("first.bdmv")), File.ReadAllBytes(PathOf("second.bdmv")));
    }
  }
}
