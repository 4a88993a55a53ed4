using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BDEditor.Project;
using BDEditor.Project.Clips;
using BDEditor.Project.Data;
using BDEditor.Project.Element;
using BDEditor.Project.Java;
using BDEditor.Project.PlayLists;
using BDEditor.UndoRedo;

namespace BDEditor
{
    /// <summary>
    /// Assets (the stream files of the project), the clips made of them, the Java files, and the
    /// options.
    /// </summary>
    public partial class mainForm
    {
        /// <summary>
        /// The kind of asset each file extension holds: a transport stream is muxed, an
        /// elementary stream independent.
        /// </summary>
        static readonly Dictionary<string, ElementType> AssetTypes = new Dictionary<string, ElementType>(StringComparer.OrdinalIgnoreCase)
        {
            { ".m2ts", ElementType.VideoMuxed }, { ".mts", ElementType.VideoMuxed }, { ".ts", ElementType.VideoMuxed },
            { ".264", ElementType.VideoIndep }, { ".h264", ElementType.VideoIndep }, { ".avc", ElementType.VideoIndep },
            { ".265", ElementType.VideoIndep }, { ".h265", ElementType.VideoIndep }, { ".hevc", ElementType.VideoIndep },
            { ".m2v", ElementType.VideoIndep }, { ".mpv", ElementType.VideoIndep }, { ".vc1", ElementType.VideoIndep },
            { ".ac3", ElementType.AudioPriIndep }, { ".eac3", ElementType.AudioPriIndep }, { ".ec3", ElementType.AudioPriIndep },
            { ".dts", ElementType.AudioPriIndep }, { ".dtshd", ElementType.AudioPriIndep }, { ".thd", ElementType.AudioPriIndep },
            { ".mlp", ElementType.AudioPriIndep }, { ".wav", ElementType.AudioPriIndep }, { ".pcm", ElementType.AudioPriIndep },
            { ".sup", ElementType.PESIndep }, { ".pes", ElementType.PESIndep },
            { ".ies", ElementType.IGIndep }, { ".ig", ElementType.IGIndep }
        };

        /// <summary>
        /// This is a per-user file outside the project, so the IG editor path is shared by every
        /// project and is not part of undo or of Changed. It is read once when the form is built.
        /// An absent file leaves the path empty, and OpenWithIGEditor then refuses to start.
        /// </summary>
        static readonly string OptionsFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "BDEditor", "IGEditor.txt");

        /// <summary>
        /// The program that edits interactive-graphics assets, as the options name it.
        /// </summary>
        public string IGEditorPath = File.Exists(OptionsFile) ? File.ReadAllText(OptionsFile).Trim() : "";

        #region Assets and clips

        public void AddAllFileFromFolder()
        {
            using (var dialog = FolderDialog())
                if (dialog.ShowDialog(Owner) == DialogResult.OK)
                    AddAssetsFromFolder(dialog.SelectedPath);
        }

        /// <summary>
        /// A folder dialog that starts in the project's folder.
        /// </summary>
        FolderBrowserDialog FolderDialog()
        {
            // With no project file yet, no starting folder is given. A relative FileName is
            // resolved against the current directory.
            return new FolderBrowserDialog { SelectedPath = FileName != null ? Path.GetDirectoryName(Path.GetFullPath(FileName)) : "" };
        }

        /// <summary>
        /// Every stream file of the folder that the project lacks becomes an asset.
        /// </summary>
        public void AddAssetsFromFolder(string folder)
        {
            // Only the folder's top level is read. Files are taken in ordinal name order, so
            // assets are added in the same order every time.
            foreach (var fileName in Directory.GetFiles(folder).OrderBy(f => f, StringComparer.Ordinal))
            {
                ElementType type;
                // The extension lookup ignores case, so ".M2TS" matches, and the key includes the
                // dot as Path.GetExtension returns it. The duplicate test is exact, case-sensitive
                // string equality, so the same file under another path spelling is added again.
                if (!AssetTypes.TryGetValue(Path.GetExtension(fileName), out type) || Project.Assets.Any(a => a.FileName == fileName))
                    continue;
                // Audio, PES and IG files get their own classes, while both video kinds share
                // BBFile.
                BBFile asset = type == ElementType.AudioPriIndep ? new AudioFile() : type == ElementType.PESIndep ? new LangFile()
                    : type == ElementType.IGIndep ? new IGFile() : new BBFile();
                asset.Type = type;
                asset.FileName = fileName;
                asset.Check();
                Project.Assets.Add(asset);
                Log(Constants.Log.INFO, "Asset " + Path.GetFileName(fileName) + ": " + type);
            }
            // The project is marked changed and the tree rebuilt even when no file was added.
            Changed = true;
            AssetsToTree();
        }

        /// <summary>
        /// The checked assets, or the selected one when none is checked.
        /// </summary>
        List<BBFile> SelectedAssets()
        {
            // Only top-level nodes are looked at. Each Tag must be a BBFile, or the cast throws.
            var assets = treeAssets.Nodes.Cast<TreeNode>().Where(n => n.Checked).Select(n => (BBFile)n.Tag).ToList();
            if (assets.Count == 0 && treeAssets.SelectedNode != null)
                assets.Add((BBFile)treeAssets.SelectedNode.Tag);
            if (assets.Count == 0)
                Log(Constants.Log.WARN, "Select an asset first.");
            return assets;
        }

        public void GenerateClipFromSelectedAssets()
        {
            var assets = SelectedAssets();
            if (assets.Count > 0)
                GenerateClip(assets);
        }

        public void GeneratePlayListFromSelectedAssets(Panel schema)
        {
            var assets = SelectedAssets();
            if (assets.Count > 0)
                AddPlayList(GenerateClip(assets));
        }

        public void GeneratePlayListFromClip_Click(object sender, EventArgs e, Panel schema)
        {
            var clip = Selected<Clip>(sender, "clip");
            if (clip != null)
                AddPlayList(clip);
        }

        /// <summary>
        /// A new clip, numbered after the last one, with a stream per asset.
        /// </summary>
        public Clip GenerateClip(IList<BBFile> assets)
        {
            // ClipID is one above the highest, not the count, so numbers freed by removed clips
            // are not reused: clips 1, 2 and 5 give 6. assets must not be empty, because assets[0]
            // names the clip.
            var clip = new Clip
            {
                ID = Project.GetID(),
                ClipID = Project.Clips.Count == 0 ? 1 : Project.Clips.Max(c => c.ClipID) + 1,
                Name = Path.GetFileNameWithoutExtension(assets[0].FileName)
            };
            var node = new TreeNode();
            ClipToNode(clip, node);
            // This is the count before adding, so the new node goes last.
            int index = Project.Clips.Count;
            // The clip first joins with no streams as one step. Its streams are then set directly
            // and recorded as a second step.
            Do(Detached(treeClips.Nodes, index, node, () => new AddClipAction(this, clip, node, index)));
            var step = new AddAssetClipAction(this, clip, node);
            clip.Streams = assets.Select(a => new ClipStream { Type = a.Type, FileName = a.FileName, FileSize = a.FileSize, FileDate = a.FileDate }).ToList();
            ClipToNode(clip, node);
            Record(step);
            return clip;
        }

        /// <summary>
        /// Records an edit of a stream's times in the clip editor.
        /// </summary>
        public void EditStreamTimes(Clip clip, ClipStream stream, long cut, long offset, long duration)
        {
            Do(new StreamTimeChangeAction(this, stream, clip, cut, offset, duration));
        }

        void clipEditor_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // DisableSetTimeEvent lets code fill the grid without making steps. A negative row
            // index is the header.
            if (DisableSetTimeEvent || e.RowIndex < 0)
                return;
            var clip = (Clip)clipEditor.Tag;
            var row = clipEditor.Rows[e.RowIndex];
            long cut, offset, duration;
            // The non-short-circuit & runs all three parses, so cut, offset and duration are all
            // assigned before the lambda captures them; && would leave them unassigned. Columns 1
            // to 3 hold cut, offset and duration.
            bool valid = long.TryParse(Convert.ToString(row.Cells[1].Value), out cut) & long.TryParse(Convert.ToString(row.Cells[2].Value), out offset)
                & long.TryParse(Convert.ToString(row.Cells[3].Value), out duration);
            System.Action edit = () =>
            {
                if (valid)
                    EditStreamTimes(clip, (ClipStream)row.Tag, cut, offset, duration);
                else
                {
                    Log(Constants.Log.ERROR, "Times are whole numbers of 45 kHz ticks.");
                    ShowClipEditor(clip);
                }
            };
            // BeginInvoke runs the step, or the refill by ShowClipEditor, after the grid finishes
            // handling this change. With no handle yet, it runs at once.
            if (clipEditor.IsHandleCreated)
                clipEditor.BeginInvoke(edit);
            else
                edit();
        }

        /// <summary>
        /// Checks every asset's file again: one that is gone is marked, one that changed gets its
        /// size and date anew.
        /// </summary>
        public void UpdateTheFiles()
        {
            foreach (var asset in Project.Assets)
            {
                // Check returning true means the file changed. Missing is consulted only when
                // Check returns false, and a missing file does not mark the project changed.
                if (asset.Check())
                {
                    Log(Constants.Log.INFO, "Changed: " + asset.FileName);
                    Changed = true;
                }
                else if (asset.Missing)
                    Log(Constants.Log.WARN, "Missing: " + asset.FileName);
            }
            AssetsToTree();
        }

        #endregion

        #region Java

        public void addFolderToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (var dialog = FolderDialog())
                if (dialog.ShowDialog(Owner) == DialogResult.OK)
                    AddJavaFolder(dialog.SelectedPath);
        }

        public void addFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Files go under the selected node's folder when its Tag is a string. Otherwise they
            // go at the root with an empty folder.
            using (var dialog = new OpenFileDialog { Multiselect = true, Filter = "Java files|*.java;*.class;*.jar|All files|*.*" })
                if (dialog.ShowDialog(Owner) == DialogResult.OK)
                    AddJavaFiles(dialog.FileNames, treeView1.SelectedNode?.Tag as string ?? "");
        }

        /// <summary>
        /// The folder joins the Java tree with the Java files and jars in it.
        /// </summary>
        public void AddJavaFolder(string path)
        {
            // Trimming a trailing separator keeps a path ending in one from giving an empty name.
            // Only the folder's name, not its path, becomes the tag and each file's Folder.
            string folder = Path.GetFileName(path.TrimEnd(Path.DirectorySeparatorChar));
            var node = new TreeNode(folder) { Tag = folder };
            Do(Detached(treeView1.Nodes, treeView1.Nodes.Count, node, () => new AddJavaFolderAction(this, folder, node)));
            // The folder is its own step, taken before any of its files. Extensions are compared
            // in lower case, only the top level is read, and files are taken in ordinal order.
            AddJavaFiles(Directory.GetFiles(path).Where(f => new[] { ".java", ".class", ".jar" }.Contains(Path.GetExtension(f).ToLowerInvariant())).OrderBy(f => f, StringComparer.Ordinal).ToArray(), folder);
        }

        /// <summary>
        /// A .jar file is added as a jar, any other as a Java file of the folder.
        /// </summary>
        public void AddJavaFiles(string[] fileNames, string folder)
        {
            foreach (var fileName in fileNames)
            {
                var file = new JavaFile { FileName = fileName, Folder = folder };
                // Each file is its own step, appended at the current end of its list.
                if (Path.GetExtension(fileName).Equals(".jar", StringComparison.OrdinalIgnoreCase))
                    Do(new AddJarFileAction(this, file, Project.Jars.Count));
                else
                    Do(new AddJavaFileAction(this, file, Project.JavaFiles.Count, new TreeNode(Path.GetFileName(fileName))));
            }
        }

        #endregion

        #region Options and the IG editor

        public void ShowOptionsWindow()
        {
            BBProjectSettings settings = Project.Settings;
            var fields = new[]
            {
                new { Label = "Presentation start time", Value = settings.PresentationStartTime.ToString() },
                new { Label = "Copyright holder", Value = settings.CopyrightHolder },
                new { Label = "Country code", Value = settings.CountryCode },
                new { Label = "Recording number", Value = settings.RecordingNumber },
                new { Label = "Recording year", Value = settings.RecordingYear },
                new { Label = "IG editor program", Value = IGEditorPath }
            };
            // The dialog grows with the fields: six rows give 30 × 6 + 40 = 220 pixels.
            using (var dialog = new Form { Text = "Options", ClientSize = new Size(460, 30 * fields.Length + 40), StartPosition = FormStartPosition.CenterParent, FormBorderStyle = FormBorderStyle.FixedDialog })
            {
                var boxes = fields.Select((f, i) =>
                {
                    dialog.Controls.Add(new Label { Text = f.Label, Left = 10, Top = 12 + 30 * i, Width = 150 });
                    var box = new TextBox { Text = f.Value, Left = 165, Top = 10 + 30 * i, Width = 285 };
                    dialog.Controls.Add(box);
                    return box;
                }).ToArray();
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Left = 375, Top = 30 * fields.Length + 8 };
                dialog.Controls.Add(ok);
                dialog.AcceptButton = ok;
                if (dialog.ShowDialog(Owner) != DialogResult.OK)
                    return;
                long start;
                // A start time that is not a whole number keeps the old value. The other fields
                // are taken as typed, and Changed is set even if nothing was edited.
                if (long.TryParse(boxes[0].Text, out start))
                    settings.PresentationStartTime = start;
                settings.CopyrightHolder = boxes[1].Text;
                settings.CountryCode = boxes[2].Text;
                settings.RecordingNumber = boxes[3].Text;
                settings.RecordingYear = boxes[4].Text;
                Changed = true;
                IGEditorPath = boxes[5].Text.Trim();
                // File.WriteAllText does not create folders, so the folder is made first.
                // CreateDirectory does nothing when it already exists.
                Directory.CreateDirectory(Path.GetDirectoryName(OptionsFile));
                File.WriteAllText(OptionsFile, IGEditorPath);
            }
        }

        public void OpenWithIGEditor_Click(object sender, EventArgs e)
        {
            var asset = treeAssets.SelectedNode?.Tag as BBFile;
            // Both independent and muxed IG assets can be opened.
            if (asset == null || (asset.Type != ElementType.IGIndep && asset.Type != ElementType.IGMuxed))
                Log(Constants.Log.WARN, "Select an interactive-graphics asset first.");
            else
                OpenWithIGEditor(asset);
        }

        /// <summary>
        /// Starts the IG editor program on the asset's file; with no program set, or a file that
        /// is gone, the log view says so and nothing starts.
        /// </summary>
        public Process OpenWithIGEditor(BBFile asset)
        {
            // Both refusals return null, so callers must check the result.
            if (IGEditorPath.Length == 0 || !File.Exists(IGEditorPath))
            {
                Log(Constants.Log.ERROR, "Set the IG editor program in the options first.");
                return null;
            }
            if (!File.Exists(asset.FileName))
            {
                Log(Constants.Log.ERROR, "Missing: " + asset.FileName);
                return null;
            }
            // The quotes keep a path with spaces as one argument. Without the shell, the path must
            // name a program itself, not a document.
            return Process.Start(new ProcessStartInfo(IGEditorPath, "\"" + asset.FileName + "\"") { UseShellExecute = false });
        }

        #endregion
    }
}
