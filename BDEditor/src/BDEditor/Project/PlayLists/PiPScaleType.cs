/*
 * Members take implicit values 0 to 5 in declaration order, matching the numbers in their
 * Description labels, so inserting or reordering members would break that match.
 */
using System.ComponentModel;

namespace BDEditor.Project.PlayLists
{
	/// <summary>
	/// Scale in-picture screen
	/// </summary>
	public enum PiPScaleType
	{
		[Description("0 - Reserved")]
		Reserved0,

		[Description("1 - no scaling (x1)")]
		No,

		[Description("2 - half scaling (x1/2)")]
		Half,

		[Description("3 - quarter scaling (x1/4)")]
		Quarter,

		[Description("4 - one and half scaling (x1.5)")]
		OneAndHalf,

		[Description("5 - Full screen scaling")]
		FullScreen
	}
}
