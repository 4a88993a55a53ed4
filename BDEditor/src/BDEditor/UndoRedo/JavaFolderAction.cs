/*
 * Shared steps for the Java folder undo entries; they work only on TreeView nodes.
 */
using System;
using System.Windows.Forms;
using BDEditor.Project.Java;

namespace BDEditor.UndoRedo
{
	public class JavaFolderAction : Action
	{
		private string curFolder;
		private int nodeIndex;
		private TreeNode curNode;
		private TreeNode parentNode;

		/// <summary>
		/// Puts the same TreeNode object back at the index it had when the action was built, either
		/// under its old parent or at the tree root. The index assumes that the siblings have not
		/// changed since then.
		/// </summary>
		public void AddJavaFolder(mainForm form)
		{
			if (parentNode != null)
			{
				parentNode.Nodes.Insert(nodeIndex, curNode);
			}
			else
			{
				form.treeView1.Nodes.Insert(nodeIndex, curNode);
			}
		}

		public void DelJavaFolder(mainForm form)
		{
			curNode.Remove();
		}

		/// <summary>
		/// Parent and index are captured here, so the action must be built while the node is in the
		/// tree.
		/// </summary>
		public JavaFolderAction(mainForm form, string folder, TreeNode node) : base(form)
		{
			curFolder = folder;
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
