using BDEditor.Project.Element;

namespace BDEditor.Project.PlayLists
{
    /// <summary>
    /// A play item: it plays the clip whose ClipID is given.
    /// </summary>
    public class PlayItem : VLElement
    {
        public string Name = "";
        public int ClipID = -1;
        public ConnectionCondition ConnectionCondition = ConnectionCondition.NotSeamless;
        public StillMode StillMode = StillMode.NotStill;
        public int StillTime;

        public PlayItem()
        {
            Type = ElementType.PlayItem;
        }
    }
}
