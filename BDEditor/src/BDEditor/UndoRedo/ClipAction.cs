/*
 * Three undo/redo actions for clip assets, each built on ClipAssetAction from the form, the clip
 * and its tree node. Undo and redo both call the inherited Restore, so one call serves both
 * directions, and any exception it throws is caught and reported as a false result. Each class
 * keeps its own clip reference for the history label.
 */
using BDEditor.Project.Clips;
using BDEditor.Project.PlayLists;
using System.Windows.Forms;

namespace BDEditor.UndoRedo
{
	public class AddAssetClipAction : ClipAssetAction
	{
		private Clip clip;

		public AddAssetClipAction(mainForm form, Clip clip, TreeNode node)
			: base(form, clip, node)
		{
			this.clip = clip;
		}

		/// <summary>
		/// Both directions run the same Restore; the catch turns any failure into false instead of
		/// letting it reach the caller.
		/// </summary>
		protected override bool DoUndo(mainForm form)
		{
			try
			{
				Restore(form);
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
				Restore(form);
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
				// An explicitly set Text wins; otherwise the label joins the prefix, the name and
				// the ClipID padded by the "00000" pattern, so ClipID 42 appears as 00042.
				if (Text == "")
				{
					return "添加素材：" + clip.Name + "(" + clip.ClipID.ToString("00000");
				}
				return Text;
			}
			return "";
		}
	}

	public class DelAssetClipAction : ClipAssetAction
	{
		private Clip clip;

		public DelAssetClipAction(mainForm form, Clip clip, TreeNode node)
			: base(form, clip, node)
		{
			this.clip = clip;
		}

		protected override bool DoUndo(mainForm form)
		{
			try
			{
				Restore(form);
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
				Restore(form);
			}
			catch
			{
				return false;
			}
			return true;
		}

		public override string GetText()
		{
			// A null clip yields an empty label instead of a null-reference failure.
			if (clip != null)
			{
				if (Text == "")
				{
					return "移除了素材：" + clip.Name + "(" + clip.ClipID.ToString("00000");
				}
				return Text;
			}
			return "";
		}
	}

	public class EmptyStreamClipAction : ClipAssetAction
	{
		private Clip clip;

		public EmptyStreamClipAction(mainForm form, Clip clip, TreeNode node)
			: base(form, clip, node)
		{
			this.clip = clip;
		}

		protected override bool DoUndo(mainForm form)
		{
			try
			{
				Restore(form);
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
				Restore(form);
			}
			catch
			{
				return false;
			}
			return true;
		}

		public override string GetText()
		{
			// Same labelling rule as the other asset actions, only the prefix differs.
			if (clip != null)
			{
				if (Text == "")
				{
					return "清空视频码流：" + clip.Name + "(" + clip.ClipID.ToString("00000");
				}
				return Text;
			}
			return "";
		}
	}
}
