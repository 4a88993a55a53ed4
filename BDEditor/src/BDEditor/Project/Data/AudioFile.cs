/*
 * Adds a LanguageBaseProper info object to the language field it inherits from LangFile.
 */
using System.ComponentModel;
using Dorvirel.ObjectEditorAttributes;
using System.Xml.Serialization;
using BDEditor.InfoParser;

namespace BDEditor.Project.Data
{
    [TypeConverter(typeof(PropertySorter))]
    public class AudioFile : LangFile
    {
        /// <summary>
        /// XmlIgnore keeps this out of XML, so deserialized objects leave it null.
        /// </summary>
        [XmlIgnore]
        public LanguageBaseProper PropertyInfo;

    }
}
