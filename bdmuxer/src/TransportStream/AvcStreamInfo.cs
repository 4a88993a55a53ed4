/*
 * Supplies the GetRxMb value for AVC video streams, and through inheritance for MVC streams, from
 * the stream's level, video format, frame rate and maximum number of fields in a GOP. GetRxMb runs
 * the lookup in caculateVdr once and caches the answer in videoDataRate_, so later calls return
 * the first result. Primary streams always use the full table. Secondary streams use the table
 * only at levels 40 and 41, get 960 at level 32, and take the base value at other levels.
 * Combinations the table does not cover fall back to the base class's GetRxMb.
 */
using Dorvirel.ClipInfo.StreamCodingInfo;
using System.ComponentModel;

namespace Dorvirel.TransportStream
{
	/// <summary>
	/// Summary description for AvcStreamInfo.
	/// </summary>
	[LicenseProvider(typeof(IWill_Not_come_to_terms1_With_you))]
    public class AvcStreamInfo : VideoStreamInfo
	{
		/// <summary>
		/// The base constructor runs first. LicenseManager.Validate then throws if no license is
		/// granted for this type, so no instance is created without one. The cache starts at -1,
		/// meaning nothing has been computed yet.
		/// </summary>
		public AvcStreamInfo(MesReader mes, bool isPrimary) : base(mes, isPrimary)
		{
            LicenseManager.Validate(typeof(AvcStreamInfo));
            GoHandlerForProtectingSomeCompilerInspection();
            videoDataRate_ = -1;
		}

        /// <summary>
        /// Cached GetRxMb result, with -1 meaning not yet computed. Once set, it is returned even
        /// if format, rate or level later read differently. A computed -1 would not stick, so the
        /// lookup would repeat on each call.
        /// </summary>
        int videoDataRate_;
        /// <summary>
        /// Walks a decision table keyed by video format, then frame rate, then GOP field count
        /// against a per-rate limit, then level. The base.GetRxMb calls bind to the VideoStreamInfo
        /// implementation rather than this class's override, so the fallback cannot recurse back
        /// here.
        /// </summary>
        private int caculateVdr()
        {
            // A level above 41 or more than 60 fields per GOP returns 4800 before the format is
            // looked at. Past this point the level is at most 41 and the GOP holds at most 60
            // fields.
            if (GetLevel() > 41 || 
                Getmax_numbers_of_fields_in_GOP() > 60)
            {
                return 4800;
            }
            else
            {
                switch (VideoFormat)
                {
                    // For 720p the field limit follows the rate: 60 at fr59_94, 50 at fr50, and 24
                    // at fr23_97 or fr24. Within the limit, level 41 gives 4800, level 40 gives
                    // 2880, and other levels take the base value; above the limit the result is
                    // 1800.
                    case VideoFormat.vf720p:
                        switch (FrameRate)
                        {
                            case FrameRate.fr59_94:
                                if (Getmax_numbers_of_fields_in_GOP() <= 60)
                                    switch (GetLevel())
                                    {
                                        case 41:
                                            return 4800;
                                        case 40:
                                            return 2880;
                                        default:
                                            return base.GetRxMb();
                                    }
                                else
                                    return 1800;
                            // For example, 720p fr50 with 55 fields per GOP exceeds the limit of
                            // 50 and returns 1800, while 50 fields at level 40 returns 2880.
                            case FrameRate.fr50:
                                if (Getmax_numbers_of_fields_in_GOP() <= 50)
                                    switch (GetLevel())
                                    {
                                        case 41:
                                            return 4800;
                                        case 40:
                                            return 2880;
                                        default:
                                            return base.GetRxMb();
                                    }
                                else
                                    return 1800;
                            case FrameRate.fr23_97:
                            case FrameRate.fr24:
                                if (Getmax_numbers_of_fields_in_GOP() <= 24)
                                    switch (GetLevel())
                                    {
                                        case 41:
                                            return 4800;
                                        case 40:
                                            return 2880;
                                        default:
                                            return base.GetRxMb();
                                    }
                                else
                                    return 1800;
                            default:
                                return base.GetRxMb();
                        }
                    // 480i accepts only fr29_97, and 576i below accepts only fr25; any other rate
                    // takes the base value. Both also map level 32 to 2880, level 31 to 2016 and
                    // level 30 to 1440.
                    case VideoFormat.vf480i:
                        if (FrameRate != FrameRate.fr29_97)
                            return base.GetRxMb();
                        if (Getmax_numbers_of_fields_in_GOP() <= 60)
                            switch (GetLevel())
                            {
                                case 41:
                                    return 4800;
                                case 40:
                                case 32:
                                    return 2880;
                                case 31:
                                    return 2016;
                                case 30:
                                    return 1440;
                                default:
                                    return base.GetRxMb();
                            }
                        else if (GetLevel() == 30)
                            return 1440;
                        else
                            return 1800;

                    // For example, 576i fr25 with 56 fields per GOP returns 1440 at level 30 and
                    // 1800 at any other level.
                    case VideoFormat.vf576i:
                        if (FrameRate != FrameRate.fr25)
                            return base.GetRxMb();
                        if (Getmax_numbers_of_fields_in_GOP() <= 50)
                            switch (GetLevel())
                            {
                                case 41:
                                    return 4800;
                                case 40:
                                case 32:
                                    return 2880;
                                case 31:
                                    return 2016;
                                case 30:
                                    return 1440;
                                default:
                                    return base.GetRxMb();
                            }
                        else if (GetLevel() == 30)
                            return 1440;
                        else
                            return 1800;
                    case VideoFormat.vf1080i:
                        switch (FrameRate)
                        {
                            case FrameRate.fr29_97:
                                if (Getmax_numbers_of_fields_in_GOP() <= 60)
                                    switch (GetLevel())
                                    {
                                        case 41:
                                            return 4800;
                                        case 40:
                                            return 2880;
                                        default:
                                            return base.GetRxMb();
                                    }
                                else
                                    return 1800;
                            case FrameRate.fr25:
                                if (Getmax_numbers_of_fields_in_GOP() <= 50)
                                    switch (GetLevel())
                                    {
                                        case 41:
                                            return 4800;
                                        case 40:
                                            return 2880;
                                        default:
                                            return base.GetRxMb();
                                    }
                                else
                                    return 1800;
                            default:
                                return base.GetRxMb();
                        }
                    // For 1080p the limit of 24 fields is checked before the rate. Within the
                    // limit, only fr23_97 and fr24 map levels 41 and 40. Above it, those two rates
                    // give 1800, and other rates give 1800 up to 48 fields and 2880 beyond: fr25
                    // with 30 fields yields 1800, and with 50 fields yields 2880.
                    case VideoFormat.vf1080p:
                        if (Getmax_numbers_of_fields_in_GOP() <= 24)
                            switch (FrameRate)
                            {
                                case FrameRate.fr23_97:
                                case FrameRate.fr24:
                                    switch (GetLevel())
                                    {
                                        case 41:
                                            return 4800;
                                        case 40:
                                            return 2880;
                                        default:
                                            return base.GetRxMb();
                                    }
                                default:
                                    return base.GetRxMb();
                            }
                        else
                        {
                            switch (FrameRate)
                            {
                                case FrameRate.fr23_97:
                                case FrameRate.fr24:
                                    return 1800;
                                default:
                                    if (Getmax_numbers_of_fields_in_GOP() <= 48)
                                        return 1800;
                                    else
                                        return 2880;
                            }
                        }
                }
            }
            // Reached only when the video format matches none of the cases above.
            return base.GetRxMb();
        }

        /// <summary>
        /// Returns the cached value if one is set; otherwise computes it once, stores it and
        /// returns it. For example, a secondary stream at level 32 yields 960 whatever its format.
        /// </summary>
        public override int GetRxMb()
        {
            if (videoDataRate_ != -1)
                return videoDataRate_;
            if (isPrimary)
            {
                videoDataRate_ = caculateVdr();
                return videoDataRate_;
            }
            else
                switch (GetLevel())
                {
                    case 32:
                        videoDataRate_= 960;
                        return videoDataRate_;
                    case 40:
                    case 41:
                        videoDataRate_= caculateVdr();
                        return videoDataRate_;
                    default:
                        videoDataRate_ = base.GetRxMb();
                        return videoDataRate_;
                }
        }
    }

    /// <summary>
    /// Adds only its own license check and inherits GetRxMb and its caching from AvcStreamInfo.
    /// Construction validates the license for AvcStreamInfo first, then for this type.
    /// </summary>
    [LicenseProvider(typeof(IWill_Not_come_to_terms1_With_you))]
    public class MvcStreamInfo : AvcStreamInfo
    {
        public MvcStreamInfo(MesReader mes, bool isPrimary)
            : base(mes, isPrimary)
        {
            LicenseManager.Validate(typeof(MvcStreamInfo));
            GoHandlerForProtectingSomeCompilerInspection();
        }
    }
}
