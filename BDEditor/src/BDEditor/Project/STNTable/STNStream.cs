using System.ComponentModel;
using Dorvirel.ObjectEditorAttributes;
namespace BDEditor.Project.STNTable
{
    /// <summary>
    /// An entry of a playlist's stream number table: a stream of the play item's clip (Type1), or
    /// of the clip of the sub path numbered SubPathID.
    /// </summary>
    public class STNStream
    {
        [TypeConverter(typeof(EnumTypeConverter))]
        public STNStreamType StreamType { get; set; } = STNStreamType.Type1;
        public int SubPathID { get; set; }
        public int StreamIndex { get; set; }
    }
}
