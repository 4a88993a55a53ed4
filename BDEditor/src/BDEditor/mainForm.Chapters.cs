using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using BDEditor.Project.PlayLists;
using BDEditor.UndoRedo;

namespace BDEditor
{
    /// <summary>
    /// Chapters: the marks of the selected playlist, their Time in 45 kHz ticks from its start.
    /// Each mark added or removed is a step of its own.
    /// </summary>
    public partial class mainForm
    {
        /// <summary>
        /// There are 45 000 ticks a second, so one millisecond is 45 ticks.
        /// </summary>
        const long TicksPerSecond = 45000;
        /// <summary>
        /// Minutes and seconds are one or two digits with no range check, so "0:75:00" reads as 75
        /// minutes. Hours take any number of digits, and the fraction takes up to three.
        /// </summary>
        static readonly Regex TimeText = new Regex(@"^\s*(\d+):(\d{1,2}):(\d{1,2})(?:\.(\d{1,3}))?\s*$");
        /// <summary>
        /// The chapter number is never checked, so a NAME line always names the time line just
        /// before it.
        /// </summary>
        static readonly Regex ChapterLine = new Regex(@"^CHAPTER(\d+)(NAME)?=(.*)$", RegexOptions.IgnoreCase);

        /// <summary>
        /// Asks the user for a text; returns null when cancelled.
        /// </summary>
        public Func<string, string, string> AskText;

        string AskTextDialog(string caption, string text)
        {
            using (var dialog = new Form { Text = caption, ClientSize = new Size(320, 60), StartPosition = FormStartPosition.CenterParent, MinimizeBox = false, MaximizeBox = false })
            {
                var box = new TextBox { Text = text, Dock = DockStyle.Top };
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
                dialog.Controls.Add(box);
                dialog.Controls.Add(ok);
                dialog.AcceptButton = ok;
                return dialog.ShowDialog(Owner) == DialogResult.OK ? box.Text : null;
            }
        }

        /// <summary>
        /// "hh:mm:ss.fff" in 45 kHz ticks, or -1 for a text that is not a time.
        /// </summary>
        public static long ParseTime(string text)
        {
            Match m = TimeText.Match(text);
            if (!m.Success)
                return -1;
            // A fraction is padded on the right to milliseconds, so ".5" is 500. "01:02:03.5"
            // gives 3 723 500 ms, and times 45 that is 167 557 500 ticks. Multiplying before
            // dividing keeps the result exact.
            long milliseconds = ((long.Parse(m.Groups[1].Value) * 60 + long.Parse(m.Groups[2].Value)) * 60 + long.Parse(m.Groups[3].Value)) * 1000
                + (m.Groups[4].Success ? long.Parse(m.Groups[4].Value.PadRight(3, '0')) : 0);
            return milliseconds * TicksPerSecond / 1000;
        }

        public static string FormatTime(long time)
        {
            // The hh format shows only the hours part of the TimeSpan, so a time of a day or more
            // loses its days.
            return TimeSpan.FromMilliseconds(time * 1000.0 / TicksPerSecond).ToString(@"hh\:mm\:ss\.fff", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The sum of the play items' durations; a clip lasts as long as its longest stream.
        /// </summary>
        public long PlayListDuration(PlayList playList)
        {
            // Play items are matched to clips by ClipID. An item with no clip or no streams adds
            // 0.
            return playList.PlayItems.Sum(item => Project.Clips.Where(c => c.ClipID == item.ClipID)
                .SelectMany(c => c.Streams).Select(s => s.DurationPTS).DefaultIfEmpty(0).Max());
        }

        /// <summary>
        /// The selected playlist, or the playlist of the selected play item, sub path or mark.
        /// </summary>
        PlayList SelectedPlayList()
        {
            object element = propertyGrid1.SelectedObject;
            PlayList playList = element as PlayList ?? Project.PlayLists.FirstOrDefault(p => p.PlayItems.Contains(element as PlayItem)
                || p.SubPaths.Contains(element as SubPath) || p.Marks.Contains(element as PlayMark));
            if (playList == null)
                Log(Constants.Log.WARN, "Select a playlist first.");
            return playList;
        }

        /// <summary>
        /// Adds marks at the given times, each in time order, after checking every time first.
        /// </summary>
        public bool AddMarks(PlayList playList, IList<PlayMark> marks)
        {
            long duration = PlayListDuration(playList);
            // Every time is checked before any mark is added, so one bad time adds none. A time
            // equal to the duration is allowed.
            PlayMark late = marks.FirstOrDefault(m => m.Time > duration);
            if (late != null)
            {
                Log(Constants.Log.ERROR, "The time " + FormatTime(late.Time) + " is past the end of the playlist (" + FormatTime(duration) + ").");
                return false;
            }
            TreeNode parent = FindNode(treePlayLists.Nodes, playList);
            foreach (var mark in marks)
            {
                // Counting marks at or before the time keeps Marks sorted and puts a new mark
                // after any with the same time. Marks added earlier in this loop are counted too.
                int index = playList.Marks.Count(m => m.Time <= mark.Time);
                // Under a playlist node the play items come first, then the sub paths, then the
                // marks.
                int nodeIndex = playList.PlayItems.Count + playList.SubPaths.Count + index;
                Do(Detached(parent.Nodes, nodeIndex, MarkNode(mark), () => new AddPlayMarkAction(this, playList, mark, parent.Nodes[nodeIndex], index)));
            }
            schemaPanel.Invalidate();
            return true;
        }

        public void ClearAllChapters(PlayList playList)
        {
            // A copy is walked because each step removes from Marks. The index is taken anew after
            // the removals before it.
            foreach (var mark in playList.Marks.ToList())
                Do(new DelPlayMarkAction(this, playList, mark, FindNode(treePlayLists.Nodes, mark), playList.Marks.IndexOf(mark)));
        }

        /// <summary>
        /// Marks from the lines of a file, each read by the given function; a line it cannot
        /// read refuses the whole file.
        /// </summary>
        bool AddMarksFromLines(PlayList playList, string fileName, Func<string, List<PlayMark>, bool> readLine)
        {
            var marks = new List<PlayMark>();
            // Blank lines are skipped. Any other line the reader refuses rejects the whole file,
            // and no mark is added.
            foreach (var line in File.ReadAllLines(fileName).Where(l => l.Trim().Length > 0))
                if (!readLine(line, marks))
                {
                    Log(Constants.Log.ERROR, "Not a chapter line: " + line);
                    return false;
                }
            return AddMarks(playList, marks);
        }

        public bool AddChaptersFromCSV(PlayList playList, string fileName)
        {
            return AddMarksFromLines(playList, fileName, (line, marks) =>
            {
                // Only the text before the first comma or semicolon counts.
                long time = ParseTime(line.Split(',', ';')[0]);
                if (time >= 0)
                    marks.Add(new PlayMark { Time = time });
                return time >= 0;
            });
        }

        public void SaveChaptersToCSV(PlayList playList, string fileName)
        {
            File.WriteAllLines(fileName, playList.Marks.Select(m => FormatTime(m.Time)));
        }

        /// <summary>
        /// Lines CHAPTER01=00:00:00.000, each optionally followed by CHAPTER01NAME=...
        /// </summary>
        public bool LoadChaptersFromTXT(PlayList playList, string fileName)
        {
            return AddMarksFromLines(playList, fileName, (line, marks) =>
            {
                Match m = ChapterLine.Match(line.Trim());
                if (!m.Success)
                    return false;
                if (m.Groups[2].Success)
                {
                    // A NAME line before any time line refuses the file.
                    if (marks.Count > 0)
                        marks[marks.Count - 1].Name = m.Groups[3].Value;
                    return marks.Count > 0;
                }
                long time = ParseTime(m.Groups[3].Value);
                if (time >= 0)
                    marks.Add(new PlayMark { Time = time });
                return time >= 0;
            });
        }

        public void SaveChaptersToTXT(PlayList playList, string fileName)
        {
            // An empty name is written as "Chapter 01" and so on. Name must not be null.
            File.WriteAllLines(fileName, playList.Marks.SelectMany((m, i) => new[]
            {
                string.Format("CHAPTER{0:00}={1}", i + 1, FormatTime(m.Time)),
                string.Format("CHAPTER{0:00}NAME={1}", i + 1, m.Name.Length > 0 ? m.Name : "Chapter " + (i + 1).ToString("00"))
            }));
        }

        public bool AddChaptersUsingInterval(PlayList playList, long interval)
        {
            if (interval <= 0)
            {
                Log(Constants.Log.ERROR, "The interval must be longer than zero.");
                return false;
            }
            long duration = PlayListDuration(playList);
            var marks = new List<PlayMark>();
            // The time == 0 test still gives one mark at 0 for a playlist of no length, and no
            // mark falls at the end itself. Ten minutes at five-minute intervals gives marks at 0
            // and 5:00.
            for (long time = 0; time < duration || time == 0; time += interval)
                marks.Add(new PlayMark { Time = time });
            return AddMarks(playList, marks);
        }

        public bool AddChaptersUsingNumber(PlayList playList, int count)
        {
            if (count <= 0)
            {
                Log(Constants.Log.ERROR, "The number of chapters must be more than zero.");
                return false;
            }
            long duration = PlayListDuration(playList);
            // Marks are evenly spaced from 0 and rounded down: 100 000 ticks in 3 chapters gives
            // 0, 33 333 and 66 666.
            return AddMarks(playList, Enumerable.Range(0, count).Select(i => new PlayMark { Time = duration * i / count }).ToList());
        }

        public bool AddChaptersFromPlayList(PlayList playList, PlayList source)
        {
            // New marks are made so the two playlists share none.
            return AddMarks(playList, source.Marks.Select(m => new PlayMark { Time = m.Time, Name = m.Name, MarkType = m.MarkType }).ToList());
        }

        void WithFile(FileDialog dialog, Action<PlayList, string> action)
        {
            PlayList playList = SelectedPlayList();
            if (playList == null)
                return;
            using (dialog)
                if (dialog.ShowDialog(Owner) == DialogResult.OK)
                    action(playList, dialog.FileName);
        }

        public void AddFromCSVFile_Click(object sender, EventArgs e)
        {
            WithFile(new OpenFileDialog { Filter = "CSV files|*.csv|All files|*.*" }, (p, f) => AddChaptersFromCSV(p, f));
        }

        public void SaveChaptersToCSVFile_Click(object sender, EventArgs e)
        {
            WithFile(new SaveFileDialog { Filter = "CSV files|*.csv|All files|*.*" }, SaveChaptersToCSV);
        }

        public void LoadChaptersFromTXT_Click(object sender, EventArgs e)
        {
            WithFile(new OpenFileDialog { Filter = "Chapter files|*.txt|All files|*.*" }, (p, f) => LoadChaptersFromTXT(p, f));
        }

        public void SaveChaptersToTXTFile_Click(object sender, EventArgs e)
        {
            WithFile(new SaveFileDialog { Filter = "Chapter files|*.txt|All files|*.*" }, SaveChaptersToTXT);
        }

        public void AddChaptersUsingInterval_Click(object sender, EventArgs e)
        {
            PlayList playList = SelectedPlayList();
            string text = playList == null ? null : (AskText ?? AskTextDialog)("Interval (hh:mm:ss.fff)", "00:05:00.000");
            // Text that is not a time becomes 0, which AddChaptersUsingInterval refuses with a log
            // message.
            if (text != null)
                AddChaptersUsingInterval(playList, ParseTime(text) < 0 ? 0 : ParseTime(text));
        }

        public void AddChaptersUsingNumber_Click(object sender, EventArgs e)
        {
            PlayList playList = SelectedPlayList();
            string text = playList == null ? null : (AskText ?? AskTextDialog)("Number of chapters", "10");
            int count;
            // Likewise, text that is not a number becomes 0 and is refused.
            if (text != null)
                AddChaptersUsingNumber(playList, int.TryParse(text, out count) ? count : 0);
        }

        public void ClearAllChapters(object sender, EventArgs e)
        {
            PlayList playList = SelectedPlayList();
            if (playList != null)
                ClearAllChapters(playList);
        }

        public void AddChaptersFromPlayList_Click(object sender, EventArgs e)
        {
            PlayList playList = SelectedPlayList();
            if (playList == null)
                return;
            var others = Project.PlayLists.Where(p => p != playList).ToList();
            int choice = (Choose ?? ChooseFromList)("Chapters from playlist", others.Select(PlayListText).ToArray());
            // A negative choice means none was made. The index points into the other playlists,
            // which leave this one out.
            if (choice >= 0)
                AddChaptersFromPlayList(playList, others[choice]);
        }
    }
}
