using BDEditor.Project.Element;

namespace BDEditor.Project.Index
{
    /// <summary>
    /// A title of the index: it plays the movie object or BD-J object numbered Object.
    /// </summary>
    public class IndexTitle : VLElement
    {
        public string Name = "";
        public ObjectType ObjectType = ObjectType.MovieObject;
        public int Object = -1;
        public PlaybackType PlaybackType = PlaybackType.Movie;
        public TitleAccessFlag AccessFlag = TitleAccessFlag.SearchPermittedVisible;

        public IndexTitle()
        {
            Type = ElementType.Title;
        }
    }
}
