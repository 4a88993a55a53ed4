/*
 * Defines index object types 1 and 2 with Description labels; no member is 0, so a default
 * ObjectType is unnamed.
 */
using System;
using System.ComponentModel;

namespace BDEditor.Project.Index
{
	/// <summary>
	/// 6.3 Object type
	/// </summary>
	public enum ObjectType
	{
		[Description("1 - Movie Object")]
		MovieObject = 1,

		[Description("2 - Java Object")]
		JavaObject = 2
	}
}
