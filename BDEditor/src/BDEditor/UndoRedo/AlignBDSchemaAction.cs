/*
 * Snapshot-and-restore undo entry for schema layout changes. AddNew records each STPanel on the
 * schema panel, with its control bounds and its base element's ID, name and geometry. DoJob later
 * writes a chosen snapshot back onto the live panels and uses GetPanelInfo to match each panel to
 * a record. Undo applies panelInfo and redo applies newPanelInfo, and each is followed by a
 * repaint. The zoom actions reuse this class with their own labels.
 */
using System;
using System.Windows.Forms;
using BDEditor.StructureEditor;
using BDEditor.Project;

namespace BDEditor.UndoRedo
{
	public partial class AlignBDSchemaAction : Action
	{
		private mainForm formRef;
		private PanelInfoAction[] panelInfo;
		private PanelInfoAction[] newPanelInfo;

		/// <summary>
		/// Captures the current layout into newPanelInfo and replaces any earlier capture. The
		/// array grows by one slot per STPanel, so other kinds of control on the panel are skipped.
		/// Scroll is reset to zero first so that the recorded Left and Top are not shifted by the
		/// current scroll offset.
		/// </summary>
		public void AddNew(mainForm form)
		{
			this.newPanelInfo = new PanelInfoAction[0];
			form.schemaPanel.HorizontalScroll.Value = 0;
			form.schemaPanel.VerticalScroll.Value = 0;
			Control.ControlCollection ctrls = form.schemaPanel.Controls;
			for (int i = 0; i < ctrls.Count; i++)
			{
				if (ctrls[i] is STPanel)
				{
					STPanel curPanel = (STPanel)ctrls[i];
					Array.Resize<PanelInfoAction>(ref this.newPanelInfo, this.newPanelInfo.Length + 1);
					this.newPanelInfo[this.newPanelInfo.Length - 1].Left = ctrls[i].Left;
					this.newPanelInfo[this.newPanelInfo.Length - 1].Top = ctrls[i].Top;
					this.newPanelInfo[this.newPanelInfo.Length - 1].Width = ctrls[i].Width;
					this.newPanelInfo[this.newPanelInfo.Length - 1].Height = ctrls[i].Height;
					// A panel without a base element records only its control bounds.
					if (curPanel.BaseElement != null)
					{
						this.newPanelInfo[this.newPanelInfo.Length - 1].BaseElement = curPanel.BaseElement;
						this.newPanelInfo[this.newPanelInfo.Length - 1].ID = (int)curPanel.BaseElement.ID;
						this.newPanelInfo[this.newPanelInfo.Length - 1].Name = curPanel.Text;
						this.newPanelInfo[this.newPanelInfo.Length - 1].baseLeft = curPanel.BaseElement.Left;
						this.newPanelInfo[this.newPanelInfo.Length - 1].baseTop = curPanel.BaseElement.Top;
						this.newPanelInfo[this.newPanelInfo.Length - 1].baseWidth = curPanel.BaseElement.Width;
						this.newPanelInfo[this.newPanelInfo.Length - 1].baseHeight = curPanel.BaseElement.Height;
					}
				}
			}
		}

		/// <summary>
		/// Finds the record for a panel by trying, in order, the same element object, then the same
		/// ID, then the same name, and returns the first hit of each pass. For example, a panel
		/// whose element object was replaced but still has ID 7 matches the record with ID 7. When
		/// nothing matches, it returns a record with ID -1, which DoJob treats as a signal to leave
		/// the panel alone.
		/// </summary>
		private PanelInfoAction GetPanelInfo(PanelInfoAction[] array, int id, string name, VLElement curElement)
		{
			PanelInfoAction temp = new PanelInfoAction();
			temp.Name = "";
			temp.ID = -1;
			if (curElement != null)
			{
				for (int i = 0; i < array.Length; i++)
				{
					if (array[i].BaseElement == curElement)
					{
						return array[i];
					}
				}
			}
			for (int i = 0; i < array.Length; i++)
			{
				if (array[i].ID == id)
				{
					return array[i];
				}
			}
			for (int i = 0; i < array.Length; i++)
			{
				if (array[i].Name == name)
				{
					return array[i];
				}
			}
			return temp;
		}
		
		private void DoJob(PanelInfoAction[] info)
		{
			// The scroll reset matches the one in AddNew, so restored coordinates land in the same
			// frame in which they were recorded.
			formRef.schemaPanel.HorizontalScroll.Value = 0;
			formRef.schemaPanel.VerticalScroll.Value = 0;
			Control.ControlCollection ctrls = formRef.schemaPanel.Controls;
			for (int i = 0; i < ctrls.Count; i++)
			{
				if (ctrls[i] is STPanel)
				{
					STPanel curPanel = (STPanel)ctrls[i];
					// An STPanel without a base element is looked up by the ID 0 that AddNew stored for it.
					PanelInfoAction pInfo = GetPanelInfo(info, curPanel.BaseElement == null ? 0 : (int)curPanel.BaseElement.ID, curPanel.Text, curPanel.BaseElement);
					if (pInfo.ID != -1)
					{
						formRef.schemaPanel.Controls[i].Left = pInfo.Left;
						formRef.schemaPanel.Controls[i].Top = pInfo.Top;
						formRef.schemaPanel.Controls[i].Width = pInfo.Width;
						formRef.schemaPanel.Controls[i].Height = pInfo.Height;
						// Base geometry is restored only when the live panel has an element;
						// otherwise only the control moves.
						if (curPanel.BaseElement != null)
						{
							curPanel.BaseElement.Left = pInfo.baseLeft;
							curPanel.BaseElement.Top = pInfo.baseTop;
							curPanel.BaseElement.Width = pInfo.baseWidth;
							curPanel.BaseElement.Height = pInfo.baseHeight;
						}
					}
				}
			}
		}

		/// <summary>
		/// If an exception occurs partway through, the panels already processed keep their restored
		/// positions and the method returns false.
		/// </summary>
		protected override bool DoUndo(mainForm form)
		{
			try
			{
				this.DoJob(this.panelInfo);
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
				this.DoJob(this.newPanelInfo);
				form.schemaPanel.Refresh();
			}
			catch
			{
				return false;
			}
			return true;
		}
		
		public override string GetText()
		{
			return "Align schema";
		}
	}
}
