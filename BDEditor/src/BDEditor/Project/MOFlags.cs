/*
 * Maps Enabled to 0 and Disabled to 1, so the default is Enabled.
 */
namespace BDEditor.Project
{
	public enum MOFlags
	{
		Enabled = 0,
		Disabled = 1,
	}
}
