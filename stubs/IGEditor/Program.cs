// Stand-in for the interactive-graphics editor that BDEditor opens IG assets with; that editor is
// another product and is not rebuilt. It shows the file it was given: its name and size.
using System;
using System.IO;
using System.Windows.Forms;

namespace IGEditor
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            string fileName = args.Length > 0 ? args[0] : "";
            string text = File.Exists(fileName) ? fileName + "\n" + new FileInfo(fileName).Length + " bytes" : "No file: " + fileName;
            var form = new Form { Text = "IG editor - " + Path.GetFileName(fileName), Width = 480, Height = 160 };
            form.Controls.Add(new Label { Text = text, Dock = DockStyle.Fill, TextAlign = System.Drawing.ContentAlignment.MiddleCenter });
            Application.Run(form);
        }
    }
}
