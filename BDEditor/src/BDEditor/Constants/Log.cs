namespace BDEditor.Constants
{
	/// <summary>
	/// Log message types
	/// </summary>
	public static class Log
	{
		/// <summary>
		/// Message type codes passed as messageID to OnLogOutputEvent; they are plain ints, not an
		/// enum.
		/// </summary>
		public const int WARN = 0;

		public const int INFO = 1;

		public const int CORR = 2;

		public const int ERROR = 3;
	}
}
