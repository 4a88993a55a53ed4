/*
 * Undo entry for zooming out; it reuses the layout snapshot and restore of AlignBDSchemaAction and
 * changes only the label.
 */
using System.Windows.Forms;
using BDEditor.StructureEditor;
using BDEditor.Project;

namespace BDEditor.UndoRedo
{
	public class ZoomMinusAction : AlignBDSchemaAction
	{
		public ZoomMinusAction(mainForm form) : base(form)
		{
		}
		
		public override string GetText()
		{
			return "Zoom (-)";
		}
	}
}
