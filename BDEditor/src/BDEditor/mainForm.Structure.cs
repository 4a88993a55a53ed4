using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using BDEditor.Project;
using BDEditor.Project.Clips;
using BDEditor.Project.Index;
using BDEditor.Project.PlayLists;
using BDEditor.StructureEditor;
using BDEditor.UndoRedo;

namespace BDEditor
{
    /// <summary>
    /// Editing the disc structure: each change is made by its undo step and recorded.
    /// </summary>
    public partial class mainForm
    {
        /// <summary>
        /// Boxes are 120 by 40 (see SetBounds), so columns leave 30 pixels between boxes and rows
        /// leave 60. Row r has its top at 10 + r * 100, so row 2 starts at 210.
        /// </summary>
        const int ColumnWidth = 150;
        const int RowHeight = 100;

        /// <summary>
        /// Asks the user to choose one of the items; returns its index, or -1.
        /// </summary>
        public Func<string, string[], int> Choose;

        /// <summary>
        /// Returns -1 when the dialog is closed without OK, and also when the list is empty,
        /// because nothing can then be selected.
        /// </summary>
        int ChooseFromList(string caption, string[] items)
        {
            using (var dialog = new Form { Text = caption, ClientSize = new Size(320, 260), StartPosition = FormStartPosition.CenterParent, MinimizeBox = false, MaximizeBox = false })
            {
                var list = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
                list.Items.AddRange(items);
                if (items.Length > 0)
                    list.SelectedIndex = 0;
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
                // Setting DialogResult closes the modal dialog, so a double-click acts as OK.
                list.DoubleClick += (s, e) => dialog.DialogResult = DialogResult.OK;
                // Order matters: the control added last is docked first. The button therefore
                // takes the bottom and the list fills what is left.
                dialog.Controls.Add(list);
                dialog.Controls.Add(ok);
                dialog.AcceptButton = ok;
                return dialog.ShowDialog(Owner) == DialogResult.OK ? list.SelectedIndex : -1;
            }
        }

        /// <summary>
        /// Makes the change of the step and records it.
        /// </summary>
        public void Do(UndoRedo.Action action)
        {
            // The change is made before it is recorded, so the history holds only steps that have
            // been done.
            action.Redo();
            Record(action);
        }

        /// <summary>
        /// Shows the element in the grid; it is then the selected element of the commands that
        /// act on one.
        /// </summary>
        public void Select(object element)
        {
            propertyGrid1.SelectedObject = element;
        }

        /// <summary>
        /// The element of the schema box whose context menu was used, else the selected one; with
        /// none of that kind the log view says so.
        /// </summary>
        T Selected<T>(object sender, string what) where T : class
        {
            STPanel box = SchemaBox(sender);
            object element = box != null ? box.BaseElement : propertyGrid1.SelectedObject;
            // With no schema box, a movie object comes from the commands list before the grid.
            if (box == null && typeof(T) == typeof(MovieObject) && SelectedMovieObject != null)
                element = SelectedMovieObject;
            T result = element as T;
            if (result == null)
                Log(Constants.Log.WARN, "Select a " + what + " first.");
            return result;
        }

        /// <summary>
        /// The schema box whose context menu the command came from, if it came from one.
        /// </summary>
        static STPanel SchemaBox(object sender)
        {
            // Null for a menu item outside a context menu, for a null sender, or for a source that
            // is not an STPanel.
            return ((sender as ToolStripItem)?.Owner as ContextMenuStrip)?.SourceControl as STPanel;
        }

        /// <summary>
        /// Depth-first search that compares Tag by reference. Returns null when no node holds the
        /// element.
        /// </summary>
        static TreeNode FindNode(TreeNodeCollection nodes, object tag)
        {
            foreach (TreeNode node in nodes)
            {
                if (node.Tag == tag)
                    return node;
                TreeNode found = FindNode(node.Nodes, tag);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// An add step takes the place of its node from the node's parent, so the node is put
        /// there while the step is made; the step then inserts it.
        /// </summary>
        T Detached<T>(TreeNodeCollection parent, int index, TreeNode node, Func<T> makeStep)
        {
            // The index is clamped to the end of the collection.
            parent.Insert(Math.Min(index, parent.Count), node);
            T step = makeStep();
            // The node is removed again so that the step inserts it only once.
            node.Remove();
            return step;
        }

        /// <summary>
        /// Puts a new element at the end of the given row of the schema and gives it its box.
        /// </summary>
        void Place(VLElement element, int row, string text)
        {
            // Each placed element gets a fresh ID.
            element.ID = Project.GetID();
            element.Top = 10 + row * RowHeight;
            // Goes one column right of the rightmost box whose top is exactly this row's top, or
            // to 10 in an empty row. Example: boxes at 10 and 160 put the new one at 310.
            element.Left = SchemaElements().Where(p => p.Key.Top == element.Top && p.Key != element).Select(p => p.Key.Left + ColumnWidth).DefaultIfEmpty(10).Max();
            element.Panel = AddPanel(new KeyValuePair<VLElement, string>(element, text));
            element.Panel.Visible = false;
        }

        int ChooseClip(string caption)
        {
            // Items read as the five-digit clip ID, a space and the name. The clip ID is returned,
            // not the list position.
            int index = (Choose ?? ChooseFromList)(caption, Project.Clips.Select(c => c.ClipID.ToString("00000") + " " + c.Name).ToArray());
            if (index < 0)
                Log(Constants.Log.WARN, "No clip chosen.");
            return index < 0 ? -1 : Project.Clips[index].ClipID;
        }

        int ChooseMovieObject(string caption)
        {
            // Returns the list position, or -1. The callers log the cancel.
            return (Choose ?? ChooseFromList)(caption, Project.MovieObjects.Select((m, i) => "Movie object " + i).ToArray());
        }

        #region Movie objects

        public void AddMovieObject_Click(object sender, EventArgs e, Panel schema)
        {
            var movieObject = new MovieObject();
            // The count before the add is the new object's index, so the text and the position
            // agree.
            Place(movieObject, 1, "Movie object " + Project.MovieObjects.Count);
            Do(new AddMovieObjectAction(this, movieObject, Project.MovieObjects.Count));
            m_lstMOList.SelectedIndex = Project.MovieObjects.Count - 1;
        }

        public void DeleteSelectedMovieObject(Panel schema)
        {
            // A null sender means no schema box, so the selection decides.
            DeleteMovieObjectBDschema(null, EventArgs.Empty, schema);
        }

        public void DeleteMovieObjectBDschema(object sender, EventArgs e, Panel schema)
        {
            var movieObject = Selected<MovieObject>(sender, "movie object");
            if (movieObject != null)
                Do(new DelMovieObjectAction(this, movieObject, Project.MovieObjects.IndexOf(movieObject)));
        }

        public void GoToCommandsMO_Click(object sender, EventArgs e)
        {
            var movieObject = Selected<MovieObject>(sender, "movie object");
            if (movieObject != null)
                m_lstMOList.SelectedIndex = Project.MovieObjects.IndexOf(movieObject);
        }

        #endregion

        #region Titles

        public void DeleteFromBDSchema_Title(object sender, EventArgs e, Panel schema)
        {
            var title = Selected<IndexTitle>(sender, "title");
            if (title == null)
                return;
            int index = Project.Titles.IndexOf(title);
            // FirstPlay and TopMenu are not in Titles, so they give -1 here and cannot be deleted.
            if (index < 0)
            {
                Log(Constants.Log.WARN, "The first-play and top-menu titles stay.");
                return;
            }
            Do(new DelTitleAction(this, title, FindNode(treeTitles.Nodes, title), index));
        }

        public void ChangeAttachedMOBDSchema_Title(object sender, EventArgs e, Panel schema)
        {
            var title = Selected<IndexTitle>(sender, "title");
            if (title != null)
                LinkTitle(title);
        }

        public void AddMOtoTitleBDSchema_Title(object sender, EventArgs e, Panel schema)
        {
            ChangeAttachedMOBDSchema_Title(sender, e, schema);
        }

        public void changeAttachedObjectForTopMenuToolStripMenuItem_Click(object sender, EventArgs e, Panel schema)
        {
            LinkTitle(Project.TopMenu);
        }

        void LinkTitle(IndexTitle title)
        {
            int movieObject = ChooseMovieObject("Movie object of " + title.Name);
            if (movieObject < 0)
                Log(Constants.Log.WARN, "No movie object chosen.");
            else
                Do(new LinkObjectAction(this, title, movieObject, -1, title == Project.FirstPlay));
        }

        #endregion

        #region Links of movie objects

        /// <summary>
        /// Matches PlayPL, PlayPLatPI and PlayPLatMK in any case, with an optional "(", and takes
        /// the first number as the playlist ID. Example: "PlayPLatPI 3 1" gives 3.
        /// </summary>
        static readonly Regex PlayListCommand = new Regex(@"\bPlayPL(?:atPI|atMK)?\b\s*\(?\s*(\d+)", RegexOptions.IgnoreCase);
        /// <summary>
        /// The number is 1-based: JumpTitle 1 refers to Titles[0].
        /// </summary>
        static readonly Regex TitleCommand = new Regex(@"\b(?:JumpTitle|CallTitle)\b\s*\(?\s*(\d+)", RegexOptions.IgnoreCase);

        /// <summary>
        /// The arrows of the movie object go to the playlists and titles that its commands name.
        /// </summary>
        public void ShowMOCommandsConnections(int movieObject)
        {
            MovieObject mo = Project.MovieObjects.ElementAtOrDefault(movieObject);
            if (mo == null)
                return;
            // Playlists are found by PlayListID, titles by position. A number that matches nothing
            // gives null, which is dropped below; JumpTitle 0 asks for position -1 and also gives
            // null.
            var targets = PlayListCommand.Matches(mo.Commands).Cast<Match>()
                .Select(m => (VLElement)Project.PlayLists.FirstOrDefault(p => p.PlayListID == int.Parse(m.Groups[1].Value)))
                .Concat(TitleCommand.Matches(mo.Commands).Cast<Match>().Select(m => (VLElement)Project.Titles.ElementAtOrDefault(int.Parse(m.Groups[1].Value) - 1)));
            // Distinct leaves one arrow per target, however often the commands name it.
            mo.Connections = targets.Where(t => t != null).Distinct().Select(t => new VLConnection(mo.ID, t.ID)).ToArray();
            // The editor is reloaded when it shows this object.
            if (m_lstMOList.SelectedIndex == movieObject)
                m_lstMOList_SelectedIndexChanged(this, EventArgs.Empty);
            schemaPanel.Invalidate();
        }

        public void attachPlayListOrPlayItemToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The editor text is compiled first, so the command is appended to the latest
            // commands.
            CompileCommands();
            var movieObject = Selected<MovieObject>(sender, "movie object");
            if (movieObject == null)
                return;
            // Each choice is also the command that gets appended, e.g. "PlayPL 4" or "PlayPLatPI 4
            // 0".
            var choices = Project.PlayLists.SelectMany(p => new[] { "PlayPL " + p.PlayListID }
                .Concat(p.PlayItems.Select((item, i) => "PlayPLatPI " + p.PlayListID + " " + i))).ToArray();
            int choice = (Choose ?? ChooseFromList)("Attach a playlist or play item", choices);
            if (choice < 0)
                Log(Constants.Log.WARN, "No playlist chosen.");
            else
                LinkPlayList(movieObject, movieObject.Commands, choices[choice]);
        }

        /// <summary>
        /// The movie object plays a chosen playlist in place of those its commands played.
        /// </summary>
        public void ChangeAttachedPLBDSchema_MovieObject(object sender, EventArgs e, Panel schema)
        {
            CompileCommands();
            var movieObject = Selected<MovieObject>(sender, "movie object");
            if (movieObject == null)
                return;
            int choice = (Choose ?? ChooseFromList)("Attach a playlist", Project.PlayLists.Select(PlayListText).ToArray());
            if (choice < 0)
            {
                Log(Constants.Log.WARN, "No playlist chosen.");
                return;
            }
            // Every line that PlayListCommand matches is removed, including PlayPLatPI and
            // PlayPLatMK lines. Empty commands stay empty.
            string others = string.Join("\n", movieObject.Commands.Split('\n').Where(line => !PlayListCommand.IsMatch(line)));
            LinkPlayList(movieObject, others, "PlayPL " + Project.PlayLists[choice].PlayListID);
        }

        public void CreateAndAttachPLForMovieObject(object sender, EventArgs e, Panel schema)
        {
            CompileCommands();
            var movieObject = Selected<MovieObject>(sender, "movie object");
            if (movieObject == null)
                return;
            // Creating the playlist and linking it are two separate undo steps.
            PlayList playList = AddPlayList();
            LinkPlayList(movieObject, movieObject.Commands, "PlayPL " + playList.PlayListID);
        }

        void LinkPlayList(MovieObject movieObject, string commands, string command)
        {
            // A newline is added only where needed: "" gives "PlayPL 2", "A\n" and "A" both give
            // "A\nPlayPL 2".
            string newCommands = commands.Length == 0 || commands.EndsWith("\n") ? commands + command : commands + "\n" + command;
            Do(new LinkPlayListAction(this, movieObject, Project.MovieObjects.IndexOf(movieObject), newCommands));
        }

        #endregion

        #region Playlists

        /// <summary>
        /// A new playlist, numbered after the last one: empty, or with one play item that plays
        /// the clip.
        /// </summary>
        public PlayList AddPlayList(Clip clip = null)
        {
            // One past the highest ID rather than the count, so IDs stay unique after deletions.
            // Example: IDs 0 and 3 give 4.
            var playList = new PlayList { PlayListID = Project.PlayLists.Count == 0 ? 0 : Project.PlayLists.Max(p => p.PlayListID) + 1 };
            Place(playList, 2, PlayListText(playList));
            if (clip != null)
            {
                // The name is the clip ID in five digits, e.g. 7 gives "00007".
                var playItem = new PlayItem { Name = clip.ClipID.ToString("00000"), ClipID = clip.ClipID };
                Place(playItem, 3, "PlayItem " + playItem.Name);
                // Both the element and its box move under the playlist. Place had put them at the
                // end of row 3.
                playItem.Left = playList.Left;
                playItem.Panel.Left = playList.Panel.Left;
                playList.PlayItems.Add(playItem);
            }
            int index = Project.PlayLists.Count;
            Do(Detached(treePlayLists.Nodes, index, PlayListNode(playList), () => new AddPlayListAction(this, playList, treePlayLists.Nodes[index], index)));
            return playList;
        }

        public void DeletePlayList_BDSchema(object sender, EventArgs e, Panel schema)
        {
            var playList = Selected<PlayList>(sender, "playlist");
            if (playList != null)
                Do(new DelPlayListAction(this, playList, FindNode(treePlayLists.Nodes, playList), Project.PlayLists.IndexOf(playList)));
        }

        public void AddPlayItemToPlayList_BDSchema(object sender, EventArgs e, Panel schema)
        {
            var playList = Selected<PlayList>(sender, "playlist");
            if (playList != null)
                AddPlayItem(playList, playList.PlayItems.Count);
        }

        public void AddPlayItemInPlayItem_BDSchema(object sender, EventArgs e, Panel schema)
        {
            var playItem = Selected<PlayItem>(sender, "play item");
            if (playItem != null)
            {
                PlayList playList = Project.PlayLists.First(p => p.PlayItems.Contains(playItem));
                // The new item goes right after the selected one.
                AddPlayItem(playList, playList.PlayItems.IndexOf(playItem) + 1);
            }
        }

        void AddPlayItem(PlayList playList, int index)
        {
            int clipID = ChooseClip("Clip of the play item");
            if (clipID < 0)
                return;
            var playItem = new PlayItem { Name = clipID.ToString("00000"), ClipID = clipID };
            Place(playItem, 3, "PlayItem " + playItem.Name);
            TreeNode parent = FindNode(treePlayLists.Nodes, playList);
            var node = new TreeNode("PlayItem " + playItem.Name) { Tag = playItem, ImageIndex = 1, SelectedImageIndex = 1 };
            Do(Detached(parent.Nodes, index, node, () => new AddPlayItemAction(this, playList, playItem, node, index)));
        }

        public void DeletePlayItemFromPlayList_BDSchema(object sender, EventArgs e, Panel schema)
        {
            var playItem = Selected<PlayItem>(sender, "play item");
            if (playItem == null)
                return;
            PlayList playList = Project.PlayLists.First(p => p.PlayItems.Contains(playItem));
            Do(new DelPlayItemAction(this, playList, playItem, FindNode(treePlayLists.Nodes, playItem), playList.PlayItems.IndexOf(playItem)));
        }

        public void changeClipAtPlayItem_Click(object sender, EventArgs e, Panel schema)
        {
            var playItem = Selected<PlayItem>(sender, "play item");
            if (playItem == null)
                return;
            int clipID = ChooseClip("Clip of the play item");
            if (clipID < 0)
                return;
            playItem.ClipID = clipID;
            playItem.Name = clipID.ToString("00000");
            Changed = true;
            UpdateTreeTexts();
            UpdatePanels();
            propertyGrid1.Refresh();
        }

        public void changeClipAtPlayItemBDSchema_Click(object sender, EventArgs e, Panel schema)
        {
            changeClipAtPlayItem_Click(sender, e, schema);
        }

        #endregion

        #region Sub paths

        public void AddSubPath_BDSchema(object sender, EventArgs e, Panel schema)
        {
            var playList = Selected<PlayList>(sender, "playlist");
            if (playList == null)
                return;
            // Named by position: the third sub path is "2".
            var subPath = new SubPath { Name = playList.SubPaths.Count.ToString() };
            Place(subPath, 4, "SubPath " + subPath.Name);
            TreeNode parent = FindNode(treePlayLists.Nodes, playList);
            var node = new TreeNode("SubPath " + subPath.Name) { Tag = subPath, ImageIndex = 2, SelectedImageIndex = 2 };
            int index = playList.SubPaths.Count;
            // Under a playlist node the play items come first and the sub paths after them. The
            // tree index is offset by the play item count, while the step's index counts sub paths
            // only.
            Do(Detached(parent.Nodes, playList.PlayItems.Count + index, node, () => new AddSubPathAction(this, playList, playList, subPath, node, index)));
        }

        public void DeleteSubPathFromPlayList_BDSchema(object sender, EventArgs e, Panel schema)
        {
            var subPath = Selected<SubPath>(sender, "sub path");
            if (subPath == null)
                return;
            PlayList playList = Project.PlayLists.First(p => p.SubPaths.Contains(subPath));
            Do(new DelSubPathAction(this, playList, playList, subPath, FindNode(treePlayLists.Nodes, subPath), playList.SubPaths.IndexOf(subPath)));
        }

        public void AddSubPlayItemToSubPath_BDSchema(object sender, EventArgs e, Panel schema)
        {
            object element = SchemaBox(sender)?.BaseElement ?? propertyGrid1.SelectedObject;
            // A selected sub play item stands for the sub path that holds it.
            SubPath subPath = element as SubPath ?? Project.PlayLists.SelectMany(p => p.SubPaths).FirstOrDefault(s => s.Items.Contains(element as SubPlayItem));
            if (subPath == null)
            {
                Log(Constants.Log.WARN, "Select a sub path first.");
                return;
            }
            int clipID = ChooseClip("Clip of the sub play item");
            if (clipID < 0)
                return;
            PlayList playList = Project.PlayLists.First(p => p.SubPaths.Contains(subPath));
            var item = new SubPlayItem { Name = clipID.ToString("00000"), ClipID = clipID };
            Place(item, 5, "SubPlayItem " + item.Name);
            var node = new TreeNode("SubPlayItem " + item.Name) { Tag = item, ImageIndex = 3, SelectedImageIndex = 3 };
            int index = subPath.Items.Count;
            Do(Detached(FindNode(treePlayLists.Nodes, subPath).Nodes, index, node, () => new AddSubPlayItemAction(this, playList, playList, subPath, item, node, index)));
        }

        public void DeleteSubPlayItemPlayList_BDSchema(object sender, EventArgs e, Panel schema)
        {
            var item = Selected<SubPlayItem>(sender, "sub play item");
            if (item == null)
                return;
            SubPath subPath = Project.PlayLists.SelectMany(p => p.SubPaths).First(s => s.Items.Contains(item));
            PlayList playList = Project.PlayLists.First(p => p.SubPaths.Contains(subPath));
            Do(new DelSubPlayItemAction(this, playList, playList, subPath, item, FindNode(treePlayLists.Nodes, item), subPath.Items.IndexOf(item)));
        }

        #endregion

        #region Schema layout

        /// <summary>
        /// Every box in rows by kind: titles, movie objects, playlists with their play items and
        /// sub paths below them, and BD-J objects.
        /// </summary>
        public void AlignStructure(Panel schema, ToolStripStatusLabel status)
        {
            // The step is made before any box moves and is given the new layout in FinishLayout.
            var step = new AlignBDSchemaAction(this);
            AlignRow(new VLElement[] { Project.FirstPlay, Project.TopMenu }.Concat(Project.Titles), 0);
            AlignRow(Project.MovieObjects, 1);
            AlignPlayLists();
            int left = 10;
            foreach (var javaObject in Project.JavaObjects)
                left += javaObject.Align(Project, 10 + 6 * RowHeight, left, 120, 40, ColumnWidth - 120);
            FinishLayout(step);
            status.Text = "Aligned " + schemaPanel.Controls.Count + " boxes";
        }

        public void AlignBDSchema_Title(object sender, EventArgs e, Panel schema)
        {
            var step = new AlignBDSchemaAction(this);
            AlignRow(new VLElement[] { Project.FirstPlay, Project.TopMenu }.Concat(Project.Titles), 0);
            FinishLayout(step);
        }

        public void AlignBDSchema_MovieObject(object sender, EventArgs e, Panel schema)
        {
            var step = new AlignBDSchemaAction(this);
            AlignRow(Project.MovieObjects, 1);
            FinishLayout(step);
        }

        public void AlignBDSchema_PlayList(object sender, EventArgs e, Panel schema)
        {
            var step = new AlignBDSchemaAction(this);
            AlignPlayLists();
            FinishLayout(step);
        }

        public void AlignBDSchema_SubPath(object sender, EventArgs e, Panel schema)
        {
            var step = new AlignBDSchemaAction(this);
            foreach (var playList in Project.PlayLists)
                AlignColumn(playList.SubPaths.SelectMany(WithChildren), playList.Left, 3 + playList.PlayItems.Count);
            FinishLayout(step);
        }

        public void ZoomBigger(Panel schema)
        {
            // 1.25 and 0.8 undo each other, so zooming in and out returns to the same sizes within
            // rounding. Example: a width of 120 becomes 150 and then 120 again.
            Zoom(new ZoomPlusAction(this), 1.25);
        }

        public void ZoomSmaller(Panel schema)
        {
            Zoom(new ZoomMinusAction(this), 0.8);
        }

        void Zoom(AlignBDSchemaAction step, double factor)
        {
            foreach (var element in SchemaElements().Select(p => p.Key))
            {
                // Math.Round rounds halves to even, so 12.5 becomes 12, and repeated zooming can
                // drift by a pixel.
                element.Left = (int)Math.Round(element.Left * factor);
                element.Top = (int)Math.Round(element.Top * factor);
                element.Width = (int)Math.Round(element.Width * factor);
                element.Height = (int)Math.Round(element.Height * factor);
            }
            FinishLayout(step);
        }

        void AlignRow(IEnumerable<VLElement> elements, int row)
        {
            int column = 0;
            foreach (var element in elements)
                SetBounds(element, 10 + ColumnWidth * column++, 10 + row * RowHeight);
        }

        void AlignColumn(IEnumerable<VLElement> elements, int left, int row)
        {
            foreach (var element in elements)
                SetBounds(element, left, 10 + row++ * RowHeight);
        }

        void AlignPlayLists()
        {
            int column = 0;
            foreach (var playList in Project.PlayLists)
            {
                int left = 10 + ColumnWidth * column++;
                AlignColumn(WithChildren(playList), left, 2);
            }
        }

        static void SetBounds(VLElement element, int left, int top)
        {
            element.Left = left;
            element.Top = top;
            element.Width = 120;
            element.Height = 40;
        }

        /// <summary>
        /// Moves the boxes where their elements now stand and records the layout step.
        /// </summary>
        void FinishLayout(AlignBDSchemaAction step)
        {
            UpdatePanels();
            step.AddNew(this);
            Record(step);
            schemaPanel.Invalidate();
        }

        void UpdatePanels()
        {
            UpdatePanelTexts();
            foreach (var panel in schemaPanel.Controls.OfType<STPanel>())
            {
                VLElement element = panel.BaseElement;
                // Element positions stay in schema coordinates. The scroll offset, which is
                // negative when scrolled, is added only to the boxes.
                panel.SetBounds(element.Left + schemaPanel.AutoScrollPosition.X, element.Top + schemaPanel.AutoScrollPosition.Y, element.Width, element.Height);
            }
        }

        #endregion

        /// <summary>
        /// A grid edit shows at once in the trees and the schema; a title's arrow follows its
        /// object.
        /// </summary>
        public void propertyGrid1_PropertyValueChanged(object sender, PropertyValueChangedEventArgs e)
        {
            Changed = true;
            var title = propertyGrid1.SelectedObject as IndexTitle;
            if (title != null)
            {
                bool movieObject = title.ObjectType == ObjectType.MovieObject;
                // ObjectType decides which of the two references receives title.Object. The other
                // one is passed as -1.
                ChangeUpdateObjectRef(movieObject ? title.Object : -1, movieObject ? -1 : title.Object, title, title == Project.FirstPlay, schemaPanel);
            }
            UpdateTreeTexts();
            UpdatePanels();
            schemaPanel.Invalidate();
        }
    }
}
