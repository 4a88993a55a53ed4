/*
 * Undo entry for adding a Java file. Undo runs the inherited DelJavaFile and redo runs
 * AddJavaFile, so the project and tree work is done in JavaFileAction.
 */
using System.Windows.Forms;
using BDEditor.Project.Java;

namespace BDEditor.UndoRedo
{
	public class AddJavaFileAction : JavaFileAction
	{
		private JavaFile curFile;
		private int projectIndex;

		public AddJavaFileAction(mainForm form, JavaFile jFile, int projectIndex, TreeNode node) : base(form, jFile, projectIndex, node)
		{
			curFile = jFile;
			this.projectIndex = projectIndex;
		}
		
		/// <summary>
		/// Returns false instead of throwing when the removal fails, and keeps whatever the base
		/// call changed before the exception.
		/// </summary>
		protected override bool DoUndo(mainForm form)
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
		
		protected override bool DoRedo(mainForm form)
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
		
		public override string GetText()
		{
			if (curFile != null)
			{
				return "Add Java file: " + curFile.FileName;
			}
			return "";
		}
	}
}
