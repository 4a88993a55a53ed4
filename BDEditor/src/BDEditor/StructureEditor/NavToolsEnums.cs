/*
 * Delegate type for select handlers, which receive the affected STPanel.
 */
namespace BDEditor.StructureEditor
{
    public delegate void OnSelectEvent(STPanel panel);
}
