/*
 * Shared add and delete steps for the Java file undo entries, keyed by the file's position in the
 * form's project list.
 */
using System;
using System.Windows.Forms;
using BDEditor.Project.Java;

namespace BDEditor.UndoRedo
{
	public class JavaFileAction : Action
	{
		private JavaFile curFile;
		private int projectIndex;
		private int nodeIndex;
		private TreeNode parentNode;
		private TreeNode curNode;

		/// <summary>
		/// Inserts the file at projectIndex, reattaches its panel to the schema panel and shows it,
		/// then calls MetaToTree once the project list has changed.
		/// </summary>
		public void AddJavaFile(mainForm form)
		{
			form.InsertJavaFile(curFile, projectIndex);

			if (curFile.Panel != null)
			{
				curFile.Panel.Parent = form.schemaPanel;
				curFile.Panel.Visible = true;
			}

			form.MetaToTree();
		}

		/// <summary>
		/// The panel is detached before DeleteJavaFile so that it leaves the schema panel's
		/// controls.
		/// </summary>
		public void DelJavaFile(mainForm form)
		{
			if (curFile.Panel != null)
			{
				curFile.Panel.Parent = null;
			}

			form.DeleteJavaFile(projectIndex);

			form.MetaToTree();
		}

		/// <summary>
		/// node must not be null, because its Parent is read. For a root node, the position comes
		/// from its Index.
		/// </summary>
		public JavaFileAction(mainForm form, JavaFile jFile, int projectIndex, TreeNode node): base(form)
		{
			curFile = jFile;
			this.projectIndex = projectIndex;

			parentNode = node.Parent;
			curNode = node;

			if (parentNode != null)
			{
				this.nodeIndex = parentNode.Nodes.IndexOf(node);
			}
			else
			{
				this.nodeIndex = node.Index;
			}
		}
	}
}
