/*
 * Undo entry for deleting a Java file, the mirror of AddJavaFileAction. Undo re-inserts the file
 * with the inherited AddJavaFile and redo deletes it again with DelJavaFile.
 */
using System.Windows.Forms;
using BDEditor.Project.Java;

namespace BDEditor.UndoRedo
{
	public class DelJavaFileAction : JavaFileAction
	{
		private JavaFile curFile;
		private int projectIndex;

		public DelJavaFileAction(mainForm form, JavaFile jFile, int projectIndex, TreeNode node) : base(form, jFile, projectIndex, node)
		{
			curFile = jFile;
			this.projectIndex = projectIndex;
		}
		
		/// <summary>
		/// Returns false instead of passing on any exception from the re-insert.
		/// </summary>
		protected override bool DoUndo(mainForm form)
		{
			try
			{
				AddJavaFile(form);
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
				DelJavaFile(form);
			}
			catch
			{
				return false;
			}
			return true;
		}
		
		public override string GetText()
		{
			if (curFile != null)
			{
				return "Deleted Java file: " + curFile.FileName;
			}
			return "";
		}
	}
}
