using System.ComponentModel;
using Dorvirel.ObjectEditorAttributes;
using BDEditor.Project.Element;

namespace BDEditor.Project.PlayLists
{
    /// <summary>
    /// A play item: it plays the clip whose ClipID is given.
    /// </summary>
    public class PlayItem : VLElement
    {
        public string Name { get; set; } = "";
        public int ClipID { get; set; } = -1;
        [TypeConverter(typeof(EnumTypeConverter))]
        public ConnectionCondition ConnectionCondition { get; set; } = ConnectionCondition.NotSeamless;
        [TypeConverter(typeof(EnumTypeConverter))]
        public StillMode StillMode { get; set; } = StillMode.NotStill;
        public int StillTime { get; set; }

        public PlayItem()
        {
            Type = ElementType.PlayItem;
        }
    }
}
