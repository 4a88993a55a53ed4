using System.Collections.Generic;
using BDEditor.Project.Element;

namespace BDEditor.Project.Clips
{
    /// <summary>
    /// A clip, numbered ClipID, with its streams.
    /// </summary>
    public class Clip : VLElement
    {
        public int ClipID;
        public string Name = "";
        public ClipApplicationType ApplicationType = ClipApplicationType.Type1;
        public List<ClipStream> Streams = new List<ClipStream>();

        public Clip()
        {
            Type = ElementType.Clip;
        }
    }
}
