/*
 * Maps Discarded to 0 and Suspended to 1, so the default is Discarded.
 */
namespace BDEditor.Project
{
	public enum MOResumeFlags
	{
		Discarded = 0,
		Suspended = 1,
	}
}
