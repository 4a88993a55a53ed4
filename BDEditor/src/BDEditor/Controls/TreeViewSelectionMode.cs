/*
 * Declares a callback delegate that takes a Windows Forms TreeNode, plus six tree-view selection
 * modes numbered 0 to 5.
 */
namespace BDEditor.Controls
{
	public delegate void TreeNodeEventHandler(System.Windows.Forms.TreeNode tn);

	public enum TreeViewSelectionMode
	{
		SingleSelect,
		MultiSelect, 
		MultiSelectSameRootBranch, 
		MultiSelectSameLevel, 
		MultiSelectSameLevelAndRootBranch, 
		MultiSelectSameParent
	}
}
