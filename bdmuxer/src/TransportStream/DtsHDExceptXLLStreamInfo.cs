/*
 * Audio stream info read from a MesReader, gated by a license check, with no HDMV descriptors and
 * a fixed GetRxMb value of 4800.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Dorvirel.TransportStream
{
	[LicenseProvider(typeof(ComponentLicenseProvider))]
	public class DtsHDExceptXLLStreamInfo : AudioStreamInfo
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public DtsHDExceptXLLStreamInfo(MesReader mes, bool isPrimary) : base(mes, isPrimary)
		{
			// This runs only after the base constructor has read from mes. LicenseManager.Validate
			// throws LicenseException when no valid license is granted.
			LicenseManager.Validate(typeof(DtsHDExceptXLLStreamInfo));
		}

		protected override HDMV_descriptor[] GetHDMVDescriptors()
		{
			return new HDMV_descriptor[0];
		}

		public override int GetRxMb()
		{
			return 4800;
		}
	}
}
