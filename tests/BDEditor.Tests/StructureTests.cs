using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BDEditor.Project;
using BDEditor.Project.Index;
using BDEditor.Project.PlayLists;
using Xunit;

namespace BDEditor.Tests
{
    /// <summary>
    /// The disc-structure commands, each through mainForm as FormDockMain calls it, then undone
    /// and redone.
    /// </summary>
    public class StructureTests : EditorTests
    {
        readonly Panel schema;

        /// <summary>
        /// The sample is opened for every test, so each one starts from the same nine boxes.
        /// </summary>
        public StructureTests()
        {
            schema = editor.schemaPanel;
            editor.OpenProject(SampleProject.Write(dir));
        }

        /// <summary>
        /// This is read anew each time, so it always gives the first playlist of the current
        /// project.
        /// </summary>
        PlayList PlayList { get { return editor.Project.PlayLists[0]; } }

        [Fact]
        public void MovieObjectsAreAddedDeletedAndTheirCommandsShown()
        {
            // The handlers take the schema panel as their last argument, the way FormDockMain
            // passes it.
            editor.AddMovieObject_Click(null, EventArgs.Empty, schema);
            var added = editor.Project.MovieObjects[1];
            UndoRedo(() =>
            {
                Assert.Equal(2, editor.m_lstMOList.Items.Count);
                Assert.Same(schema, added.Panel.Parent);
            }, () =>
            {
                Assert.Single(editor.Project.MovieObjects);
                Assert.Null(added.Panel.Parent);
            });

            // Selecting the list entry loads that object's commands into the text box.
            editor.m_lstMOList.SelectedIndex = 0;
            Assert.Equal("PlayPL 1", editor.syntaxHighlightingTextBox1.Text);
            editor.DeleteSelectedMovieObject(schema);
            // Undo puts the deleted object back at index 0 with its commands.
            UndoRedo(() => Assert.Same(added, editor.Project.MovieObjects.Single()),
                () => Assert.Equal("PlayPL 1", editor.Project.MovieObjects[0].Commands));

            editor.Select(added);
            editor.GoToCommandsMO_Click(null, EventArgs.Empty);
            // After the delete, the remaining object is at list index 0, and Go to commands
            // selects it there.
            Assert.Equal(0, editor.m_lstMOList.SelectedIndex);
        }

        [Fact]
        public void TitlesAreLinkedAndDeleted()
        {
            editor.AddMovieObject_Click(null, EventArgs.Empty, schema);
            var title = editor.Project.Titles[0];
            // This stands in for the pick dialog. Index 1 is the movie object added above.
            editor.Choose = (caption, items) => 1;
            editor.Select(title);
            editor.ChangeAttachedMOBDSchema_Title(null, EventArgs.Empty, schema);
            UndoRedo(() => Assert.Equal(editor.Project.MovieObjects[1].ID, title.Connections.Single().ToID),
                () => Assert.Equal(editor.Project.MovieObjects[0].ID, title.Connections.Single().ToID));

            editor.changeAttachedObjectForTopMenuToolStripMenuItem_Click(null, EventArgs.Empty, schema);
            Assert.Equal(1, editor.Project.TopMenu.Object);
            editor.Undo();
            // Undo keeps the Top Menu's object type a movie object.
            Assert.Equal(ObjectType.MovieObject, editor.Project.TopMenu.ObjectType);

            editor.Select(title);
            editor.DeleteFromBDSchema_Title(null, EventArgs.Empty, schema);
            UndoRedo(() => Assert.Equal(2, editor.treeTitles.Nodes.Count), () => Assert.Same(title, editor.Project.Titles.Single()));

            // Deleting First Playback is refused: no step is recorded, so the last step is still
            // the title delete.
            editor.Select(editor.Project.FirstPlay);
            editor.DeleteFromBDSchema_Title(null, EventArgs.Empty, schema);
            Assert.Equal("Delete title: 1", editor.UndoText);
        }

        [Fact]
        public void MovieObjectsPlayPlaylistsThroughTheirCommands()
        {
            editor.AddMovieObject_Click(null, EventArgs.Empty, schema);
            var movieObject = editor.Project.MovieObjects[1];
            // The entry is picked by its text, so the test does not depend on the order of the
            // list.
            editor.Choose = (caption, items) => Array.IndexOf(items, "PlayPLatPI 1 0");
            editor.attachPlayListOrPlayItemToolStripMenuItem_Click(null, EventArgs.Empty);
            UndoRedo(() =>
            {
                Assert.Equal("PlayPLatPI 1 0", movieObject.Commands);
                Assert.Equal(PlayList.ID, movieObject.Connections.Single().ToID);
            }, () => Assert.Empty(movieObject.Connections));

            editor.CreateAndAttachPLForMovieObject(null, EventArgs.Empty, schema);
            // This adds playlist 2 and appends its play command on a new line with a second link.
            // It takes two steps, so two undos are needed to go back.
            Assert.Equal("PlayPLatPI 1 0\nPlayPL 2", movieObject.Commands);
            Assert.Equal(2, movieObject.Connections.Length);
            editor.Undo();
            editor.Undo();
            Assert.Single(editor.Project.PlayLists);
            Assert.Equal("PlayPLatPI 1 0", movieObject.Commands);

            editor.Choose = (caption, items) => 0;
            editor.Select(editor.Project.MovieObjects[0]);
            editor.ChangeAttachedPLBDSchema_MovieObject(null, EventArgs.Empty, schema);
            // Choosing the first entry for the object that already plays playlist 1 leaves its
            // commands as they were.
            Assert.Equal("PlayPL 1", editor.Project.MovieObjects[0].Commands);
        }

        [Fact]
        public void PlayItemsAreAddedDeletedAndPlayOtherClips()
        {
            editor.Choose = (caption, items) => 0;
            editor.Select(PlayList);
            editor.AddPlayItemToPlayList_BDSchema(null, EventArgs.Empty, schema);
            var added = PlayList.PlayItems[1];
            var node = editor.treePlayLists.Nodes[0];
            // The new play item goes right after the first one and before the sub path. Both show
            // clip 00001 because the first clip was picked.
            UndoRedo(() => Assert.Equal(new[] { "PlayItem 00001", "PlayItem 00001", "SubPath audio", "Mark 00:00:30.000", "操作列表" }, SampleProject.Texts(node.Nodes)),
                () => Assert.Single(PlayList.PlayItems));

            editor.Select(PlayList.PlayItems[0]);
            editor.DeletePlayItemFromPlayList_BDSchema(null, EventArgs.Empty, schema);
            UndoRedo(() => Assert.Same(added, PlayList.PlayItems.Single()), () => Assert.Equal(2, PlayList.PlayItems.Count));

            // The grid edit points the item at clip 9. Changing the clip with the first entry
            // picked brings it back to clip 1, and the tree node and box text follow.
            added.ClipID = 9;
            added.Name = "00009";
            editor.Select(added);
            editor.propertyGrid1_PropertyValueChanged(editor.propertyGrid1, null);
            editor.changeClipAtPlayItem_Click(null, EventArgs.Empty, schema);
            Assert.Equal(1, added.ClipID);
            Assert.Equal("PlayItem 00001", editor.treePlayLists.Nodes[0].Nodes[0].Text);
            Assert.Equal("PlayItem 00001", added.Panel.Text);

            editor.Select(PlayList);
            editor.DeletePlayList_BDSchema(null, EventArgs.Empty, schema);
            // After the playlist is restored, it has four child nodes: one play item, the sub
            // path, the mark and the fixed node.
            UndoRedo(() => Assert.Empty(editor.treePlayLists.Nodes), () => Assert.Equal(4, editor.treePlayLists.Nodes[0].Nodes.Count));
        }

        [Fact]
        public void ADeletedPlaylistOrSubPathTakesTheBoxesOfItsChildrenWithIt()
        {
            var subPath = PlayList.SubPaths[0];
            var elements = new VLElement[] { PlayList, PlayList.PlayItems[0], subPath, subPath.Items[0] };
            editor.Select(PlayList);
            editor.DeletePlayList_BDSchema(null, EventArgs.Empty, schema);
            // The boxes of the children go with the playlist and come back with it.
            UndoRedo(() => Assert.All(elements, e => Assert.Null(e.Panel.Parent)), () => Assert.All(elements, e => Assert.Same(schema, e.Panel.Parent)));

            // This extra undo restores the playlist before its sub path is deleted.
            editor.Undo();
            editor.Select(subPath);
            editor.DeleteSubPathFromPlayList_BDSchema(null, EventArgs.Empty, schema);
            UndoRedo(() => Assert.Null(subPath.Items[0].Panel.Parent), () => Assert.Same(schema, subPath.Items[0].Panel.Parent));
        }

        [Fact]
        public void NewBoxesGoRightOfTheRightmostBoxOfTheirRow()
        {
            editor.AddMovieObject_Click(null, EventArgs.Empty, schema);
            editor.AddMovieObject_Click(null, EventArgs.Empty, schema);
            editor.m_lstMOList.SelectedIndex = 1;
            editor.DeleteSelectedMovieObject(schema);
            editor.AddMovieObject_Click(null, EventArgs.Empty, schema);
            // Boxes in a row are 150 apart, starting at 10. The new box goes right of the
            // rightmost box left after the delete, so the lefts after the first are 160 and 310.
            Assert.Equal(new[] { 160, 310 }, editor.Project.MovieObjects.Skip(1).Select(m => m.Left));
        }

        [Fact]
        public void AttachingKeepsTheCommandsTypedBefore()
        {
            editor.m_lstMOList.SelectedIndex = 0;
            // The typed text is not applied yet. Attaching keeps it and adds the play command on
            // the next line, in the model and in the text box.
            editor.syntaxHighlightingTextBox1.Text = "JumpTitle 1";
            editor.Choose = (caption, items) => Array.IndexOf(items, "PlayPLatPI 1 0");
            editor.attachPlayListOrPlayItemToolStripMenuItem_Click(null, EventArgs.Empty);
            Assert.Equal("JumpTitle 1\nPlayPLatPI 1 0", editor.Project.MovieObjects[0].Commands);
            Assert.Equal("JumpTitle 1\nPlayPLatPI 1 0", editor.syntaxHighlightingTextBox1.Text);
        }

        [Fact]
        public void SubPathsAndTheirItemsAreAddedAndDeleted()
        {
            editor.Choose = (caption, items) => 0;
            editor.Select(PlayList);
            editor.AddSubPath_BDSchema(null, EventArgs.Empty, schema);
            var subPath = PlayList.SubPaths[1];
            // The new sub path is numbered 1, after the existing 0.
            UndoRedo(() => Assert.Equal(1, subPath.SubPathID), () => Assert.Single(PlayList.SubPaths));

            editor.Select(subPath);
            editor.AddSubPlayItemToSubPath_BDSchema(null, EventArgs.Empty, schema);
            var item = subPath.Items.Single();
            // Its node is at index 2 under the playlist: play item, first sub path, then the new
            // sub path.
            UndoRedo(() => Assert.Equal("SubPlayItem 00001", editor.treePlayLists.Nodes[0].Nodes[2].Nodes[0].Text), () => Assert.Empty(subPath.Items));

            editor.Select(item);
            editor.DeleteSubPlayItemPlayList_BDSchema(null, EventArgs.Empty, schema);
            UndoRedo(() => Assert.Empty(subPath.Items), () => Assert.Same(item, subPath.Items.Single()));

            editor.Select(PlayList.SubPaths[0]);
            editor.DeleteSubPathFromPlayList_BDSchema(null, EventArgs.Empty, schema);
            // Deleting sub path 0 renumbers the remaining one to 0, and undo brings both back.
            UndoRedo(() => Assert.Equal(0, subPath.SubPathID), () => Assert.Equal(2, PlayList.SubPaths.Count));
        }

        [Fact]
        public void TheSchemaIsAlignedAndZoomed()
        {
            var status = new ToolStripStatusLabel();
            // The status label is not on the form; it only receives the message.
            editor.AlignStructure(schema, status);
            UndoRedo(() =>
            {
                // After aligning, titles are 150 apart from 10. The playlist rows go down in steps
                // of 100 from 210, and the BD-J object ends up below them at (10, 610).
                Assert.Equal(new[] { 10, 160, 310 }, new VLElement[] { editor.Project.FirstPlay, editor.Project.TopMenu, editor.Project.Titles[0] }.Select(t => t.Left));
                Assert.Equal(new[] { 210, 310, 410, 510 }, new VLElement[] { PlayList, PlayList.PlayItems[0], PlayList.SubPaths[0], PlayList.SubPaths[0].Items[0] }.Select(t => t.Top));
                Assert.Equal(new System.Drawing.Point(10, 610), editor.Project.JavaObjects[0].Panel.Location);
            }, () => Assert.Equal(200, PlayList.Top));

            editor.ZoomBigger(schema);
            // Zoom in widens a box from 120 to 150. Zoom out brings it back and is a step of its
            // own.
            UndoRedo(() => Assert.Equal(150, PlayList.Panel.Width), () => Assert.Equal(120, PlayList.Panel.Width));
            editor.ZoomSmaller(schema);
            Assert.Equal(120, PlayList.Width);
            Assert.Equal("Zoom (-)", editor.UndoText);

            editor.Project.MovieObjects[0].Top = 0;
            editor.AlignBDSchema_MovieObject(null, EventArgs.Empty, schema);
            // Aligning the one movie object moves it from 0 back to 110.
            Assert.Equal(110, editor.Project.MovieObjects[0].Panel.Top);
        }

        [Fact]
        public void AGridEditShowsInTheTreesAndTheSchema()
        {
            editor.Select(PlayList);
            PlayList.PlayListID = 7;
            PlayList.Left = 400;
            // The grid event is raised directly. The tree text, the box text, the box position and
            // Changed all follow the edited values.
            editor.propertyGrid1_PropertyValueChanged(editor.propertyGrid1, null);
            Assert.Equal("PlayList 00007", editor.treePlayLists.Nodes[0].Text);
            Assert.Equal("PlayList 00007", PlayList.Panel.Text);
            Assert.Equal(400, PlayList.Panel.Left);
            Assert.True(editor.Changed);

            editor.AddMovieObject_Click(null, EventArgs.Empty, schema);
            var title = editor.Project.Titles[0];
            editor.Select(title);
            // Changing the title's Object index in the grid moves its link to that movie object.
            title.Object = 1;
            editor.propertyGrid1_PropertyValueChanged(editor.propertyGrid1, null);
            Assert.Equal(editor.Project.MovieObjects[1].ID, title.Connections.Single().ToID);

            // The new playlist gets the number after the highest one, 8. One undo removes it, and
            // redo brings it back with the name set in the grid.
            var added = editor.AddPlayList();
            editor.Select(added);
            added.Name = "extra";
            editor.propertyGrid1_PropertyValueChanged(editor.propertyGrid1, null);
            Assert.True(editor.Undo());
            Assert.Equal(new[] { "PlayList 00007" }, SampleProject.Texts(editor.treePlayLists.Nodes));
            Assert.True(editor.Redo());
            Assert.Equal(new[] { "PlayList 00007", "PlayList 00008 extra" }, SampleProject.Texts(editor.treePlayLists.Nodes));
        }

        [Fact]
        public void CommandsWithoutASelectionSaySoAndChangeNothing()
        {
            // With nothing selected, each command only logs a message and records no step.
            editor.Select(null);
            editor.DeleteSelectedMovieObject(schema);
            editor.DeletePlayList_BDSchema(null, EventArgs.Empty, schema);
            editor.AddSubPlayItemToSubPath_BDSchema(null, EventArgs.Empty, schema);
            Assert.Single(editor.Project.MovieObjects);
            Assert.Single(editor.Project.PlayLists);
            Assert.False(editor.CanUndo);
            Assert.Contains("Select a movie object first.", editor.logView.Text);
            Assert.Contains("Select a sub path first.", editor.logView.Text);
        }
    }
}
