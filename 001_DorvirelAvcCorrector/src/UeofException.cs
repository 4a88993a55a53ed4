using System;
using System.Runtime.CompilerServices;

namespace Dorvirel.AvcCorrector
{
	internal partial class UeofException : Exception
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public UeofException()
			: base("Unexpected end of file.")
		{
		}

		/// <summary>
		/// Thrown by the reader when a read or skip would run past the end of data.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public UeofException(string message)
			: base(message)
		{
		}
	}
}
