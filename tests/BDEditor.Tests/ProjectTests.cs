using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BDEditor.Project;
using BDEditor.Project.Clips;
using BDEditor.Project.Index;
using BDEditor.Project.Java;
using BDEditor.Project.PlayLists;
using BDEditor.StructureEditor;
using BDEditor.UndoRedo;
using Xunit;

namespace BDEditor.Tests
{
    public class ProjectTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "bde-" + Guid.NewGuid().ToString("N"));
        readonly FormDockMain form = new FormDockMain();
        mainForm Editor { get { return form.Editor; } }

        public ProjectTests()
        {
            Directory.CreateDirectory(dir);
            form.Show();
            Application.DoEvents();
        }

        public void Dispose()
        {
            form.Dispose();
            Directory.Delete(dir, true);
        }

        [Fact]
        public void AnOpenedProjectShowsInEveryView()
        {
            Editor.OpenProject(SampleProject.Write(dir));

            Assert.Equal(new[] { "First Playback", "Top Menu", "Title 1 Main" }, SampleProject.Texts(Editor.treeTitles.Nodes));
            Assert.Equal(new object[] { "Movie object 0" }, Editor.m_lstMOList.Items.Cast<object>());
            var playList = Editor.treePlayLists.Nodes[0];
            Assert.Equal("PlayList 00001", playList.Text);
            Assert.Equal(new[] { "PlayItem 00001", "SubPath audio", "Mark 00:00:30.000", "操作列表" }, SampleProject.Texts(playList.Nodes));
            Assert.Equal(new[] { "SubPlayItem commentary" }, SampleProject.Texts(playList.Nodes[1].Nodes));
            Assert.Equal(new[] { "00001 movie" }, SampleProject.Texts(Editor.treeClips.Nodes));
            Assert.Equal(new[] { "movie.m2ts" }, SampleProject.Texts(Editor.treeClips.Nodes[0].Nodes));
            Assert.Equal(new[] { "BD-J objects", "Jars", "src" }, SampleProject.Texts(Editor.treeView1.Nodes));
            Assert.Equal(new[] { "Main.java" }, SampleProject.Texts(Editor.treeView1.Nodes[2].Nodes));
            Assert.Equal(new[] { "00000.jar" }, SampleProject.Texts(Editor.treeView1.Nodes[1].Nodes));

            var boxes = Editor.schemaPanel.Controls.OfType<STPanel>().ToDictionary(p => p.Text);
            Assert.Equal(9, boxes.Count);
            Assert.Equal(new System.Drawing.Point(10, 200), boxes["PlayList 00001"].Location);
            Assert.Equal(boxes["Movie object 0"].BaseElement.ID, boxes["Title 1 Main"].BaseElement.Connections.Single().ToID);
        }

        [Fact]
        public void AChangedProjectIsSavedOnCloseAndOpensAgainTheSame()
        {
            string path = SampleProject.Write(dir);
            Editor.OpenProject(path);
            var added = new MovieObject { Commands = "Nop" };
            var step = new AddMovieObjectAction(Editor, added, 1);
            step.Redo();
            Editor.Record(step);
            Editor.AskSaveChanges = () => DialogResult.Yes;
            form.Close();

            using (var again = new FormDockMain())
            {
                again.Editor.OpenProject(path);
                Assert.Equal(new[] { "PlayPL 1", "Nop" }, again.Editor.Project.MovieObjects.Select(m => m.Commands));
                Assert.Equal("src", again.Editor.Project.JavaFiles[0].Folder);
                Assert.Equal(45000 * 30, again.Editor.Project.PlayLists[0].Marks[0].Time);
                Assert.False(again.Editor.Changed);
            }
        }

        [Fact]
        public void CancelOnCloseKeepsTheWindowAndNoKeepsTheFile()
        {
            string path = SampleProject.Write(dir);
            byte[] saved = File.ReadAllBytes(path);
            Editor.OpenProject(path);
            Editor.Project.MovieObjects[0].Commands = "Nop";
            Editor.Changed = true;

            Editor.AskSaveChanges = () => DialogResult.Cancel;
            form.Close();
            Assert.False(form.IsDisposed);
            Assert.True(form.Visible);

            Editor.AskSaveChanges = () => DialogResult.No;
            form.Close();
            Assert.True(form.IsDisposed);
            Assert.Equal(saved, File.ReadAllBytes(path));
        }

        [Fact]
        public void AFileThatIsNoProjectIsRefusedAndTheProjectStays()
        {
            Editor.OpenProject(SampleProject.Write(dir));
            var project = Editor.Project;
            string other = Path.Combine(dir, "other.bbproj");
            File.WriteAllText(other, "PlayPL 1");

            Assert.ThrowsAny<InvalidOperationException>(() => Editor.OpenProject(other));
            Assert.Same(project, Editor.Project);
            Assert.Equal(3, Editor.treeTitles.Nodes.Count);
        }

        [Fact]
        public void ANewNameStartsAnEmptyProject()
        {
            string path = Path.Combine(dir, "new.bbproj");
            Editor.OpenProject(path);
            Assert.Empty(Editor.Project.MovieObjects);
            Assert.Equal(path, Editor.FileName);
            Assert.Equal(2, Editor.schemaPanel.Controls.Count);
        }

        [Fact]
        public void ARecordedStepUndoesAndRedoes()
        {
            Editor.OpenProject(SampleProject.Write(dir));
            var title = Editor.Project.Titles[0];
            var step = new DelTitleAction(Editor, title, Editor.treeTitles.Nodes[2], 0);
            step.Redo();
            Editor.Record(step);
            Assert.Empty(Editor.Project.Titles);
            Assert.Equal("Delete title: 1", Editor.UndoText);

            Assert.True(Editor.Undo());
            Assert.Same(title, Editor.Project.Titles.Single());
            Assert.Equal(3, Editor.treeTitles.Nodes.Count);
            Assert.True(Editor.CanRedo);

            Assert.True(Editor.Redo());
            Assert.Empty(Editor.Project.Titles);
            Assert.Null(title.Panel.Parent);
        }
    }
}
