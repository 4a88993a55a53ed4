/*
 * Defines enums for track type, still mode and connection type. Each value carries a
 * plain-language Description and keeps the numeric code given in the comment beside it.
 */
using System.ComponentModel;

namespace EasyBD.Project.TrackProperties
{
    /// <summary>
    /// Value 3 is reserved and has no member, so the numbering jumps from Menu (2) to Virtual (4).
    /// </summary>
    public enum Track_TrackType
    {
        //0 – Video
        [Description("Video")]
        Video = 0,
        //1 – Timebased Slideshow
        [Description("Timebased Slideshow")]
        TimebasedSlideshow = 1,
        //2 – Menu
        [Description("Menu")]
        Menu = 2,
        //3 – Reserved
        //4 – Virtual
        [Description("Virtual")]
        Virtual = 4,
        //5 – Browsable Slideshow
        [Description("Browsable Slideshow")]
        BrowsableSlideshow = 5
    }

    public enum Track_StillMode
    {
        //0 – Not Still
        [Description("Not Still")]
        NotStill = 0,
        //1 – Finite Still
        [Description("Finite Still")]
        FiniteStill = 1,
        //2 – Infinite Still
        [Description("Infinite Still")]
        InfiniteStill = 2
    }

    /// <summary>
    /// Only codes 1, 5 and 6 are defined, and other numbers have no member.
    /// </summary>
    public enum Track_ConnectionType
    {
        //1 – Not Seamless Connection
        [Description("Not Seamless Connection")]
        NotSeamless = 1,
        //5 – Seamless Connection
        [Description("Seamless Connection")]
        Seamless = 5,
        //6 – Seamless Concatenated Connection
        [Description("Seamless Concatenated Connection")]
        SeamlessConcatenated = 6
    }



}
