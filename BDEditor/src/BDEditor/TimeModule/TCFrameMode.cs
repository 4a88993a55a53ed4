namespace BDEditor.TimeModule
{
    /// <summary>
    /// TCFrameMode (Timecode Frame Mode) Enuration
    /// 
    ///**NOTE: it's imperative that these NOT be changed after initial
    ///        development to assure fwd/bkwd compatibility
    ///  </summary>
    public enum TCFrameMode
    {
        /// <summary>
        /// Several names share a value, TC_Rate_29_97 with TC_Rate_29_97NDF at 29 and TC_Rate_59_94
        /// with TC_Rate_59_94NDF at 59, so converting either value back to a name cannot tell the
        /// pair apart.
        /// </summary>
        TC_Rate_23_976 = 279,
        TC_Rate_23_976_Actual = 8215,
        TC_Rate_24 = 23,
        TC_Rate_25 = 24,
        TC_Rate_29_97 = 29,
        TC_Rate_29_97_Actual = 8221,
        TC_Rate_29_97NDF = 29, // 30 - 1/1000
        TC_Rate_29_97DF = 285,
        TC_Rate_30 = 4125,
        TC_Rate_47_952 = 47,
        TC_Rate_48 = 303,
        TC_Rate_50 = 49,
        TC_Rate_59_94 = 59,
        TC_Rate_59_94_Actual = 8251,
        TC_Rate_59_94NDF = 59, // 60 - 1/1000
        TC_Rate_59_94DF = 315,
        TC_Rate_60 = 4155,
        TC_Rate_100 = 99,
        TC_Rate_120 = 119,
        TC_Rate_250 = 249, // 250 fps
        /// <summary>
        /// Unknown is -1, which lies outside every defined rate.
        /// </summary>
        TC_Rate_Unknown = -1
    }
}
