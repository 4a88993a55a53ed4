/*
 * Describes VC-1 video streams: it advertises a single VC-1 registration descriptor and picks the
 * GetRxMb value from video format, frame rate and maximum fields per GOP. Each supported format
 * and rate has a field limit; within it the higher value applies, and above it the value is 1800.
 * 720p is the only format whose values depend on whether the stream is primary. Unsupported
 * combinations break out of the switch and take the base value.
 */
using Dorvirel.ClipInfo.StreamCodingInfo;
using System.ComponentModel;

namespace Dorvirel.TransportStream
{
	/// <summary>
	/// Summary description for Vc1StreamInfo.
	/// </summary>
    [LicenseProvider(typeof(IWill_Not_come_to_terms1_With_you))]
    public class Vc1StreamInfo : VideoStreamInfo
	{
        public Vc1StreamInfo(MesReader mes, bool isPrimary) : base(mes, isPrimary)
		{
            LicenseManager.Validate(typeof(Vc1StreamInfo));
            GoHandlerForProtectingSomeCompilerInspection();
		}

        /// <summary>
        /// Replaces the base descriptor list with exactly one VC_1_registration_descriptor, built
        /// fresh on each call.
        /// </summary>
        protected override HDMV_descriptor[] GetHDMVDescriptors()
        {
            return new HDMV_descriptor[1] { new VC_1_registration_descriptor() };
        }

        public override int GetRxMb()
        {
            switch (VideoFormat)
            {
                // For example, 480i fr29_97 with 60 fields per GOP gets 2400, and with 61 fields
                // gets 1800. At any other rate the break leads to the base value.
                case VideoFormat.vf480i:
                    if (FrameRate == FrameRate.fr29_97)
                        return Getmax_numbers_of_fields_in_GOP() <= 60 ? 2400 : 1800;
                    break;
                case VideoFormat.vf576i:
                    if (FrameRate == FrameRate.fr25)
                        return Getmax_numbers_of_fields_in_GOP() <= 50 ? 2400 : 1800;
                    break;
                case VideoFormat.vf1080i:
                    switch (FrameRate)
                    {
                        case FrameRate.fr29_97:
                            return Getmax_numbers_of_fields_in_GOP() <= 60 ? 4800 : 1800;
                        case FrameRate.fr25:
                            return Getmax_numbers_of_fields_in_GOP() <= 50 ? 4800 : 1800;
                    }
                    break;
                case VideoFormat.vf1080p:
                    if (FrameRate == FrameRate.fr23_97 || FrameRate == FrameRate.fr24)
                        return Getmax_numbers_of_fields_in_GOP() <= 24 ? 4800 : 1800;
                    break;
                // Primary 720p streams reach 4800, with limits of 60, 50 and 24 fields for
                // fr59_94, fr50, and fr23_97 or fr24. Secondary ones top out at 2400, with limits
                // of 24 for fr24 or fr23_97, 30 for fr29_97 and 25 for fr25.
                case VideoFormat.vf720p:
                    if (isPrimary)
                    {
                        switch (FrameRate)
                        {
                            case FrameRate.fr59_94:
                                return Getmax_numbers_of_fields_in_GOP() <= 60 ? 4800 : 1800;
                            case FrameRate.fr50:
                                return Getmax_numbers_of_fields_in_GOP() <= 50 ? 4800 : 1800;
                            case FrameRate.fr23_97:
                                return Getmax_numbers_of_fields_in_GOP() <= 24 ? 4800 : 1800;
                            case FrameRate.fr24:
                                return Getmax_numbers_of_fields_in_GOP() <= 24 ? 4800 : 1800;
                        }
                        break;
                    }
                    else
                        switch (FrameRate)
                        {
                            case FrameRate.fr24:
                                return Getmax_numbers_of_fields_in_GOP() <= 24 ? 2400 : 1800;
                            case FrameRate.fr23_97:
                                return Getmax_numbers_of_fields_in_GOP() <= 24 ? 2400 : 1800;
                            case FrameRate.fr29_97:
                                return Getmax_numbers_of_fields_in_GOP() <= 30 ? 2400 : 1800;
                            case FrameRate.fr25:
                                return Getmax_numbers_of_fields_in_GOP() <= 25 ? 2400 : 1800;
                            default:
                                break;
                        }
                    break;
            }
            return base.GetRxMb();
        }
    }
}
