using System;
using System.Linq;
using System.Windows.Forms;
using BDEditor;
using TD.SandDock;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BDEditor.Tests
{
    /// <summary>
    /// A new main form for each test. DoEvents lets pending window messages run before the test
    /// starts.
    /// </summary>
    public class FormDockMainTests : IDisposable
    {
        readonly FormDockMain form = new FormDockMain();

        public FormDockMainTests()
        {
            form.Show();
            Application.DoEvents();
        }

        public void Dispose()
        {
            form.Dispose();
        }

        ToolStripMenuItem MenuItem(string menu, string item)
        {
            // Menu texts are compared without their '&' mnemonic markers.
            var top = form.MainMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text.Replace("&", "") == menu);
            return ((ToolStripMenuItem)top).DropDownItems.OfType<ToolStripMenuItem>().Single(i => i.Text.Replace("&", "") == item);
        }

        DockControl Window(string text)
        {
            return form.DockManager.Windows.Single(w => w.Text == text);
        }

        [Fact]
        public void EachWindowComesBackFromTheWindowsMenuAfterItWasClosed()
        {
            var windows = form.DockManager.Windows.ToList();
            // Each of the 13 windows reopens from the Windows menu item bearing its title, as the
            // selected tab of its area.
            Assert.Equal(13, windows.Count);
            foreach (var window in windows)
            {
                window.Close();
                Assert.False(window.IsOpen);
                MenuItem("Windows", window.Text).PerformClick();
                Assert.True(window.IsOpen, window.Text);
                Assert.Same(window, form.DockManager.Tabs(window.Area).SelectedTab.Controls[0]);
            }
        }

        [Fact]
        public void ResetLayoutPutsBackTheStartLayout()
        {
            // The whole layout text is compared, so a reset must restore every window's area, tab
            // position and open state.
            string start = form.DockManager.GetLayout();
            Window("Log").Close();
            Window("Schema").Close();
            Window("Clips").Area = DockArea.Right;
            Window("Clips").Open(WindowOpenMethod.OnScreen);
            Assert.NotEqual(start, form.DockManager.GetLayout());

            MenuItem("Windows", "Reset layout").PerformClick();
            Assert.Equal(start, form.DockManager.GetLayout());
        }

        [Fact]
        public void SelectingAWindowInTheWindowsTreeOpensItAndTheTreeCollapses()
        {
            var properties = Window("Properties");
            properties.Close();
            Window("Windows").Open(WindowOpenMethod.OnScreenActivate);
            Assert.True(form.WindowsTree.Nodes["Right"].IsExpanded);
            form.WindowsTree.SelectedNode = form.WindowsTree.Nodes["Right"].Nodes.Cast<TreeNode>().Single(n => n.Text == "Properties");
            Assert.True(properties.IsOpen);

            MenuItem("Windows", "Collapse windows tree").PerformClick();
            Assert.False(form.WindowsTree.Nodes["Right"].IsExpanded);
        }

        [Fact]
        public void EditingCommandsWaitForAProject()
        {
            // Schema commands need a project, but Refresh trees does not.
            Assert.False(MenuItem("Schema", "Align structure").Enabled);
            Assert.True(MenuItem("Windows", "Refresh trees").Enabled);
        }
    }
}
