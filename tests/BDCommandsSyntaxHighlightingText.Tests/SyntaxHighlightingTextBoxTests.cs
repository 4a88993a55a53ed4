using System;
using System.Drawing;
using System.Windows.Forms;
using BDCommands.SyntaxHighlightingTextBox;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BDCommandsSyntaxHighlightingText.Tests
{
    /// <summary>
    /// xUnit builds a new instance, and so a new shown form and box, for each test, and disposes it
    /// afterwards. The assembly attribute makes the tests run one at a time.
    /// </summary>
    public class SyntaxHighlightingTextBoxTests : IDisposable
    {
        /// <summary>
        /// One line for each token group the first test checks, with the one-line comment last.
        /// </summary>
        const string Commands = "label:\nPlayPL 1\nIf (GPR(0) == 1) {\n  Move GPR(1) PrimaryAudio(1)\n}\nSetStream Audio:1 ShowVideo:On\n// comment";
        readonly Form form = new Form();
        readonly SyntaxHighlightingTextBox box = new SyntaxHighlightingTextBox { Dock = DockStyle.Fill };

        public SyntaxHighlightingTextBoxTests()
        {
            form.Controls.Add(box);
            form.Show();
        }

        public void Dispose()
        {
            form.Dispose();
        }

        /// <summary>
        /// Gives the colour of the first character of the word's first occurrence. A word that is
        /// not in the text gives a start of -1, and Select throws on that.
        /// </summary>
        Color ColorOf(string word)
        {
            box.Select(box.Text.IndexOf(word), 1);
            return box.SelectionColor;
        }

        /// <summary>
        /// Each character goes in as its own edit, as typing would, so each one makes its own undo
        /// step.
        /// </summary>
        void Type(string text)
        {
            foreach (char c in text)
                box.SelectedText = c.ToString();
        }

        [Fact]
        public void WordsAreColouredByTheirKeywordGroup()
        {
            box.Text = Commands;
            Assert.Equal(box.KeyWordTokenSettings.Color.ToArgb(), ColorOf("PlayPL").ToArgb());
            Assert.Equal(box.IfTokenSettings.Color.ToArgb(), ColorOf("If").ToArgb());
            Assert.Equal(box.ComparisonTokenSettings.Color.ToArgb(), ColorOf("==").ToArgb());
            Assert.Equal(box.SystemRegisterTokenSettings.Color.ToArgb(), ColorOf("PrimaryAudio").ToArgb());
            Assert.Equal(box.SetKeyWordTokenSettings.Color.ToArgb(), ColorOf("Audio:").ToArgb());
            Assert.Equal(box.SetOnTokenSettings.Color.ToArgb(), ColorOf("On").ToArgb());
            Assert.Equal(box.LabelTokenSettings.Color.ToArgb(), ColorOf("label").ToArgb());
            Assert.Equal(box.OneLineCommentTokenSettings.Color.ToArgb(), ColorOf("comment").ToArgb());
            // GPR is in no group, so it keeps the box's fore colour.
            Assert.Equal(box.ForeColor.ToArgb(), ColorOf("GPR").ToArgb());
        }

        [Fact]
        public void TextStaysAsSetAndAsTyped()
        {
            box.Text = Commands;
            Assert.Equal(Commands, box.Text);
            box.Select(box.TextLength, 0);
            Type("\nNop");
            Assert.Equal(Commands + "\nNop", box.Text);
            Assert.Equal(box.KeyWordTokenSettings.Color.ToArgb(), ColorOf("Nop").ToArgb());
            box.Select(box.TextLength, 0);
            // Non-ASCII characters must come back unchanged.
            Type(" // Жé");
            Assert.Equal(Commands + "\nNop // Жé", box.Text);
        }

        [Fact]
        public void UndoAndRedoRestoreTextAndSelection()
        {
            Type("Nop");
            box.Select(1, 0);
            Type("x");
            Assert.Equal("Nxop", box.Text);

            // Undo brings back the caret as it was after "Nop" was typed (3), not where the later
            // Select(1, 0) put it.
            box.Undo();
            Assert.Equal("Nop", box.Text);
            Assert.Equal(3, box.SelectionStart);
            box.Redo();
            Assert.Equal("Nxop", box.Text);
            Assert.Equal(2, box.SelectionStart);
            Assert.False(box.CanRedo);
            // "y" goes in at the caret (2), and a single undo takes it back out.
            Type("y");
            box.Undo();
            Assert.Equal("Nxop", box.Text);
        }

        [Fact]
        public void UndoKeepsAtMostMaxUndoRedoSteps()
        {
            // Six typed characters with room for only three steps: five undos stop after three and
            // leave "abc".
            box.MaxUndoRedoSteps = 3;
            Type("abcdef");
            for (int i = 0; i < 5; i++)
                box.Undo();
            Assert.Equal("abc", box.Text);
            Assert.False(box.CanUndo);
        }

        [Fact]
        public void CursorPositionGivesLineAndColumn()
        {
            Type("s");
            Assert.Equal(new Point(0, 1), box.CursorPosition);
            box.Text = Commands;
            box.Select(Commands.IndexOf("Move") + 2, 0);
            Assert.Equal(new Point(3, 4), box.CursorPosition);
            box.Select(Commands.Length, 0);
            Assert.Equal(new Point(6, 10), box.CursorPosition);
        }
    }
}
