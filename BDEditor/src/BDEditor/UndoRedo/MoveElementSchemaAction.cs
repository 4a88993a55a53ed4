/*
 * Undo entry for dragging one schema panel. Each state holds two coordinate pairs: the STPanel
 * control's Left and Top, and its base element's Left and Top. Undo or redo writes both pairs back
 * before repainting.
 */
using System;
using System.Windows.Forms;
using BDEditor.StructureEditor;
using BDEditor.Project;

namespace BDEditor.UndoRedo
{
	public class MoveElementSchemaAction : Action
	{
		private int oldLeft;
		private int oldTop;
		private int newLeft;
		private int newTop;
		private int baseOldLeft;
		private int baseOldTop;
		private int baseNewLeft;
		private int baseNewTop;
		private STPanel curPanel;
		private mainForm formRef;

		/// <summary>
		/// The new positions are read from the panel here, so the action must be built after the
		/// move finishes; the old positions come from the caller. For a drag from (10, 20) to (50,
		/// 60), undo restores 10 and 20 and redo restores 50 and 60. BaseElement must be non-null
		/// here as well as on undo and redo.
		/// </summary>
		public MoveElementSchemaAction(mainForm form, STPanel panel, int oldLeft, int oldTop, int baseOldLeft, int baseOldTop) : base(form)
		{
			this.oldLeft = oldLeft;
			this.oldTop = oldTop;
			newLeft = panel.Left;
			newTop = panel.Top;
			
			this.baseOldLeft = baseOldLeft;
			this.baseOldTop = baseOldTop;
			this.baseNewLeft = panel.BaseElement.Left;
			this.baseNewTop = panel.BaseElement.Top;
			
			this.curPanel = panel;
			this.formRef = form;
		}
		
		protected override bool DoUndo(mainForm form)
		{
			try
			{
				this.curPanel.Left = this.oldLeft;
				this.curPanel.Top = this.oldTop;
				
				this.curPanel.BaseElement.Left = this.baseOldLeft;
				this.curPanel.BaseElement.Top = this.baseOldTop;

				form.schemaPanel.Refresh();
			}
			catch
			{
				return false;
			}
			return true;
		}
		
		protected override bool DoRedo(mainForm form)
		{
			try
			{
				this.curPanel.Left = this.newLeft;
				this.curPanel.Top = this.newTop;
				
				this.curPanel.BaseElement.Left = this.baseNewLeft;
				this.curPanel.BaseElement.Top = this.baseNewTop;

				form.schemaPanel.Refresh();
			}
			catch
			{
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// The label uses the panel's current text, not its text at the time of the move.
		/// </summary>
		public override string GetText()
		{
			if (this.curPanel != null)
			{
				return "Moved " + this.curPanel.Text;
			}
			return "";
		}
	}
}
