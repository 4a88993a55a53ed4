using System.ComponentModel;
using Dorvirel.ObjectEditorAttributes;
using System.Collections.Generic;
using BDEditor.Project.Element;

namespace BDEditor.Project.Clips
{
    /// <summary>
    /// A clip, numbered ClipID, with its streams.
    /// </summary>
    public class Clip : VLElement
    {
        /// <summary>
        /// Defaults to 0; nothing here keeps it unique among clips.
        /// </summary>
        public int ClipID { get; set; }
        public string Name { get; set; } = "";
        [TypeConverter(typeof(EnumTypeConverter))]
        public ClipApplicationType ApplicationType { get; set; } = ClipApplicationType.Type1;
        public List<ClipStream> Streams { get; set; } = new List<ClipStream>();

        public Clip()
        {
            // XmlSerializer also runs this constructor, then overwrites Type with the stored value
            // if one was saved.
            Type = ElementType.Clip;
        }
    }
}
