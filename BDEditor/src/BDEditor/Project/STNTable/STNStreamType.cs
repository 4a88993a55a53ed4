/*
 * Classifies where an STN stream entry finds its elementary stream: the PlayItem's own Clip (1),
 * or a SubPath's Clip, where SubPath_type 2–6, 8 or 9 gives 2 and type 7 gives 3.
 */
using System.ComponentModel;

namespace BDEditor.Project.STNTable
{
    public enum STNStreamType
    {
        [Description("1 - Identify an elementary stream of the Clip used by the PlayItem.")]
        Type1 = 1,

        [Description("2 - Identify an elementary stream of the Clip used by a SubPath with SubPath_type set to 2,3,4,5,6,8 or 9 associated with the PlayItem.")]
        Type2 = 2,

        [Description("3 - Identify an elementary stream of the Clip used by a SubPath with SubPath_type set to 7 associated with the PlayItem.")]
        Type3 = 3
    }

}
