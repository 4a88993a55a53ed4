using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using BDEditor.Project.Clips;
using BDEditor.Project.Data;
using BDEditor.Project.Index;
using BDEditor.Project.Java;
using BDEditor.Project.PlayLists;

namespace BDEditor.Project
{
    /// <summary>
    /// A project: its settings, the titles of its index (with the first-play and top-menu
    /// titles), its movie objects, playlists, clips, assets, BD-J objects, jars and Java files.
    /// It is kept as XML.
    /// </summary>
    public class BBProject
    {
        public BBProjectSettings Settings { get; set; } = new BBProjectSettings();
        /// <summary>
        /// Saved with the project so IDs stay unique after a reload; lowering it could hand out
        /// duplicates.
        /// </summary>
        public long LastID { get; set; }
        /// <summary>
        /// Left 10 and 160 keep the two fixed titles 150 apart on the same row.
        /// </summary>
        public IndexTitle FirstPlay { get; set; } = new IndexTitle { Name = "First Playback", Left = 10, Top = 10 };
        public IndexTitle TopMenu { get; set; } = new IndexTitle { Name = "Top Menu", Left = 160, Top = 10 };
        public List<IndexTitle> Titles { get; set; } = new List<IndexTitle>();
        public List<MovieObject> MovieObjects { get; set; } = new List<MovieObject>();
        public List<PlayList> PlayLists { get; set; } = new List<PlayList>();
        public List<Clip> Clips { get; set; } = new List<Clip>();
        /// <summary>
        /// Every subclass stored in Assets must be listed here or serializing throws; the element
        /// name records which type to recreate on load.
        /// </summary>
        [XmlArrayItem(typeof(BBFile)), XmlArrayItem(typeof(LangFile)), XmlArrayItem(typeof(AudioFile)), XmlArrayItem(typeof(IGFile))]
        public List<BBFile> Assets { get; set; } = new List<BBFile>();
        public List<BDJOFile> JavaObjects { get; set; } = new List<BDJOFile>();
        public List<JavaFile> Jars { get; set; } = new List<JavaFile>();
        public List<JavaFile> JavaFiles { get; set; } = new List<JavaFile>();

        /// <summary>
        /// Building an XmlSerializer is costly, so one static instance is shared by Load and Save.
        /// </summary>
        static readonly XmlSerializer serializer = new XmlSerializer(typeof(BBProject));

        /// <summary>
        /// Hands out the next element ID; IDs start at 1, so 0 marks an element without one.
        /// </summary>
        public long GetID()
        {
            return ++LastID;
        }

        public static BBProject Load(string fileName)
        {
            using (var stream = File.OpenRead(fileName))
                return (BBProject)serializer.Deserialize(stream);
        }

        public void Save(string fileName)
        {
            // File.Create overwrites any existing file at this path.
            using (var stream = File.Create(fileName))
                serializer.Serialize(stream, this);
        }
    }
}
