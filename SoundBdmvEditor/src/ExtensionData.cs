/*
 * Holds a list of extension data entries and writes them into a BitWriter as one block. The block
 * starts with a 4-byte length, a 4-byte data address, 24 zero bits and an 8-bit entry count. A
 * 12-byte directory record follows for each entry, then each entry's bytes. Addresses in the block
 * count from where the block starts. Demux reads the same layout back from a BitStreamReader.
 */
using System.ComponentModel;
using Dorvirel.ObjectEditorAttributes;

namespace SoundBdmvEditor {
  [TypeConverter(typeof(PropertySorter))]
  public class ExtensionData : FilterablePropertyBase, IDorvirel {
    public ExtensionData() {
    }

    ExtensionDataEntry[] EntriesField = new ExtensionDataEntry[0];
    [PropertyOrder(10)]
    public ExtensionDataEntry[] Entries {
      get { return this.EntriesField; }
      set { this.EntriesField = value; }
    }

    public bool IsEmpty {
      get {
        return Entries == null || Entries.Length == 0;
      }
    }

    /// <summary>
    /// offset is minus the byte length before the block (reading Length also aligns the stream), so
    /// WriteAddress yields addresses relative to the block start. All directory records must be
    /// written before any data, because each entry's address is patched just as its data begins.
    /// Entries with the same ID1/ID2 pair would reuse one address key and throw.
    /// </summary>
    public void Mux(BitWriter bw) {
      if (IsEmpty)
        return;
      int offset = -bw.Length;
      bw.ReserveSize("IndexTableFileExtensionData", 4);
      bw.ReserveAddress("DataBlock", 4);
      bw.SetBits(0, 24);
      // Only the low 8 bits of the count are written, so more than 255 entries would wrap.
      bw.SetBits(Entries.Length, 8);
      foreach (ExtensionDataEntry ede in Entries)
        ede.Mux(bw);
      bw.WriteAddress("DataBlock", offset);
      foreach (ExtensionDataEntry ede in Entries) {
        bw.WriteAddress("ExtensionDataEntry_" + ede.ID1.ToString() + "_" + ede.ID2.ToString(), offset);
        bw.AddBuffer(ede.Data);
      }
      // The length excludes its own 4 bytes; it runs from after the length field to the end of the
      // last data block.
      bw.WriteSize("IndexTableFileExtensionData");
    }

    /// <summary>
    /// Reads the block that Mux writes, starting at the given file position; the addresses in it
    /// count from that position.
    /// </summary>
    public static ExtensionDataEntry[] Demux(BitStreamReader br, long start) {
      br.Position = start;
      // The block length, the data block address and the 24 reserved bits.
      br.GetBits(32);
      br.GetBits(32);
      br.GetBits(24);
      // The count byte sizes all three arrays, so the directory is read in full before any data is
      // read.
      var entries = new ExtensionDataEntry[br.GetBits(8)];
      var addresses = new long[entries.Length];
      var lengths = new long[entries.Length];
      for (int i = 0; i < entries.Length; i++) {
        entries[i] = new ExtensionDataEntry { ID1 = (ushort)br.GetBits(16), ID2 = (ushort)br.GetBits(16) };
        addresses[i] = start + (long)br.GetBits(32);
        lengths[i] = (long)br.GetBits(32);
      }
      for (int i = 0; i < entries.Length; i++) {
        // An entry whose data would run past the stream end throws UeofException before any of its
        // bytes are read.
        if (addresses[i] + lengths[i] > br.Length)
          throw new UeofException();
        br.Position = addresses[i];
        entries[i].Data = new byte[lengths[i]];
        br.ReadBytes(entries[i].Data, 0, entries[i].Data.Length);
      }
      return entries;
    }

  }
}
