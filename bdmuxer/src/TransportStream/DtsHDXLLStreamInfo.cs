/*
 * Audio stream info read from a MesReader, gated by a license check, with no HDMV descriptors and
 * a fixed GetRxMb value of 4800.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Dorvirel.TransportStream
{
	[LicenseProvider(typeof(ComponentLicenseProvider))]
	public class DtsHDXLLStreamInfo : AudioStreamInfo
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public DtsHDXLLStreamInfo(MesReader mes, bool isPrimary) : base(mes, isPrimary)
		{
			// Validation comes after the base constructor, so a LicenseException is thrown only
			// once mes has already been read.
			LicenseManager.Validate(typeof(DtsHDXLLStreamInfo));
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
