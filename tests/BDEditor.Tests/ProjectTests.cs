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

        string SampleProject()
        {
            var project = new BBProject();
            project.MovieObjects.Add(new MovieObject { ID = project.GetID(), Commands = "PlayPL 1", Left = 10, Top = 100 });
            var title = new IndexTitle { ID = project.GetID(), Name = "Main", Object = 0, Left = 300 };
            title.Connections = new[] { new VLConnection(title.ID, project.MovieObjects[0].ID) };
            project.Titles.Add(title);
            var clip = new Clip { ID = project.GetID(), ClipID = 1, Name = "movie" };
            clip.Streams.Add(new ClipStream { FileName = "movie.m2ts", DurationPTS = 45000 * 60 });
            project.Clips.Add(clip);
            var subPath = new SubPath { ID = project.GetID(), Name = "audio" };
            subPath.Items.Add(new SubPlayItem { ID = project.GetID(), Name = "commentary", ClipID = 1 });
            var playList = new PlayList { ID = project.GetID(), PlayListID = 1, Left = 10, Top = 200 };
            playList.PlayItems.Add(new PlayItem { ID = project.GetID(), Name = "00001", ClipID = 1 });
            playList.SubPaths.Add(subPath);
            playList.Marks.Add(new PlayMark { Time = 45000 * 90 });
            project.PlayLists.Add(playList);
            project.JavaObjects.Add(new BDJOFile { ID = project.GetID(), FileName = "00000.bdjo" });
            project.Jars.Add(new JavaFile { FileName = "00000.jar" });
            project.JavaFiles.Add(new JavaFile { FileName = "Main.java", Folder = "src" });
            string path = Path.Combine(dir, "sample.bbproj");
            project.Save(path);
            return path;
        }

        static string[] Texts(TreeNodeCollection nodes)
        {
            return nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
        }

        [Fact]
        public void AnOpenedProjectShowsInEveryView()
        {
            Editor.OpenProject(SampleProject());

            Assert.Equal(new[] { "First Playback", "Top Menu", "Title 1 Main" }, Texts(Editor.treeTitles.Nodes));
            Assert.Equal(new object[] { "Movie object 0" }, Editor.m_lstMOList.Items.Cast<object>());
            var playList = Editor.treePlayLists.Nodes[0];
            Assert.Equal("PlayList 00001", playList.Text);
            Assert.Equal(new[] { "PlayItem 00001", "SubPath audio", "Mark 00:01:30.000", "操作列表" }, Texts(playList.Nodes));
            Assert.Equal(new[] { "SubPlayItem commentary" }, Texts(playList.Nodes[1].Nodes));
            Assert.Equal(new[] { "00001 movie" }, Texts(Editor.treeClips.Nodes));
            Assert.Equal(new[] { "movie.m2ts" }, Texts(Editor.treeClips.Nodes[0].Nodes));
            Assert.Equal(new[] { "BD-J objects", "Jars", "src" }, Texts(Editor.treeView1.Nodes));
            Assert.Equal(new[] { "Main.java" }, Texts(Editor.treeView1.Nodes[2].Nodes));
            Assert.Equal(new[] { "00000.jar" }, Texts(Editor.treeView1.Nodes[1].Nodes));

            var boxes = Editor.schemaPanel.Controls.OfType<STPanel>().ToDictionary(p => p.Text);
            Assert.Equal(9, boxes.Count);
            Assert.Equal(new System.Drawing.Point(10, 200), boxes["PlayList 00001"].Location);
            Assert.Equal(boxes["Movie object 0"].BaseElement.ID, boxes["Title 1 Main"].BaseElement.Connections.Single().ToID);
        }

        [Fact]
        public void AChangedProjectIsSavedOnCloseAndOpensAgainTheSame()
        {
            string path = SampleProject();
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
                Assert.Equal(45000 * 90, again.Editor.Project.PlayLists[0].Marks[0].Time);
                Assert.False(again.Editor.Changed);
            }
        }

        [Fact]
        public void CancelOnCloseKeepsTheWindowAndNoKeepsTheFile()
        {
            string path = SampleProject();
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
            Editor.OpenProject(SampleProject());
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
            Editor.OpenProject(SampleProject());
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
