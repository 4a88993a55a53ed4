using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BDEditor.Project;
using BDEditor.Project.Clips;
using BDEditor.Project.Index;
using BDEditor.Project.Java;
using BDEditor.Project.PlayLists;
using Xunit;

namespace BDEditor.Tests
{
    /// <summary>
    /// A shown BDEditor window and a folder of its own for each test.
    /// </summary>
    public abstract class EditorTests : IDisposable
    {
        /// <summary>
        /// Each test gets a unique temp folder, so tests never share files.
        /// </summary>
        protected readonly string dir = Path.Combine(Path.GetTempPath(), "bde-" + Guid.NewGuid().ToString("N"));
        protected readonly FormDockMain form = new FormDockMain();
        protected readonly mainForm editor;

        protected EditorTests()
        {
            Directory.CreateDirectory(dir);
            // Showing the form and pumping messages creates the window handles before any test
            // touches the controls.
            form.Show();
            Application.DoEvents();
            editor = form.Editor;
        }

        public void Dispose()
        {
            form.Dispose();
            // The form is disposed first, then the folder and everything the test wrote into it
            // are removed.
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// This member hides System.IO.File inside derived tests, which is why they spell
        /// System.IO.File out in full.
        /// </summary>
        protected string File(string name, string text)
        {
            string path = Path.Combine(dir, name);
            System.IO.File.WriteAllText(path, text);
            return path;
        }

        /// <summary>
        /// Checks the step's change, then that undo takes it back and redo makes it again.
        /// </summary>
        protected void UndoRedo(Action check, Action checkUndone)
        {
            check();
            Assert.True(editor.Undo());
            checkUndone();
            Assert.True(editor.Redo());
            check();
        }
    }

    /// <summary>
    /// Builds the one project that all editor tests start from.
    /// </summary>
    static class SampleProject
    {
        /// <summary>
        /// Writes a project with an element of each kind into the folder; returns its path.
        /// </summary>
        public static string Write(string dir)
        {
            var project = new BBProject();
            // Every element takes its ID from GetID, so the IDs are unique within the project.
            project.MovieObjects.Add(new MovieObject { ID = project.GetID(), Commands = "PlayPL 1", Left = 10, Top = 100 });
            // Object = 0 is the index of the movie object above, matching the connection made on
            // the next line.
            var title = new IndexTitle { ID = project.GetID(), Name = "Main", Object = 0, Left = 300 };
            title.Connections = new[] { new VLConnection(title.ID, project.MovieObjects[0].ID) };
            project.Titles.Add(title);
            var clip = new Clip { ID = project.GetID(), ClipID = 1, Name = "movie" };
            // 45000 * 60 = 2,700,000 ticks, a 60-second stream at 45000 ticks a second.
            clip.Streams.Add(new ClipStream { FileName = "movie.m2ts", DurationPTS = 45000 * 60 });
            project.Clips.Add(clip);
            var subPath = new SubPath { ID = project.GetID(), Name = "audio" };
            // ClipID 1 refers to the clip added above.
            subPath.Items.Add(new SubPlayItem { ID = project.GetID(), Name = "commentary", ClipID = 1 });
            var playList = new PlayList { ID = project.GetID(), PlayListID = 1, Left = 10, Top = 200 };
            playList.PlayItems.Add(new PlayItem { ID = project.GetID(), Name = "00001", ClipID = 1 });
            playList.SubPaths.Add(subPath);
            // 45000 * 30 places the mark 30 seconds in.
            playList.Marks.Add(new PlayMark { Time = 45000 * 30 });
            project.PlayLists.Add(playList);
            project.JavaObjects.Add(new BDJOFile { ID = project.GetID(), FileName = "00000.bdjo" });
            project.Jars.Add(new JavaFile { FileName = "00000.jar" });
            // The Folder value becomes the "src" group node in the Java tree.
            project.JavaFiles.Add(new JavaFile { FileName = "Main.java", Folder = "src" });
            string path = Path.Combine(dir, "sample.bbproj");
            // The project is saved to disk so that tests load it through OpenProject.
            project.Save(path);
            return path;
        }

        public static string[] Texts(TreeNodeCollection nodes)
        {
            return nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
        }
    }
}
