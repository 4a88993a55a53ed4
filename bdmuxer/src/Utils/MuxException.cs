/*
 * Defines a family of exceptions that carry only a message, with MuxException as the common base
 * so one catch handles them all. Each constructor validates a license for its own type; because
 * base(e) runs first, creating a subtype checks MuxException's license and then the subtype's.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Dorvirel.Licensing;

#endregion

namespace Dorvirel.Utils
{
	[LicenseProvider(typeof(DorvirelLicenseProvider))]
	class MuxException : Exception
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public MuxException(string e) : base(e) 
		{ 
			// If this check fails, a LicenseException is thrown in place of the intended
			// exception, and the message passed in is lost.
			LicenseManager.Validate(typeof(MuxException));
		}
	}
	
	[LicenseProvider(typeof(DorvirelLicenseProvider))]
	class MuiException : MuxException
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public MuiException(string e) : base(e) 
		{ 
			LicenseManager.Validate(typeof(MuiException));
		}
	}
	[LicenseProvider(typeof(DorvirelLicenseProvider))]
	class XuiException : MuxException
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public XuiException(string e) : base(e) 
		{ 
			LicenseManager.Validate(typeof(XuiException));
		}
	}
	[LicenseProvider(typeof(DorvirelLicenseProvider))]
	class MomException : MuxException
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public MomException(string e) : base(e) 
		{ 
			LicenseManager.Validate(typeof(MomException));
		}
	}
	[LicenseProvider(typeof(DorvirelLicenseProvider))]
	class VesException : MuxException
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public VesException(string e) : base(e) 
		{ 
			LicenseManager.Validate(typeof(VesException));
		}
	}
}
