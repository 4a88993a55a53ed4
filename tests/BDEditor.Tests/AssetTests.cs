using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BDEditor.Project;
using BDEditor.Project.Data;
using BDEditor.Project.Element;
using Xunit;

namespace BDEditor.Tests
{
    public class AssetTests : EditorTests
    {
        readonly string streams;

        /// <summary>
        /// Each file holds its own name as text, so "movie.m2ts" is 10 bytes.
        /// </summary>
        public AssetTests()
        {
            streams = Directory.CreateDirectory(Path.Combine(dir, "streams")).FullName;
            foreach (var name in new[] { "movie.m2ts", "video.h264", "audio.ac3", "subs.sup", "menu.ies", "notes.txt" })
                System.IO.File.WriteAllText(Path.Combine(streams, name), name);
            editor.OpenProject(Path.Combine(dir, "assets.bbproj"));
            // notes.txt has no stream type and becomes no asset.
            editor.AddAssetsFromFolder(streams);
        }

        BBFile Asset(string name)
        {
            return editor.Project.Assets.Single(a => Path.GetFileName(a.FileName) == name);
        }

        void Check(params string[] names)
        {
            // Checks the named nodes and unchecks every other node.
            foreach (TreeNode node in editor.treeAssets.Nodes)
                node.Checked = names.Contains(node.Text);
        }

        [Fact]
        public void StreamFilesOfAFolderBecomeTypedAssets()
        {
            // Assets come in file-name order: ac3, ies, m2ts, sup, h264.
            Assert.Equal(new[] { ElementType.AudioPriIndep, ElementType.IGIndep, ElementType.VideoMuxed, ElementType.PESIndep, ElementType.VideoIndep },
                editor.Project.Assets.Select(a => a.Type).ToArray());
            Assert.IsType<AudioFile>(Asset("audio.ac3"));
            Assert.IsType<IGFile>(Asset("menu.ies"));
            Assert.IsType<LangFile>(Asset("subs.sup"));
            Assert.Equal(10, Asset("movie.m2ts").FileSize);
            Assert.Equal(new[] { "audio.ac3", "menu.ies", "movie.m2ts", "subs.sup", "video.h264" }, SampleProject.Texts(editor.treeAssets.Nodes));

            // Saving and reopening must keep the AudioFile subtype.
            editor.SaveProject(editor.FileName);
            editor.OpenProject(editor.FileName);
            Assert.IsType<AudioFile>(Asset("audio.ac3"));
        }

        [Fact]
        public void ClipsAndPlaylistsAreGeneratedFromAssets()
        {
            Check("video.h264", "audio.ac3");
            editor.GenerateClipFromSelectedAssets();
            var clip = editor.Project.Clips.Single();
            Assert.Equal(new[] { "audio.ac3", "video.h264" }, SampleProject.Texts(editor.treeClips.Nodes[0].Nodes));
            // Making a clip takes two undo steps: the first empties its streams, the second
            // removes the clip.
            editor.Undo();
            Assert.Empty(clip.Streams);
            editor.Undo();
            Assert.Empty(editor.Project.Clips);
            editor.Redo();
            editor.Redo();
            Assert.Equal(2, editor.Project.Clips.Single().Streams.Count);

            Check("movie.m2ts");
            editor.GeneratePlayListFromSelectedAssets(editor.schemaPanel);
            var playList = editor.Project.PlayLists.Single();
            // The play item refers to clip 2, one past the clip made above. Its panel shows that
            // ID in five digits.
            Assert.Equal(2, playList.PlayItems.Single().ClipID);
            Assert.Equal("PlayItem 00002", playList.PlayItems[0].Panel.Text);

            editor.Select(clip);
            // Making a playlist from the selected clip uses clip 1, and one undo removes that
            // playlist.
            editor.GeneratePlayListFromClip_Click(null, EventArgs.Empty, editor.schemaPanel);
            Assert.Equal(1, editor.Project.PlayLists[1].PlayItems.Single().ClipID);
            editor.Undo();
            Assert.Single(editor.Project.PlayLists);
        }

        [Fact]
        public void AStreamTimeEditIsRecordedAndUndone()
        {
            Check("video.h264");
            var clip = editor.GenerateClip(editor.Project.Assets.Where(a => a.Type == ElementType.VideoIndep).ToList());
            var stream = clip.Streams[0];
            // 45000 * 60 is 60 s in 45 kHz ticks. The first grid column holds no time, so it is
            // skipped.
            editor.EditStreamTimes(clip, stream, 450, 900, 45000 * 60);
            Assert.Equal(new object[] { "450", "900", "2700000" }, editor.clipEditor.Rows[0].Cells.Cast<DataGridViewCell>().Skip(1).Select(c => c.Value));
            Assert.Equal(45000 * 60, editor.PlayListDuration(editor.AddPlayList(clip)));
            // One undo for the playlist, one for the time edit.
            editor.Undo();
            editor.Undo();
            Assert.Equal(0, stream.DurationPTS);
            Assert.Equal("0", editor.clipEditor.Rows[0].Cells[3].Value);
        }

        [Fact]
        public void UpdateTheFilesFindsMissingAndChangedFiles()
        {
            System.IO.File.Delete(Path.Combine(streams, "subs.sup"));
            // The new text is 19 bytes, so the size must be read again.
            System.IO.File.WriteAllText(Path.Combine(streams, "audio.ac3"), "a longer audio file");
            editor.UpdateTheFiles();
            Assert.True(Asset("subs.sup").Missing);
            Assert.Equal(19, Asset("audio.ac3").FileSize);
            Assert.Contains("(missing) subs.sup", SampleProject.Texts(editor.treeAssets.Nodes));
            // The tree marks the missing file by name, while the log gives its full path.
            Assert.Contains("Missing: " + Path.Combine(streams, "subs.sup"), editor.logView.Text);
        }

        [Fact]
        public void JavaFilesAndJarsJoinTheJavaTree()
        {
            string java = Directory.CreateDirectory(Path.Combine(dir, "xlet")).FullName;
            System.IO.File.WriteAllText(Path.Combine(java, "Main.java"), "class Main {}");
            System.IO.File.WriteAllText(Path.Combine(java, "00000.jar"), "jar");
            // The java file is grouped under a tree node named after its folder, and the jar goes
            // under node 1.
            editor.AddJavaFolder(java);
            Assert.Equal("xlet", editor.Project.JavaFiles.Single().Folder);
            Assert.Equal(new[] { "00000.jar" }, SampleProject.Texts(editor.treeView1.Nodes[1].Nodes));
            Assert.Equal(new[] { "Main.java" }, SampleProject.Texts(editor.treeView1.Nodes.Cast<TreeNode>().Single(n => n.Text == "xlet").Nodes));
            // Adding the folder takes three undo steps: java files, jars, then the folder node.
            editor.Undo();
            Assert.Empty(editor.Project.JavaFiles);
            editor.Undo();
            Assert.Empty(editor.Project.Jars);
            editor.Undo();
            Assert.Equal(2, editor.treeView1.Nodes.Count);
        }

        [Fact]
        public void TheIGEditorOpensTheAssetOrSaysWhyNot()
        {
            var menu = Asset("menu.ies");
            editor.IGEditorPath = "";
            // An empty editor path gives no process and a log hint.
            Assert.Null(editor.OpenWithIGEditor(menu));
            Assert.Contains("Set the IG editor program", editor.logView.Text);

            // IGEditor.exe must sit next to the test assembly.
            editor.IGEditorPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "IGEditor.exe");
            using (var process = editor.OpenWithIGEditor(menu))
            {
                Assert.Contains(menu.FileName, process.StartInfo.Arguments);
                // Killed so that no editor window outlives the test.
                process.Kill();
            }
            System.IO.File.Delete(menu.FileName);
            // An asset whose file is gone gives no process.
            Assert.Null(editor.OpenWithIGEditor(menu));
        }
    }
}
