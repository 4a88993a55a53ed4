namespace BDEditor.Project
{
    /// <summary>
    /// An arrow of the schema, from the element with ID FromID to the one with ID ToID.
    /// </summary>
    public class VLConnection
    {
        public long FromID { get; set; }
        public long ToID { get; set; }

        public VLConnection()
        {
        }

        public VLConnection(long fromID, long toID)
        {
            FromID = fromID;
            ToID = toID;
        }
    }
}
