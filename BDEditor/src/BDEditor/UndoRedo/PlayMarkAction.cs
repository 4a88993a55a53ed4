/*
 * Undoable insertion and removal of a play mark in a playlist, together with the tree node that
 * shows it. The base class records the node's parent and child position when it is built. The add
 * helper inserts the mark at projectIndex and puts the node back, and the delete helper removes
 * the mark by reference and removes the node. Both call RecalcTimeMarkID after changing the list
 * and then repaint the schema panel. The Add and Del subclasses map undo and redo onto these
 * helpers in opposite directions, and return false on any exception.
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
    public class PlayMarkAction : Action
    {
        PlayList playList;
        PlayMark playMark;
        TreeNode node;
        TreeNode parentNode;
        int index;
        int projectIndex;

        /// <summary>
        /// RecalcTimeMarkID runs after the insert so it sees the changed list. The node goes back
        /// at its saved child index, so a node that was the second child (index 1) returns to
        /// position 1; with no parent, only the playlist is changed.
        /// </summary>
        public void AddPlayMark(mainForm form)
        {
            playList.InsertTimeMark(playMark, projectIndex);
            playList.RecalcTimeMarkID();
            if (parentNode != null)
            {
                parentNode.Nodes.Insert(index, node);
            }
            form.schemaPanel.Refresh();
        }

        public void DelPlayMark(mainForm form)
        {
            // Removal is by reference, so projectIndex is not used here; it only matters when the
            // mark is put back.
            playList.DeleteTimeMark(playMark);
            playList.RecalcTimeMarkID();
            node.Remove();
            form.schemaPanel.Refresh();
        }
        public PlayMarkAction(mainForm form, PlayList playList, PlayMark playMark, TreeNode node, int projectIndex) : base(form)
        {
            // parentNode must be read while the node is still attached, because a removed TreeNode
            // no longer reports its parent.
            parentNode = node.Parent;
            this.playList = playList;
            this.playMark = playMark;
            this.node = node;
            if (parentNode != null)
                index = parentNode.Nodes.IndexOf(node);
            else
                index = node.Index;
            this.projectIndex = projectIndex;
        }
    }

    public class AddPlayMarkAction : PlayMarkAction
    {
        PlayList playList;
        PlayMark playMark;

        public AddPlayMarkAction(mainForm form, PlayList playList, PlayMark playMark, TreeNode node, int projectIndex) : base(form, playList, playMark, node, projectIndex)
        {
            this.playList = playList;
            this.playMark = playMark;
        }

        protected override bool DoUndo(mainForm form)
        {
            try
            {
                DelPlayMark(form);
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
                AddPlayMark(form);
            }
            catch
            {
                return false;
            }
            return true;
        }

        public override string GetText()
        {
            if (playMark != null)
            {
                // Label is string 6038 followed by the mark's Time value; it is empty when no mark
                // was given.
                return CStrings.Get(6038) + playMark.Time;
            }
            return "";
        }
    }

    public class DelPlayMarkAction : PlayMarkAction
    {
        PlayList playList;
        PlayMark playMark;

        public DelPlayMarkAction(mainForm form, PlayList playList, PlayMark playMark, TreeNode node, int projectIndex) : base(form, playList, playMark, node, projectIndex)
        {
            this.playList = playList;
            this.playMark = playMark;
        }

        protected override bool DoUndo(mainForm form)
        {
            try
            {
                AddPlayMark(form);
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
                DelPlayMark(form);
            }
            catch
            {
                return false;
            }
            return true;
        }

        public override string GetText()
        {
            if (playMark != null)
            {
                // Label is string 6040 followed by the mark's Time value.
                return CStrings.Get(6040) + playMark.Time;
            }
            return "";
        }
    }
}
