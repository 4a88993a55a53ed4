/*
 * Reports a fixed GetRxMb value of 11000 for HEVC video streams, whatever the format, frame rate,
 * level or primary flag, once a license for this type is granted.
 */
using System.ComponentModel;
using Dorvirel.ClipInfo.StreamCodingInfo;

namespace Dorvirel.TransportStream
{
    /// <summary>
    /// Summary description for HevcStreamInfo.
    /// </summary>
    [LicenseProvider(typeof(IWill_Not_come_to_terms1_With_you))]
    public class HevcStreamInfo : VideoStreamInfo
    {
        public HevcStreamInfo(MesReader mes, bool isPrimary)
            : base(mes, isPrimary)
        {
            LicenseManager.Validate(typeof(HevcStreamInfo));
            GoHandlerForProtectingSomeCompilerInspection();
        }

        public override int GetRxMb()
        {
            return 11000;
        }
    }
}
