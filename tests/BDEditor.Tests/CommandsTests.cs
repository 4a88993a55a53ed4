using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace BDEditor.Tests
{
    public class CommandsTests : EditorTests
    {
        /// <summary>
        /// Movie object 0 holds "PlayPL 1". A second object is added here with two commands.
        /// </summary>
        public CommandsTests()
        {
            editor.OpenProject(SampleProject.Write(dir));
            editor.AddMovieObject_Click(null, EventArgs.Empty, editor.schemaPanel);
            editor.Project.MovieObjects[1].Commands = "Move GPR(0) 1\nJumpTitle 1";
        }

        string[] Commands()
        {
            return editor.Project.MovieObjects.Select(m => m.Commands).ToArray();
        }

        [Fact]
        public void AnEditIsRecordedAndKeptWhenAnotherObjectIsSelected()
        {
            var box = editor.syntaxHighlightingTextBox1;
            editor.m_lstMOList.SelectedIndex = 0;
            box.Select(box.TextLength, 0);
            // The box edit becomes a "Code change" undo step, but the movie object keeps its old
            // commands until another object is selected.
            box.SelectedText = "\nPlayPLatPI 1 0";
            Assert.Equal("Code change", editor.UndoText);
            editor.Undo();
            Assert.Equal("PlayPL 1", box.Text);
            editor.Redo();
            Assert.Equal("PlayPL 1\nPlayPLatPI 1 0", box.Text);
            Assert.Equal("PlayPL 1", editor.Project.MovieObjects[0].Commands);

            editor.m_lstMOList.SelectedIndex = 1;
            // Switching objects writes the text back, and "PlayPL 1" links object 0 to playlist 1.
            Assert.Equal("PlayPL 1\nPlayPLatPI 1 0", editor.Project.MovieObjects[0].Commands);
            Assert.Equal("Move GPR(0) 1\nJumpTitle 1", box.Text);
            Assert.Equal(editor.Project.PlayLists[0].ID, editor.Project.MovieObjects[0].Connections.Single().ToID);
            editor.Undo();
            Assert.Equal("PlayPL 1", editor.Project.MovieObjects[0].Commands);
        }

        [Fact]
        public void TheEditorsOwnUndoStaysInItsMovieObject()
        {
            var box = editor.syntaxHighlightingTextBox1;
            editor.m_lstMOList.SelectedIndex = 0;
            box.Text = "Nop";
            editor.m_lstMOList.SelectedIndex = 1;
            // The box's own undo must not reach into object 0's text.
            box.Undo();
            Assert.Equal("Move GPR(0) 1\nJumpTitle 1", box.Text);
            editor.m_lstMOList.SelectedIndex = 0;
            Assert.Equal(new[] { "Nop", "Move GPR(0) 1\nJumpTitle 1" }, Commands());
        }

        [Fact]
        public void TextAndTableExportsImportBackTheSameCommands()
        {
            string[] before = Commands();
            string text = Path.Combine(dir, "navigation.txt"), table = Path.Combine(dir, "navigation.tsv");
            editor.ExportNavigationText(text);
            editor.ExportNavigationTable(table);
            // One row per command: object index, command index, command, separated by tabs.
            Assert.Equal(new[] { "0\t0\tPlayPL 1", "1\t0\tMove GPR(0) 1", "1\t1\tJumpTitle 1" }, System.IO.File.ReadAllLines(table));

            editor.Project.MovieObjects[0].Commands = "Nop";
            editor.Project.MovieObjects[1].Commands = "";
            Assert.True(editor.ImportNavigationText(text));
            Assert.Equal(before, Commands());
            editor.Undo();
            Assert.Equal("", editor.Project.MovieObjects[1].Commands);

            editor.Project.MovieObjects[0].Commands = "Nop";
            Assert.True(editor.ImportNavigationTable(table));
            Assert.Equal(before, Commands());
        }

        [Fact]
        public void AnObjectNumberTheProjectLacksAddsAMovieObject()
        {
            // An unknown object number adds a movie object. Table rows are ordered by command
            // index, so "3\t1" comes after "3\t0".
            Assert.True(editor.ImportNavigationText(File("new.txt", "[MovieObject 2]\nPlayPL 1\n")));
            Assert.Equal(new[] { "PlayPL 1", "Move GPR(0) 1\nJumpTitle 1", "PlayPL 1" }, Commands());
            Assert.Equal(3, editor.m_lstMOList.Items.Count);
            Assert.True(editor.ImportNavigationTable(File("new.tsv", "3\t1\tNop\n3\t0\tBreak\n")));
            Assert.Equal("Break\nNop", editor.Project.MovieObjects[3].Commands);
        }

        [Fact]
        public void AFileInNeitherLayoutIsRefused()
        {
            string[] before = Commands();
            // Commands before any header, rows with two fields, and an empty table are all refused
            // and logged.
            Assert.False(editor.ImportNavigationText(File("plain.txt", "PlayPL 1\n[MovieObject 0]\n")));
            Assert.False(editor.ImportNavigationTable(File("plain.tsv", "0\tPlayPL 1\n")));
            Assert.False(editor.ImportNavigationTable(File("empty.tsv", "")));
            Assert.Equal(before, Commands());
            Assert.Contains("Not a navigation file", editor.logView.Text);
        }
    }
}
