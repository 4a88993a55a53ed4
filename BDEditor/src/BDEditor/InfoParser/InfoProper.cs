using System.ComponentModel;
using Dorvirel.ObjectEditorAttributes;

namespace BDEditor.InfoParser
{
    /// <summary>
    /// The properties of a video asset that the grid shows.
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    public class VideoInfoProper : FilterablePropertyBase
    {
        [ReadOnly(true), Category("Asset"), DisplayName("File name"), PropertyOrder(10)]
        public string FileName { get; set; }

        [ReadOnly(true), Category("Asset"), DisplayName("Size"), PropertyOrder(20)]
        public long Size { get; set; }
    }

    /// <summary>
    /// The properties of an asset with a language: audio and subtitles.
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    public class LanguageBaseProper : VideoInfoProper
    {
        /// <summary>
        /// Language has no ReadOnly attribute, so unlike FileName and Size the grid lets the user
        /// edit it. Order 30 places it after the inherited entries at 10 and 20.
        /// </summary>
        [Category("Asset"), DisplayName("Language"), PropertyOrder(30)]
        public string Language { get; set; }
    }

    /// <summary>
    /// The properties of an interactive-graphics asset.
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    public class GraphicInfo : LanguageBaseProper
    {
    }
}
