using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BDCommands.SyntaxHighlightingTextBox;
using BDEditor.Events;
using BDEditor.Project;
using BDEditor.Project.Clips;
using BDEditor.Project.Element;
using BDEditor.Project.Index;
using BDEditor.Project.Java;
using BDEditor.Project.PlayLists;
using BDEditor.StructureEditor;
using BDEditor.UndoRedo;
using BDEditor.Utils;

namespace BDEditor
{
    /// <summary>
    /// BDEditor's editor: it owns the project, the views that FormDockMain places in its dock
    /// windows, and the undo history. The handlers of FormDockMain forward to its members.
    /// </summary>
    public partial class mainForm
    {
        public readonly Panel schemaPanel = new Panel { AutoScroll = true, BackColor = Color.White, Dock = DockStyle.Fill };
        public readonly TreeView treeAssets = new TreeView { Dock = DockStyle.Fill, HideSelection = false, CheckBoxes = true };
        public readonly TreeView treeClips = new TreeView { Dock = DockStyle.Fill, HideSelection = false };
        public readonly TreeView treePlayLists = new TreeView { Dock = DockStyle.Fill, HideSelection = false };
        public readonly TreeView treeView1 = new TreeView { Dock = DockStyle.Fill, HideSelection = false };
        public readonly TreeView treeTitles = new TreeView { Dock = DockStyle.Fill, HideSelection = false };
        public readonly ListBox m_lstMOList = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
        public readonly SyntaxHighlightingTextBox syntaxHighlightingTextBox1 = new SyntaxHighlightingTextBox { Dock = DockStyle.Fill, AcceptsTab = true };
        public readonly DataGridView clipEditor = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false };
        public readonly PropertyGrid propertyGrid1 = new PropertyGrid { Dock = DockStyle.Fill, PropertySort = PropertySort.NoSort };
        public readonly RichTextBox logView = new RichTextBox { Dock = DockStyle.Fill, ReadOnly = true, BackColor = Color.White };
        public readonly ListBox historyList = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };

        /// <summary>
        /// The context menu of the schema's boxes, by the kind of their element.
        /// </summary>
        public readonly Dictionary<ElementType, ContextMenuStrip> SchemaMenus = new Dictionary<ElementType, ContextMenuStrip>();

        /// <summary>
        /// The window that the editor's dialogs open over.
        /// </summary>
        public IWin32Window Owner;

        /// <summary>
        /// Set while the commands editor is being loaded, so that the load records no step.
        /// </summary>
        public bool DisableSyntaxEvents;

        /// <summary>
        /// Set while the clip editor is being loaded, so that the load records no step.
        /// </summary>
        public bool DisableSetTimeEvent;

        public event OnLogOutputEvent LogOutput;

        /// <summary>
        /// Asks whether a changed project is saved before the window closes.
        /// </summary>
        public Func<DialogResult> AskSaveChanges = () => MessageBox.Show("The project has changed. Save it?", "BDEditor", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);

        /// <summary>
        /// The newest step is at index 0. Record and Redo insert there and Undo takes from there,
        /// so the history list shows the newest first.
        /// </summary>
        readonly List<UndoRedo.Action> undoList = new List<UndoRedo.Action>();
        /// <summary>
        /// The top is the step undone last; any new Record empties it.
        /// </summary>
        readonly Stack<UndoRedo.Action> redoStack = new Stack<UndoRedo.Action>();

        public mainForm()
        {
            // The playlist nodes use image indices 1 to 5 (play item, sub path, sub play item,
            // mark, user operations), so the list needs six images.
            var images = new ImageList();
            for (int i = 0; i < 6; i++)
                images.Images.Add(new Bitmap(16, 16));
            treePlayLists.ImageList = images;
            foreach (var column in new[] { "Stream", "Cut", "Offset", "Duration" })
                clipEditor.Columns.Add(column, column);
            // Only Cut, Offset and Duration are edited; the Stream column shows the file name.
            clipEditor.Columns[0].ReadOnly = true;
            schemaPanel.Paint += schemaPanel_Paint;
            m_lstMOList.SelectedIndexChanged += (s, e) => Select(SelectedMovieObject);
            // Every tree's selection goes to Select with the node's Tag, which is null for the
            // Java tree's two header nodes.
            foreach (var tree in new[] { treeAssets, treeClips, treePlayLists, treeView1, treeTitles })
                tree.AfterSelect += (s, e) => Select(e.Node.Tag);
            LogOutput += WriteLog;
            syntaxHighlightingTextBox1.TextChanged += syntaxHighlightingTextBox1_TextChanged;
            clipEditor.CellValueChanged += clipEditor_CellValueChanged;
            // This handler is added after the shared one, so it runs after Select. Stream nodes do
            // not reload the clip editor.
            treeClips.AfterSelect += (s, e) =>
            {
                if (e.Node.Tag is Clip)
                    ShowClipEditor((Clip)e.Node.Tag);
            };
            // Only the undo list is listed; redo steps do not show.
            HistoryChanged += (s, e) =>
            {
                historyList.Items.Clear();
                historyList.Items.AddRange(undoList.Select(a => (object)a.GetText()).ToArray());
            };
            // The handlers are wired first because ShowProject raises HistoryChanged and fills
            // every view.
            ShowProject(new BBProject(), null);
        }

        public BBProject Project { get; private set; }

        public string FileName { get; private set; }

        /// <summary>
        /// Whether the project changed since it was opened or saved.
        /// </summary>
        public bool Changed { get; set; }

        public MovieObject SelectedMovieObject
        {
            // The list has one item per movie object in project order (MOtoList), so the list
            // index is the project index.
            get { return m_lstMOList.SelectedIndex >= 0 ? Project.MovieObjects[m_lstMOList.SelectedIndex] : null; }
        }

        #region History

        public bool CanUndo { get { return undoList.Count > 0; } }

        public bool CanRedo { get { return redoStack.Count > 0; } }

        public event EventHandler HistoryChanged;

        /// <summary>
        /// Records a step whose change is made; a new step clears what could be redone.
        /// </summary>
        public void Record(UndoRedo.Action action)
        {
            undoList.Insert(0, action);
            redoStack.Clear();
            Changed = true;
            HistoryChanged?.Invoke(this, EventArgs.Empty);
        }

        public string UndoText { get { return CanUndo ? undoList[0].GetText() : ""; } }

        public string RedoText { get { return CanRedo ? redoStack.Peek().GetText() : ""; } }

        public bool Undo()
        {
            if (!CanUndo)
                return false;
            // The step moves to the redo stack before its Undo runs and stays there whatever Undo
            // returns. Changed becomes true even when the undo returns to the saved state.
            var action = undoList[0];
            undoList.RemoveAt(0);
            redoStack.Push(action);
            Changed = true;
            walkingHistory = true;
            bool done = action.Undo();
            walkingHistory = false;
            HistoryChanged?.Invoke(this, EventArgs.Empty);
            return done;
        }

        public bool Redo()
        {
            if (!CanRedo)
                return false;
            var action = redoStack.Pop();
            undoList.Insert(0, action);
            Changed = true;
            walkingHistory = true;
            bool done = action.Redo();
            walkingHistory = false;
            HistoryChanged?.Invoke(this, EventArgs.Empty);
            return done;
        }

        #endregion

        #region Open, save, close

        /// <summary>
        /// File > Open project: a name that does not exist yet starts an empty project that is
        /// saved under it.
        /// </summary>
        public void openEasyBDProProject(object sender, EventArgs e, Panel schema, ToolStripStatusLabel status)
        {
            using (var dialog = new OpenFileDialog { Filter = "BDEditor projects|*.bbproj;*.xml|All files|*.*", CheckFileExists = false })
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                    return;
                try
                {
                    // False means the user cancelled the save question; the status text then
                    // stays.
                    if (OpenProject(dialog.FileName))
                        status.Text = Path.GetFileName(dialog.FileName);
                }
                catch (Exception ex)
                {
                    // The load threw before the new project was shown, so the old one stays open.
                    Log(Constants.Log.ERROR, "Not a project: " + dialog.FileName + " (" + ex.Message + ")");
                    MessageBox.Show("Not a project: " + dialog.FileName, "BDEditor", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// A changed project is saved or not first, as the user answers; Cancel keeps it open and
        /// returns false. A file that cannot be read as a project throws, and the open project stays.
        /// </summary>
        public bool OpenProject(string fileName)
        {
            // This runs before the load, so a changed project may already be saved when the new
            // file then proves unreadable.
            if (!SaveChanges())
                return false;
            // A missing file gives an empty project under that name; nothing is written until a
            // save.
            BBProject project = File.Exists(fileName) ? BBProject.Load(fileName) : new BBProject();
            ShowProject(project, fileName);
            Log(Constants.Log.INFO, "Opened " + fileName);
            return true;
        }

        public void SaveProject(string fileName)
        {
            CompileCommands();
            Project.Save(fileName);
            // Set only after Save returns, so a failed write keeps the old name and the changed
            // flag.
            FileName = fileName;
            Changed = false;
            Log(Constants.Log.INFO, "Saved " + fileName);
        }

        /// <summary>
        /// Cancel keeps the window open.
        /// </summary>
        public void FormClosing(object sender, FormClosingEventArgs e)
        {
            e.Cancel = !SaveChanges();
        }

        /// <summary>
        /// A changed project is saved or not, as the user answers; false on Cancel.
        /// </summary>
        bool SaveChanges()
        {
            if (!Changed)
                return true;
            switch (AskSaveChanges())
            {
                case DialogResult.Yes:
                    // With no name yet the user picks one. Cancelling that dialog cancels the
                    // close or open too.
                    if (FileName == null)
                    {
                        using (var dialog = new SaveFileDialog { Filter = "BDEditor projects|*.bbproj|All files|*.*" })
                        {
                            if (dialog.ShowDialog() != DialogResult.OK)
                                return false;
                            FileName = dialog.FileName;
                        }
                    }
                    SaveProject(FileName);
                    return true;
                case DialogResult.Cancel:
                    return false;
            }
            // No, and any other answer, drops the changes.
            return true;
        }

        void ShowProject(BBProject project, string fileName)
        {
            Project = project;
            FileName = fileName;
            editedMovieObject = null;
            // The steps refer to the old project's elements and nodes, so the history goes with
            // it.
            undoList.Clear();
            redoStack.Clear();
            Changed = false;
            RefreshAll();
            m_lstMOList_SelectedIndexChanged(this, EventArgs.Empty);
            HistoryChanged?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region Views

        /// <summary>
        /// Shows the project in every view.
        /// </summary>
        public void RefreshAll()
        {
            RefreshTrees();
            BuildSchema();
            ClearClipEditor();
            propertyGrid1.SelectedObject = null;
        }

        /// <summary>
        /// Shows the project in the trees and the movie object list.
        /// </summary>
        public void RefreshTrees()
        {
            RefreshTitlesTree();
            MOtoList();
            PlayListsToTree();
            ClipsToTree();
            AssetsToTree();
            MetaToTree();
        }

        public void RefreshTitlesTree()
        {
            treeTitles.BeginUpdate();
            treeTitles.Nodes.Clear();
            // First play and top menu are always the first two nodes; the titles follow, numbered
            // from 1.
            treeTitles.Nodes.Add(new TreeNode(Project.FirstPlay.Name) { Tag = Project.FirstPlay });
            treeTitles.Nodes.Add(new TreeNode(Project.TopMenu.Name) { Tag = Project.TopMenu });
            for (int i = 0; i < Project.Titles.Count; i++)
                treeTitles.Nodes.Add(new TreeNode(TitleText(i)) { Tag = Project.Titles[i] });
            treeTitles.EndUpdate();
        }

        public void MOtoList()
        {
            // Items.Clear drops the selection, so the index is kept and put back while still in
            // range. A list that shrank below it ends with nothing selected.
            int selected = m_lstMOList.SelectedIndex;
            m_lstMOList.BeginUpdate();
            m_lstMOList.Items.Clear();
            for (int i = 0; i < Project.MovieObjects.Count; i++)
                m_lstMOList.Items.Add("Movie object " + i);
            m_lstMOList.EndUpdate();
            if (selected < m_lstMOList.Items.Count)
                m_lstMOList.SelectedIndex = selected;
        }

        public void PlayListsToTree()
        {
            treePlayLists.BeginUpdate();
            treePlayLists.Nodes.Clear();
            foreach (var playList in Project.PlayLists)
            {
                TreeNode node = PlayListNode(playList);
                node.Nodes.Add(new TreeNode("操作列表") { Tag = playList.UserOperations, ImageIndex = 5, SelectedImageIndex = 5 });
                treePlayLists.Nodes.Add(node);
            }
            treePlayLists.EndUpdate();
        }

        public TreeNode PlayListNode(PlayList playList)
        {
            var node = new TreeNode(PlayListText(playList)) { Tag = playList };
            foreach (var playItem in playList.PlayItems)
                node.Nodes.Add(new TreeNode("PlayItem " + playItem.Name) { Tag = playItem, ImageIndex = 1, SelectedImageIndex = 1 });
            foreach (var subPath in playList.SubPaths)
            {
                var subPathNode = new TreeNode("SubPath " + subPath.Name) { Tag = subPath, ImageIndex = 2, SelectedImageIndex = 2 };
                foreach (var item in subPath.Items)
                    subPathNode.Nodes.Add(new TreeNode("SubPlayItem " + item.Name) { Tag = item, ImageIndex = 3, SelectedImageIndex = 3 });
                node.Nodes.Add(subPathNode);
            }
            foreach (var mark in playList.Marks)
                node.Nodes.Add(MarkNode(mark));
            return node;
        }

        public TreeNode MarkNode(PlayMark mark)
        {
            return new TreeNode(MarkText(mark)) { Tag = mark, ImageIndex = 4, SelectedImageIndex = 4 };
        }

        static string MarkText(PlayMark mark)
        {
            return "Mark " + FormatTime(mark.Time);
        }

        public void ClipsToTree()
        {
            treeClips.BeginUpdate();
            treeClips.Nodes.Clear();
            foreach (var clip in Project.Clips)
            {
                var node = new TreeNode();
                ClipToNode(clip, node);
                treeClips.Nodes.Add(node);
            }
            treeClips.EndUpdate();
        }

        /// <summary>
        /// Shows the clip and its streams in the node.
        /// </summary>
        public void ClipToNode(Clip clip, TreeNode node)
        {
            node.Text = ClipText(clip);
            node.Tag = clip;
            node.Nodes.Clear();
            foreach (var stream in clip.Streams)
                node.Nodes.Add(new TreeNode(Path.GetFileName(stream.FileName)) { Tag = stream });
        }

        static string ClipText(Clip clip)
        {
            // Clip ID 12 named Intro shows as "00012 Intro".
            return clip.ClipID.ToString("00000") + " " + clip.Name;
        }

        public void AssetsToTree()
        {
            treeAssets.BeginUpdate();
            treeAssets.Nodes.Clear();
            foreach (var asset in Project.Assets)
                treeAssets.Nodes.Add(new TreeNode(AssetText(asset))
                {
                    Tag = asset,
                    ForeColor = asset.Missing ? Color.Red : treeAssets.ForeColor
                });
            treeAssets.EndUpdate();
        }

        static string AssetText(BBFile asset)
        {
            return (asset.Missing ? "(missing) " : "") + Path.GetFileName(asset.FileName);
        }

        /// <summary>
        /// The Java tree: the BD-J objects, the jars, and the Java files under their folders; a file
        /// with no folder at the top.
        /// </summary>
        public void MetaToTree()
        {
            treeView1.BeginUpdate();
            treeView1.Nodes.Clear();
            // The two header nodes are always at indices 0 and 1; FillJavaNode and the folder
            // search rely on that.
            treeView1.Nodes.Add(new TreeNode("BD-J objects"));
            treeView1.Nodes.Add(new TreeNode("Jars"));
            BDJOtoList();
            JarToList();
            foreach (var file in Project.JavaFiles)
            {
                TreeNodeCollection parent = treeView1.Nodes;
                // A null or empty Folder puts the file at the top level.
                if (!string.IsNullOrEmpty(file.Folder))
                {
                    // Skip(2) passes over the header nodes. A folder node is made the first time a
                    // file names it.
                    TreeNode folder = treeView1.Nodes.Cast<TreeNode>().Skip(2).FirstOrDefault(n => n.Tag as string == file.Folder);
                    if (folder == null)
                        treeView1.Nodes.Add(folder = new TreeNode(file.Folder) { Tag = file.Folder });
                    parent = folder.Nodes;
                }
                parent.Add(new TreeNode(Path.GetFileName(file.FileName)) { Tag = file });
            }
            treeView1.EndUpdate();
        }

        public void BDJOtoList()
        {
            FillJavaNode(0, Project.JavaObjects);
        }

        public void JarToList()
        {
            FillJavaNode(1, Project.Jars);
        }

        void FillJavaNode(int index, IEnumerable<JavaFile> files)
        {
            // The headers exist only after MetaToTree; before that this does nothing.
            if (treeView1.Nodes.Count <= index)
                return;
            TreeNode node = treeView1.Nodes[index];
            node.Nodes.Clear();
            foreach (var file in files)
                node.Nodes.Add(new TreeNode(Path.GetFileName(file.FileName)) { Tag = file });
        }

        /// <summary>
        /// The schema: a box for each title, movie object, playlist with its items and sub paths,
        /// and BD-J object, where its element's bounds say.
        /// </summary>
        public void BuildSchema()
        {
            schemaPanel.SuspendLayout();
            // ToList comes first because disposing a control removes it from Controls, which would
            // change the collection being walked.
            foreach (var panel in schemaPanel.Controls.OfType<STPanel>().ToList())
                panel.Dispose();
            foreach (var element in SchemaElements())
                AddPanel(element);
            schemaPanel.ResumeLayout();
            schemaPanel.Invalidate();
        }

        /// <summary>
        /// Every element that has a box, each with the text of its box.
        /// </summary>
        public IEnumerable<KeyValuePair<VLElement, string>> SchemaElements()
        {
            // Each element must come once. UpdateTreeTexts builds a dictionary from these keys and
            // would throw on a repeat.
            yield return Pair(Project.FirstPlay, Project.FirstPlay.Name);
            yield return Pair(Project.TopMenu, Project.TopMenu.Name);
            for (int i = 0; i < Project.Titles.Count; i++)
                yield return Pair(Project.Titles[i], TitleText(i));
            for (int i = 0; i < Project.MovieObjects.Count; i++)
                yield return Pair(Project.MovieObjects[i], "Movie object " + i);
            foreach (var playList in Project.PlayLists)
            {
                yield return Pair(playList, PlayListText(playList));
                foreach (var playItem in playList.PlayItems)
                    yield return Pair(playItem, "PlayItem " + playItem.Name);
                foreach (var subPath in playList.SubPaths)
                {
                    yield return Pair(subPath, "SubPath " + subPath.Name);
                    foreach (var item in subPath.Items)
                        yield return Pair(item, "SubPlayItem " + item.Name);
                }
            }
            foreach (var javaObject in Project.JavaObjects)
                yield return Pair(javaObject, "BD-J object " + Path.GetFileName(javaObject.FileName));
        }

        /// <summary>
        /// Each box shows the text of its element.
        /// </summary>
        void UpdatePanelTexts()
        {
            foreach (var element in SchemaElements())
                if (element.Key.Panel != null && element.Key.Panel.Text != element.Value)
                    element.Key.Panel.Text = element.Value;
        }

        /// <summary>
        /// The nodes of the trees show the texts of their elements. No node is made or dropped, so
        /// the nodes that recorded steps hold stay in the trees.
        /// </summary>
        public void UpdateTreeTexts()
        {
            // Keys from SchemaElements must be distinct for ToDictionary. The later entries use
            // the indexer, which adds or overwrites.
            var texts = SchemaElements().ToDictionary(p => (object)p.Key, p => p.Value);
            foreach (var clip in Project.Clips)
                texts[clip] = ClipText(clip);
            foreach (var mark in Project.PlayLists.SelectMany(p => p.Marks))
                texts[mark] = MarkText(mark);
            foreach (var asset in Project.Assets)
                texts[asset] = AssetText(asset);
            foreach (var stream in Project.Clips.SelectMany(c => c.Streams))
                texts[stream] = Path.GetFileName(stream.FileName);
            foreach (var file in Project.JavaObjects.Concat<JavaFile>(Project.Jars).Concat(Project.JavaFiles))
                texts[file] = Path.GetFileName(file.FileName);
            foreach (var tree in new[] { treeAssets, treeClips, treePlayLists, treeView1, treeTitles })
                UpdateNodeTexts(tree.Nodes, texts);
        }

        static void UpdateNodeTexts(TreeNodeCollection nodes, Dictionary<object, string> texts)
        {
            foreach (TreeNode node in nodes)
            {
                string text;
                // Nodes with no Tag, or with a Tag not in the map, keep their text. The header
                // nodes and a playlist's user operations node are of this kind.
                if (node.Tag != null && texts.TryGetValue(node.Tag, out text) && node.Text != text)
                    node.Text = text;
                UpdateNodeTexts(node.Nodes, texts);
            }
        }

        /// <summary>
        /// Puts the boxes of the element and of its children (a playlist's play items and sub
        /// paths, a sub path's items) on the schema, or takes them off it, and redraws the arrows.
        /// </summary>
        public void ShowBoxes(VLElement element, bool shown)
        {
            foreach (var box in WithChildren(element).Select(e => e.Panel).Where(b => b != null))
            {
                // A null Parent takes the box out of the schema without disposing it, so it can be
                // put back. The element still holds it in Panel.
                box.Parent = shown ? schemaPanel : null;
                box.Visible = shown;
            }
            schemaPanel.Invalidate();
        }

        /// <summary>
        /// The element and then its children in schema order: a playlist's play items, then each
        /// sub path followed by its items.
        /// </summary>
        static IEnumerable<VLElement> WithChildren(VLElement element)
        {
            var playList = element as PlayList;
            var subPath = element as SubPath;
            var children = playList != null ? playList.PlayItems.Cast<VLElement>().Concat(playList.SubPaths.SelectMany(WithChildren))
                : subPath != null ? subPath.Items.Cast<VLElement>() : Enumerable.Empty<VLElement>();
            return new[] { element }.Concat(children);
        }

        static KeyValuePair<VLElement, string> Pair(VLElement element, string text)
        {
            return new KeyValuePair<VLElement, string>(element, text);
        }

        public STPanel AddPanel(KeyValuePair<VLElement, string> element)
        {
            // ID 0 means no ID yet. The paint looks boxes up by ID.
            if (element.Key.ID == 0)
                element.Key.ID = Project.GetID();
            var panel = new STPanel(element.Key, element.Value);
            // Bounds are in schema coordinates. AutoScrollPosition is negative when scrolled, so
            // with Left 300 and the panel scrolled 100 to the right the box sits at x 200.
            panel.Location = new Point(element.Key.Left + schemaPanel.AutoScrollPosition.X, element.Key.Top + schemaPanel.AutoScrollPosition.Y);
            ContextMenuStrip menu;
            if (SchemaMenus.TryGetValue(element.Key.Type, out menu))
                panel.ContextMenuStrip = menu;
            panel.OnSelect += p => Select(p.BaseElement);
            // The box has already moved when this fires, so the step is only recorded, with the
            // drag's start positions.
            panel.OnMoved += p => Record(new MoveElementSchemaAction(this, p, p.DragStartLocation.X, p.DragStartLocation.Y, p.DragStartBaseLocation.X, p.DragStartBaseLocation.Y));
            panel.Move += (s, e) => schemaPanel.Invalidate();
            schemaPanel.Controls.Add(panel);
            return panel;
        }

        /// <summary>
        /// Draws the arrows: a playlist's to its play items and sub paths, a sub path's to its
        /// items, and each element's Connections. The boxes' texts follow their elements.
        /// </summary>
        void schemaPanel_Paint(object sender, PaintEventArgs e)
        {
            UpdatePanelTexts();
            var arrows = Project.PlayLists.SelectMany(p => p.PlayItems.Cast<VLElement>().Concat(p.SubPaths).Select(c => new { From = (VLElement)p, To = c }))
                .Concat(Project.PlayLists.SelectMany(p => p.SubPaths).SelectMany(s => s.Items.Select(i => new { From = (VLElement)s, To = (VLElement)i })));
            // Only visible boxes are taken, keyed by element ID. Two visible boxes with one ID
            // would make ToDictionary throw.
            var panels = schemaPanel.Controls.OfType<STPanel>().Where(p => p.Visible).ToDictionary(p => p.BaseElement.ID);
            // A connection to an ID with no visible box gets a null target and is skipped below.
            arrows = arrows.Concat(panels.Values.SelectMany(p => p.BaseElement.Connections.Select(c => new { From = p.BaseElement, To = panels.ContainsKey(c.ToID) ? panels[c.ToID].BaseElement : null })));
            using (var pen = new Pen(Color.SteelBlue, 1.5f))
            {
                foreach (var arrow in arrows)
                {
                    STPanel from, to;
                    if (arrow.To == null || !panels.TryGetValue(arrow.From.ID, out from) || !panels.TryGetValue(arrow.To.ID, out to))
                        continue;
                    // Each arrow runs from the bottom centre of one box to the top centre of the
                    // other. Left 100 and Width 80 give x 140.
                    var start = new PointF(from.Left + from.Width / 2f, from.Bottom);
                    var end = new PointF(to.Left + to.Width / 2f, to.Top);
                    DrawUtils.DrawArrow(e.Graphics, pen, start, end, 8, false, true);
                }
            }
        }

        string TitleText(int index)
        {
            string name = Project.Titles[index].Name;
            // Index 0 with name Intro gives "Title 1 Intro"; an empty name gives "Title 1".
            return "Title " + (index + 1) + (string.IsNullOrEmpty(name) ? "" : " " + name);
        }

        static string PlayListText(PlayList playList)
        {
            // PlayListID 5 with no name gives "PlayList 00005".
            return "PlayList " + playList.PlayListID.ToString("00000") + (string.IsNullOrEmpty(playList.Name) ? "" : " " + playList.Name);
        }

        public void ClearClipEditor()
        {
            DisableSetTimeEvent = true;
            clipEditor.Rows.Clear();
            clipEditor.Tag = null;
            DisableSetTimeEvent = false;
        }

        public void ShowClipEditor(Clip clip)
        {
            DisableSetTimeEvent = true;
            clipEditor.Rows.Clear();
            clipEditor.Tag = clip;
            foreach (var stream in clip.Streams)
                clipEditor.Rows[clipEditor.Rows.Add(Path.GetFileName(stream.FileName), stream.Cut.ToString(), stream.Offset.ToString(), stream.DurationPTS.ToString())].Tag = stream;
            DisableSetTimeEvent = false;
        }

        /// <summary>
        /// Writes a line of the log view in the colour of its kind (Constants.Log).
        /// </summary>
        public void Log(int kind, string text)
        {
            Color color = kind == Constants.Log.ERROR ? Color.Red : kind == Constants.Log.WARN ? Color.DarkOrange : kind == Constants.Log.CORR ? Color.Green : Color.Black;
            // Only errors are bold, and every kind but INFO is passed as always shown.
            LogOutput?.Invoke(kind, text, color.R, color.G, color.B, kind == Constants.Log.ERROR, kind != Constants.Log.INFO);
        }

        void WriteLog(int messageID, string messageString, int colorR, int colorG, int colorB, bool bold, bool showAllways)
        {
            // The caret goes to the end first, so the colour applies to the appended line only.
            logView.SelectionStart = logView.TextLength;
            logView.SelectionColor = Color.FromArgb(colorR, colorG, colorB);
            logView.AppendText(messageString + "\n");
        }

        #endregion

        #region Project changes the undo steps make

        public void InsertTitle(IndexTitle title, int index)
        {
            // Math.Min clamps the index: with three titles, index 5 appends at index 3 instead of
            // throwing. The other Insert methods do the same.
            Project.Titles.Insert(Math.Min(index, Project.Titles.Count), title);
        }

        /// <summary>
        /// Titles are numbered from 1.
        /// </summary>
        public void DeleteTitle(int number)
        {
            // Number 1 is index 0; 0 or a number past the count throws
            // ArgumentOutOfRangeException.
            Project.Titles.RemoveAt(number - 1);
        }

        public void InsertMovieObject(MovieObject movieObject, int index)
        {
            Project.MovieObjects.Insert(Math.Min(index, Project.MovieObjects.Count), movieObject);
        }

        public void DeleteMovieObject(int index)
        {
            // Unlike DeleteTitle, the index counts from 0.
            Project.MovieObjects.RemoveAt(index);
        }

        public void InsertPlayList(PlayList playList, int index)
        {
            Project.PlayLists.Insert(Math.Min(index, Project.PlayLists.Count), playList);
        }

        public void DeletePlayList(int playListID)
        {
            // Every playlist with that ID goes; finding none is not an error.
            Project.PlayLists.RemoveAll(p => p.PlayListID == playListID);
        }

        public void InsertPlayItem(PlayList playList, PlayItem playItem, int index)
        {
            playList.PlayItems.Insert(Math.Min(index, playList.PlayItems.Count), playItem);
        }

        public void DeletePlayItem(PlayList playList, PlayItem playItem)
        {
            // Removes the first equal item; nothing happens when it is not there.
            playList.PlayItems.Remove(playItem);
        }

        public void InsertClip(Clip clip, int index)
        {
            Project.Clips.Insert(Math.Min(index, Project.Clips.Count), clip);
        }

        /// <summary>
        /// Removes the clip whose element ID is given.
        /// </summary>
        public void DeleteClip(long id)
        {
            // This is the element ID, not ClipID.
            Project.Clips.RemoveAll(c => c.ID == id);
        }

        public void InsertJavaObject(BDJOFile javaObject, int index)
        {
            Project.JavaObjects.Insert(Math.Min(index, Project.JavaObjects.Count), javaObject);
        }

        public void DeleteBDJO(int index)
        {
            Project.JavaObjects.RemoveAt(index);
        }

        public void InsertJar(JavaFile jar, int index)
        {
            Project.Jars.Insert(Math.Min(index, Project.Jars.Count), jar);
        }

        public void DeleteJar(int index)
        {
            Project.Jars.RemoveAt(index);
        }

        public void InsertJavaFile(JavaFile file, int index)
        {
            Project.JavaFiles.Insert(Math.Min(index, Project.JavaFiles.Count), file);
        }

        public void DeleteJavaFile(int index)
        {
            Project.JavaFiles.RemoveAt(index);
        }

        /// <summary>
        /// The title plays the movie object movieObject, or the BD-J object javaObject when
        /// movieObject is -1; its arrow in the schema follows.
        /// </summary>
        public void ChangeUpdateObjectRef(int movieObject, int javaObject, IndexTitle title, bool firstPlay, Panel schema)
        {
            // With both indices -1, the ObjectType is kept and Object is set to -1 with no arrow.
            // With (-1, 2) the title plays BD-J object 2.
            if (movieObject >= 0 || javaObject >= 0)
                title.ObjectType = movieObject >= 0 ? ObjectType.MovieObject : ObjectType.JavaObject;
            title.Object = movieObject >= 0 ? movieObject : javaObject;
            // ElementAtOrDefault gives null for an index out of range, and then the title has no
            // connection.
            VLElement target = movieObject >= 0
                ? (VLElement)Project.MovieObjects.ElementAtOrDefault(movieObject)
                : Project.JavaObjects.ElementAtOrDefault(javaObject);
            // The connections are replaced, so a title has at most one.
            title.Connections = target == null ? new VLConnection[0] : new[] { new VLConnection(title.ID, target.ID) };
            schema.Invalidate();
            propertyGrid1.Refresh();
        }

        #endregion
    }
}
