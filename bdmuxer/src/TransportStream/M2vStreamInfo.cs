/*
 * Chooses the GetRxMb value for this video stream type from profile and level, and otherwise falls
 * back to the base class's value.
 */
using System.ComponentModel;

namespace Dorvirel.TransportStream
{
	/// <summary>
	/// Summary description for M2vStreamInfo.
	/// </summary>
	[LicenseProvider(typeof(IWill_Not_come_to_terms1_With_you))]
    public class M2vStreamInfo : VideoStreamInfo
	{
		public M2vStreamInfo(MesReader mes, bool isPrimary) : base(mes, isPrimary)
		{
            LicenseManager.Validate(typeof(M2vStreamInfo));
            GoHandlerForProtectingSomeCompilerInspection();
        }

        public override int GetRxMb()
        {
            int retval;
            // Only profile 4 is special-cased: level 4 or 6 gives 4800 and level 8 gives 1800. Any
            // other level, or any other profile, takes the base value.
            if (GetProfile() == 4)
            {
                switch (GetLevel())
                {
                    case 4:
                    case 6:
                        retval = 4800;
                        break;
                    case 8:
                        retval = 1800;
                        break;
                    default:
                        retval = base.GetRxMb();
                        break;
                }
            }
            else
                retval = base.GetRxMb();
            return retval;
        }
	}
}
