/*
 * Defines a tag-5 descriptor carrying one fixed 32-bit value. It differs from the other tag-5
 * descriptors here only in that value and its length.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Dorvirel.Utils;

namespace Dorvirel.TransportStream
{
	[LicenseProvider(typeof(Dorvirel.Licensing.DorvirelLicenseProvider))]
	public class HDMV_registration_descriptor : Dorvirel.TransportStream.HDMV_descriptor
	{
		public override byte descriptor_tag()
		{
			return 5;
		}

		protected override void DoWriteToBitstream(MyBitWriter bw)
		{
			bw.SetBits(1212435798L, 32);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public HDMV_registration_descriptor()
		{
			// A failed license check throws here, so the object is never built without one.
			global::System.ComponentModel.LicenseManager.Validate(typeof(HDMV_registration_descriptor));
			global::Dorvirel.Licensing.RuntimeSupport.Initialize();
		}
	}
}
