/*
 * Adds a GraphicInfo object to the language field it inherits from LangFile.
 */
using BDEditor.InfoParser;
using System.ComponentModel;
using Dorvirel.ObjectEditorAttributes;
using System.Xml.Serialization;

namespace BDEditor.Project.Data
{
    [TypeConverter(typeof(PropertySorter))]
    public class IGFile : LangFile
    {
        #region xml serialisation

        /// <summary>
        /// XmlIgnore excludes this from XML, so deserialized objects leave it null.
        /// </summary>
        [XmlIgnore]
        public GraphicInfo PropertyInfo;
        #endregion
    }
}
