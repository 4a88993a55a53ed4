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
        readonly mainForm editor = new mainForm();
        Panel schemaPanel;
        ToolStripStatusLabel statusLabel;
        SandDockManager dockManager;
        Panel dockPanel;
        TreeView windowsTree;
        TreeView assetsTree;
        MenuStrip menuStrip;
        ToolStrip toolStrip;
        StatusStrip statusStrip;
        ToolStripItem undoButton, redoButton;

        /// <summary>
        /// The layout taken when the window is first shown; resetLayout_Click puts it back.
        /// </summary>
        string initialLayout;

        DockControl schemaWindow, clipEditorWindow, playListsWindow, commandsWindow, assetsWindow, clipsWindow, titlesWindow,
            movieObjectsWindow, propertiesWindow, javaWindow, logWindow, historyWindow, windowsWindow;

        Point dockPanelLocation, schemaLocation, clipEditorLocation;
        Size dockPanelSize, schemaSize, clipEditorSize;

        /// <summary>
        /// The bounds storeLayoutBounds keeps: the dock area's, then the two documents'.
        /// </summary>
        Rectangle[] layoutBounds
        {
            get { return new[] { new Rectangle(dockPanelLocation, dockPanelSize), new Rectangle(schemaLocation, schemaSize), new Rectangle(clipEditorLocation, clipEditorSize) }; }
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
            get { return editor; }
        }

        public SandDockManager DockManager
        {
            get { return dockManager; }
        }

        public TreeView WindowsTree
        {
            get { return windowsTree; }
        }

        void InitializeComponent()
        {
            SuspendLayout();
            Text = "BDEditor";
            ClientSize = new Size(1200, 800);
            StartPosition = FormStartPosition.CenterScreen;

            schemaPanel = editor.schemaPanel;
            assetsTree = editor.treeAssets;
            windowsTree = new TreeView { Dock = DockStyle.Fill, HideSelection = false };
            dockPanel = new Panel { Dock = DockStyle.Fill };
            dockManager = new SandDockManager(dockPanel);

            schemaWindow = Window(DockArea.Document, "2b5e0f3c-2d1a-4c71-9f4e-01a000000001", "Schema", schemaPanel);
            clipEditorWindow = Window(DockArea.Document, "2b5e0f3c-2d1a-4c71-9f4e-01a000000002", "Clip editor", editor.clipEditor);
            assetsWindow = Window(DockArea.Left, "2b5e0f3c-2d1a-4c71-9f4e-01a000000003", "Assets", assetsTree);
            clipsWindow = Window(DockArea.Left, "2b5e0f3c-2d1a-4c71-9f4e-01a000000004", "Clips", editor.treeClips);
            playListsWindow = Window(DockArea.Left, "2b5e0f3c-2d1a-4c71-9f4e-01a000000005", "Playlists", editor.treePlayLists);
            titlesWindow = Window(DockArea.Left, "2b5e0f3c-2d1a-4c71-9f4e-01a000000006", "Titles", editor.treeTitles);
            javaWindow = Window(DockArea.Left, "2b5e0f3c-2d1a-4c71-9f4e-01a000000007", "Java", editor.treeView1);
            movieObjectsWindow = Window(DockArea.Right, "2b5e0f3c-2d1a-4c71-9f4e-01a000000008", "Movie objects", editor.m_lstMOList);
            commandsWindow = Window(DockArea.Right, "2b5e0f3c-2d1a-4c71-9f4e-01a000000009", "Commands", editor.syntaxHighlightingTextBox1);
            propertiesWindow = Window(DockArea.Right, "2b5e0f3c-2d1a-4c71-9f4e-01a00000000a", "Properties", editor.propertyGrid1);
            logWindow = Window(DockArea.Bottom, "2b5e0f3c-2d1a-4c71-9f4e-01a00000000b", "Log", editor.logView);
            historyWindow = Window(DockArea.Bottom, "2b5e0f3c-2d1a-4c71-9f4e-01a00000000c", "History", editor.historyList);
            windowsWindow = Window(DockArea.Bottom, "2b5e0f3c-2d1a-4c71-9f4e-01a00000000d", "Windows", windowsTree);
            foreach (DockControl window in dockManager.Windows)
            {
                string area = window.Area.ToString();
                (windowsTree.Nodes[area] ?? windowsTree.Nodes.Add(area, area)).Nodes.Add(new TreeNode(window.Text) { Tag = window.Guid.ToString() });
                window.Open(WindowOpenMethod.OnScreen);
            }
            windowsTree.ExpandAll();
            foreach (DockArea area in Enum.GetValues(typeof(DockArea)))
                if (dockManager.Tabs(area).TabCount > 0)
                    dockManager.Tabs(area).SelectedIndex = 0;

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
                Item("&Schema", showSchemaWindow_Click, false),
                Item("&Clip editor", showClipEditorWindow_Click, false),
                Item("&Assets", showAssetsWindow_Click, false),
                Item("C&lips", showClipsWindow_Click, false),
                Item("&Playlists", showPlayListWindow_Click, false),
                Item("&Titles", showTitlesWindow_Click, false),
                Item("&Java", showJavaWindow_Click, false),
                Item("&Movie objects", showMovieObjectsWindow_Click, false),
                Item("C&ommands", showCommandsWindow_Click, false),
                Item("P&roperties", showPropertiesWindow_Click, false),
                Item("Lo&g", showLogWindow_Click, false),
                Item("&History", showHistoryWindow_Click, false),
                Item("&Windows", showWindowsWindow_Click, false),
                new ToolStripSeparator(),
                Item("R&eset layout", resetLayout_Click, false),
                Item("Re&fresh trees", refreshTrees_Click, false),
                Item("Collapse windows tr&ee", collapseAll_Click, false)));
            menuStrip.MenuActivate += menuStrip_MenuActivate;

            toolStrip = new ToolStrip { LayoutStyle = ToolStripLayoutStyle.Flow };
            toolStrip.Items.Add(Button("Add movie object", addMovieObjectButton_Click));
            toolStrip.Items.Add(Button("Delete movie object", deleteMovieObjectButton_Click));
            toolStrip.Items.Add(new ToolStripSeparator());
            var steps = new[]
            {
                Step("Save", "Save the project under its name", saveButton_Click),
                Step("Save as", "Save the project under a new name", saveAsButton_Click),
                Step("Add title", "Add a title to the index and the schema", addTitleButton_Click),
                undoButton = Step("Undo", "Undo", undoButton_Click),
                redoButton = Step("Redo", "Redo", redoButton_Click),
                Step("Add playlist", "Add an empty playlist", addPlayListButton_Click),
                Step("Delete clip", "Delete the selected clip", deleteClipButton_Click),
                Step("Remove asset", "Remove the selected stream from its clip", removeAssetButton_Click),
                Step("Empty clip", "Remove every stream of the selected clip", emptyClipButton_Click),
                Step("Add BD-J object", "Add a BD-J object", addBDJObjectButton_Click),
                Step("Delete BD-J object", "Delete the selected BD-J object", deleteBDJObjectButton_Click),
                Step("Delete jar", "Delete the selected jar", deleteJarButton_Click),
                Step("Delete Java file", "Delete the selected Java file", deleteJavaFileButton_Click),
                Step("Delete Java folder", "Delete the selected Java folder and its files", deleteJavaFolderButton_Click),
                Step("Apply commands", "Keep the commands editor's text as the movie object's commands", applyCommandsButton_Click)
            };
            toolStrip.Items.AddRange(steps);
            editItems.Remove(undoButton);
            editItems.Remove(redoButton);
            editor.HistoryChanged += (s, e) =>
            {
                undoButton.Enabled = editor.CanUndo;
                undoButton.ToolTipText = "Undo " + editor.UndoText;
                redoButton.Enabled = editor.CanRedo;
                redoButton.ToolTipText = "Redo " + editor.RedoText;
            };
            undoButton.Enabled = redoButton.Enabled = false;
            toolStrip.ItemClicked += toolStrip_ItemClicked;

            statusLabel = new ToolStripStatusLabel("No project");
            statusStrip = new StatusStrip();
            statusStrip.Items.Add(statusLabel);

            editor.SchemaMenus[ElementType.Title] = SchemaMenu(
                Item("&Delete title", deleteTitleBDSchema_Click),
                Item("&Change attached movie object...", changeAttachedMOBDSchemaTitle_Click),
                Item("Add &movie object to title...", addMOtoTitleBDSchema_Click),
                Item("&Align titles", alignTitleBDSchema_Click));
            editor.SchemaMenus[ElementType.MovieObject] = SchemaMenu(
                Item("&Add movie object", addMovieObjectBDSchema_Click),
                Item("&Delete movie object", deleteMovieObjectBDSchema_Click),
                Item("&Change attached playlist...", changeAttachedPLBDSchemaMovieObject_Click),
                Item("Create and attach &playlist", createAndAttachPLForMovieObject_Click),
                Item("&Go to commands", goToCommandsMO_Click),
                Item("A&lign movie objects", alignMovieObjectBDSchema_Click));
            editor.SchemaMenus[ElementType.PlayList] = SchemaMenu(
                Item("&Delete playlist", deletePlayListBDSchema_Click),
                Item("Add &play item...", addPlayItemToPlayListBDSchema_Click),
                Item("Add &sub path", addSubPathBDSchema_Click),
                Item("&Align playlists", alignPlayListBDSchema_Click));
            editor.SchemaMenus[ElementType.PlayItem] = SchemaMenu(
                Item("Add play item &after this...", addPlayItemInPlayItemBDSchema_Click),
                Item("&Delete play item", deletePlayItemFromPlayListBDSchema_Click),
                Item("&Change clip...", changeClipAtPlayItemBDSchema_Click));
            editor.SchemaMenus[ElementType.SubPath] = SchemaMenu(
                Item("&Delete sub path", deleteSubPathFromPlayListBDSchema_Click),
                Item("Add sub play &item...", addSubPlayItemToSubPathBDSchema_Click),
                Item("&Align sub paths", alignSubPathBDSchema_Click));
            editor.SchemaMenus[ElementType.SubPlayItem] = SchemaMenu(
                Item("Add sub play &item...", addSubPlayItemBDSchema_Click),
                Item("&Delete sub play item", deleteSubPlayItemBDSchema_Click));
            schemaPanel.ContextMenuStrip = SchemaMenu(Item("&Align structure", alignStructureBDSchema_Click));

            editor.m_lstMOList.SelectedIndexChanged += m_lstMOList_SelectedIndexChanged;
            editor.propertyGrid1.PropertyValueChanged += propertyGrid1_PropertyValueChanged;
            windowsTree.AfterSelect += windowsTree_AfterSelect;
            FormClosing += FormDockMain_FormClosing;
            Shown += (s, e) =>
            {
                storeLayoutBounds(s, e);
                initialLayout = dockManager.GetLayout();
            };

            Controls.Add(dockPanel);
            Controls.Add(statusStrip);
            Controls.Add(toolStrip);
            Controls.Add(menuStrip);
            MainMenuStrip = menuStrip;
            initialLayout = dockManager.GetLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        DockControl Window(DockArea area, string guid, string text, Control view)
        {
            var window = new DockControl(dockManager, area, new Guid(guid), text);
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
            editor.Owner = this;
        }

        /// <summary>
        /// Turns the editing commands on or off.
        /// </summary>
        void EnableAll(bool enabled)
        {
            foreach (var item in editItems)
                item.Enabled = enabled;
            foreach (var menu in editor.SchemaMenus.Values.Concat(new[] { schemaPanel.ContextMenuStrip }))
                menu.Enabled = enabled;
        }

        /// <summary>
        /// Puts the documents back to the bounds kept when the window was first shown.
        /// </summary>
        void resetDocumentBounds()
        {
            restoreDocumentBounds(this, EventArgs.Empty);
        }
    }
}
