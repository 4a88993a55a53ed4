using System.Windows.Forms;

namespace BDCommands.SyntaxHighlightingTextBox
{
    /// <summary>
    /// The list of completions that the editor keeps; Up and Down move its selection.
    /// </summary>
    public class AutoCompleteForm : Form
    {
        readonly ListBox list = new ListBox { Dock = DockStyle.Fill };

        public AutoCompleteForm()
        {
            // Without a border or taskbar button the form shows only the list, which
            // DockStyle.Fill stretches over the whole client area.
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            Controls.Add(list);
        }

        public ListBox.ObjectCollection Items
        {
            get { return list.Items; }
        }

        public int SelectedIndex
        {
            get { return list.SelectedIndex; }
            set { list.SelectedIndex = value; }
        }
    }
}
