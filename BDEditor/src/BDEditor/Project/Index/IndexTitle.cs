using System.ComponentModel;
using Dorvirel.ObjectEditorAttributes;
using BDEditor.Project.Element;

namespace BDEditor.Project.Index
{
    /// <summary>
    /// A title of the index: it plays the movie object or BD-J object numbered Object.
    /// </summary>
    public class IndexTitle : VLElement
    {
        public string Name { get; set; } = "";
        [TypeConverter(typeof(EnumTypeConverter))]
        public ObjectType ObjectType { get; set; } = ObjectType.MovieObject;
        /// <summary>
        /// -1 marks a title with no object assigned yet.
        /// </summary>
        public int Object { get; set; } = -1;
        [TypeConverter(typeof(EnumTypeConverter))]
        public PlaybackType PlaybackType { get; set; } = PlaybackType.Movie;
        [TypeConverter(typeof(EnumTypeConverter))]
        public TitleAccessFlag AccessFlag { get; set; } = TitleAccessFlag.SearchPermittedVisible;

        public IndexTitle()
        {
            // Runs after the base constructor, so every title reports ElementType.Title until a
            // stored value replaces it.
            Type = ElementType.Title;
        }
    }
}
