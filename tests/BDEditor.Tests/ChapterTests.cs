using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BDEditor.Project.PlayLists;
using Xunit;

namespace BDEditor.Tests
{
    /// <summary>
    /// Chapters of the sample playlist: one play item of a 60 s clip, a mark at 30 s.
    /// </summary>
    public class ChapterTests : EditorTests
    {
        /// <summary>
        /// PTS ticks per second.
        /// </summary>
        const long Second = 45000;

        public ChapterTests()
        {
            editor.OpenProject(SampleProject.Write(dir));
            editor.Select(PlayList);
        }

        PlayList PlayList { get { return editor.Project.PlayLists[0]; } }

        long[] Times(PlayList playList)
        {
            return playList.Marks.Select(m => m.Time).ToArray();
        }

        PlayList SecondPlayList()
        {
            // Every choice dialog picks its first item, so the new play item uses the first clip.
            editor.Choose = (caption, items) => 0;
            PlayList second = editor.AddPlayList();
            editor.Select(second);
            editor.AddPlayItemToPlayList_BDSchema(null, EventArgs.Empty, editor.schemaPanel);
            return second;
        }

        [Fact]
        public void MarksFromCSVAndTXTAreSavedAndLoadedIntoAnotherPlaylist()
        {
            // Blank lines are skipped, and a comma or a semicolon may separate the fields. 20.5 s
            // is 922500 ticks. The 30 s mark stays, and all marks are kept in time order.
            Assert.True(editor.AddChaptersFromCSV(PlayList, File("in.csv", "00:00:10.000,first\n\n00:00:20.5;second\n")));
            Assert.Equal(new[] { 10 * Second, 20 * Second + Second / 2, 30 * Second }, Times(PlayList));
            Assert.Equal(new[] { "PlayItem 00001", "SubPath audio", "Mark 00:00:10.000", "Mark 00:00:20.500", "Mark 00:00:30.000", "操作列表" },
                SampleProject.Texts(editor.treePlayLists.Nodes[0].Nodes));
            // Both CSV marks go in one undo step.
            editor.Undo();
            Assert.Equal(new[] { 10 * Second, 30 * Second }, Times(PlayList));
            editor.Redo();

            // TXT marks at 5 s and 40 s are added to the existing ones.
            Assert.True(editor.LoadChaptersFromTXT(PlayList, File("in.txt", "CHAPTER01=00:00:05.000\nCHAPTER01NAME=Intro\nCHAPTER02=00:00:40.000\n")));
            Assert.Equal("Intro", PlayList.Marks[0].Name);

            string csv = Path.Combine(dir, "out.csv"), txt = Path.Combine(dir, "out.txt");
            editor.SaveChaptersToCSV(PlayList, csv);
            editor.SaveChaptersToTXT(PlayList, txt);
            // CSV lines hold only the time, with no name.
            Assert.Equal("00:00:05.000", System.IO.File.ReadAllLines(csv)[0]);
            // Marks without a name are saved as "Chapter NN".
            Assert.Equal(new[] { "CHAPTER01=00:00:05.000", "CHAPTER01NAME=Intro", "CHAPTER02=00:00:10.000", "CHAPTER02NAME=Chapter 02" },
                System.IO.File.ReadAllLines(txt).Take(4));

            PlayList fromCsv = SecondPlayList();
            editor.AddChaptersFromCSV(fromCsv, csv);
            Assert.Equal(Times(PlayList), Times(fromCsv));
            editor.ClearAllChapters(fromCsv);
            Assert.Empty(fromCsv.Marks);
            editor.Undo();
            Assert.Equal(40 * Second, fromCsv.Marks.Single().Time);
            editor.Redo();
            editor.LoadChaptersFromTXT(fromCsv, txt);
            Assert.Equal(Times(PlayList), Times(fromCsv));
            Assert.Equal("Intro", fromCsv.Marks[0].Name);
        }

        [Fact]
        public void MarksAreSpreadByIntervalAndByNumber()
        {
            editor.ClearAllChapters(PlayList);
            // Spread over the 60 s playlist: an interval of 25 s gives 0, 25 and 50 s, and 4 marks
            // are 15 s apart.
            Assert.True(editor.AddChaptersUsingInterval(PlayList, 25 * Second));
            Assert.Equal(new[] { 0, 25 * Second, 50 * Second }, Times(PlayList));
            editor.ClearAllChapters(PlayList);
            Assert.True(editor.AddChaptersUsingNumber(PlayList, 4));
            Assert.Equal(new[] { 0, 15 * Second, 30 * Second, 45 * Second }, Times(PlayList));
            editor.Undo();
            Assert.Equal(3, PlayList.Marks.Count);
        }

        [Fact]
        public void MarksAreCopiedFromAnotherPlaylist()
        {
            PlayList second = SecondPlayList();
            editor.Choose = (caption, items) => 0;
            editor.AddChaptersFromPlayList_Click(null, EventArgs.Empty);
            Assert.Equal(new[] { 30 * Second }, Times(second));
            // Marks are copied, not shared between playlists.
            Assert.NotSame(PlayList.Marks[0], second.Marks[0]);
        }

        [Fact]
        public void WrongInputLeavesTheMarksAsTheyWere()
        {
            // A line with no time, a name with no time, a 70 s mark past the 60 s end, a zero
            // interval and a zero count must each fail. Each must leave the marks as they were and
            // record no undo step.
            Assert.False(editor.AddChaptersFromCSV(PlayList, File("bad.csv", "00:00:10.000\nchapter two\n")));
            Assert.False(editor.LoadChaptersFromTXT(PlayList, File("bad.txt", "CHAPTER01NAME=Intro\n")));
            Assert.False(editor.AddChaptersFromCSV(PlayList, File("late.csv", "00:00:10.000\n00:01:10.000\n")));
            Assert.False(editor.AddChaptersUsingInterval(PlayList, 0));
            Assert.False(editor.AddChaptersUsingNumber(PlayList, 0));
            Assert.Equal(new[] { 30 * Second }, Times(PlayList));
            Assert.False(editor.CanUndo);
            Assert.Contains("past the end", editor.logView.Text);

            // With no playlist selected, the menu handlers only log. AskText answers the count
            // prompt.
            editor.Select(null);
            editor.AskText = (caption, text) => "3";
            editor.AddChaptersUsingNumber_Click(null, EventArgs.Empty);
            editor.ClearAllChapters(null, EventArgs.Empty);
            Assert.Single(PlayList.Marks);
            Assert.Contains("Select a playlist first.", editor.logView.Text);
        }
    }
}
