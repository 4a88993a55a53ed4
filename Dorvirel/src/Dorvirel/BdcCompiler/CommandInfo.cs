/*
 * Static bit tests on a raw command word; the group code is the top three bits, e.g. 0xE0000000
 * gives 7.
 */
namespace Dorvirel.BdcCompiler
{
    internal static class CommandInfo
    {
        internal static bool Immediate_Right(uint cmd)
        {
            return (cmd & 0x800000) != 0L;
        }

        internal static bool Immediate_Left(uint cmd)
        {
            return (cmd & 0x400000) != 0L;
        }

        internal static byte Group_Code(uint cmd)
        {
            return (byte)(cmd >> 29);
        }
    }
}
