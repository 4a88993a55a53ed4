using System.ComponentModel;
using Dorvirel.ObjectEditorAttributes;
namespace BDEditor.Project.Element
{
    /// <summary>
    /// The base of every element of a project; its type says what kind of element it is.
    /// </summary>
    public class BBElement
    {
        /// <summary>
        /// Void (0) until a derived constructor sets it; saved with the project.
        /// </summary>
        [TypeConverter(typeof(EnumTypeConverter))]
        public ElementType Type { get; set; }
    }
}
