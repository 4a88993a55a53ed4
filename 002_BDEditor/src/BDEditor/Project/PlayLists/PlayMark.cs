using BDEditor.Project.Element;

namespace BDEditor.Project.PlayLists
{
    /// <summary>
    /// A mark of a playlist: Time counts 45 kHz ticks from the playlist's start.
    /// </summary>
    public class PlayMark : BBElement
    {
        public long Time;
        public int MarkID;
        public string Name = "";
        public TimeMarkType MarkType = TimeMarkType.EntryMark;

        public PlayMark()
        {
            Type = ElementType.TimeMark;
        }
    }
}
