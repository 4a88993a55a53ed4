/*
 * Declares a parameterless delegate with no return value, for abort clicks.
 */
namespace BDEditor.Events
{
	public delegate void OnAbortClicked();
}
