using BDEditor.Project.Element;

namespace BDEditor.Project
{
    /// <summary>
    /// A movie object: its navigation commands as text, and its flags.
    /// </summary>
    public class MovieObject : VLElement
    {
        public string Commands = "";
        public MOResumeFlags ResumeIntention = MOResumeFlags.Discarded;
        public MOFlags MenuCallMask = MOFlags.Enabled;
        public MOFlags TitleSearchMask = MOFlags.Enabled;

        public MovieObject()
        {
            Type = ElementType.MovieObject;
        }
    }
}
