using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using BDEditor.Project;
using BDEditor.UndoRedo;

namespace BDEditor
{
    /// <summary>
    /// The movie objects' commands: edited as text in the commands editor, and exported and
    /// imported as text (a header line "[MovieObject n]" above each object's commands) or as a
    /// table (a line per command: object number, command number and command, tab-separated).
    /// </summary>
    public partial class mainForm
    {
        /// <summary>
        /// Matches only a whole line that holds the header and nothing else, so a header with
        /// spaces around it is read as a command line.
        /// </summary>
        static readonly Regex NavigationHeader = new Regex(@"^\[MovieObject (\d+)\]$");

        /// <summary>
        /// The movie object whose commands the editor shows, the commands it loaded, and the
        /// editor's text and selection as the last step left them.
        /// </summary>
        MovieObject editedMovieObject;
        string loadedCommands = "";
        string lastCommands = "";
        int lastSelectionStart, lastSelectionLength;
        bool walkingHistory;

        /// <summary>
        /// Each text change becomes one undo step, from the text and selection before it to those
        /// after it. Record is used rather than Do because the box has already changed.
        /// </summary>
        void syntaxHighlightingTextBox1_TextChanged(object sender, EventArgs e)
        {
            var box = syntaxHighlightingTextBox1;
            // A change made while DisableSyntaxEvents is set is not recorded, but the lines below
            // still run. A text set by code therefore becomes the starting point of the next
            // recorded step.
            if (!DisableSyntaxEvents && editedMovieObject != null && box.Text != lastCommands)
                Record(new CodeChangeAction(this, Project.MovieObjects.IndexOf(editedMovieObject), box,
                    lastSelectionStart, lastSelectionLength, lastCommands, box.SelectionStart, box.SelectionLength, box.Text));
            lastCommands = box.Text;
            lastSelectionStart = box.SelectionStart;
            lastSelectionLength = box.SelectionLength;
        }

        /// <summary>
        /// The edited text becomes the commands of its movie object; an editor that was not
        /// edited since it loaded them changes nothing.
        /// </summary>
        public void CompileCommands()
        {
            // No step is recorded in these cases: while walkingHistory is set, when no object is
            // edited or it has left the project, or when the text equals what was loaded or what
            // the object holds. An unchanged editor therefore adds no empty step.
            if (walkingHistory || DisableSyntaxEvents || editedMovieObject == null || !Project.MovieObjects.Contains(editedMovieObject)
                || syntaxHighlightingTextBox1.Text == loadedCommands || syntaxHighlightingTextBox1.Text == editedMovieObject.Commands)
                return;
            Do(new CodeCompileAction(this, editedMovieObject, Project.MovieObjects.IndexOf(editedMovieObject), syntaxHighlightingTextBox1.Text));
        }

        /// <summary>
        /// The editor shows the selected movie object's commands, after the edited ones are kept;
        /// its own history starts at them.
        /// </summary>
        public void m_lstMOList_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The edits to the previous object must be compiled before editedMovieObject moves to
            // the new one, or they would be lost.
            CompileCommands();
            // The caller's DisableSyntaxEvents is restored afterwards, so this also works when
            // called while it is set.
            bool disabled = DisableSyntaxEvents;
            DisableSyntaxEvents = true;
            editedMovieObject = SelectedMovieObject;
            loadedCommands = editedMovieObject != null ? editedMovieObject.Commands : "";
            syntaxHighlightingTextBox1.Text = loadedCommands;
            // The text box's own undo must not reach back into the previous object's text.
            syntaxHighlightingTextBox1.ClearUndo();
            DisableSyntaxEvents = disabled;
        }

        public void ExportNavigationText(string fileName)
        {
            CompileCommands();
            // Example: objects "A" and "" give "[MovieObject 0]\nA\n[MovieObject 1]\n\n", which
            // ImportNavigationText reads back as "A" and "".
            File.WriteAllText(fileName, string.Concat(Project.MovieObjects.Select((m, i) => "[MovieObject " + i + "]\n" + m.Commands + "\n")));
        }

        public void ExportNavigationTable(string fileName)
        {
            CompileCommands();
            // An object with no commands writes no line, so importing the table leaves that object
            // as it is. Example: object 2 with "X\nY" gives "2\t0\tX" and "2\t1\tY".
            File.WriteAllLines(fileName, Project.MovieObjects.SelectMany((m, i) => m.Commands.Length == 0 ? new string[0]
                : m.Commands.Split('\n').Select((c, n) => i + "\t" + n + "\t" + c)));
        }

        /// <summary>
        /// Reads the text layout; a file without it is refused and the project stays.
        /// </summary>
        public bool ImportNavigationText(string fileName)
        {
            // Windows line ends are made "\n" first. The empty string after the final newline is
            // dropped, which keeps a trailing empty command line when there was one.
            var lines = File.ReadAllText(fileName).Replace("\r\n", "\n").Split('\n').ToList();
            if (lines.Count > 0 && lines[lines.Count - 1] == "")
                lines.RemoveAt(lines.Count - 1);
            var objects = new SortedDictionary<int, List<string>>();
            List<string> current = null;
            foreach (var line in lines)
            {
                Match m = NavigationHeader.Match(line);
                if (m.Success)
                    objects[int.Parse(m.Groups[1].Value)] = current = new List<string>();
                else if (current != null)
                    current.Add(line);
                else
                    return Refuse(fileName);
            }
            return objects.Count == 0 ? Refuse(fileName) : ImportCommands(objects.ToDictionary(o => o.Key, o => string.Join("\n", o.Value)));
        }

        /// <summary>
        /// Reads the table layout; a file without it is refused and the project stays.
        /// </summary>
        public bool ImportNavigationTable(string fileName)
        {
            var commands = new List<Tuple<int, int, string>>();
            foreach (var line in File.ReadAllLines(fileName).Where(l => l.Length > 0))
            {
                // At most three fields, so a tab inside a command stays part of the command.
                string[] fields = line.Split(new[] { '\t' }, 3);
                int movieObject, number;
                if (fields.Length != 3 || !int.TryParse(fields[0], out movieObject) || !int.TryParse(fields[1], out number))
                    return Refuse(fileName);
                commands.Add(Tuple.Create(movieObject, number, fields[2]));
            }
            return commands.Count == 0 ? Refuse(fileName) : ImportCommands(commands.GroupBy(c => c.Item1)
                .ToDictionary(g => g.Key, g => string.Join("\n", g.OrderBy(c => c.Item2).Select(c => c.Item3))));
        }

        bool Refuse(string fileName)
        {
            Log(Constants.Log.ERROR, "Not a navigation file: " + fileName);
            return false;
        }

        /// <summary>
        /// Each object's commands are replaced; a number the project lacks adds a movie object.
        /// </summary>
        bool ImportCommands(Dictionary<int, string> commands)
        {
            // Editor text that has not been compiled becomes its own step before the imported
            // ones.
            CompileCommands();
            // Keys are taken in ascending order, so added objects follow the file's order.
            foreach (var entry in commands.OrderBy(c => c.Key))
            {
                if (entry.Key < Project.MovieObjects.Count)
                {
                    // Commands that are already equal add no step.
                    if (Project.MovieObjects[entry.Key].Commands != entry.Value)
                        Do(new LinkPlayListAction(this, Project.MovieObjects[entry.Key], entry.Key, entry.Value));
                    continue;
                }
                // A number at or past the count appends one object at the end, whatever the
                // number. Example: number 7 in a three-object project becomes object 3.
                var movieObject = new MovieObject();
                Place(movieObject, 1, "Movie object " + Project.MovieObjects.Count);
                Do(new AddMovieObjectAction(this, movieObject, Project.MovieObjects.Count));
                Do(new LinkPlayListAction(this, movieObject, Project.MovieObjects.Count - 1, entry.Value));
            }
            // Reloads the editor, so it shows the imported commands of the selected object.
            m_lstMOList_SelectedIndexChanged(this, EventArgs.Empty);
            return true;
        }

        void NavigationFile(FileDialog dialog, Action<string> action)
        {
            // The dialog is disposed in every case. The action runs only on OK.
            using (dialog)
                if (dialog.ShowDialog(Owner) == DialogResult.OK)
                    action(dialog.FileName);
        }

        public void NavigationExportText(object sender, EventArgs e)
        {
            NavigationFile(new SaveFileDialog { Filter = "Text files|*.txt|All files|*.*" }, ExportNavigationText);
        }

        public void NavigationExportScenarist(object sender, EventArgs e)
        {
            NavigationFile(new SaveFileDialog { Filter = "Tab-separated files|*.tsv;*.txt|All files|*.*" }, ExportNavigationTable);
        }

        public void NavigationImportText(object sender, EventArgs e)
        {
            NavigationFile(new OpenFileDialog { Filter = "Text files|*.txt|All files|*.*" }, f => ImportNavigationText(f));
        }

        public void NavigationImportScenarist(object sender, EventArgs e)
        {
            NavigationFile(new OpenFileDialog { Filter = "Tab-separated files|*.tsv;*.txt|All files|*.*" }, f => ImportNavigationTable(f));
        }
    }
}
