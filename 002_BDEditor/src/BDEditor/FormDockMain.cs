using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using TD.SandDock;

namespace BDEditor
{
    public partial class FormDockMain : Form
    {
        void changeAttachedObjectForTopMenuToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.changeAttachedObjectForTopMenuToolStripMenuItem_Click(sender, e, tm0nsI7PWJ);
        }

        void toolStripButton50_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.toolStripButton50_Click(sender, e);
        }

        void toolStripButton51_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.toolStripButton51_Click(sender, e);
        }

        void toolStripButton52_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.toolStripButton52_Click(sender, e);
        }

        void toolStripButton53_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.toolStripButton53_Click(sender, e);
        }

        void toolStripButton54_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.toolStripButton54_Click(sender, e);
        }

        void toolStripButton55_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.toolStripButton55_Click(sender, e);
        }

        void toolStripButton56_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.toolStripButton56_Click(sender, e);
        }

        void toolStripButton57_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.toolStripButton57_Click(sender, e);
        }

        void toolStripButton58_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.toolStripButton58_Click(sender, e);
        }

        void toolStripButton59_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.toolStripButton59_Click(sender, e);
        }

        void toolStripButton39_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.toolStripButton39_Click(sender, e);
        }

        void toolStripButton41_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.toolStripButton41_Click(sender, e);
        }

        void toolStripButton42_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.toolStripButton42_Click(sender, e);
        }

        void toolStripButton43_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.toolStripButton43_Click(sender, e);
        }

        void toolStripButton44_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.toolStripButton44_Click(sender, e);
        }

        void toolStripButton45_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.toolStripButton45_Click(sender, e);
        }

        void toolStripButton46_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.toolStripButton46_Click(sender, e);
        }

        void toolStripButton47_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.toolStripButton47_Click(sender, e);
        }

        void toolStripButton48_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.toolStripButton48_Click(sender, e);
        }

        void toolStripButton49_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.toolStripButton49_Click(sender, e);
        }

        void m_lstMOList_SelectedIndexChanged(object sender, EventArgs e)
        {
            SlaEJWNZHL.m_lstMOList_SelectedIndexChanged(sender, e);
        }

        /// <summary>
        /// Same call as addMovieObjectButton_Click and addMovieObjectBDSchema_Click, so movie
        /// objects are added through one path whether the request comes from the menu, the toolbar
        /// or the schema view.
        /// </summary>
        void AddMovieObject_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.AddMovieObject_Click(sender, e, tm0nsI7PWJ);
        }

        /// <summary>
        /// Deletes whichever movie object is currently selected. The menu item and
        /// deleteMovieObjectButton share this path.
        /// </summary>
        void DeleteMovieObject_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.DeleteSelectedMovieObject(tm0nsI7PWJ);
        }

        void attachPlayListOrPlayItemToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.attachPlayListOrPlayItemToolStripMenuItem_Click(sender, e);
        }

        void propertyGrid1_PropertyValueChanged(object sender, PropertyValueChangedEventArgs e)
        {
            SlaEJWNZHL.propertyGrid1_PropertyValueChanged(sender, e);
        }

        /// <summary>
        /// Unlike the neighbouring forwards, this one passes false in place of the event args.
        /// </summary>
        void toolStripButton26_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.toolStripButton26_Click(sender, false);
        }

        void toolStripButton27_Click_1(object sender, EventArgs e)
        {
            SlaEJWNZHL.toolStripButton27_Click_1(sender, e);
        }

        void toolStripButton28_Click_1(object sender, EventArgs e)
        {
            SlaEJWNZHL.toolStripButton28_Click_1(sender, e, tm0nsI7PWJ);
        }

        void toolStripButton37_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.toolStripButton37_Click(sender, e);
        }

        void toolStripButton38_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.toolStripButton38_Click(sender, e);
        }

        void addFolderToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.addFolderToolStripMenuItem_Click(sender, e);
        }

        void addFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.addFileToolStripMenuItem_Click(sender, e);
        }

        void toolStripButton40_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.toolStripButton40_Click(sender, e);
        }

        /// <summary>
        /// The show… handlers bring a panel back and activate it even when the user has closed it.
        /// </summary>
        void showFirstDocument_Click(object sender, EventArgs e)
        {
            CC2Eq74Xy3.Open(WindowOpenMethod.OnScreenActivate);
        }

        void showSecondDocument_Click(object sender, EventArgs e)
        {
            wXv0TJEfGL.Open(WindowOpenMethod.OnScreenActivate);
        }

        void showDockWindow1_Click(object sender, EventArgs e)
        {
            awTEAhQVke.Open(WindowOpenMethod.OnScreenActivate);
        }

        void showDockWindow2_Click(object sender, EventArgs e)
        {
            cr.Open(WindowOpenMethod.OnScreenActivate);
        }

        void showPlayListWindow_Click(object sender, EventArgs e)
        {
            CyoESZeD7q.Open(WindowOpenMethod.OnScreenActivate);
        }

        void showDockWindow3_Click(object sender, EventArgs e)
        {
            lXYEs8CPMQ.Open(WindowOpenMethod.OnScreenActivate);
        }

        void showDockWindow4_Click(object sender, EventArgs e)
        {
            ggtEN8P2i6.Open(WindowOpenMethod.OnScreenActivate);
        }

        void showCommandsWindow_Click(object sender, EventArgs e)
        {
            CvsEri8hsy.Open(WindowOpenMethod.OnScreenActivate);
        }

        void showDockWindow5_Click(object sender, EventArgs e)
        {
            EYAEBs1XNT.Open(WindowOpenMethod.OnScreenActivate);
        }

        void showDockWindow6_Click(object sender, EventArgs e)
        {
            cs.Open(WindowOpenMethod.OnScreenActivate);
        }

        void showDockWindow7_Click(object sender, EventArgs e)
        {
            QKbEpj9qHv.Open(WindowOpenMethod.OnScreenActivate);
        }

        void showDockWindow8_Click(object sender, EventArgs e)
        {
            NEHEv8cnyG.Open(WindowOpenMethod.OnScreenActivate);
        }

        /// <summary>
        /// Opens the dock panel whose Guid string is stored in the selected node's Tag. Nodes with
        /// a null Tag are skipped. A Tag that is not a string throws InvalidCastException, and a
        /// string that is not a Guid throws FormatException.
        /// </summary>
        void windowsTree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            TreeNode node = e.Node;
            if (node.Tag != null)
            {
                Guid guid = new Guid((string)node.Tag);
                // FindControl returns null when no panel with this Guid is registered in the dock
                // manager, so the selection is then ignored rather than failing.
                DockControl control = wSRE3D6B4f.FindControl(guid);
                if (control != null)
                {
                    control.Open(WindowOpenMethod.OnScreenActivate);
                }
            }
        }

        /// <summary>
        /// Resets the panel arrangement. uchlcKXEy runs first, before the stored layout in
        /// dpfEKcpW57 is applied to the dock manager.
        /// </summary>
        void resetLayout_Click(object sender, EventArgs e)
        {
            uchlcKXEy();
            wSRE3D6B4f.SetLayout(dpfEKcpW57);
        }

        /// <summary>
        /// Refreshes both trees and then clears the clip editor, so the editor does not keep
        /// showing a clip that the refreshed tree may no longer select.
        /// </summary>
        void refreshTrees_Click(object sender, EventArgs e)
        {
            LadneEsiyX.Refresh();
            SlaEJWNZHL.treeClips.Refresh();
            SlaEJWNZHL.ClearClipEditor();
        }

        void zoomIn_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.ZoomBigger(tm0nsI7PWJ);
        }

        void zoomOut_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.ZoomSmaller(tm0nsI7PWJ);
        }

        void generateClipFromSelectedAssets_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.GenerateClipFromSelectedAssets();
        }

        void generatePlayListFromSelectedAssets_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.GeneratePlayListFromSelectedAssets(tm0nsI7PWJ);
        }

        /// <summary>
        /// Closing is handled by SlaEJWNZHL, which receives the FormClosingEventArgs and so can
        /// cancel the close.
        /// </summary>
        void FormDockMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            SlaEJWNZHL.FormClosing(sender, e);
        }

        void updateFiles_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.UpdateTheFiles();
        }

        void showDockWindow9_Click(object sender, EventArgs e)
        {
            WyFncMjydu.Open(WindowOpenMethod.OnScreenActivate);
        }

        void alignStructure_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.AlignStructure(tm0nsI7PWJ, eg);
        }

        void addMovieObjectButton_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.AddMovieObject_Click(sender, e, tm0nsI7PWJ);
        }

        void deleteMovieObjectButton_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.DeleteSelectedMovieObject(tm0nsI7PWJ);
        }

        void options_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.ShowOptionsWindow();
        }

        void addAllFilesFromFolder_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.AddAllFileFromFolder();
        }

        /// <summary>
        /// AssignFormLocation runs before the project loads. Every control is enabled only after
        /// the load call returns, so the loaded project is in place before any edit command can be
        /// issued.
        /// </summary>
        void openProject_Click(object sender, EventArgs e)
        {
            AssignFormLocation();
            SlaEJWNZHL.openEasyBDProProject(sender, e, tm0nsI7PWJ, eg);
            EnableAll(true);
        }

        /// <summary>
        /// Puts the two document windows back to the bounds kept at indexes 1 and 2 of Ka1Etk7SjM.
        /// That array must already hold at least three entries, or the index throws.
        /// </summary>
        void restoreDocumentBounds(object sender, EventArgs e)
        {
            CC2Eq74Xy3.Location = Ka1Etk7SjM[1].Location;
            CC2Eq74Xy3.Size = Ka1Etk7SjM[1].Size;
            wXv0TJEfGL.Location = Ka1Etk7SjM[2].Location;
            wXv0TJEfGL.Size = Ka1Etk7SjM[2].Size;
        }

        void navigationExportText_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.NavigationExportText(sender, e);
        }

        void navigationExportScenarist_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.NavigationExportScenarist(sender, e);
        }

        void navigationImportText_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.NavigationImportText(sender, e);
        }

        void navigationImportScenarist_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.NavigationImportScenarist(sender, e);
        }

        void addChaptersFromCSVFile_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.AddFromCSVFile_Click(sender, e);
        }

        void saveChaptersToCSVFile_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.SaveChaptersToCSVFile_Click(sender, e);
        }

        void loadChaptersFromTXT_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.LoadChaptersFromTXT_Click(sender, e);
        }

        void saveChaptersToTXTFile_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.SaveChaptersToTXTFile_Click(sender, e);
        }

        void addChaptersUsingInterval_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.AddChaptersUsingInterval_Click(sender, e);
        }

        void addChaptersUsingNumber_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.AddChaptersUsingNumber_Click(sender, e);
        }

        void clearAllChapters_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.ClearAllChapters(sender, e);
        }

        void addChaptersFromPlayList_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.AddChaptersFromPlayList_Click(sender, e);
        }

        void openWithIGEditor_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.OpenWithIGEditor_Click(sender, e);
        }

        /// <summary>
        /// Opens the playlist panel after generating the playlist from the clip, so the result is
        /// on screen.
        /// </summary>
        void generatePlayListFromClip_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.GeneratePlayListFromClip_Click(sender, e, tm0nsI7PWJ);
            CyoESZeD7q.Open(WindowOpenMethod.OnScreenActivate);
        }

        /// <summary>
        /// Saves the current location and size of o3jnrRENkF and the two document windows into
        /// fields, so their bounds can be put back later.
        /// </summary>
        void storeLayoutBounds(object sender, EventArgs e)
        {
            h8XExiJqdE = o3jnrRENkF.Location;
            QCUETSvp3j = o3jnrRENkF.Size;
            cp = CC2Eq74Xy3.Location;
            qNJEmTek8g = CC2Eq74Xy3.Size;
            DcXEjC3XLy = wXv0TJEfGL.Location;
            ssEEGLWT2q = wXv0TJEfGL.Size;
        }

        void emptyHandler1(object sender, EventArgs e)
        {
        }

        void emptyHandler2(object sender, EventArgs e)
        {
        }

        void deleteTitleBDSchema_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.DeleteFromBDSchema_Title(sender, e, tm0nsI7PWJ);
        }

        void changeAttachedMOBDSchemaTitle_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.ChangeAttachedMOBDSchema_Title(sender, e, tm0nsI7PWJ);
        }

        void addMOtoTitleBDSchema_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.AddMOtoTitleBDSchema_Title(sender, e, tm0nsI7PWJ);
        }

        void addMovieObjectBDSchema_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.AddMovieObject_Click(sender, e, tm0nsI7PWJ);
        }

        void deleteMovieObjectBDSchema_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.DeleteMovieObjectBDschema(sender, e, tm0nsI7PWJ);
        }

        void changeAttachedPLBDSchemaMovieObject_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.ChangeAttachedPLBDSchema_MovieObject(sender, e, tm0nsI7PWJ);
        }

        void createAndAttachPLForMovieObject_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.CreateAndAttachPLForMovieObject(sender, e, tm0nsI7PWJ);
        }

        void deletePlayListBDSchema_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.DeletePlayList_BDSchema(sender, e, tm0nsI7PWJ);
        }

        void addPlayItemToPlayListBDSchema_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.AddPlayItemToPlayList_BDSchema(sender, e, tm0nsI7PWJ);
        }

        void addPlayItemInPlayItemBDSchema_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.AddPlayItemInPlayItem_BDSchema(sender, e, tm0nsI7PWJ);
        }

        void deletePlayItemFromPlayListBDSchema_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.DeletePlayItemFromPlayList_BDSchema(sender, e, tm0nsI7PWJ);
        }

        /// <summary>
        /// Same call as alignStructure_Click. The schema context menu and the main menu align the
        /// structure identically.
        /// </summary>
        void alignStructureBDSchema_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.AlignStructure(tm0nsI7PWJ, eg);
        }

        void alignTitleBDSchema_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.AlignBDSchema_Title(sender, e, tm0nsI7PWJ);
        }

        void alignMovieObjectBDSchema_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.AlignBDSchema_MovieObject(sender, e, tm0nsI7PWJ);
        }

        void changeClipAtPlayItem_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.changeClipAtPlayItem_Click(sender, e, tm0nsI7PWJ);
        }

        void changeClipAtPlayItemBDSchema_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.changeClipAtPlayItemBDSchema_Click(sender, e, tm0nsI7PWJ);
        }

        void alignPlayListBDSchema_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.AlignBDSchema_PlayList(sender, e, tm0nsI7PWJ);
        }

        /// <summary>
        /// Opens the commands panel after the jump, so the selected movie object's commands are
        /// visible even if that panel was closed.
        /// </summary>
        void goToCommandsMO_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.GoToCommandsMO_Click(sender, e);
            CvsEri8hsy.Open(WindowOpenMethod.OnScreenActivate);
        }

        void addSubPathBDSchema_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.AddSubPath_BDSchema(sender, e, tm0nsI7PWJ);
        }

        void deleteSubPathFromPlayListBDSchema_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.DeleteSubPathFromPlayList_BDSchema(sender, e, tm0nsI7PWJ);
        }

        void addSubPlayItemToSubPathBDSchema_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.AddSubPlayItemToSubPath_BDSchema(sender, e, tm0nsI7PWJ);
        }

        void alignSubPathBDSchema_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.AlignBDSchema_SubPath(sender, e, tm0nsI7PWJ);
        }

        /// <summary>
        /// Calls the same method as addSubPlayItemToSubPathBDSchema_Click.
        /// </summary>
        void addSubPlayItemBDSchema_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.AddSubPlayItemToSubPath_BDSchema(sender, e, tm0nsI7PWJ);
        }

        void deleteSubPlayItemBDSchema_Click(object sender, EventArgs e)
        {
            SlaEJWNZHL.DeleteSubPlayItemPlayList_BDSchema(sender, e, tm0nsI7PWJ);
        }

        /// <summary>
        /// Wraps CollapseAll in BeginUpdate/EndUpdate so the tree redraws once instead of once per
        /// collapsed node.
        /// </summary>
        void collapseAll_Click(object sender, EventArgs e)
        {
            khc2NO8g37.BeginUpdate();
            khc2NO8g37.CollapseAll();
            khc2NO8g37.EndUpdate();
        }
    }
}
