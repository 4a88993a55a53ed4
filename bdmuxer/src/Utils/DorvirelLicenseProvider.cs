using System;
using System.ComponentModel;

namespace Dorvirel.Licensing
{
	/// <summary>
	/// The licence provider of the muxer's classes. No licence can be had here, so it grants none
	/// and LicenseManager.Validate refuses.
	/// </summary>
	public class DorvirelLicenseProvider : LicenseProvider
	{
		/// <summary>
		/// Returning null for every type, context and instance makes LicenseManager.Validate throw
		/// a LicenseException.
		/// </summary>
		public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
		{
			return null;
		}
	}
}
