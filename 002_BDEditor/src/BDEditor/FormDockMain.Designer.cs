using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BDEditor.Project.Element;
using TD.SandDock;

namespace BDEditor
{
    public partial class FormDockMain
    {
        readonly mainForm SlaEJWNZHL = new mainForm();
        Panel tm0nsI7PWJ;
        ToolStripStatusLabel eg;
        SandDockManager wSRE3D6B4f;
        Panel o3jnrRENkF;
        TreeView khc2NO8g37;
        TreeView LadneEsiyX;
        MenuStrip menuStrip;
        ToolStrip toolStrip;
        StatusStrip statusStrip;
        ToolStripItem undoButton, redoButton;

        /// <summary>
        /// The layout taken when the window is first shown; resetLayout_Click puts it back.
        /// </summary>
        string dpfEKcpW57;

        DockControl CC2Eq74Xy3, wXv0TJEfGL, CyoESZeD7q, CvsEri8hsy, awTEAhQVke, cr, lXYEs8CPMQ,
            ggtEN8P2i6, EYAEBs1XNT, cs, QKbEpj9qHv, NEHEv8cnyG, WyFncMjydu;

        Point h8XExiJqdE, cp, DcXEjC3XLy;
        Size QCUETSvp3j, qNJEmTek8g, ssEEGLWT2q;

        /// <summary>
        /// The bounds storeLayoutBounds keeps: the dock area's, then the two documents'.
        /// </summary>
        Rectangle[] Ka1Etk7SjM
        {
            get { return new[] { new Rectangle(h8XExiJqdE, QCUETSvp3j), new Rectangle(cp, qNJEmTek8g), new Rectangle(DcXEjC3XLy, ssEEGLWT2q) }; }
        }

        /// <summary>
        /// The menu items and buttons that need an open project.
        /// </summary>
        readonly List<ToolStripItem> editItems = new List<ToolStripItem>();

        public FormDockMain()
        {
            InitializeComponent();
            EnableAll(false);
        }

        public mainForm Editor
        {
            get { return SlaEJWNZHL; }
        }

        public SandDockManager DockManager
        {
            get { return wSRE3D6B4f; }
        }

        public TreeView WindowsTree
        {
            get { return khc2NO8g37; }
        }

        void InitializeComponent()
        {
            SuspendLayout();
            Text = "BDEditor";
            ClientSize = new Size(1200, 800);
            StartPosition = FormStartPosition.CenterScreen;

            tm0nsI7PWJ = SlaEJWNZHL.schemaPanel;
            LadneEsiyX = SlaEJWNZHL.treeAssets;
            khc2NO8g37 = new TreeView { Dock = DockStyle.Fill, HideSelection = false };
            o3jnrRENkF = new Panel { Dock = DockStyle.Fill };
            wSRE3D6B4f = new SandDockManager(o3jnrRENkF);

            CC2Eq74Xy3 = Window(DockArea.Document, "2b5e0f3c-2d1a-4c71-9f4e-01a000000001", "Schema", tm0nsI7PWJ);
            wXv0TJEfGL = Window(DockArea.Document, "2b5e0f3c-2d1a-4c71-9f4e-01a000000002", "Clip editor", SlaEJWNZHL.clipEditor);
            awTEAhQVke = Window(DockArea.Left, "2b5e0f3c-2d1a-4c71-9f4e-01a000000003", "Assets", LadneEsiyX);
            cr = Window(DockArea.Left, "2b5e0f3c-2d1a-4c71-9f4e-01a000000004", "Clips", SlaEJWNZHL.treeClips);
            CyoESZeD7q = Window(DockArea.Left, "2b5e0f3c-2d1a-4c71-9f4e-01a000000005", "Playlists", SlaEJWNZHL.treePlayLists);
            lXYEs8CPMQ = Window(DockArea.Left, "2b5e0f3c-2d1a-4c71-9f4e-01a000000006", "Titles", SlaEJWNZHL.treeTitles);
            cs = Window(DockArea.Left, "2b5e0f3c-2d1a-4c71-9f4e-01a000000007", "Java", SlaEJWNZHL.treeView1);
            ggtEN8P2i6 = Window(DockArea.Right, "2b5e0f3c-2d1a-4c71-9f4e-01a000000008", "Movie objects", SlaEJWNZHL.m_lstMOList);
            CvsEri8hsy = Window(DockArea.Right, "2b5e0f3c-2d1a-4c71-9f4e-01a000000009", "Commands", SlaEJWNZHL.syntaxHighlightingTextBox1);
            EYAEBs1XNT = Window(DockArea.Right, "2b5e0f3c-2d1a-4c71-9f4e-01a00000000a", "Properties", SlaEJWNZHL.propertyGrid1);
            QKbEpj9qHv = Window(DockArea.Bottom, "2b5e0f3c-2d1a-4c71-9f4e-01a00000000b", "Log", SlaEJWNZHL.logView);
            NEHEv8cnyG = Window(DockArea.Bottom, "2b5e0f3c-2d1a-4c71-9f4e-01a00000000c", "History", SlaEJWNZHL.historyList);
            WyFncMjydu = Window(DockArea.Bottom, "2b5e0f3c-2d1a-4c71-9f4e-01a00000000d", "Windows", khc2NO8g37);
            foreach (DockControl window in wSRE3D6B4f.Windows)
            {
                string area = window.Area.ToString();
                (khc2NO8g37.Nodes[area] ?? khc2NO8g37.Nodes.Add(area, area)).Nodes.Add(new TreeNode(window.Text) { Tag = window.Guid.ToString() });
                window.Open(WindowOpenMethod.OnScreen);
            }
            khc2NO8g37.ExpandAll();
            foreach (DockArea area in Enum.GetValues(typeof(DockArea)))
                if (wSRE3D6B4f.Tabs(area).TabCount > 0)
                    wSRE3D6B4f.Tabs(area).SelectedIndex = 0;

            menuStrip = new MenuStrip();
            menuStrip.Items.Add(DropDown("&File",
                Item("&Open project...", openProject_Click, false),
                Item("O&ptions...", options_Click),
                Item("&Update files", updateFiles_Click),
                new ToolStripSeparator(),
                Item("E&xit", (s, e) => Close(), false)));
            menuStrip.Items.Add(DropDown("&Movie object",
                Item("&Add movie object", AddMovieObject_Click),
                Item("&Delete movie object", DeleteMovieObject_Click),
                Item("A&ttach playlist or play item...", attachPlayListOrPlayItemToolStripMenuItem_Click)));
            menuStrip.Items.Add(DropDown("&Title",
                Item("Change attached object for &top menu...", changeAttachedObjectForTopMenuToolStripMenuItem_Click)));
            menuStrip.Items.Add(DropDown("&PlayList",
                Item("Generate playlist from &clip", generatePlayListFromClip_Click),
                Item("Change clip at &play item...", changeClipAtPlayItem_Click)));
            menuStrip.Items.Add(DropDown("&Assets",
                Item("Add all files from &folder...", addAllFilesFromFolder_Click),
                Item("Generate &clip from selected assets", generateClipFromSelectedAssets_Click),
                Item("Generate &playlist from selected assets", generatePlayListFromSelectedAssets_Click),
                Item("Open with &IG editor", openWithIGEditor_Click)));
            menuStrip.Items.Add(DropDown("&Java",
                Item("Add &folder...", addFolderToolStripMenuItem_Click),
                Item("Add f&ile...", addFileToolStripMenuItem_Click)));
            menuStrip.Items.Add(DropDown("&Chapters",
                Item("Add chapters from &CSV file...", addChaptersFromCSVFile_Click),
                Item("&Save chapters to CSV file...", saveChaptersToCSVFile_Click),
                Item("&Load chapters from TXT file...", loadChaptersFromTXT_Click),
                Item("Save chapters to &TXT file...", saveChaptersToTXTFile_Click),
                Item("Add chapters using &interval...", addChaptersUsingInterval_Click),
                Item("Add chapters using &number...", addChaptersUsingNumber_Click),
                Item("Add chapters from &playlist...", addChaptersFromPlayList_Click),
                Item("Clear &all chapters", clearAllChapters_Click)));
            menuStrip.Items.Add(DropDown("&Navigation",
                Item("&Export as text...", navigationExportText_Click),
                Item("Export as &table...", navigationExportScenarist_Click),
                Item("&Import from text...", navigationImportText_Click),
                Item("Import from t&able...", navigationImportScenarist_Click)));
            menuStrip.Items.Add(DropDown("&Schema",
                Item("&Align structure", alignStructure_Click),
                Item("Zoom &in", zoomIn_Click),
                Item("Zoom &out", zoomOut_Click)));
            menuStrip.Items.Add(DropDown("&Windows",
                Item("&Schema", showFirstDocument_Click, false),
                Item("&Clip editor", showSecondDocument_Click, false),
                Item("&Assets", showDockWindow1_Click, false),
                Item("C&lips", showDockWindow2_Click, false),
                Item("&Playlists", showPlayListWindow_Click, false),
                Item("&Titles", showDockWindow3_Click, false),
                Item("&Java", showDockWindow6_Click, false),
                Item("&Movie objects", showDockWindow4_Click, false),
                Item("C&ommands", showCommandsWindow_Click, false),
                Item("P&roperties", showDockWindow5_Click, false),
                Item("Lo&g", showDockWindow7_Click, false),
                Item("&History", showDockWindow8_Click, false),
                Item("&Windows", showDockWindow9_Click, false),
                new ToolStripSeparator(),
                Item("R&eset layout", resetLayout_Click, false),
                Item("Re&fresh trees", refreshTrees_Click, false),
                Item("Collapse windows tr&ee", collapseAll_Click, false)));
            menuStrip.MenuActivate += emptyHandler1;

            toolStrip = new ToolStrip { LayoutStyle = ToolStripLayoutStyle.Flow };
            toolStrip.Items.Add(Button("Add movie object", addMovieObjectButton_Click));
            toolStrip.Items.Add(Button("Delete movie object", deleteMovieObjectButton_Click));
            toolStrip.Items.Add(new ToolStripSeparator());
            var steps = new[]
            {
                Step("Save", "Save the project under its name", toolStripButton26_Click),
                Step("Save as", "Save the project under a new name", toolStripButton27_Click_1),
                Step("Add title", "Add a title to the index and the schema", toolStripButton28_Click_1),
                undoButton = Step("Undo", "Undo", toolStripButton37_Click),
                redoButton = Step("Redo", "Redo", toolStripButton38_Click),
                Step("Add playlist", "Add an empty playlist", toolStripButton39_Click),
                Step("Delete clip", "Delete the selected clip", toolStripButton40_Click),
                Step("Remove asset", "Remove the selected stream from its clip", toolStripButton41_Click),
                Step("Empty clip", "Remove every stream of the selected clip", toolStripButton42_Click),
                Step("Add BD-J object", "Add a BD-J object", toolStripButton43_Click),
                Step("Delete BD-J object", "Delete the selected BD-J object", toolStripButton44_Click),
                Step("Delete jar", "Delete the selected jar", toolStripButton45_Click),
                Step("Delete Java file", "Delete the selected Java file", toolStripButton46_Click),
                Step("Delete Java folder", "Delete the selected Java folder and its files", toolStripButton47_Click),
                Step("Apply commands", "Keep the commands editor's text as the movie object's commands", toolStripButton48_Click)
            };
            toolStrip.Items.AddRange(steps);
            editItems.Remove(undoButton);
            editItems.Remove(redoButton);
            SlaEJWNZHL.HistoryChanged += (s, e) =>
            {
                undoButton.Enabled = SlaEJWNZHL.CanUndo;
                undoButton.ToolTipText = "Undo " + SlaEJWNZHL.UndoText;
                redoButton.Enabled = SlaEJWNZHL.CanRedo;
                redoButton.ToolTipText = "Redo " + SlaEJWNZHL.RedoText;
            };
            undoButton.Enabled = redoButton.Enabled = false;
            toolStrip.ItemClicked += (s, e) => emptyHandler2(s, e);

            eg = new ToolStripStatusLabel("No project");
            statusStrip = new StatusStrip();
            statusStrip.Items.Add(eg);

            SlaEJWNZHL.SchemaMenus[ElementType.Title] = SchemaMenu(
                Item("&Delete title", deleteTitleBDSchema_Click),
                Item("&Change attached movie object...", changeAttachedMOBDSchemaTitle_Click),
                Item("Add &movie object to title...", addMOtoTitleBDSchema_Click),
                Item("&Align titles", alignTitleBDSchema_Click));
            SlaEJWNZHL.SchemaMenus[ElementType.MovieObject] = SchemaMenu(
                Item("&Add movie object", addMovieObjectBDSchema_Click),
                Item("&Delete movie object", deleteMovieObjectBDSchema_Click),
                Item("&Change attached playlist...", changeAttachedPLBDSchemaMovieObject_Click),
                Item("Create and attach &playlist", createAndAttachPLForMovieObject_Click),
                Item("&Go to commands", goToCommandsMO_Click),
                Item("A&lign movie objects", alignMovieObjectBDSchema_Click));
            SlaEJWNZHL.SchemaMenus[ElementType.PlayList] = SchemaMenu(
                Item("&Delete playlist", deletePlayListBDSchema_Click),
                Item("Add &play item...", addPlayItemToPlayListBDSchema_Click),
                Item("Add &sub path", addSubPathBDSchema_Click),
                Item("&Align playlists", alignPlayListBDSchema_Click));
            SlaEJWNZHL.SchemaMenus[ElementType.PlayItem] = SchemaMenu(
                Item("Add play item &after this...", addPlayItemInPlayItemBDSchema_Click),
                Item("&Delete play item", deletePlayItemFromPlayListBDSchema_Click),
                Item("&Change clip...", changeClipAtPlayItemBDSchema_Click));
            SlaEJWNZHL.SchemaMenus[ElementType.SubPath] = SchemaMenu(
                Item("&Delete sub path", deleteSubPathFromPlayListBDSchema_Click),
                Item("Add sub play &item...", addSubPlayItemToSubPathBDSchema_Click),
                Item("&Align sub paths", alignSubPathBDSchema_Click));
            SlaEJWNZHL.SchemaMenus[ElementType.SubPlayItem] = SchemaMenu(
                Item("Add sub play &item...", addSubPlayItemBDSchema_Click),
                Item("&Delete sub play item", deleteSubPlayItemBDSchema_Click));
            tm0nsI7PWJ.ContextMenuStrip = SchemaMenu(Item("&Align structure", alignStructureBDSchema_Click));

            SlaEJWNZHL.m_lstMOList.SelectedIndexChanged += m_lstMOList_SelectedIndexChanged;
            SlaEJWNZHL.propertyGrid1.PropertyValueChanged += propertyGrid1_PropertyValueChanged;
            khc2NO8g37.AfterSelect += windowsTree_AfterSelect;
            FormClosing += FormDockMain_FormClosing;
            Shown += (s, e) =>
            {
                storeLayoutBounds(s, e);
                dpfEKcpW57 = wSRE3D6B4f.GetLayout();
            };

            Controls.Add(o3jnrRENkF);
            Controls.Add(statusStrip);
            Controls.Add(toolStrip);
            Controls.Add(menuStrip);
            MainMenuStrip = menuStrip;
            dpfEKcpW57 = wSRE3D6B4f.GetLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        DockControl Window(DockArea area, string guid, string text, Control view)
        {
            var window = new DockControl(wSRE3D6B4f, area, new Guid(guid), text);
            view.Dock = DockStyle.Fill;
            window.Controls.Add(view);
            return window;
        }

        static ToolStripMenuItem DropDown(string text, params ToolStripItem[] items)
        {
            var menu = new ToolStripMenuItem(text);
            menu.DropDownItems.AddRange(items);
            return menu;
        }

        ContextMenuStrip SchemaMenu(params ToolStripItem[] items)
        {
            var menu = new ContextMenuStrip();
            menu.Items.AddRange(items);
            return menu;
        }

        /// <summary>
        /// A menu item or button; one that needs an open project stays disabled until then.
        /// </summary>
        ToolStripItem Item(string text, EventHandler handler, bool needsProject = true)
        {
            var item = new ToolStripMenuItem(text, null, handler);
            if (needsProject)
                editItems.Add(item);
            return item;
        }

        /// <summary>
        /// A toolbar button of a step, its caption and tooltip saying what it does.
        /// </summary>
        ToolStripItem Step(string text, string toolTip, EventHandler handler)
        {
            ToolStripItem button = Button(text, handler);
            button.ToolTipText = toolTip;
            return button;
        }

        ToolStripItem Button(string text, EventHandler handler)
        {
            var button = new ToolStripButton(text, null, handler);
            editItems.Add(button);
            return button;
        }

        /// <summary>
        /// The dialogs of the editor open over this window.
        /// </summary>
        void AssignFormLocation()
        {
            SlaEJWNZHL.Owner = this;
        }

        /// <summary>
        /// Turns the editing commands on or off.
        /// </summary>
        void EnableAll(bool enabled)
        {
            foreach (var item in editItems)
                item.Enabled = enabled;
            foreach (var menu in SlaEJWNZHL.SchemaMenus.Values.Concat(new[] { tm0nsI7PWJ.ContextMenuStrip }))
                menu.Enabled = enabled;
        }

        /// <summary>
        /// Puts the documents back to the bounds kept when the window was first shown.
        /// </summary>
        void uchlcKXEy()
        {
            restoreDocumentBounds(this, EventArgs.Empty);
        }
    }
}
