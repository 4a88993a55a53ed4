/*
 * Undo entry for a removed file in the JarFileAction family, the reverse of AddJarFileAction. Undo
 * re-adds the file through the inherited AddJarFile and redo removes it again through DelJarFile.
 */
using System.Windows.Forms;
using BDEditor.Project.Java;

namespace BDEditor.UndoRedo
{
	public class DelJarFileAction : JarFileAction
	{
		private JavaFile curFile;
		private int jIdx;

		public DelJarFileAction(mainForm form, JavaFile jarFile, int projectIndex)
			: base(form, jarFile, projectIndex)
		{
			curFile = jarFile;
			jIdx = projectIndex;
		}

		protected override bool DoUndo(mainForm form)
		{
			try
			{
				AddJarFile(form);
			}
			catch
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Exceptions are swallowed, and false tells the caller that the redo failed.
		/// </summary>
		protected override bool DoRedo(mainForm form)
		{
			try
			{
				DelJarFile(form);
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
