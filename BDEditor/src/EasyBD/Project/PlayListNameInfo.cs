/*
 * Pairs a playlist's name with its numeric PlayListID.
 */
namespace EasyBD.Project
{
    public struct PlayListNameInfo
    {
        public string Name;
        public int PlayListID;
    }
}
