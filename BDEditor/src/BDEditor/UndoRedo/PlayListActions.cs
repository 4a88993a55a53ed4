/*
 * Undo/redo actions for clips, play lists, play items, sub play items and sub paths. Each base
 * class captures its tree node's parent and position when it is constructed, then offers an
 * add/delete pair. The pair updates the model through mainForm or the owning play list or sub
 * path, attaches or detaches display panels, and reinserts or removes that same node. The Add and
 * Del subclasses differ only in which half of the pair undo and redo call. They turn exceptions
 * into a false result and supply a history label. The position captured at construction is reused
 * on every re-add.
 */
using BDEditor.Project.Clips;
using BDEditor.Project.PlayLists;
using System.Linq;
using System.Windows.Forms;

namespace BDEditor.UndoRedo
{
	/// <summary>
	/// Construct this while the node is still in the tree, because the parent and index read here
	/// are where AddClip puts the node back.
	/// </summary>
	public class ClipAction : Action
	{
		private Clip clip;

		private TreeNode oldParentNode;

		private TreeNode node;

		private int oldIndex;

		private int projectIndex;

		public ClipAction(mainForm form, Clip clip, TreeNode node, int projectIndex)
			: base(form)
		{
			oldParentNode = node.Parent;
			this.clip = clip;
			this.node = node;
			// Root-level nodes have no Parent, and their Index counts within the tree view's own
			// Nodes collection, so either branch gives a position in the collection the node
			// returns to.
			if (oldParentNode != null)
			{
				oldIndex = oldParentNode.Nodes.IndexOf(node);
			}
			else
			{
				oldIndex = node.Index;
			}
			this.projectIndex = projectIndex;
		}

		/// <summary>
		/// The model is restored first at projectIndex, then the same node instance is reinserted
		/// at its recorded position. A node that was third under the root has oldIndex 2 and goes
		/// back to slot 2 of treeClips.
		/// </summary>
		public void AddClip(mainForm form)
		{
			form.InsertClip(clip, projectIndex);
			if (oldParentNode != null)
			{
				oldParentNode.Nodes.Insert(oldIndex, node);
			}
			else
			{
				form.treeClips.Nodes.Insert(oldIndex, node);
			}
		}

		/// <summary>
		/// The clip leaves the model by its ID. The node is only detached, not discarded, so a
		/// later AddClip can reinsert it with its children.
		/// </summary>
		public void DelClip(mainForm form)
		{
			form.DeleteClip(clip.ID);
			node.Remove();
		}
	}

	public class DelClipAction : ClipAction
	{
		/// <summary>
		/// Held separately because ClipAction's clip field is private and GetText needs the name.
		/// </summary>
		private Clip clip;

		public DelClipAction(mainForm form, Clip clip, TreeNode node, int projectIndex)
			: base(form, clip, node, projectIndex)
		{
			this.clip = clip;
		}

		/// <summary>
		/// Undo puts the deleted clip back, and redo deletes it again; any exception is reported as
		/// false.
		/// </summary>
		protected override bool DoUndo(mainForm form)
		{
			try
			{
				AddClip(form);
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
				DelClip(form);
			}
			catch
			{
				return false;
			}
			return true;
		}

		public override string GetText()
		{
			if (clip != null)
			{
				return "移除素材：" + clip.Name;
			}
			return "";
		}
	}

	public class AddClipAction : ClipAction
	{
		private Clip clip;

		public AddClipAction(mainForm form, Clip clip, TreeNode node, int projectIndex)
			: base(form, clip, node, projectIndex)
		{
			this.clip = clip;
		}

		/// <summary>
		/// Mirror of DelClipAction: undo deletes the added clip and redo re-adds it.
		/// </summary>
		protected override bool DoUndo(mainForm form)
		{
			try
			{
				DelClip(form);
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
				AddClip(form);
			}
			catch
			{
				return false;
			}
			return true;
		}

		public override string GetText()
		{
			if (clip != null)
			{
				return "添加素材：" + clip.Name;
			}
			return "";
		}
	}

	/// <summary>
	/// Same capture-and-restore structure as ClipAction, applied to a play list, its display panels
	/// and its node in treePlayLists.
	/// </summary>
	public class PlayListAction : Action
	{
		private PlayList playList;

		private TreeNode oldParentNode;

		private TreeNode node;

		private int oldIndex;

		private int projectIndex;

		public PlayListAction(mainForm form, PlayList playList, TreeNode node, int projectIndex)
			: base(form)
		{
			oldParentNode = node.Parent;
			this.playList = playList;
			this.node = node;
			if (oldParentNode != null)
			{
				oldIndex = oldParentNode.Nodes.IndexOf(node);
			}
			else
			{
				oldIndex = node.Index;
			}
			this.projectIndex = projectIndex;
		}

		public void AddPlayList(mainForm form)
		{
			form.InsertPlayList(playList, projectIndex);
			// The panels of the play list and its children are reattached to the layout surface
			// and shown, since DelPlayList only detaches them and never disposes them.
			form.ShowBoxes(playList, true);
			if (oldParentNode != null)
			{
				oldParentNode.Nodes.Insert(oldIndex, node);
			}
			else
			{
				// Root-level play list nodes return to treePlayLists, not to the clip tree.
				form.treePlayLists.Nodes.Insert(oldIndex, node);
			}
			// The operations child node (image 5) is added once: DelPlayList keeps it with the
			// node, so a node that undo or redo puts back already has it.
			if (node.Nodes.Cast<TreeNode>().All(n => n.ImageIndex != 5))
			{
				TreeNode treeNode = new TreeNode("操作列表");
				treeNode.ImageIndex = 5;
				treeNode.SelectedImageIndex = 5;
				treeNode.Tag = playList.UserOperations;
				node.Nodes.Add(treeNode);
			}
		}

		public void DelPlayList(mainForm form)
		{
			// Detaching before the model delete keeps the panels alive for a later re-add.
			form.ShowBoxes(playList, false);
			// The play list is removed by PlayListID, and node.Remove keeps the node's children,
			// including the operations node, for reinsertion.
			form.DeletePlayList(playList.PlayListID);
			node.Remove();
		}
	}

	public class AddPlayListAction : PlayListAction
	{
		/// <summary>
		/// A separate reference is kept because the base field is private.
		/// </summary>
		private PlayList playList;

		public AddPlayListAction(mainForm form, PlayList playList, TreeNode node, int projectIndex)
			: base(form, playList, node, projectIndex)
		{
			this.playList = playList;
		}

		protected override bool DoUndo(mainForm form)
		{
			try
			{
				DelPlayList(form);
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
				AddPlayList(form);
			}
			catch
			{
				return false;
			}
			return true;
		}

		public override string GetText()
		{
			if (playList != null)
			{
				return "添加目录：" + playList.Name;
			}
			return "";
		}
	}

	public class DelPlayListAction : PlayListAction
	{
		private PlayList playList;

		public DelPlayListAction(mainForm form, PlayList playList, TreeNode node, int projectIndex)
			: base(form, playList, node, projectIndex)
		{
			this.playList = playList;
		}

		protected override bool DoUndo(mainForm form)
		{
			try
			{
				AddPlayList(form);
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
				DelPlayList(form);
			}
			catch
			{
				return false;
			}
			return true;
		}

		public override string GetText()
		{
			if (playList != null)
			{
				return "移除目录：" + playList.Name;
			}
			return "";
		}
	}

	/// <summary>
	/// Play item actions hold the owning play list as well, because inserting and deleting go
	/// through the form with that list as context.
	/// </summary>
	public class PlayItemAction : Action
	{
		private PlayList playList;

		private PlayItem playItem;

		private TreeNode parentNode;

		private TreeNode node;

		private int oldIndex;

		private int projectIndex;

		public PlayItemAction(mainForm form, PlayList playList, PlayItem playItem, TreeNode node, int projectIndex)
			: base(form)
		{
			parentNode = node.Parent;
			this.playItem = playItem;
			this.playList = playList;
			this.node = node;
			if (parentNode != null)
			{
				oldIndex = parentNode.Nodes.IndexOf(node);
			}
			else
			{
				oldIndex = node.Index;
			}
			this.projectIndex = projectIndex;
		}

		public void AddPlayItem(mainForm form)
		{
			form.InsertPlayItem(playList, playItem, projectIndex);
			// A panel detached by DelPlayItem is reparented onto schemaPanel and made visible
			// again; a play item without a panel skips this.
			if (playItem.Panel != null)
			{
				playItem.Panel.Parent = form.schemaPanel;
				playItem.Panel.Visible = true;
			}
			// Only a node that had a parent is put back; with no recorded parent the tree is left
			// as it is.
			if (parentNode != null)
			{
				parentNode.Nodes.Insert(oldIndex, node);
			}
			// The repaint shows the restored panel on the layout surface.
			form.schemaPanel.Refresh();
		}

		public void DelPlayItem(mainForm form)
		{
			// The panel is detached before the model delete, as in DelPlayList, and kept so
			// AddPlayItem can reattach it.
			if (playItem.Panel != null)
			{
				playItem.Panel.Parent = null;
			}
			form.DeletePlayItem(playList, playItem);
			node.Remove();
			form.schemaPanel.Refresh();
		}
	}

	public class AddPlayItemAction : PlayItemAction
	{
		/// <summary>
		/// Own copies are needed because the base fields are private; only playItem is used, for
		/// the label.
		/// </summary>
		private PlayItem playItem;

		private PlayList playList;

		public AddPlayItemAction(mainForm form, PlayList playList, PlayItem playItem, TreeNode node, int projectIndex)
			: base(form, playList, playItem, node, projectIndex)
		{
			this.playList = playList;
			this.playItem = playItem;
		}

		protected override bool DoUndo(mainForm form)
		{
			try
			{
				DelPlayItem(form);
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
				AddPlayItem(form);
			}
			catch
			{
				return false;
			}
			return true;
		}

		public override string GetText()
		{
			if (playItem != null)
			{
				return "添加选择：" + playItem.Name;
			}
			return "";
		}
	}

	public class DelPlayItemAction : PlayItemAction
	{
		private PlayList playList;

		private PlayItem playItem;

		public DelPlayItemAction(mainForm form, PlayList playList, PlayItem playItem, TreeNode node, int projectIndex)
			: base(form, playList, playItem, node, projectIndex)
		{
			this.playList = playList;
			this.playItem = playItem;
		}

		protected override bool DoUndo(mainForm form)
		{
			try
			{
				AddPlayItem(form);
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
				DelPlayItem(form);
			}
			catch
			{
				return false;
			}
			return true;
		}

		public override string GetText()
		{
			if (playItem != null)
			{
				return "移除选择：" + playItem.Name;
			}
			return "";
		}
	}

	/// <summary>
	/// Sub play items live inside a sub path rather than in the form's model. Each add or delete is
	/// followed by renumbering and a CopySTN call that involves both play lists.
	/// </summary>
	public class SubPlayItemAction : Action
	{
		private PlayList playListForUndo;

		private PlayList playList;

		private SubPath subPath;

		private SubPlayItem subPlayItem;

		private TreeNode parentNode;

		private TreeNode node;

		private int oldIndex;

		private int projectIndex;

		public SubPlayItemAction(mainForm form, PlayList playListForUndo, PlayList playList, SubPath subPath, SubPlayItem subPlayItem, TreeNode node, int projectIndex)
			: base(form)
		{
			parentNode = node.Parent;
			this.playListForUndo = playListForUndo;
			this.playList = playList;
			this.subPlayItem = subPlayItem;
			this.subPath = subPath;
			this.node = node;
			if (parentNode != null)
			{
				oldIndex = parentNode.Nodes.IndexOf(node);
			}
			else
			{
				oldIndex = node.Index;
			}
			this.projectIndex = projectIndex;
		}

		public void AddSubPlayItem(mainForm form)
		{
			// The item is inserted at projectIndex in the sub path.
			subPath.InsertItem(subPlayItem, projectIndex);
			// Renumbering follows each insert or delete, before CopySTN runs.
			subPath.RecalcBDIDs();
			// The same CopySTN call with playListForUndo runs after both add and delete.
			playList.CopySTN(playListForUndo);
			if (subPlayItem.Panel != null)
			{
				subPlayItem.Panel.Parent = form.schemaPanel;
				subPlayItem.Panel.Visible = true;
			}
			if (parentNode != null)
			{
				parentNode.Nodes.Insert(oldIndex, node);
			}
			form.schemaPanel.Refresh();
		}

		public void DelSubPlayItem(mainForm form)
		{
			if (subPlayItem.Panel != null)
			{
				subPlayItem.Panel.Parent = null;
			}
			// The item is removed from the sub path by its ID.
			subPath.DeleteItem(subPlayItem.ID);
			subPath.RecalcBDIDs();
			playList.CopySTN(playListForUndo);
			node.Remove();
			form.schemaPanel.Refresh();
		}
	}

	public class AddSubPlayItemAction : SubPlayItemAction
	{
		/// <summary>
		/// Duplicated from the base because those fields are private; only spPlayItem is read, in
		/// GetText.
		/// </summary>
		private PlayList playListForUndo;

		private PlayList playList;

		private SubPlayItem spPlayItem;

		private SubPath subPath;

		public AddSubPlayItemAction(mainForm form, PlayList playListForUndo, PlayList playList, SubPath subPath, SubPlayItem subPlayItem, TreeNode node, int projectIndex)
			: base(form, playListForUndo, playList, subPath, subPlayItem, node, projectIndex)
		{
			this.playListForUndo = playListForUndo;
			this.playList = playList;
			this.subPath = subPath;
			spPlayItem = subPlayItem;
		}

		protected override bool DoUndo(mainForm form)
		{
			try
			{
				DelSubPlayItem(form);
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
				AddSubPlayItem(form);
			}
			catch
			{
				return false;
			}
			return true;
		}

		public override string GetText()
		{
			if (spPlayItem != null)
			{
				return "添加子选择：" + spPlayItem.Name;
			}
			return "";
		}
	}

	public class DelSubPlayItemAction : SubPlayItemAction
	{
		private PlayList playListForUndo;

		private PlayList playList;

		private SubPath subPath;

		private SubPlayItem spPlayItem;

		public DelSubPlayItemAction(mainForm form, PlayList playListForUndo, PlayList playList, SubPath subPath, SubPlayItem subPlayItem, TreeNode node, int projectIndex)
			: base(form, playListForUndo, playList, subPath, subPlayItem, node, projectIndex)
		{
			this.playListForUndo = playListForUndo;
			this.playList = playList;
			this.subPath = subPath;
			this.spPlayItem = subPlayItem;
		}

		protected override bool DoUndo(mainForm form)
		{
			try
			{
				AddSubPlayItem(form);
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
				DelSubPlayItem(form);
			}
			catch
			{
				return false;
			}
			return true;
		}

		public override string GetText()
		{
			if (spPlayItem != null)
			{
				return "移除子选择：" + spPlayItem.Name;
			}
			return "";
		}
	}

	/// <summary>
	/// Sub path actions provide only the add/delete pair; they change the play list's sub path
	/// collection and the panels of the whole sub path.
	/// </summary>
	public class SubPathAction : Action
	{
		private PlayList playListForUndo;

		private PlayList playList;

		private SubPath subPath;

		private TreeNode node;

		private TreeNode parentNode;

		private int oldIndex;

		private int projectIndex;

		public SubPathAction(mainForm form, PlayList playListForUndo, PlayList playList, SubPath subPath, TreeNode node, int projectIndex)
			: base(form)
		{
			parentNode = node.Parent;
			this.playListForUndo = playListForUndo;
			this.playList = playList;
			this.subPath = subPath;
			this.node = node;
			if (parentNode != null)
			{
				oldIndex = parentNode.Nodes.IndexOf(node);
			}
			else
			{
				oldIndex = node.Index;
			}
			this.projectIndex = projectIndex;
		}

		public void AddSubPath(mainForm form)
		{
			// Insert, renumber, then CopySTN, the same order DelSubPath uses after its delete.
			playList.InsertSubPath(subPath, projectIndex);
			playList.RecalcSubPathIDs();
			playList.CopySTN(playListForUndo);
			// Every panel of the sub path is shown again, since DelSubPath only hid them.
			form.ShowBoxes(subPath, true);
			if (parentNode != null)
			{
				parentNode.Nodes.Insert(oldIndex, node);
			}
			form.schemaPanel.Refresh();
		}

		public void DelSubPath(mainForm form)
		{
			// Panels are hidden before the model delete, mirroring DelPlayList.
			form.ShowBoxes(subPath, false);
			// Removal is by the sub path's ID, and the following RecalcSubPathIDs renumbers the
			// remaining sub paths.
			playList.DeleteSubPath(subPath.ID);
			playList.RecalcSubPathIDs();
			playList.CopySTN(playListForUndo);
			node.Remove();
			form.schemaPanel.Refresh();
		}
	}
}
