/*
 * Thrown when a bit read or skip would pass the buffer's end.
 */
using System;

namespace Dorvirel.AvcCorrector
{
	internal class UeofException : Exception
	{
		public UeofException()
			: base("Unexpected end of file.")
		{
		}

		public UeofException(string message)
			: base(message)
		{
		}
	}
}
