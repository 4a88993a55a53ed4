/*
 * Pairs a play item's name with its playlist ID and item ID.
 */
namespace EasyBD.Project
{
    public struct PlayItemNameInfo
    {
        public string Name;
        public int PlayListID;
        public int PlayItemsID;

    }
}
