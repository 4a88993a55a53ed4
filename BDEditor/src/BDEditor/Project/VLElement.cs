using System.ComponentModel;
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
        public long ID { get; set; }
        public int Left { get; set; }
        public int Top { get; set; }
        public int Width { get; set; } = 120;
        public int Height { get; set; } = 40;
        public VLConnection[] Connections { get; set; } = new VLConnection[0];

        [XmlIgnore]
        [Browsable(false)]
        public STPanel Panel { get; set; }
    }
}
