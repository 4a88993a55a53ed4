/*
 * Undo entry for deleting a Java folder node. Undo reinserts the held TreeNode at its recorded
 * place, and redo detaches it again.
 */
using System.Windows.Forms;
using BDEditor.Project.Java;

namespace BDEditor.UndoRedo
{
	public class DelJavaFolderAction : JavaFolderAction
	{
		private string curFolder;

		public DelJavaFolderAction(mainForm form, string folder, TreeNode node) : base(form, folder, node)
		{
			curFolder = folder;
		}
		
		protected override bool DoUndo(mainForm form)
		{
			try
			{
				AddJavaFolder(form);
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
				DelJavaFolder(form);
			}
			catch
			{
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// The label is empty when no folder name was given.
		/// </summary>
		public override string GetText()
		{
			if (curFolder != null)
			{
				return "Deleted Java folder: " + curFolder;
			}
			return "";
		}
	}
}
