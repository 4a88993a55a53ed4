using System.ComponentModel;
using Dorvirel.ObjectEditorAttributes;
using System.Collections.Generic;
using System.Linq;
using BDEditor.PlayListImport;
using BDEditor.Project.Element;
using BDEditor.Project.STNTable;

namespace BDEditor.Project.PlayLists
{
    /// <summary>
    /// A playlist: its play items, sub paths, marks and stream number table.
    /// </summary>
    public class PlayList : VLElement
    {
        public int PlayListID { get; set; }
        public string Name { get; set; } = "";
        [TypeConverter(typeof(EnumTypeConverter))]
        public PLPlaybackType PlaybackType { get; set; } = PLPlaybackType.Sequential;
        public UOPTable UserOperations { get; set; }
        public List<PlayItem> PlayItems { get; set; } = new List<PlayItem>();
        public List<SubPath> SubPaths { get; set; } = new List<SubPath>();
        public List<PlayMark> Marks { get; set; } = new List<PlayMark>();
        public List<STNStream> STN { get; set; } = new List<STNStream>();

        public PlayList()
        {
            Type = ElementType.PlayList;
        }

        public void InsertSubPath(SubPath subPath, int index)
        {
            SubPaths.Insert(index < 0 || index > SubPaths.Count ? SubPaths.Count : index, subPath);
        }

        /// <summary>
        /// Removes the sub path whose element ID is given.
        /// </summary>
        public void DeleteSubPath(long id)
        {
            SubPaths.RemoveAll(s => s.ID == id);
        }

        /// <summary>
        /// Numbers the sub paths in their order, from 0.
        /// </summary>
        public void RecalcSubPathIDs()
        {
            for (int i = 0; i < SubPaths.Count; i++)
                SubPaths[i].SubPathID = i;
        }

        public void CopySTN(PlayList source)
        {
            STN = source.STN.Select(s => new STNStream { StreamType = s.StreamType, SubPathID = s.SubPathID, StreamIndex = s.StreamIndex }).ToList();
        }

        public void InsertTimeMark(PlayMark mark, int index)
        {
            Marks.Insert(index < 0 || index > Marks.Count ? Marks.Count : index, mark);
        }

        public void DeleteTimeMark(PlayMark mark)
        {
            Marks.Remove(mark);
        }

        /// <summary>
        /// Numbers the marks in their order, from 0.
        /// </summary>
        public void RecalcTimeMarkID()
        {
            for (int i = 0; i < Marks.Count; i++)
                Marks[i].MarkID = i;
        }
    }
}
