/*
 * Defines title playback types with numbered Description labels; Movie is 0, so it is the default
 * value.
 */
using System;
using System.ComponentModel;

namespace BDEditor.Project.Index
{
	/// <summary>
	/// 6.4 Playback type
	/// </summary>
	public enum PlaybackType
	{
		[Description("0 - Movie")]
		Movie = 0,

		[Description("1 - Interactive")]
		Interactive = 1
	}
}
