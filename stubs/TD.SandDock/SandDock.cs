// Stand-in for the SandDock docking library, which no package registry serves. It has only the
// members that BDEditor calls; plain Windows Forms tab controls do the docking.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace TD.SandDock
{
    public enum WindowOpenMethod
    {
        OnScreen,
        OnScreenSelect,
        OnScreenActivate
    }

    /// <summary>
    /// Where a window docks: the two side areas, the bottom area and the document area.
    /// </summary>
    public enum DockArea
    {
        Left,
        Right,
        Bottom,
        Document
    }

    /// <summary>
    /// A dockable window: it shows as a tab of its area while it is open. The user closes it from
    /// the tab's context menu.
    /// </summary>
    public class DockControl : UserControl
    {
        internal TabPage Page;

        public DockControl(SandDockManager manager, DockArea area, Guid guid, string text)
        {
            Manager = manager;
            Area = area;
            Guid = guid;
            Text = text;
            Dock = DockStyle.Fill;
            manager.Register(this);
        }

        public SandDockManager Manager { get; private set; }

        public DockArea Area { get; set; }

        public Guid Guid { get; private set; }

        public bool IsOpen
        {
            get { return Page != null && Page.Parent != null; }
        }

        public void Open(WindowOpenMethod method)
        {
            TabControl tabs = Manager.Tabs(Area);
            if (Page == null)
            {
                Page = new TabPage(Text);
                Page.Controls.Add(this);
            }
            if (Page.Parent != tabs)
            {
                if (Page.Parent != null)
                    ((TabControl)Page.Parent).TabPages.Remove(Page);
                tabs.TabPages.Add(Page);
            }
            if (method != WindowOpenMethod.OnScreen)
                tabs.SelectedTab = Page;
            if (method == WindowOpenMethod.OnScreenActivate)
                Focus();
        }

        public void Close()
        {
            if (IsOpen)
                ((TabControl)Page.Parent).TabPages.Remove(Page);
        }
    }

    /// <summary>
    /// Lays the areas out in a host control and keeps the windows. A layout is a text with one
    /// line per window: its Guid, its area, its tab position and whether it is open.
    /// </summary>
    public class SandDockManager
    {
        readonly Dictionary<DockArea, TabControl> areas = new Dictionary<DockArea, TabControl>();
        readonly List<DockControl> windows = new List<DockControl>();

        public SandDockManager(Control host)
        {
            var document = NewArea(DockArea.Document, DockStyle.Fill);
            var bottom = NewArea(DockArea.Bottom, DockStyle.Bottom);
            var right = NewArea(DockArea.Right, DockStyle.Right);
            var left = NewArea(DockArea.Left, DockStyle.Left);
            bottom.Height = 160;
            right.Width = 280;
            left.Width = 260;
            host.Controls.Add(document);
            host.Controls.Add(new Splitter { Dock = DockStyle.Bottom });
            host.Controls.Add(bottom);
            host.Controls.Add(new Splitter { Dock = DockStyle.Right });
            host.Controls.Add(right);
            host.Controls.Add(new Splitter { Dock = DockStyle.Left });
            host.Controls.Add(left);
        }

        public IEnumerable<DockControl> Windows
        {
            get { return windows; }
        }

        public TabControl Tabs(DockArea area)
        {
            return areas[area];
        }

        internal void Register(DockControl window)
        {
            windows.Add(window);
        }

        public DockControl FindControl(Guid guid)
        {
            return windows.FirstOrDefault(w => w.Guid == guid);
        }

        public string GetLayout()
        {
            return string.Join("\n", windows.Select(w => string.Join(" ", w.Guid, w.Area,
                w.IsOpen ? Tabs(w.Area).TabPages.IndexOf(w.Page) : -1, w.IsOpen)));
        }

        /// <summary>
        /// Puts each window named in the layout back into its area and tab position, open or
        /// closed as the layout says.
        /// </summary>
        public void SetLayout(string layout)
        {
            var lines = layout.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(l => l.Split(' ')).ToList();
            foreach (var line in lines)
            {
                DockControl window = FindControl(new Guid(line[0]));
                if (window == null)
                    continue;
                window.Close();
                window.Area = (DockArea)Enum.Parse(typeof(DockArea), line[1]);
            }
            foreach (var line in lines.Where(l => bool.Parse(l[3])).OrderBy(l => int.Parse(l[2])))
            {
                DockControl window = FindControl(new Guid(line[0]));
                if (window != null)
                    window.Open(WindowOpenMethod.OnScreen);
            }
            foreach (TabControl tabs in areas.Values)
                if (tabs.TabCount > 0)
                    tabs.SelectedIndex = 0;
        }

        TabControl NewArea(DockArea area, DockStyle dock)
        {
            var tabs = new TabControl { Dock = dock };
            var menu = new ContextMenuStrip();
            TabPage clicked = null;
            // The tab under the mouse, since a right-click need not select it.
            menu.Opening += (s, e) => clicked = Enumerable.Range(0, tabs.TabCount)
                .Where(i => tabs.GetTabRect(i).Contains(tabs.PointToClient(Cursor.Position))).Select(i => tabs.TabPages[i]).FirstOrDefault() ?? tabs.SelectedTab;
            menu.Items.Add("Close", null, (s, e) =>
            {
                if (clicked != null)
                    ((DockControl)clicked.Controls[0]).Close();
            });
            tabs.ContextMenuStrip = menu;
            areas.Add(area, tabs);
            return tabs;
        }
    }
}
