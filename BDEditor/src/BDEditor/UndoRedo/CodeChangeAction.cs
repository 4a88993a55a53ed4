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
    /// Snapshot of the editor box before and after one text change; the box reference is kept so
    /// undo and redo write into the same control that was edited.
    /// </summary>
    public class CodeChangeAction : Action
    {
        SyntaxHighlightingTextBox syntaxHighlightingTextBox;

        string newText;
        int newSelectionStart;
        int newSelectionLength;

        string oldText;
        int oldSelectionStart;
        int oldSelectionLength;

        /// <summary>
        /// Position in the form's movie object list of the object whose code was being edited; undo
        /// and redo reselect it before touching the text.
        /// </summary>
        int moNumb;

        public CodeChangeAction(mainForm form, int selectedMO, SyntaxHighlightingTextBox textBox, int oldSelectionStart, int oldSelectionLength, string oldText, int newSelectionStart, int newSelectionLength, string newText) : base(form)
        {
            syntaxHighlightingTextBox = textBox;

            this.newText = newText;
            this.newSelectionStart = newSelectionStart;
            this.newSelectionLength = newSelectionLength;

            this.oldText = oldText;
            this.oldSelectionStart = oldSelectionStart;
            this.oldSelectionLength = oldSelectionLength;

            this.moNumb = selectedMO;
        }

        public override string GetText()
        {
            return CStrings.Get(6029);
        }

        /// <summary>
        /// Raises DisableSyntaxEvents, reselects the recorded movie object only if a different one
        /// is selected, then writes back the old text and selection. Text is assigned before
        /// SelectionStart and SelectionLength because replacing the text replaces the content the
        /// selection refers to. The finally block lowers the flag on both the success and the
        /// exception path, so a failed assignment cannot leave it raised; any exception yields
        /// false.
        /// </summary>
        protected override bool DoUndo(mainForm form)
        {
            try
            {
                form.DisableSyntaxEvents = true;
                if (form.m_lstMOList.SelectedIndex != this.moNumb)
                {
                    form.m_lstMOList.SelectedIndex = this.moNumb;
                }
                form.DisableSyntaxEvents = true;

                syntaxHighlightingTextBox.Text = oldText;
                syntaxHighlightingTextBox.SelectionStart = oldSelectionStart;
                syntaxHighlightingTextBox.SelectionLength = oldSelectionLength;
            }
            catch
            {
                return false;
            }
            finally
            {
                form.DisableSyntaxEvents = false;
            }
            return true;
        }

        /// <summary>
        /// Same sequence as DoUndo, but with the text and selection recorded after the edit.
        /// </summary>
        protected override bool DoRedo(mainForm form)
        {
            try
            {
                form.DisableSyntaxEvents = true;
                if (form.m_lstMOList.SelectedIndex != this.moNumb)
                {
                    form.m_lstMOList.SelectedIndex = this.moNumb;
                }
                form.DisableSyntaxEvents = true;

                syntaxHighlightingTextBox.Text = newText;
                syntaxHighlightingTextBox.SelectionStart = newSelectionStart;
                syntaxHighlightingTextBox.SelectionLength = newSelectionLength;
            }
            catch
            {
                return false;
            }
            finally
            {
                form.DisableSyntaxEvents = false;
            }
            return true;
        }
    }


    /// <summary>
    /// Undo entry for a compile: holds the movie object itself, its list position and both command
    /// strings.
    /// </summary>
    public class CodeCompileAction : Action
    {
        MovieObject mo;
        int moNumb;

        string oldCommands;
        string newCommands;


        /// <summary>
        /// oldCommands is read from movieObject.Commands here, so the action must be built before
        /// the new commands are assigned; otherwise old and new would be equal and undo would
        /// change nothing.
        /// </summary>
        public CodeCompileAction(mainForm form, MovieObject movieObject, int MOBDID, string newCommands) : base(form)
        {
            mo = movieObject;
            this.newCommands = newCommands;
            this.moNumb = MOBDID;
            oldCommands = movieObject.Commands;
        }

        public override string GetText()
        {
            return CStrings.Get(6030);
        }

        protected override bool DoUndo(mainForm form)
        {
            try
            {
                mo.Commands = oldCommands;
                // When the compile left the commands unchanged, the connection display is not
                // redrawn.
                if (oldCommands != newCommands)
                {
                    form.ShowMOCommandsConnections(this.moNumb);
                }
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
                mo.Commands = newCommands;
                if (oldCommands != newCommands)
                {
                    form.ShowMOCommandsConnections(this.moNumb);
                }
            }
            catch
            {
                return false;
            }
            return true;
        }
    }
}
