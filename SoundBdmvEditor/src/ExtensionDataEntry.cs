/*
 * One extension data item, identified by two 16-bit IDs and carrying raw bytes. Mux writes only
 * its 12-byte directory record. ExtensionData.Mux later patches the address and appends the data.
 */
using System.ComponentModel;
using Dorvirel.ObjectEditorAttributes;

namespace SoundBdmvEditor {
  [TypeConverter(typeof(PropertySorter))]
  public class ExtensionDataEntry : FilterablePropertyBase, IDorvirel {
    public ExtensionDataEntry() {
    }

    ushort ID1Field;
    [PropertyOrder(10)]
    public ushort ID1 {
      get { return this.ID1Field; }
      set { this.ID1Field = value; }
    }

    ushort ID2Field;
    [PropertyOrder(20)]
    public ushort ID2 {
      get { return this.ID2Field; }
      set { this.ID2Field = value; }
    }

    byte[] DataField = new byte[0];
    [PropertyOrder(30)]
    public byte[] Data {
      get { return this.DataField; }
      set { this.DataField = value; }
    }

    public void Mux(BitWriter bw) {
      bw.SetBits(this.ID1, 16);
      bw.SetBits(this.ID2, 16);
      // This key must match the one ExtensionData.Mux builds to patch in the data's address.
      bw.ReserveAddress("ExtensionDataEntry_" + ID1.ToString() + "_" + ID2.ToString(), 4);
      bw.SetBits(Data.Length, 32);
    }
  }
}
