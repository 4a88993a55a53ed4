/*
 * Holds the packet identifier (PID) values that tag streams in the transport stream, plus three
 * checks that sort a PID into primary audio, video or interactive graphics. Each check only
 * compares against these constants, so any int can be tested without setup.
 */
namespace Dorvirel.Utils
{
    public static class StreamID
    {

        public const int PAT = 0x00;
        public const int Program_map = 0x100;
        public const int Video_Primary = 0x1011;

        /// <summary>
        /// VideoMVC_Primary and Video_MVC share the value 0x1012, so either name matches the same
        /// PID.
        /// </summary>
        public const int VideoMVC_Primary = 0x1012;
        public const int Video_MVC = 0x1012;

        public const int Audio_0_Primary = 0x1100;
        public const int Audio_1F_Primary = 0x111F;

        public const int PCR_Fields = 0x1001;

        public const int Padding_stream = 0x1FFF;

        /// <summary>
        /// Presentation Graphics (subtitle stream)
        /// </summary>
        public const int Presentation_Graphics_0_stream = 0x1200;
        public const int Presentation_Graphics_1F_stream = 0x121F;

        /// <summary>
        /// Interactive Graphics (menu stream)
        /// </summary>
        public const int Interactive_Graphics_0_stream = 0x1400;
        public const int Interactive_Graphics_1F_stream = 0x141F;

        public const int Selection_information = 127;
        public const int Video_Secondary_00 = 0x1B00;
        public const int Video_Secondary_1F = 0x1B1F;
        public const int Audio_Secondary_00 = 0x1A00;
        public const int Audio_Secondary_1F = 0x1A1F;

        public const int TextST_00 = 0x1800;
        public const int TextST_FF = 0x18FF;

        public const int Unknown3D_1 = 0x1F;

        /// <summary>
        /// Both bounds are inclusive, so the 32 PIDs 0x1100 through 0x111F count as primary audio,
        /// and 0x1120 returns false.
        /// </summary>
        public static bool IsPrimaryAudio(int PID)
        {
            if (
                 PID >= Audio_0_Primary &&
                 PID <= Audio_1F_Primary
               )
                return true;

            return false;
        }


        /// <summary>
        /// Accepts the two primary video PIDs, 0x1011 and 0x1012, and the inclusive secondary range
        /// 0x1B00 to 0x1B1F. A secondary audio PID such as 0x1A05 falls outside and returns false.
        /// </summary>
        public static bool IsVideo(int PID)
        {
            if (PID == Video_Primary)
                return true;

            if (PID == VideoMVC_Primary)
                return true;

            if (
                 PID >= Video_Secondary_00 &&
                 PID <= Video_Secondary_1F
               )
                return true;

            return false;
        }


        public static bool IsInteractive(int PID)
        {
            if (
                 PID >= Interactive_Graphics_0_stream &&
                 PID <= Interactive_Graphics_1F_stream
               )
                return true;

            return false;
        }


    }
}
