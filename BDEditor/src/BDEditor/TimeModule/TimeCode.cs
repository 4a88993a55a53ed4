namespace BDEditor.TimeModule
{
   /// <summary>
   /// Simple Timecode Struct
   /// </summary>
    public struct TimeCode
    {
        /// <summary>
        /// Timecode Hours
        /// </summary>
        public int Hours;

        /// <summary>
        /// Timecode Minutes
        /// </summary>
        public int Minutes;

        /// <summary>
        /// Timecode Seconds
        /// </summary>
        public int Seconds;

        /// <summary>
        /// Timecode Frames
        /// </summary>
        public int Frames;

    }
}
