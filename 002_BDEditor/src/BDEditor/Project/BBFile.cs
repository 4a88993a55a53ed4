using BDEditor.Project.Element;

namespace BDEditor.Project
{
    /// <summary>
    /// A file of the project.
    /// </summary>
    public class BBFile : BBElement
    {
        public string FileName { get; set; }
    }
}
