/*
 * Undo entry for an added file in the JarFileAction family. Undo removes the file through the
 * inherited DelJarFile and redo re-adds it through AddJarFile, the reverse of DelJarFileAction.
 */
using System.Windows.Forms;
using BDEditor.Project.Java;

namespace BDEditor.UndoRedo
{
	public class AddJarFileAction : JarFileAction
	{
		private JavaFile curFile;
		private int jIdx;

		public AddJarFileAction(mainForm form, JavaFile jarFile, int projectIndex)
			: base(form, jarFile, projectIndex)
		{
			curFile = jarFile;
			jIdx = projectIndex;
		}

		/// <summary>
		/// Any exception from the removal is swallowed and reported to the caller as false.
		/// </summary>
		protected override bool DoUndo(mainForm form)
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

		protected override bool DoRedo(mainForm form)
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
		/// Label for the undo list; it is empty when no file was given.
		/// </summary>
		public override string GetText()
		{
			if (curFile != null)
			{
				return "Added Java file: " + curFile.FileName;
			}
			return "";
		}
	}
}
