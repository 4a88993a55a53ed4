using System.Collections.Generic;
using BDEditor.Project.Element;

namespace BDEditor.Project.PlayLists
{
    /// <summary>
    /// A sub path of a playlist, numbered SubPathID, with its sub play items.
    /// </summary>
    public class SubPath : VLElement
    {
        public string Name { get; set; } = "";
        public int SubPathID { get; set; }
        public List<SubPlayItem> Items { get; set; } = new List<SubPlayItem>();

        public SubPath()
        {
            Type = ElementType.SubPath;
        }

        public void InsertItem(SubPlayItem item, int index)
        {
            Items.Insert(index < 0 || index > Items.Count ? Items.Count : index, item);
        }

        /// <summary>
        /// Removes the sub play item whose element ID is given.
        /// </summary>
        public void DeleteItem(long id)
        {
            Items.RemoveAll(i => i.ID == id);
        }

        /// <summary>
        /// Numbers the sub play items in their order, from 0.
        /// </summary>
        public void RecalcBDIDs()
        {
            for (int i = 0; i < Items.Count; i++)
                Items[i].BDID = i;
        }
    }
}
