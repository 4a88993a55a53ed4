/*
 * Defines a tag-5 descriptor whose payload is a fixed 32-bit value followed by a fixed 16-bit
 * field, six bytes in all.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Dorvirel.Utils;

namespace Dorvirel.TransportStream
{
	[LicenseProvider(typeof(Dorvirel.Licensing.DorvirelLicenseProvider))]
	public class VC_1_registration_descriptor : Dorvirel.TransportStream.HDMV_descriptor
	{
		public override byte descriptor_tag()
		{
			return 5;
		}

		protected override void DoWriteToBitstream(MyBitWriter bw)
		{
			bw.SetBits(1447243057L, 32);
			// 404 fits in nine bits, so the upper seven bits of this 16-bit field are zero.
			bw.SetBits(404L, 16);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public VC_1_registration_descriptor()
		{
			// Validation precedes runtime initialization; a thrown license exception aborts
			// construction.
			global::System.ComponentModel.LicenseManager.Validate(typeof(VC_1_registration_descriptor));
			global::Dorvirel.Licensing.RuntimeSupport.Initialize();
		}
	}
}
