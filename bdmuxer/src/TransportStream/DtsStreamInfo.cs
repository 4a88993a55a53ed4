/*
 * Audio stream info read from a MesReader, gated by a license check, with no HDMV descriptors and
 * a fixed GetRxMb value of 500.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Dorvirel.TransportStream
{
	[LicenseProvider(typeof(ComponentLicenseProvider))]
	public class DtsStreamInfo : AudioStreamInfo
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public DtsStreamInfo(MesReader mes, bool isPrimary) : base(mes, isPrimary)
		{
			LicenseManager.Validate(typeof(DtsStreamInfo));
		}

		protected override HDMV_descriptor[] GetHDMVDescriptors()
		{
			return new HDMV_descriptor[0];
		}

		public override int GetRxMb()
		{
			// The value is fixed for each type. It is 500 here, against 200 and 4800 in the other
			// stream info classes shown.
			return 500;
		}
	}
}
