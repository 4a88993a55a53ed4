using System.ComponentModel;
using Dorvirel.ObjectEditorAttributes;
using BDEditor.Project.Element;

namespace BDEditor.Project
{
    /// <summary>
    /// A movie object: its navigation commands as text, and its flags.
    /// </summary>
    public class MovieObject : VLElement
    {
        public string Commands { get; set; } = "";
        [TypeConverter(typeof(EnumTypeConverter))]
        public MOResumeFlags ResumeIntention { get; set; } = MOResumeFlags.Discarded;
        [TypeConverter(typeof(EnumTypeConverter))]
        public MOFlags MenuCallMask { get; set; } = MOFlags.Enabled;
        [TypeConverter(typeof(EnumTypeConverter))]
        public MOFlags TitleSearchMask { get; set; } = MOFlags.Enabled;

        public MovieObject()
        {
            Type = ElementType.MovieObject;
        }
    }
}
