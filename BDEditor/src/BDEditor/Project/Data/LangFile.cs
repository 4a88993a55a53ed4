/*
 * Extends BBFile with a language field; AudioFile and IGFile derive from it to attach their own
 * info objects.
 */
using System.ComponentModel;
using Dorvirel.ObjectEditorAttributes;
using System.Xml.Serialization;
using BDEditor.Properties;
using BDEditor.InfoParser;

namespace BDEditor.Project.Data
{
    [TypeConverter(typeof(PropertySorter))]
    public class LangFile : BBFile
    {
        public string Language;
    }
}
