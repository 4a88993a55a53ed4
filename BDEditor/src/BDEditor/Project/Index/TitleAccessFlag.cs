/*
 * Defines title access flags 0, 2 and 3 with Description labels; 0 is the default, and casting 1
 * gives an unnamed value because no member has it.
 */
using System;
using System.ComponentModel;

namespace BDEditor.Project.Index
{
	/// <summary>
	/// 6.3 Title access flag
	/// </summary>
	public enum TitleAccessFlag
	{
		[Description("0 - Search UO Permitted, Visible")]
		SearchPermittedVisible = 0,

		[Description("2 - Search UO Prohibited, Visible")]
		SearchProhibitedVisible = 2,

		[Description("3 - Search UO Prohibited, Invisible")]
		SearchProhibitedInvisible = 3
	}
}
