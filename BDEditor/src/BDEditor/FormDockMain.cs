/*
 * Connects the main window's menus, toolbars, schema context menus and window tree to a shared
 * editor object, and manages the docked window layout. Most handlers forward the click to an
 * editor method, adding schemaPanel for actions on the schema and statusLabel for alignment and
 * project opening. The show handlers open a SandDock window with OnScreenActivate, and
 * windowsTree_AfterSelect finds the window to open by the Guid stored in a tree node's Tag. A few
 * handlers take a second step after the editor call, such as opening the playlists or commands
 * window, or enabling the form after a project opens. The remaining methods save, restore or reset
 * window bounds and the dock layout.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using TD.SandDock;

namespace BDEditor
{
    public partial class FormDockMain : Form
    {
        /// <summary>
        /// The editor gets the same sender and e plus schemaPanel, so the editor method has three
        /// parameters where most others here have two.
        /// </summary>
        void changeAttachedObjectForTopMenuToolStripMenuItem_Click(object sender, EventArgs e)
        {
            editor.changeAttachedObjectForTopMenuToolStripMenuItem_Click(sender, e, schemaPanel);
        }

        /// <summary>
        /// The numbered toolbar handlers forward to editor methods with the same names. To change
        /// what a numbered button does, edit the editor method with the matching number.
        /// </summary>
        void toolStripButton50_Click(object sender, EventArgs e)
        {
            editor.toolStripButton50_Click(sender, e);
        }

        void toolStripButton51_Click(object sender, EventArgs e)
        {
            editor.toolStripButton51_Click(sender, e);
        }

        void toolStripButton52_Click(object sender, EventArgs e)
        {
            editor.toolStripButton52_Click(sender, e);
        }

        void toolStripButton53_Click(object sender, EventArgs e)
        {
            editor.toolStripButton53_Click(sender, e);
        }

        void toolStripButton54_Click(object sender, EventArgs e)
        {
            editor.toolStripButton54_Click(sender, e);
        }

        void toolStripButton55_Click(object sender, EventArgs e)
        {
            editor.toolStripButton55_Click(sender, e);
        }

        void toolStripButton56_Click(object sender, EventArgs e)
        {
            editor.toolStripButton56_Click(sender, e);
        }

        void toolStripButton57_Click(object sender, EventArgs e)
        {
            editor.toolStripButton57_Click(sender, e);
        }

        void toolStripButton58_Click(object sender, EventArgs e)
        {
            editor.toolStripButton58_Click(sender, e);
        }

        void toolStripButton59_Click(object sender, EventArgs e)
        {
            editor.toolStripButton59_Click(sender, e);
        }

        void addPlayListButton_Click(object sender, EventArgs e)
        {
            editor.addPlayListButton_Click(sender, e);
        }

        void removeAssetButton_Click(object sender, EventArgs e)
        {
            editor.removeAssetButton_Click(sender, e);
        }

        void emptyClipButton_Click(object sender, EventArgs e)
        {
            editor.emptyClipButton_Click(sender, e);
        }

        void addBDJObjectButton_Click(object sender, EventArgs e)
        {
            editor.addBDJObjectButton_Click(sender, e);
        }

        void deleteBDJObjectButton_Click(object sender, EventArgs e)
        {
            editor.deleteBDJObjectButton_Click(sender, e);
        }

        void deleteJarButton_Click(object sender, EventArgs e)
        {
            editor.deleteJarButton_Click(sender, e);
        }

        void deleteJavaFileButton_Click(object sender, EventArgs e)
        {
            editor.deleteJavaFileButton_Click(sender, e);
        }

        void deleteJavaFolderButton_Click(object sender, EventArgs e)
        {
            editor.deleteJavaFolderButton_Click(sender, e);
        }

        void applyCommandsButton_Click(object sender, EventArgs e)
        {
            editor.applyCommandsButton_Click(sender, e);
        }

        /// <summary>
        /// Button 49 follows the same pattern as 50 to 59, although its handler sits apart from
        /// them in this class.
        /// </summary>
        void toolStripButton49_Click(object sender, EventArgs e)
        {
            editor.toolStripButton49_Click(sender, e);
        }

        void m_lstMOList_SelectedIndexChanged(object sender, EventArgs e)
        {
            editor.m_lstMOList_SelectedIndexChanged(sender, e);
        }

        /// <summary>
        /// The menu here, the toolbar button in addMovieObjectButton_Click and the schema menu in
        /// addMovieObjectBDSchema_Click all call AddMovieObject_Click with schemaPanel. A change to
        /// that editor method affects all three.
        /// </summary>
        void AddMovieObject_Click(object sender, EventArgs e)
        {
            editor.AddMovieObject_Click(sender, e, schemaPanel);
        }

        void DeleteMovieObject_Click(object sender, EventArgs e)
        {
            // Only the panel is passed, and sender and e are dropped. The schema context menu uses
            // a different editor method, DeleteMovieObjectBDschema, so the two delete paths can
            // behave differently.
            editor.DeleteSelectedMovieObject(schemaPanel);
        }

        void attachPlayListOrPlayItemToolStripMenuItem_Click(object sender, EventArgs e)
        {
            editor.attachPlayListOrPlayItemToolStripMenuItem_Click(sender, e);
        }

        void propertyGrid1_PropertyValueChanged(object sender, PropertyValueChangedEventArgs e)
        {
            editor.propertyGrid1_PropertyValueChanged(sender, e);
        }

        void saveButton_Click(object sender, EventArgs e)
        {
            // The second argument is the literal false, not e, so the editor's save method takes a
            // flag in that position. saveAsButton_Click passes e through unchanged.
            editor.saveButton_Click(sender, false);
        }

        void saveAsButton_Click(object sender, EventArgs e)
        {
            editor.saveAsButton_Click(sender, e);
        }

        void addTitleButton_Click(object sender, EventArgs e)
        {
            editor.addTitleButton_Click(sender, e, schemaPanel);
        }

        void undoButton_Click(object sender, EventArgs e)
        {
            editor.undoButton_Click(sender, e);
        }

        void redoButton_Click(object sender, EventArgs e)
        {
            editor.redoButton_Click(sender, e);
        }

        void addFolderToolStripMenuItem_Click(object sender, EventArgs e)
        {
            editor.addFolderToolStripMenuItem_Click(sender, e);
        }

        void addFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            editor.addFileToolStripMenuItem_Click(sender, e);
        }

        void deleteClipButton_Click(object sender, EventArgs e)
        {
            editor.deleteClipButton_Click(sender, e);
        }

        void showSchemaWindow_Click(object sender, EventArgs e)
        {
            // Each show handler opens one dock window with OnScreenActivate. A new window needs
            // its own handler of this form, or an entry in windowsTree whose Tag holds its Guid.
            schemaWindow.Open(WindowOpenMethod.OnScreenActivate);
        }

        void showClipEditorWindow_Click(object sender, EventArgs e)
        {
            clipEditorWindow.Open(WindowOpenMethod.OnScreenActivate);
        }

        void showAssetsWindow_Click(object sender, EventArgs e)
        {
            assetsWindow.Open(WindowOpenMethod.OnScreenActivate);
        }

        void showClipsWindow_Click(object sender, EventArgs e)
        {
            clipsWindow.Open(WindowOpenMethod.OnScreenActivate);
        }

        void showPlayListWindow_Click(object sender, EventArgs e)
        {
            playListsWindow.Open(WindowOpenMethod.OnScreenActivate);
        }

        void showTitlesWindow_Click(object sender, EventArgs e)
        {
            titlesWindow.Open(WindowOpenMethod.OnScreenActivate);
        }

        void showMovieObjectsWindow_Click(object sender, EventArgs e)
        {
            movieObjectsWindow.Open(WindowOpenMethod.OnScreenActivate);
        }

        void showCommandsWindow_Click(object sender, EventArgs e)
        {
            commandsWindow.Open(WindowOpenMethod.OnScreenActivate);
        }

        void showPropertiesWindow_Click(object sender, EventArgs e)
        {
            propertiesWindow.Open(WindowOpenMethod.OnScreenActivate);
        }

        void showJavaWindow_Click(object sender, EventArgs e)
        {
            javaWindow.Open(WindowOpenMethod.OnScreenActivate);
        }

        void showLogWindow_Click(object sender, EventArgs e)
        {
            logWindow.Open(WindowOpenMethod.OnScreenActivate);
        }

        void showHistoryWindow_Click(object sender, EventArgs e)
        {
            historyWindow.Open(WindowOpenMethod.OnScreenActivate);
        }

        void windowsTree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // A node whose Tag is null is ignored. A selected node with a Tag makes the code open
            // the matching window.
            TreeNode node = e.Node;
            if (node.Tag != null)
            {
                // Tag must be a string. Any other type makes the cast throw, and text that is not
                // a valid Guid makes the Guid constructor throw.
                Guid guid = new Guid((string)node.Tag);
                DockControl control = dockManager.FindControl(guid);
                // FindControl returns null when no dock control has this Guid, and then the
                // selection has no effect.
                if (control != null)
                {
                    control.Open(WindowOpenMethod.OnScreenActivate);
                }
            }
        }

        /// <summary>
        /// Resets the panel arrangement. resetDocumentBounds runs first, before the stored layout in
        /// initialLayout is applied to the dock manager.
        /// </summary>
        void resetLayout_Click(object sender, EventArgs e)
        {
            resetDocumentBounds();
            dockManager.SetLayout(initialLayout);
        }

        void refreshTrees_Click(object sender, EventArgs e)
        {
            // assetsTree belongs to the form, while treeClips is reached through the editor. Both
            // are refreshed before ClearClipEditor empties the clip editor.
            assetsTree.Refresh();
            editor.treeClips.Refresh();
            editor.ClearClipEditor();
        }

        void zoomIn_Click(object sender, EventArgs e)
        {
            // The zoom handlers pass schemaPanel, so zooming applies to the schema panel the
            // editor receives.
            editor.ZoomBigger(schemaPanel);
        }

        void zoomOut_Click(object sender, EventArgs e)
        {
            editor.ZoomSmaller(schemaPanel);
        }

        void generateClipFromSelectedAssets_Click(object sender, EventArgs e)
        {
            // Clip generation gets no panel, while playlist generation in the next handler
            // receives schemaPanel.
            editor.GenerateClipFromSelectedAssets();
        }

        void generatePlayListFromSelectedAssets_Click(object sender, EventArgs e)
        {
            editor.GeneratePlayListFromSelectedAssets(schemaPanel);
        }

        /// <summary>
        /// Closing is handled by editor, which receives the FormClosingEventArgs and so can
        /// cancel the close.
        /// </summary>
        void FormDockMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            editor.FormClosing(sender, e);
        }

        void updateFiles_Click(object sender, EventArgs e)
        {
            // UpdateTheFiles takes no arguments, so it relies on state the editor already holds.
            editor.UpdateTheFiles();
        }

        void showWindowsWindow_Click(object sender, EventArgs e)
        {
            windowsWindow.Open(WindowOpenMethod.OnScreenActivate);
        }

        void alignStructure_Click(object sender, EventArgs e)
        {
            // alignStructureBDSchema_Click makes the same call, so the toolbar and the schema
            // context menu align the same way.
            editor.AlignStructure(schemaPanel, statusLabel);
        }

        void addMovieObjectButton_Click(object sender, EventArgs e)
        {
            editor.AddMovieObject_Click(sender, e, schemaPanel);
        }

        void deleteMovieObjectButton_Click(object sender, EventArgs e)
        {
            editor.DeleteSelectedMovieObject(schemaPanel);
        }

        void options_Click(object sender, EventArgs e)
        {
            editor.ShowOptionsWindow();
        }

        void addAllFilesFromFolder_Click(object sender, EventArgs e)
        {
            editor.AddAllFileFromFolder();
        }

        void openProject_Click(object sender, EventArgs e)
        {
            // AssignFormLocation runs before the project is opened. EnableAll(true) runs once
            // openEasyBDProProject returns, and it is skipped only if that call throws.
            AssignFormLocation();
            editor.openEasyBDProProject(sender, e, schemaPanel, statusLabel);
            EnableAll(true);
        }

        /// <summary>
        /// Puts the two document windows back to the bounds kept at indexes 1 and 2 of layoutBounds.
        /// That array must already hold at least three entries, or the index throws.
        /// </summary>
        void restoreDocumentBounds(object sender, EventArgs e)
        {
            // This reads layoutBounds, but storeLayoutBounds writes separate location and size
            // fields, so the two methods share no state. Index 0 of layoutBounds is not read here.
            schemaWindow.Location = layoutBounds[1].Location;
            schemaWindow.Size = layoutBounds[1].Size;
            clipEditorWindow.Location = layoutBounds[2].Location;
            clipEditorWindow.Size = layoutBounds[2].Size;
        }

        void navigationExportText_Click(object sender, EventArgs e)
        {
            // The four navigation handlers pass sender and e unchanged. Export and import each
            // have a text form and a Scenarist form as separate editor methods.
            editor.NavigationExportText(sender, e);
        }

        void navigationExportScenarist_Click(object sender, EventArgs e)
        {
            editor.NavigationExportScenarist(sender, e);
        }

        void navigationImportText_Click(object sender, EventArgs e)
        {
            editor.NavigationImportText(sender, e);
        }

        void navigationImportScenarist_Click(object sender, EventArgs e)
        {
            editor.NavigationImportScenarist(sender, e);
        }

        void addChaptersFromCSVFile_Click(object sender, EventArgs e)
        {
            // The form handler is named addChaptersFromCSVFile_Click, but the editor method is
            // AddFromCSVFile_Click. A search by the handler's name will not find the editor side.
            editor.AddFromCSVFile_Click(sender, e);
        }

        void saveChaptersToCSVFile_Click(object sender, EventArgs e)
        {
            editor.SaveChaptersToCSVFile_Click(sender, e);
        }

        void loadChaptersFromTXT_Click(object sender, EventArgs e)
        {
            editor.LoadChaptersFromTXT_Click(sender, e);
        }

        void saveChaptersToTXTFile_Click(object sender, EventArgs e)
        {
            editor.SaveChaptersToTXTFile_Click(sender, e);
        }

        void addChaptersUsingInterval_Click(object sender, EventArgs e)
        {
            editor.AddChaptersUsingInterval_Click(sender, e);
        }

        void addChaptersUsingNumber_Click(object sender, EventArgs e)
        {
            editor.AddChaptersUsingNumber_Click(sender, e);
        }

        void clearAllChapters_Click(object sender, EventArgs e)
        {
            // Clearing chapters forwards sender and e like the other chapter handlers, although
            // the editor method name has no _Click suffix.
            editor.ClearAllChapters(sender, e);
        }

        void addChaptersFromPlayList_Click(object sender, EventArgs e)
        {
            editor.AddChaptersFromPlayList_Click(sender, e);
        }

        void openWithIGEditor_Click(object sender, EventArgs e)
        {
            editor.OpenWithIGEditor_Click(sender, e);
        }

        void generatePlayListFromClip_Click(object sender, EventArgs e)
        {
            // After the editor builds the playlist from the clip, the playlists window is opened.
            // generatePlayListFromSelectedAssets_Click does not take that step.
            editor.GeneratePlayListFromClip_Click(sender, e, schemaPanel);
            playListsWindow.Open(WindowOpenMethod.OnScreenActivate);
        }

        /// <summary>
        /// Saves the current location and size of dockPanel and the two document windows into
        /// fields, so their bounds can be put back later.
        /// </summary>
        void storeLayoutBounds(object sender, EventArgs e)
        {
            // dockPanel's bounds are saved here too, but restoreDocumentBounds sets only the
            // schema and clip editor windows.
            dockPanelLocation = dockPanel.Location;
            dockPanelSize = dockPanel.Size;
            schemaLocation = schemaWindow.Location;
            schemaSize = schemaWindow.Size;
            clipEditorLocation = clipEditorWindow.Location;
            clipEditorSize = clipEditorWindow.Size;
        }

        /// <summary>
        /// This handler has an empty body, so menu activation does nothing in this class.
        /// </summary>
        void menuStrip_MenuActivate(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// This handler also has an empty body. Clicks on toolbar items still reach their own Click
        /// handlers.
        /// </summary>
        void toolStrip_ItemClicked(object sender, EventArgs e)
        {
        }

        void deleteTitleBDSchema_Click(object sender, EventArgs e)
        {
            // The schema context menu handlers pass sender, e and schemaPanel to editor methods
            // with a _BDSchema or _Title suffix. These are separate from the methods used by the
            // toolbar and main menu.
            editor.DeleteFromBDSchema_Title(sender, e, schemaPanel);
        }

        void changeAttachedMOBDSchemaTitle_Click(object sender, EventArgs e)
        {
            editor.ChangeAttachedMOBDSchema_Title(sender, e, schemaPanel);
        }

        void addMOtoTitleBDSchema_Click(object sender, EventArgs e)
        {
            editor.AddMOtoTitleBDSchema_Title(sender, e, schemaPanel);
        }

        void addMovieObjectBDSchema_Click(object sender, EventArgs e)
        {
            editor.AddMovieObject_Click(sender, e, schemaPanel);
        }

        void deleteMovieObjectBDSchema_Click(object sender, EventArgs e)
        {
            // This is the schema menu's delete path. DeleteMovieObject_Click and
            // deleteMovieObjectButton_Click call DeleteSelectedMovieObject instead.
            editor.DeleteMovieObjectBDschema(sender, e, schemaPanel);
        }

        void changeAttachedPLBDSchemaMovieObject_Click(object sender, EventArgs e)
        {
            editor.ChangeAttachedPLBDSchema_MovieObject(sender, e, schemaPanel);
        }

        void createAndAttachPLForMovieObject_Click(object sender, EventArgs e)
        {
            editor.CreateAndAttachPLForMovieObject(sender, e, schemaPanel);
        }

        void deletePlayListBDSchema_Click(object sender, EventArgs e)
        {
            editor.DeletePlayList_BDSchema(sender, e, schemaPanel);
        }

        void addPlayItemToPlayListBDSchema_Click(object sender, EventArgs e)
        {
            editor.AddPlayItemToPlayList_BDSchema(sender, e, schemaPanel);
        }

        void addPlayItemInPlayItemBDSchema_Click(object sender, EventArgs e)
        {
            editor.AddPlayItemInPlayItem_BDSchema(sender, e, schemaPanel);
        }

        void deletePlayItemFromPlayListBDSchema_Click(object sender, EventArgs e)
        {
            editor.DeletePlayItemFromPlayList_BDSchema(sender, e, schemaPanel);
        }

        void alignStructureBDSchema_Click(object sender, EventArgs e)
        {
            // This is the same call as alignStructure_Click. The other schema align handlers call
            // separate AlignBDSchema_ methods for a title, movie object, playlist or sub path.
            editor.AlignStructure(schemaPanel, statusLabel);
        }

        void alignTitleBDSchema_Click(object sender, EventArgs e)
        {
            editor.AlignBDSchema_Title(sender, e, schemaPanel);
        }

        void alignMovieObjectBDSchema_Click(object sender, EventArgs e)
        {
            editor.AlignBDSchema_MovieObject(sender, e, schemaPanel);
        }

        void changeClipAtPlayItem_Click(object sender, EventArgs e)
        {
            // The plain and schema variants of changing a play item's clip call two different
            // editor methods, changeClipAtPlayItem_Click and changeClipAtPlayItemBDSchema_Click.
            editor.changeClipAtPlayItem_Click(sender, e, schemaPanel);
        }

        void changeClipAtPlayItemBDSchema_Click(object sender, EventArgs e)
        {
            editor.changeClipAtPlayItemBDSchema_Click(sender, e, schemaPanel);
        }

        void alignPlayListBDSchema_Click(object sender, EventArgs e)
        {
            editor.AlignBDSchema_PlayList(sender, e, schemaPanel);
        }

        void goToCommandsMO_Click(object sender, EventArgs e)
        {
            editor.GoToCommandsMO_Click(sender, e);
            // The commands window is opened after the editor call has handled the movie object.
            commandsWindow.Open(WindowOpenMethod.OnScreenActivate);
        }

        void addSubPathBDSchema_Click(object sender, EventArgs e)
        {
            editor.AddSubPath_BDSchema(sender, e, schemaPanel);
        }

        void deleteSubPathFromPlayListBDSchema_Click(object sender, EventArgs e)
        {
            editor.DeleteSubPathFromPlayList_BDSchema(sender, e, schemaPanel);
        }

        void addSubPlayItemToSubPathBDSchema_Click(object sender, EventArgs e)
        {
            // addSubPlayItemBDSchema_Click calls this same editor method, so the two menu entries
            // act the same.
            editor.AddSubPlayItemToSubPath_BDSchema(sender, e, schemaPanel);
        }

        void alignSubPathBDSchema_Click(object sender, EventArgs e)
        {
            editor.AlignBDSchema_SubPath(sender, e, schemaPanel);
        }

        void addSubPlayItemBDSchema_Click(object sender, EventArgs e)
        {
            editor.AddSubPlayItemToSubPath_BDSchema(sender, e, schemaPanel);
        }

        void deleteSubPlayItemBDSchema_Click(object sender, EventArgs e)
        {
            // Deleting a sub play item goes through DeleteSubPlayItemPlayList_BDSchema, which is a
            // separate method from DeleteSubPathFromPlayList_BDSchema used for whole sub paths.
            editor.DeleteSubPlayItemPlayList_BDSchema(sender, e, schemaPanel);
        }

        void collapseAll_Click(object sender, EventArgs e)
        {
            // BeginUpdate stops the tree from redrawing while CollapseAll changes every node, and
            // EndUpdate repaints it once. If CollapseAll threw, EndUpdate would not run and
            // redrawing would stay suspended.
            windowsTree.BeginUpdate();
            windowsTree.CollapseAll();
            windowsTree.EndUpdate();
        }
    }
}
