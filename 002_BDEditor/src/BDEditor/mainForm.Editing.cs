using System;
using System.Windows.Forms;

namespace BDEditor
{
    public partial class mainForm
    {
        public void changeAttachedObjectForTopMenuToolStripMenuItem_Click(object sender, EventArgs e, Panel schema)
        {
            // Waits for its job: Titles: the top-menu title plays a chosen movie object (issue 6).
        }

        public void toolStripButton28_Click_1(object sender, EventArgs e, Panel schema)
        {
            // Waits for its job: A toolbar step of the schema (issue 10).
        }

        public void AddMovieObject_Click(object sender, EventArgs e, Panel schema)
        {
            // Waits for its job: Movie objects: add one (issue 6).
        }

        public void GeneratePlayListFromClip_Click(object sender, EventArgs e, Panel schema)
        {
            // Waits for its job: Assets: a playlist playing the selected clip (issue 9).
        }

        public void DeleteFromBDSchema_Title(object sender, EventArgs e, Panel schema)
        {
            // Waits for its job: Titles: delete the schema box's title (issue 6).
        }

        public void ChangeAttachedMOBDSchema_Title(object sender, EventArgs e, Panel schema)
        {
            // Waits for its job: Titles: the title plays a chosen movie object (issue 6).
        }

        public void AddMOtoTitleBDSchema_Title(object sender, EventArgs e, Panel schema)
        {
            // Waits for its job: Titles: the title plays a chosen movie object (issue 6).
        }

        public void DeleteMovieObjectBDschema(object sender, EventArgs e, Panel schema)
        {
            // Waits for its job: Movie objects: delete the schema box's movie object (issue 6).
        }

        public void ChangeAttachedPLBDSchema_MovieObject(object sender, EventArgs e, Panel schema)
        {
            // Waits for its job: Links: the movie object plays a chosen playlist (issue 6).
        }

        public void CreateAndAttachPLForMovieObject(object sender, EventArgs e, Panel schema)
        {
            // Waits for its job: Links: a new playlist that the movie object plays (issue 6).
        }

        public void DeletePlayList_BDSchema(object sender, EventArgs e, Panel schema)
        {
            // Waits for its job: Playlists: delete the schema box's playlist (issue 6).
        }

        public void AddPlayItemToPlayList_BDSchema(object sender, EventArgs e, Panel schema)
        {
            // Waits for its job: Playlists: add a play item (issue 6).
        }

        public void AddPlayItemInPlayItem_BDSchema(object sender, EventArgs e, Panel schema)
        {
            // Waits for its job: Playlists: add a play item after the selected one (issue 6).
        }

        public void DeletePlayItemFromPlayList_BDSchema(object sender, EventArgs e, Panel schema)
        {
            // Waits for its job: Playlists: delete the play item (issue 6).
        }

        public void AlignBDSchema_Title(object sender, EventArgs e, Panel schema)
        {
            // Waits for its job: Schema layout: align the titles (issue 6).
        }

        public void AlignBDSchema_MovieObject(object sender, EventArgs e, Panel schema)
        {
            // Waits for its job: Schema layout: align the movie objects (issue 6).
        }

        public void changeClipAtPlayItem_Click(object sender, EventArgs e, Panel schema)
        {
            // Waits for its job: Playlists: the play item plays another clip (issue 6).
        }

        public void changeClipAtPlayItemBDSchema_Click(object sender, EventArgs e, Panel schema)
        {
            // Waits for its job: Playlists: the play item plays another clip (issue 6).
        }

        public void AlignBDSchema_PlayList(object sender, EventArgs e, Panel schema)
        {
            // Waits for its job: Schema layout: align the playlists (issue 6).
        }

        public void AddSubPath_BDSchema(object sender, EventArgs e, Panel schema)
        {
            // Waits for its job: Sub paths: add one (issue 6).
        }

        public void DeleteSubPathFromPlayList_BDSchema(object sender, EventArgs e, Panel schema)
        {
            // Waits for its job: Sub paths: delete one (issue 6).
        }

        public void AddSubPlayItemToSubPath_BDSchema(object sender, EventArgs e, Panel schema)
        {
            // Waits for its job: Sub paths: add a sub play item (issue 6).
        }

        public void AlignBDSchema_SubPath(object sender, EventArgs e, Panel schema)
        {
            // Waits for its job: Schema layout: align the sub paths (issue 6).
        }

        public void DeleteSubPlayItemPlayList_BDSchema(object sender, EventArgs e, Panel schema)
        {
            // Waits for its job: Sub paths: delete a sub play item (issue 6).
        }

        public void toolStripButton27_Click_1(object sender, EventArgs e)
        {
            // Waits for its job: A toolbar step (issue 10).
        }

        public void m_lstMOList_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Waits for its job: Movie objects: show the selected object's commands (issue 6).
        }

        public void attachPlayListOrPlayItemToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Waits for its job: Links: the selected movie object plays a chosen playlist (issue 6).
        }

        public void addFolderToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Waits for its job: Java: add a folder (issue 9).
        }

        public void addFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Waits for its job: Java: add Java files or a jar (issue 9).
        }

        public void NavigationExportText(object sender, EventArgs e)
        {
            // Waits for its job: Navigation: export the commands as text (issue 8).
        }

        public void NavigationExportScenarist(object sender, EventArgs e)
        {
            // Waits for its job: Navigation: export the commands as a table (issue 8).
        }

        public void NavigationImportText(object sender, EventArgs e)
        {
            // Waits for its job: Navigation: import the commands from text (issue 8).
        }

        public void NavigationImportScenarist(object sender, EventArgs e)
        {
            // Waits for its job: Navigation: import the commands from a table (issue 8).
        }

        public void AddFromCSVFile_Click(object sender, EventArgs e)
        {
            // Waits for its job: Chapters: marks from a CSV file (issue 7).
        }

        public void SaveChaptersToCSVFile_Click(object sender, EventArgs e)
        {
            // Waits for its job: Chapters: marks to a CSV file (issue 7).
        }

        public void LoadChaptersFromTXT_Click(object sender, EventArgs e)
        {
            // Waits for its job: Chapters: marks from a chapter text file (issue 7).
        }

        public void SaveChaptersToTXTFile_Click(object sender, EventArgs e)
        {
            // Waits for its job: Chapters: marks to a chapter text file (issue 7).
        }

        public void AddChaptersUsingInterval_Click(object sender, EventArgs e)
        {
            // Waits for its job: Chapters: marks every interval (issue 7).
        }

        public void AddChaptersUsingNumber_Click(object sender, EventArgs e)
        {
            // Waits for its job: Chapters: a number of marks spread evenly (issue 7).
        }

        public void ClearAllChapters(object sender, EventArgs e)
        {
            // Waits for its job: Chapters: remove every mark (issue 7).
        }

        public void AddChaptersFromPlayList_Click(object sender, EventArgs e)
        {
            // Waits for its job: Chapters: the marks of another playlist (issue 7).
        }

        public void OpenWithIGEditor_Click(object sender, EventArgs e)
        {
            // Waits for its job: Assets: open the selected IG asset with the IG editor (issue 9).
        }

        public void GoToCommandsMO_Click(object sender, EventArgs e)
        {
            // Waits for its job: Movie objects: select the schema box's movie object (issue 6).
        }

        public void toolStripButton37_Click(object sender, EventArgs e)
        {
            // Waits for its job: A toolbar step (issue 10).
        }

        public void toolStripButton38_Click(object sender, EventArgs e)
        {
            // Waits for its job: A toolbar step (issue 10).
        }

        public void toolStripButton39_Click(object sender, EventArgs e)
        {
            // Waits for its job: A toolbar step (issue 10).
        }

        public void toolStripButton40_Click(object sender, EventArgs e)
        {
            // Waits for its job: A toolbar step (issue 10).
        }

        public void toolStripButton41_Click(object sender, EventArgs e)
        {
            // Waits for its job: A toolbar step (issue 10).
        }

        public void toolStripButton42_Click(object sender, EventArgs e)
        {
            // Waits for its job: A toolbar step (issue 10).
        }

        public void toolStripButton43_Click(object sender, EventArgs e)
        {
            // Waits for its job: A toolbar step (issue 10).
        }

        public void toolStripButton44_Click(object sender, EventArgs e)
        {
            // Waits for its job: A toolbar step (issue 10).
        }

        public void toolStripButton45_Click(object sender, EventArgs e)
        {
            // Waits for its job: A toolbar step (issue 10).
        }

        public void toolStripButton46_Click(object sender, EventArgs e)
        {
            // Waits for its job: A toolbar step (issue 10).
        }

        public void toolStripButton47_Click(object sender, EventArgs e)
        {
            // Waits for its job: A toolbar step (issue 10).
        }

        public void toolStripButton48_Click(object sender, EventArgs e)
        {
            // Waits for its job: A toolbar step (issue 10).
        }

        public void toolStripButton49_Click(object sender, EventArgs e)
        {
            // Waits for its job: A toolbar step (issue 10).
        }

        public void toolStripButton50_Click(object sender, EventArgs e)
        {
            // Waits for its job: A toolbar step (issue 10).
        }

        public void toolStripButton51_Click(object sender, EventArgs e)
        {
            // Waits for its job: A toolbar step (issue 10).
        }

        public void toolStripButton52_Click(object sender, EventArgs e)
        {
            // Waits for its job: A toolbar step (issue 10).
        }

        public void toolStripButton53_Click(object sender, EventArgs e)
        {
            // Waits for its job: A toolbar step (issue 10).
        }

        public void toolStripButton54_Click(object sender, EventArgs e)
        {
            // Waits for its job: A toolbar step (issue 10).
        }

        public void toolStripButton55_Click(object sender, EventArgs e)
        {
            // Waits for its job: A toolbar step (issue 10).
        }

        public void toolStripButton56_Click(object sender, EventArgs e)
        {
            // Waits for its job: A toolbar step (issue 10).
        }

        public void toolStripButton57_Click(object sender, EventArgs e)
        {
            // Waits for its job: A toolbar step (issue 10).
        }

        public void toolStripButton58_Click(object sender, EventArgs e)
        {
            // Waits for its job: A toolbar step (issue 10).
        }

        public void toolStripButton59_Click(object sender, EventArgs e)
        {
            // Waits for its job: A toolbar step (issue 10).
        }

        public void DeleteSelectedMovieObject(Panel schema)
        {
            // Waits for its job: Movie objects: delete the selected one (issue 6).
        }

        public void ZoomBigger(Panel schema)
        {
            // Waits for its job: Schema layout: zoom in (issue 6).
        }

        public void ZoomSmaller(Panel schema)
        {
            // Waits for its job: Schema layout: zoom out (issue 6).
        }

        public void GenerateClipFromSelectedAssets()
        {
            // Waits for its job: Assets: a clip from the selected assets (issue 9).
        }

        public void GeneratePlayListFromSelectedAssets(Panel schema)
        {
            // Waits for its job: Assets: a clip and a playlist from the selected assets (issue 9).
        }

        public void UpdateTheFiles()
        {
            // Waits for its job: Assets: check the assets' files again (issue 9).
        }

        public void AlignStructure(Panel schema, ToolStripStatusLabel status)
        {
            // Waits for its job: Schema layout: align every box (issue 6).
        }

        public void ShowOptionsWindow()
        {
            // Waits for its job: Options: the options dialog (issue 9).
        }

        public void AddAllFileFromFolder()
        {
            // Waits for its job: Assets: every stream file of a folder (issue 9).
        }

        public void ShowMOCommandsConnections(int movieObject)
        {
            // Waits for its job: Links: the movie object's arrows to what its commands name (issue 6).
        }

        public void toolStripButton26_Click(object sender, bool flag)
        {
            // Waits for its job: A toolbar step that takes a flag (issue 10).
        }

        public void propertyGrid1_PropertyValueChanged(object sender, PropertyValueChangedEventArgs e)
        {
            // Waits for its job: Grid edits show in the trees and the schema (issue 6).
        }
    }
}
