using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BDEditor.Project;
using BDEditor.StructureEditor;
using BDEditor.UndoRedo;
using Xunit;

namespace BDEditor.Tests
{
    /// <summary>
    /// Opening, saving and closing a project, with the save prompt answered by a stubbed delegate
    /// instead of a dialog.
    /// </summary>
    public class ProjectTests : EditorTests
    {
        [Fact]
        public void AnOpenedProjectShowsInEveryView()
        {
            editor.OpenProject(SampleProject.Write(dir));

            // First Playback and Top Menu come before the one title, so a single title gives three
            // nodes.
            Assert.Equal(new[] { "First Playback", "Top Menu", "Title 1 Main" }, SampleProject.Texts(editor.treeTitles.Nodes));
            Assert.Equal(new object[] { "Movie object 0" }, editor.m_lstMOList.Items.Cast<object>());
            var playList = editor.treePlayLists.Nodes[0];
            Assert.Equal("PlayList 00001", playList.Text);
            // A playlist's children come in this order: play items, sub paths, marks, then one
            // fixed last node. The mark at 45000 * 30 = 1,350,000 ticks shows as 00:00:30.000,
            // which is 45000 ticks a second.
            Assert.Equal(new[] { "PlayItem 00001", "SubPath audio", "Mark 00:00:30.000", "操作列表" }, SampleProject.Texts(playList.Nodes));
            Assert.Equal(new[] { "SubPlayItem commentary" }, SampleProject.Texts(playList.Nodes[1].Nodes));
            Assert.Equal(new[] { "00001 movie" }, SampleProject.Texts(editor.treeClips.Nodes));
            Assert.Equal(new[] { "movie.m2ts" }, SampleProject.Texts(editor.treeClips.Nodes[0].Nodes));
            // The two fixed groups come first, then one node for each Java folder, so "src" is at
            // index 2.
            Assert.Equal(new[] { "BD-J objects", "Jars", "src" }, SampleProject.Texts(editor.treeView1.Nodes));
            Assert.Equal(new[] { "Main.java" }, SampleProject.Texts(editor.treeView1.Nodes[2].Nodes));
            Assert.Equal(new[] { "00000.jar" }, SampleProject.Texts(editor.treeView1.Nodes[1].Nodes));

            var boxes = editor.schemaPanel.Controls.OfType<STPanel>().ToDictionary(p => p.Text);
            // The nine boxes are First Playback, Top Menu, the title, the movie object, the
            // playlist, its play item, sub path and sub play item, and the BD-J object. Clips,
            // jars and Java files get no box.
            Assert.Equal(9, boxes.Count);
            // The box is placed at the Left and Top that were saved, (10, 200).
            Assert.Equal(new System.Drawing.Point(10, 200), boxes["PlayList 00001"].Location);
            // The title's link to the movie object survives the save and the reload.
            Assert.Equal(boxes["Movie object 0"].BaseElement.ID, boxes["Title 1 Main"].BaseElement.Connections.Single().ToID);
        }

        [Fact]
        public void AChangedProjectIsSavedOnCloseAndOpensAgainTheSame()
        {
            string path = SampleProject.Write(dir);
            editor.OpenProject(path);
            var added = new MovieObject { Commands = "Nop" };
            // The step is applied with Redo before it is recorded, and the recorded change is what
            // Close has to save.
            var step = new AddMovieObjectAction(editor, added, 1);
            step.Redo();
            editor.Record(step);
            // This stands in for the save dialog so that Close runs without input. Yes means save
            // first.
            editor.AskSaveChanges = () => DialogResult.Yes;
            form.Close();

            using (var again = new FormDockMain())
            {
                again.Editor.OpenProject(path);
                Assert.Equal(new[] { "PlayPL 1", "Nop" }, again.Editor.Project.MovieObjects.Select(m => m.Commands));
                Assert.Equal("src", again.Editor.Project.JavaFiles[0].Folder);
                // 45000 * 30 is the 30-second mark, read back unchanged.
                Assert.Equal(45000 * 30, again.Editor.Project.PlayLists[0].Marks[0].Time);
                // A project that was just opened does not count as changed.
                Assert.False(again.Editor.Changed);
            }
        }

        [Fact]
        public void CancelOnCloseKeepsTheWindowAndNoKeepsTheFile()
        {
            string path = SampleProject.Write(dir);
            // The bytes are kept to prove later that answering No leaves the file as it was.
            byte[] saved = System.IO.File.ReadAllBytes(path);
            editor.OpenProject(path);
            editor.Project.MovieObjects[0].Commands = "Nop";
            // The model is edited directly, so Changed is set by hand to make Close ask.
            editor.Changed = true;

            editor.AskSaveChanges = () => DialogResult.Cancel;
            form.Close();
            // Cancel stops the close: the form is still there and still shown.
            Assert.False(form.IsDisposed);
            Assert.True(form.Visible);

            editor.AskSaveChanges = () => DialogResult.No;
            form.Close();
            Assert.True(form.IsDisposed);
            Assert.Equal(saved, System.IO.File.ReadAllBytes(path));
        }

        [Fact]
        public void OpenAsksFirstToSaveAChangedProject()
        {
            // "other" names a file that does not exist, which opens as a new empty project.
            string path = SampleProject.Write(dir), other = Path.Combine(dir, "new.bbproj");
            editor.OpenProject(path);
            var project = editor.Project;
            project.MovieObjects[0].Commands = "Nop";
            editor.Changed = true;

            editor.AskSaveChanges = () => DialogResult.Cancel;
            // Cancel makes OpenProject return false and keep the current project object.
            Assert.False(editor.OpenProject(other));
            Assert.Same(project, editor.Project);
            editor.AskSaveChanges = () => DialogResult.No;
            Assert.True(editor.OpenProject(other));
            // No switches projects without writing the edit to the old file.
            Assert.DoesNotContain("Nop", System.IO.File.ReadAllText(path));

            editor.OpenProject(path);
            editor.Project.MovieObjects[0].Commands = "Nop";
            editor.Changed = true;
            editor.AskSaveChanges = () => DialogResult.Yes;
            // Yes writes the edit to the old path before switching.
            editor.OpenProject(other);
            Assert.Contains("Nop", System.IO.File.ReadAllText(path));
        }

        [Fact]
        public void AFileThatIsNoProjectIsRefusedAndTheProjectStays()
        {
            editor.OpenProject(SampleProject.Write(dir));
            var project = editor.Project;
            string other = Path.Combine(dir, "other.bbproj");
            // This text is not a project file, so opening it must throw and leave the open project
            // and its trees alone.
            System.IO.File.WriteAllText(other, "PlayPL 1");

            Assert.ThrowsAny<InvalidOperationException>(() => editor.OpenProject(other));
            Assert.Same(project, editor.Project);
            Assert.Equal(3, editor.treeTitles.Nodes.Count);
        }

        [Fact]
        public void ANewNameStartsAnEmptyProject()
        {
            string path = Path.Combine(dir, "new.bbproj");
            editor.OpenProject(path);
            Assert.Empty(editor.Project.MovieObjects);
            Assert.Equal(path, editor.FileName);
            // An empty project still has two boxes, against nine for the sample.
            Assert.Equal(2, editor.schemaPanel.Controls.Count);
        }

        [Fact]
        public void ARecordedStepUndoesAndRedoes()
        {
            editor.OpenProject(SampleProject.Write(dir));
            var title = editor.Project.Titles[0];
            // The title's node is at index 2, after First Playback and Top Menu.
            var step = new DelTitleAction(editor, title, editor.treeTitles.Nodes[2], 0);
            step.Redo();
            editor.Record(step);
            Assert.Empty(editor.Project.Titles);
            Assert.Equal("Delete title: 1", editor.UndoText);

            Assert.True(editor.Undo());
            Assert.Same(title, editor.Project.Titles.Single());
            Assert.Equal(3, editor.treeTitles.Nodes.Count);
            Assert.True(editor.CanRedo);

            Assert.True(editor.Redo());
            Assert.Empty(editor.Project.Titles);
            // After Redo the title's box is off the schema again.
            Assert.Null(title.Panel.Parent);
        }
    }
}
