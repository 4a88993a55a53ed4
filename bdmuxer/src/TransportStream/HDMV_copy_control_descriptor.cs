/*
 * Defines a descriptor with tag 136 whose payload is two fixed 16-bit fields, 32 bits in all.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Dorvirel.Utils;

namespace Dorvirel.TransportStream
{
	[LicenseProvider(typeof(Dorvirel.Licensing.DorvirelLicenseProvider))]
	public class HDMV_copy_control_descriptor : Dorvirel.TransportStream.HDMV_descriptor
	{
		public override byte descriptor_tag()
		{
			return 136;
		}

		protected override void DoWriteToBitstream(MyBitWriter bw)
		{
			bw.SetBits(4095L, 16);
			// Fields are emitted in call order, so swapping these two calls changes the serialized
			// bytes.
			bw.SetBits(65532L, 16);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public HDMV_copy_control_descriptor()
		{
			// Validation runs first; if it throws, construction stops before runtime
			// initialization.
			global::System.ComponentModel.LicenseManager.Validate(typeof(HDMV_copy_control_descriptor));
			global::Dorvirel.Licensing.RuntimeSupport.Initialize();
		}
	}
}
