using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BDEditor.Project.Clips;
using BDEditor.Project.Index;
using BDEditor.Project.Java;
using BDEditor.UndoRedo;

namespace BDEditor
{
    /// <summary>
    /// The toolbar's steps: saving, undo and redo, and the steps that the undo classes imply and
    /// no named command offers. Handlers 49 to 59 have no step.
    /// </summary>
    public partial class mainForm
    {
        /// <summary>
        /// Saves the project; a new name is asked for when the flag says so or there is none.
        /// </summary>
        public void saveButton_Click(object sender, bool newName)
        {
            // With a name already set and no request for a new one, the project is written without
            // a dialog.
            if (!newName && FileName != null)
            {
                SaveProject(FileName);
                return;
            }
            // The dialog proposes the current name when there is one. Cancel leaves the project
            // unsaved and FileName as it was.
            using (var dialog = new SaveFileDialog { Filter = "BDEditor projects|*.bbproj|All files|*.*", FileName = FileName ?? "" })
                if (dialog.ShowDialog(Owner) == DialogResult.OK)
                    SaveProject(dialog.FileName);
        }

        public void saveAsButton_Click(object sender, EventArgs e)
        {
            // True makes the save dialog open even when the project already has a name.
            saveButton_Click(sender, true);
        }

        /// <summary>
        /// Adds a title, with its box in the schema.
        /// </summary>
        public void addTitleButton_Click(object sender, EventArgs e, Panel schema)
        {
            var title = new IndexTitle();
            // The name is built from the count before the title is added, so with two titles the
            // new one is called "Title 3".
            Place(title, 0, "Title " + (Project.Titles.Count + 1));
            // Project.Titles.Count is read before Do runs, so the index given is the one past the
            // last title.
            Do(new AddTitleAction(this, title, new TreeNode(), Project.Titles.Count));
        }

        public void undoButton_Click(object sender, EventArgs e)
        {
            Undo();
        }

        public void redoButton_Click(object sender, EventArgs e)
        {
            Redo();
        }

        public void addPlayListButton_Click(object sender, EventArgs e)
        {
            AddPlayList();
        }

        public void deleteClipButton_Click(object sender, EventArgs e)
        {
            // On null no step is made.
            var clip = Selected<Clip>(sender, "clip");
            if (clip != null)
                Do(new DelClipAction(this, clip, FindNode(treeClips.Nodes, clip), Project.Clips.IndexOf(clip)));
        }

        /// <summary>
        /// Removes the selected stream (asset) from its clip.
        /// </summary>
        public void removeAssetButton_Click(object sender, EventArgs e)
        {
            var stream = Selected<ClipStream>(sender, "stream of a clip");
            if (stream == null)
                return;
            // First requires the stream to belong to some clip; it throws
            // InvalidOperationException when no clip holds it.
            Clip clip = Project.Clips.First(c => c.Streams.Contains(stream));
            // The step is built before ChangeStreams runs, so its constructor still sees the
            // clip's old streams. The filter keeps every other stream in its order.
            ChangeStreams(new DelAssetClipAction(this, clip, FindNode(treeClips.Nodes, clip)), clip, clip.Streams.Where(s => s != stream));
        }

        /// <summary>
        /// Empties the selected clip of its streams.
        /// </summary>
        public void emptyClipButton_Click(object sender, EventArgs e)
        {
            var clip = Selected<Clip>(sender, "clip");
            if (clip != null)
                ChangeStreams(new EmptyStreamClipAction(this, clip, FindNode(treeClips.Nodes, clip)), clip, new ClipStream[0]);
        }

        /// <summary>
        /// The change is made here and then only recorded, since Record applies nothing. Recording
        /// clears what could be redone.
        /// </summary>
        void ChangeStreams(ClipAssetAction step, Clip clip, IEnumerable<ClipStream> streams)
        {
            // ToList runs the query against the old list before the property is replaced, so the
            // new list holds its own copy of the kept streams.
            clip.Streams = streams.ToList();
            // The clip's node and the clip editor are both rebuilt from the new list.
            ClipToNode(clip, FindNode(treeClips.Nodes, clip));
            ShowClipEditor(clip);
            Record(step);
        }

        public void addBDJObjectButton_Click(object sender, EventArgs e)
        {
            // Takes the lowest free five-digit name. There are Count + 1 candidates and only Count
            // objects, so one is always free and First cannot throw. With 00000.bdjo and
            // 00002.bdjo the new name is 00001.bdjo.
            string fileName = Enumerable.Range(0, Project.JavaObjects.Count + 1).Select(n => n.ToString("00000") + ".bdjo").First(name => Project.JavaObjects.All(j => j.FileName != name));
            var javaObject = new BDJOFile { FileName = fileName };
            Place(javaObject, 6, "BD-J object " + javaObject.FileName);
            Do(new AddJavaObjectAction(this, javaObject, Project.JavaObjects.Count));
        }

        public void deleteBDJObjectButton_Click(object sender, EventArgs e)
        {
            var javaObject = Selected<BDJOFile>(sender, "BD-J object");
            if (javaObject != null)
                Do(new DelJavaObjectAction(this, javaObject, Project.JavaObjects.IndexOf(javaObject)));
        }

        public void deleteJarButton_Click(object sender, EventArgs e)
        {
            var jar = Selected<JavaFile>(sender, "jar");
            // The Java tree tags BD-J objects, jars and Java files alike as JavaFile, so only a
            // member of Project.Jars is deleted. Any other selection warns, and no selection does
            // nothing here.
            if (jar != null && Project.Jars.Contains(jar))
                Do(new DelJarFileAction(this, jar, Project.Jars.IndexOf(jar)));
            else if (jar != null)
                Log(Constants.Log.WARN, "Select a jar first.");
        }

        public void deleteJavaFileButton_Click(object sender, EventArgs e)
        {
            var file = Selected<JavaFile>(sender, "Java file");
            // A JavaFile selected elsewhere in the tree is not in Project.JavaFiles and only
            // warns.
            if (file != null && Project.JavaFiles.Contains(file))
                Do(new DelJavaFileAction(this, file, Project.JavaFiles.IndexOf(file), FindNode(treeView1.Nodes, file)));
            else if (file != null)
                Log(Constants.Log.WARN, "Select a Java file first.");
        }

        /// <summary>
        /// Deletes the selected folder of the Java tree with its files.
        /// </summary>
        public void deleteJavaFolderButton_Click(object sender, EventArgs e)
        {
            TreeNode node = treeView1.SelectedNode;
            // Only folder nodes carry a string Tag. The two header nodes have none, and file nodes
            // carry their JavaFile.
            var folder = node?.Tag as string;
            if (folder == null)
            {
                Log(Constants.Log.WARN, "Select a Java folder first.");
                return;
            }
            // The folder step is built before the files go and the node is emptied. It is done
            // last, after one step per file.
            var step = new DelJavaFolderAction(this, folder, node);
            // ToList fixes the files first, so the steps may change Project.JavaFiles while the
            // loop runs.
            foreach (var file in Project.JavaFiles.Where(f => (f.Folder ?? "") == folder).ToList())
                Do(new DelJavaFileAction(this, file, Project.JavaFiles.IndexOf(file), FindNode(treeView1.Nodes, file)));
            // The folder's node comes back with no file nodes; undoing the file steps gives them.
            node.Nodes.Clear();
            Do(step);
        }

        public void applyCommandsButton_Click(object sender, EventArgs e)
        {
            CompileCommands();
        }

        public void toolStripButton49_Click(object sender, EventArgs e)
        {
            // No step: the toolbar's steps run out at 48, so this handler stays off the toolbar.
        }

        public void toolStripButton50_Click(object sender, EventArgs e)
        {
            // No step: the toolbar's steps run out at 48, so this handler stays off the toolbar.
        }

        public void toolStripButton51_Click(object sender, EventArgs e)
        {
            // No step: the toolbar's steps run out at 48, so this handler stays off the toolbar.
        }

        public void toolStripButton52_Click(object sender, EventArgs e)
        {
            // No step: the toolbar's steps run out at 48, so this handler stays off the toolbar.
        }

        public void toolStripButton53_Click(object sender, EventArgs e)
        {
            // No step: the toolbar's steps run out at 48, so this handler stays off the toolbar.
        }

        public void toolStripButton54_Click(object sender, EventArgs e)
        {
            // No step: the toolbar's steps run out at 48, so this handler stays off the toolbar.
        }

        public void toolStripButton55_Click(object sender, EventArgs e)
        {
            // No step: the toolbar's steps run out at 48, so this handler stays off the toolbar.
        }

        public void toolStripButton56_Click(object sender, EventArgs e)
        {
            // No step: the toolbar's steps run out at 48, so this handler stays off the toolbar.
        }

        public void toolStripButton57_Click(object sender, EventArgs e)
        {
            // No step: the toolbar's steps run out at 48, so this handler stays off the toolbar.
        }

        public void toolStripButton58_Click(object sender, EventArgs e)
        {
            // No step: the toolbar's steps run out at 48, so this handler stays off the toolbar.
        }

        public void toolStripButton59_Click(object sender, EventArgs e)
        {
            // No step: the toolbar's steps run out at 48, so this handler stays off the toolbar.
        }
    }
}
