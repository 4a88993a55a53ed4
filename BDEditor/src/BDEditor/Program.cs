using System;
using System.Windows.Forms;

namespace BDEditor
{
    static class Program
    {
        /// <summary>
        /// WinForms needs a single-threaded apartment for COM-based features such as dialogs and
        /// the clipboard.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Standard WinForms start-up. These two calls must come before any window is created.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FormDockMain());
        }
    }
}
