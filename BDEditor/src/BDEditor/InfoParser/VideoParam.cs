/*
 * Holds video stream details for display as read-only entries in a property view, using the
 * standard component-model attributes for captions, grouping and read-only state, plus a
 * PropertyOrder number on each property. The HEVC type adds three colour and bit-depth fields, and
 * its mux variant adds the transport-stream file name and PID that locate the stream, grouped
 * under "Asset".
 */
using System.ComponentModel;
using Dorvirel.ObjectEditorAttributes;

namespace BDEditor.InfoParser
{
    [TypeConverter(typeof(PropertySorter))]
    public class VideoIndInfoProper : VideoInfoProper
    {

    }


    [TypeConverter(typeof(PropertySorter))]
    public class VideoHEVCInfoProper : VideoInfoProper
    {
        string colourPrimaries;
        string transferCharacteristics;
        string bitDepthChroma;

        /// <summary>
        /// ReadOnly(true) only blocks editing in a property view, so code can still fill these
        /// values through the public setters.
        /// </summary>
        [ReadOnly(true), Browsable(true), Description(""), DisplayName("Colour primaries"), PropertyOrder(150), Category("Properties")]
        public string colour_primaries { get => this.colourPrimaries; set => this.colourPrimaries = value; }
        [ReadOnly(true), Browsable(true), Description(""), DisplayName("Transfer character."), PropertyOrder(160), Category("Properties")]
        public string transfer_characteristics { get => this.transferCharacteristics; set => this.transferCharacteristics = value; }
        [ReadOnly(true), Browsable(true), Description(""), DisplayName("Bit depth (chroma)"), PropertyOrder(170), Category("Properties")]
        public string bit_depth_chroma { get => this.bitDepthChroma; set => this.bitDepthChroma = value; }
    }


    [TypeConverter(typeof(PropertySorter))]
    public class VideoHEVCMuxInfoProper : VideoHEVCInfoProper
    {
        string m2tsFileName;
        /// <summary>
        /// Defaults to 0 until a value is assigned.
        /// </summary>
        int pid;

        /// <summary>
        /// Orders 280 and 290 are higher than the HEVC fields' 150 to 170.
        /// </summary>
        [ReadOnly(true), Browsable(true), Category("Asset"), Description(""), DisplayName("M2TS FileName"), PropertyOrder(280)]
        public string M2TSFileName { get => m2tsFileName; set => m2tsFileName = value; }
        [ReadOnly(true), Browsable(true), Category("Asset"), Description(""), DisplayName("PID in M2TS"), PropertyOrder(290)]
        public int PID { get => pid; set => pid = value; }
    }


    /// <summary>
    /// Adds no members, so its only difference from VideoHEVCInfoProper is its type.
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    public class VideoHEVCIndInfoProper : VideoHEVCInfoProper
    {

    }

}
