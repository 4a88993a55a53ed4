using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BDEditor.Project.Java;
using Xunit;

namespace BDEditor.Tests
{
    /// <summary>
    /// The toolbar's steps through their mainForm members, on the sample project.
    /// </summary>
    public class ToolbarTests : EditorTests
    {
        readonly EventArgs none = EventArgs.Empty;

        public ToolbarTests()
        {
            editor.OpenProject(SampleProject.Write(dir));
        }

        /// <summary>
        /// Finds the one tool strip that is neither a menu nor a status strip. Single throws if
        /// there are two such strips or two items with the same text.
        /// </summary>
        ToolStripItem Button(string text)
        {
            return form.Controls.OfType<ToolStrip>().Single(t => !(t is MenuStrip) && !(t is StatusStrip)).Items.Cast<ToolStripItem>().Single(i => i.Text == text);
        }

        [Fact]
        public void UndoAndRedoButtonsFollowTheHistory()
        {
            var undo = Button("Undo");
            var redo = Button("Redo");
            Assert.False(undo.Enabled);
            Assert.Null(form.Controls.OfType<ToolStrip>().SelectMany(t => t.Items.Cast<ToolStripItem>()).FirstOrDefault(i => i.Text == "49"));

            Button("Add playlist").PerformClick();
            Assert.True(undo.Enabled);
            // The tooltip is "Undo " followed by the text of the last step.
            Assert.Equal("Undo 添加目录：", undo.ToolTipText);
            undo.PerformClick();
            Assert.Single(editor.Project.PlayLists);
            Assert.False(undo.Enabled);
            Assert.True(redo.Enabled);
            redo.PerformClick();
            Assert.Equal(2, editor.Project.PlayLists.Count);
        }

        [Fact]
        public void SaveKeepsTheProjectUnderItsNameAndItOpensAgain()
        {
            editor.addTitleButton_Click(null, none, editor.schemaPanel);
            editor.saveButton_Click(null, false);
            Assert.False(editor.Changed);
            editor.OpenProject(editor.FileName);
            Assert.Equal(2, editor.Project.Titles.Count);
            // Four nodes: First Playback, Top Menu and the two titles.
            Assert.Equal(4, editor.treeTitles.Nodes.Count);
        }

        [Fact]
        public void TitlesPlaylistsAndBDJObjectsAreAdded()
        {
            editor.addTitleButton_Click(null, none, editor.schemaPanel);
            var title = editor.Project.Titles[1];
            UndoRedo(() => Assert.Equal("Title 2", title.Panel.Text), () => Assert.Single(editor.Project.Titles));

            editor.addPlayListButton_Click(null, none);
            // The new playlist takes the next number, 2.
            UndoRedo(() => Assert.Equal(2, editor.Project.PlayLists[1].PlayListID), () => Assert.Single(editor.Project.PlayLists));

            editor.addBDJObjectButton_Click(null, none);
            var javaObject = editor.Project.JavaObjects[1];
            // The new BD-J object takes the next file name after 00000.
            UndoRedo(() => Assert.Equal("00001.bdjo", javaObject.FileName), () => Assert.Single(editor.Project.JavaObjects));
            editor.Select(javaObject);
            editor.deleteBDJObjectButton_Click(null, none);
            UndoRedo(() => Assert.Single(editor.Project.JavaObjects), () => Assert.Same(javaObject, editor.Project.JavaObjects[1]));
        }

        [Fact]
        public void ClipsAndTheirStreamsAreDeleted()
        {
            var clip = editor.Project.Clips[0];
            // The stream is added to the model directly, so the clip has two streams.
            clip.Streams.Add(new BDEditor.Project.Clips.ClipStream { FileName = "audio.ac3" });
            editor.Select(clip.Streams[0]);
            editor.removeAssetButton_Click(null, none);
            UndoRedo(() => Assert.Equal("audio.ac3", clip.Streams.Single().FileName), () => Assert.Equal(2, clip.Streams.Count));

            editor.Select(clip);
            editor.emptyClipButton_Click(null, none);
            UndoRedo(() => Assert.Empty(editor.treeClips.Nodes[0].Nodes), () => Assert.Single(clip.Streams));

            editor.Select(clip);
            editor.deleteClipButton_Click(null, none);
            UndoRedo(() => Assert.Empty(editor.treeClips.Nodes), () => Assert.Same(clip, editor.Project.Clips.Single()));
        }

        [Fact]
        public void JarsJavaFilesAndFoldersAreDeleted()
        {
            var jar = editor.Project.Jars[0];
            editor.Select(jar);
            editor.deleteJarButton_Click(null, none);
            UndoRedo(() => Assert.Empty(editor.Project.Jars), () => Assert.Same(jar, editor.Project.Jars.Single()));

            editor.Project.JavaFiles.Add(new JavaFile { FileName = "Other.java", Folder = "src" });
            // This rebuilds the trees after the direct model edit, so the new file has a node to
            // select.
            editor.MetaToTree();
            editor.Select(editor.Project.JavaFiles[0]);
            editor.deleteJavaFileButton_Click(null, none);
            UndoRedo(() => Assert.Equal("Other.java", editor.Project.JavaFiles.Single().FileName), () => Assert.Equal(2, editor.Project.JavaFiles.Count));

            editor.treeView1.SelectedNode = editor.treeView1.Nodes.Cast<TreeNode>().Single(n => n.Text == "src");
            // Deleting the folder removes its files and its node. Undo brings the folder back
            // empty first, then a second undo restores the file.
            editor.deleteJavaFolderButton_Click(null, none);
            Assert.Empty(editor.Project.JavaFiles);
            Assert.Equal(2, editor.treeView1.Nodes.Count);
            editor.Undo();
            Assert.Equal(new[] { "BD-J objects", "Jars", "src" }, SampleProject.Texts(editor.treeView1.Nodes));
            Assert.Empty(editor.treeView1.Nodes[2].Nodes);
            editor.Undo();
            Assert.Equal(new[] { "Other.java" }, SampleProject.Texts(editor.treeView1.Nodes[2].Nodes));
        }

        [Fact]
        public void ApplyCommandsKeepsTheEditorsText()
        {
            editor.m_lstMOList.SelectedIndex = 0;
            editor.syntaxHighlightingTextBox1.Text = "Nop";
            editor.applyCommandsButton_Click(null, none);
            UndoRedo(() => Assert.Equal("Nop", editor.Project.MovieObjects[0].Commands), () => Assert.Equal("PlayPL 1", editor.Project.MovieObjects[0].Commands));
            // Applying commands is recorded as its own step under this name.
            Assert.Equal("Compile commands", editor.UndoText);
        }
    }
}
