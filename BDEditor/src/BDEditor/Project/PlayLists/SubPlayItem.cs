using BDEditor.Project.Element;

namespace BDEditor.Project.PlayLists
{
    /// <summary>
    /// A sub play item, numbered BDID in its sub path: it plays the clip whose ClipID is given.
    /// </summary>
    public class SubPlayItem : VLElement
    {
        public string Name { get; set; } = "";
        public int BDID { get; set; }
        public int ClipID { get; set; } = -1;

        public SubPlayItem()
        {
            Type = ElementType.SubPlayItem;
        }
    }
}
