/*
 * Holds a single boolean option for the type, described by display attributes and set to true by
 * default; the constructor checks the license first.
 */
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Dorvirel.Mom
{
    [LicenseProvider(typeof(OptionsLicenseProvider))]
    [Editor(typeof(EWEditor), typeof(System.Drawing.Design.UITypeEditor))]
    [TypeConverter(typeof(BooleanErrorsWarningsListTypeConverter))]
    public class HEVCOptions : FilterablePropertyBase
    {
        bool m_ShiftDTSForBPyramides;

        [PropertyOrder(200)]
        [DisplayName("Shift DTS For B Pyramides")]
        [Description("Shift DTS For B Pyramides")]
        public bool ShiftDTSForBPyramides
        {
            get { return m_ShiftDTSForBPyramides; }
            set { m_ShiftDTSForBPyramides = value; }
        }
        
        public HEVCOptions ()
        {
            // LicenseManager.Validate throws if no valid license is granted, so construction stops
            // before the default below is set.
            LicenseManager.Validate(typeof(HEVCOptions));
            DebugLogging.checkLogic();
            
            m_ShiftDTSForBPyramides = true;
        }
    }
}
