/*
 * Declares a callback that takes a single BBElement to select.
 */
using BDEditor.Project.Element;

namespace BDEditor.Events
{
	public delegate void OnSelectPanel(BBElement element);
}
