using BDEditor.Project.Element;

namespace BDEditor.Project.Clips
{
    /// <summary>
    /// A stream of a clip, read from an asset's file: the part that is cut from its start, its
    /// offset and its duration, in 45 kHz ticks.
    /// </summary>
    public class ClipStream : BBFile
    {
        public long Cut { get; set; }
        public long Offset { get; set; }
        /// <summary>
        /// At 45 kHz, 90000 ticks is two seconds.
        /// </summary>
        public long DurationPTS { get; set; }
        public double FrameRate { get; set; }

        /// <summary>
        /// Sets all four values together with no range check, so negative times are stored as
        /// given.
        /// </summary>
        public void SetTimes(long cut, long offset, long durationPTS, double frameRate)
        {
            Cut = cut;
            Offset = offset;
            DurationPTS = durationPTS;
            FrameRate = frameRate;
        }

        public double GetFrameRate()
        {
            return FrameRate;
        }
    }
}
