/*
 * Defines playlist playback types 1 to 3 with Description labels; no member is 0, which is the
 * enum's default.
 */
using System.ComponentModel;

namespace BDEditor.Project.PlayLists
{
	/// <summary>
	/// 5.3 Types of playback
	/// </summary>
	public enum PLPlaybackType
	{
		[Description("1 - Sequential")]
		Sequential = 1,

		[Description("2 - Random")]
		Random = 2,

		[Description("3 - Shuffle")]
		Shuffle = 3
	}
}
