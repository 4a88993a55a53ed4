/*
 * Holds a start and end time pair, both kept as strings.
 */
namespace BDEditor.SSTtoBDN
{
    public struct TimeRecord
    {
        public string StartTime;
        public string EndTime;
    }
}
