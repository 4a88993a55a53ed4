namespace BDEditor.Project.STNTable
{
    /// <summary>
    /// An entry of a playlist's stream number table: a stream of the play item's clip (Type1), or
    /// of the clip of the sub path numbered SubPathID.
    /// </summary>
    public class STNStream
    {
        public STNStreamType StreamType = STNStreamType.Type1;
        public int SubPathID;
        public int StreamIndex;
    }
}
