using System.ComponentModel;
using Dorvirel.ObjectEditorAttributes;
using BDEditor.Project.Element;

namespace BDEditor.Project.PlayLists
{
    /// <summary>
    /// A mark of a playlist: Time counts 45 kHz ticks from the playlist's start.
    /// </summary>
    public class PlayMark : BBElement
    {
        public long Time { get; set; }
        public int MarkID { get; set; }
        public string Name { get; set; } = "";
        [TypeConverter(typeof(EnumTypeConverter))]
        public TimeMarkType MarkType { get; set; } = TimeMarkType.EntryMark;

        public PlayMark()
        {
            Type = ElementType.TimeMark;
        }
    }
}
