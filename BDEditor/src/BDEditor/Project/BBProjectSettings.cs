using BDEditor.Properties;
using System.Xml.Serialization;

namespace BDEditor.Project
{
    public class BBProjectSettings
    {
        #region fields and props

        public long PresentationStartTime;

        //metadata
        public string CopyrightHolder;

        //register number
        public string CountryCode;
        public string RecordingNumber;
        public string RecordingYear;
        #endregion
        /// <summary>
        /// Every field is set here: the start time from a fixed constant and the strings from
        /// project resources, so a new object starts filled.
        /// </summary>
        public BBProjectSettings()
        {
            //defaults
            PresentationStartTime = 54000000;
            //metadata
            CopyrightHolder = Resources.BBProjectSettings;
            //register number            
            CountryCode = Resources.BBProjectSettings_BBProjectSettings_;
            RecordingNumber = Resources.BBProjectSettings_BBProjectSettings_97398;
            RecordingYear = Resources.BBProjectSettings_BBProjectSettings_97406;
        }
    }

}
