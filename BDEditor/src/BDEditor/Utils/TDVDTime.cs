/*
 * Stores a time as byte-sized hour, minute, second and frame fields.
 */
namespace BDEditor.Utils
{
    public struct TDVDTime
    {
        public byte Hour;
        public byte Minute;
        public byte Second;
        public byte Frame;

    }
}
