using System.Xml.Serialization;
using BDEditor.Project.Element;
using BDEditor.StructureEditor;

namespace BDEditor.Project
{
    /// <summary>
    /// An element drawn as a box of the schema: its ID, its bounds, its arrows to other elements,
    /// and the box itself while the project is open.
    /// </summary>
    public class VLElement : BBElement
    {
        public long ID;
        public int Left;
        public int Top;
        public int Width = 120;
        public int Height = 40;
        public VLConnection[] Connections = new VLConnection[0];

        [XmlIgnore]
        public STPanel Panel;
    }
}
