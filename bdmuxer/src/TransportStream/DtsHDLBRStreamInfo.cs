/*
 * Audio stream info read from a MesReader, gated by a license check, with no HDMV descriptors and
 * a fixed GetRxMb value of 200.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Dorvirel.TransportStream
{
	[LicenseProvider(typeof(ComponentLicenseProvider))]
	public class DtsHDLBRStreamInfo : AudioStreamInfo
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public DtsHDLBRStreamInfo(MesReader mes, bool isPrimary) : base(mes, isPrimary)
		{
			LicenseManager.Validate(typeof(DtsHDLBRStreamInfo));
		}

		protected override HDMV_descriptor[] GetHDMVDescriptors()
		{
			// Returns an empty array rather than null, so this stream adds zero descriptors.
			return new HDMV_descriptor[0];
		}

		public override int GetRxMb()
		{
			return 200;
		}
	}
}
