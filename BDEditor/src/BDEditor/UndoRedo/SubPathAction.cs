/*
 * Undoable addition and removal of a sub-path, built on SubPathAction, whose AddSubPath and
 * DelSubPath helpers do the actual work. The add action undoes with DelSubPath and redoes with
 * AddSubPath, and the delete action does the opposite. Each receives a second playlist for undo
 * alongside the playlist being edited. It passes both, with the sub-path, node and position, to
 * the base constructor. Exceptions become a false return.
 */
using BDCommands.SyntaxHighlightingTextBox;
using BDEditor.Project;
using BDEditor.Project.Index;
using BDEditor.Project.Java;
using BDEditor.Project.PlayLists;
using System;
using System.Windows.Forms;

namespace BDEditor.UndoRedo
{
    /// <summary>
    /// Keeps its own references to both playlists and the sub-path; GetText reads the sub-path's
    /// Name.
    /// </summary>
    public class AddSubPathAction : SubPathAction
    {
        PlayList toPlayList;
        PlayList playList;
        SubPath subPath;

        public AddSubPathAction(mainForm form, PlayList playListForUndo, PlayList playList, SubPath subPath, TreeNode node, int projectIndex) : base(form, playListForUndo, playList, subPath, node, projectIndex)
        {
            toPlayList = playListForUndo;
            this.playList = playList;
            this.subPath = subPath;
        }

        protected override bool DoUndo(mainForm form)
        {
            try
            {
                DelSubPath(form);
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
                AddSubPath(form);
            }
            catch
            {
                return false;
            }
            return true;
        }

        public override string GetText()
        {
            if (subPath != null)
            {
                // Label is string 6026 followed by the sub-path name; it is empty when no sub-path
                // was given.
                return CStrings.Get(6026) + subPath.Name;
            }
            return "";
        }
    }

    /// <summary>
    /// Mirror of AddSubPathAction: undo puts the sub-path back through AddSubPath and redo removes
    /// it again through DelSubPath.
    /// </summary>
    public class DelSubPathAction : SubPathAction
    {
        PlayList toPlayList;
        PlayList playList;
        SubPath subPath;

        public DelSubPathAction(mainForm form, PlayList playListForUndo, PlayList playList, SubPath subPath, TreeNode node, int projectIndex) : base(form, playListForUndo, playList, subPath, node, projectIndex)
        {
            toPlayList = playListForUndo;
            this.playList = playList;
            this.subPath = subPath;
        }

        protected override bool DoUndo(mainForm form)
        {
            try
            {
                AddSubPath(form);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        protected override bool DoRedo(mainForm form)
        {
            try
            {
                DelSubPath(form);
            }
            catch
            {
                return false;
            }
            return true;
        }

        public override string GetText()
        {
            if (subPath != null)
            {
                // Label is string 6028 followed by the sub-path name.
                return CStrings.Get(6028) + subPath.Name;
            }
            return "";
        }
    }
}
