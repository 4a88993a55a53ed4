/*
 * Defines a transport-stream descriptor with tag 5 whose payload is one fixed 32-bit value, so
 * every instance writes identical bytes.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Dorvirel.Utils;

namespace Dorvirel.TransportStream
{
	[LicenseProvider(typeof(Dorvirel.Licensing.DorvirelLicenseProvider))]
	public class AC_3_registration_descriptor : Dorvirel.TransportStream.HDMV_descriptor
	{
		public override byte descriptor_tag()
		{
			return 5;
		}

		protected override void DoWriteToBitstream(MyBitWriter bw)
		{
			// The second argument is the field width, giving a four-byte payload.
			bw.SetBits(1094921523L, 32);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public AC_3_registration_descriptor()
		{
			// A failed license check throws here, before runtime setup runs.
			global::System.ComponentModel.LicenseManager.Validate(typeof(AC_3_registration_descriptor));
			global::Dorvirel.Licensing.RuntimeSupport.Initialize();
		}
	}
}
