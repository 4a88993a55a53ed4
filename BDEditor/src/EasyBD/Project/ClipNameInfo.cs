/*
 * Pairs a clip's name with its numeric ClipID.
 */
namespace EasyBD.Project
{
    public struct ClipNameInfo
    {
        public string Name;
        public int ClipID;

    }
}
