using System;
using System.ComponentModel;
using System.IO;
using System.Xml.Serialization;
using BDEditor.Project.Element;

namespace BDEditor.Project
{
    /// <summary>
    /// A file of the project, with its size and date as they were last checked.
    /// </summary>
    public class BBFile : BBElement
    {
        [ReadOnly(true)]
        public string FileName { get; set; }

        [ReadOnly(true)]
        public long FileSize { get; set; }

        [ReadOnly(true)]
        public DateTime FileDate { get; set; }

        /// <summary>
        /// Set when the file was not found at the last check.
        /// </summary>
        [XmlIgnore, ReadOnly(true)]
        public bool Missing { get; set; }

        /// <summary>
        /// Reads the file's size and date again; returns whether they changed. A file that is gone
        /// is marked missing.
        /// </summary>
        public bool Check()
        {
            // A relative FileName resolves against the current directory, not the project file's
            // folder.
            var info = new FileInfo(FileName);
            Missing = !info.Exists;
            // The date is compared in UTC, so a time-zone change does not count as a change. A
            // missing file keeps its last known size and date.
            if (Missing || (info.Length == FileSize && info.LastWriteTimeUtc == FileDate))
                return false;
            FileSize = info.Length;
            FileDate = info.LastWriteTimeUtc;
            return true;
        }
    }
}
