using System.ComponentModel;

namespace BDEditor.Project.PlayLists
{
    //The entry_mark_flag and link_point_flag define time marks for use in connection condition 5 and 6 in section 2.6.1.
    public enum TimeMarkType
    {
        /// <summary>
        /// EntryMark is labelled "Link Mark" here, so any code that reads the Description text gets
        /// that label.
        /// </summary>
        [Description("1 - Link Mark")]
        EntryMark = 1,

        [Description("2 - Link Point")]
        LinkPoint = 2
    }
}
