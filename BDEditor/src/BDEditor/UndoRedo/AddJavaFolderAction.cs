/*
 * Undo entry for adding a Java folder node. Undo detaches the node through DelJavaFolder and redo
 * puts the same node back through AddJavaFolder.
 */
using System.Windows.Forms;
using BDEditor.Project.Java;

namespace BDEditor.UndoRedo
{
	public class AddJavaFolderAction : JavaFolderAction
	{
		private string curFolder;

		public AddJavaFolderAction(mainForm form, string folder, TreeNode node) : base(form, folder, node)
		{
			curFolder = folder;
		}
		
		protected override bool DoUndo(mainForm form)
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
		
		protected override bool DoRedo(mainForm form)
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
		
		/// <summary>
		/// The label is empty when the folder name is null.
		/// </summary>
		public override string GetText()
		{
			if (curFolder != null)
			{
				return "Add Java folder: " + curFolder;
			}
			return "";
		}
	}
}
