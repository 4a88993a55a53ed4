using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using BDEditor.Project.Clips;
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
        public BBProjectSettings Settings = new BBProjectSettings();
        public long LastID;
        public IndexTitle FirstPlay = new IndexTitle { Name = "First Playback" };
        public IndexTitle TopMenu = new IndexTitle { Name = "Top Menu", Left = 140 };
        public List<IndexTitle> Titles = new List<IndexTitle>();
        public List<MovieObject> MovieObjects = new List<MovieObject>();
        public List<PlayList> PlayLists = new List<PlayList>();
        public List<Clip> Clips = new List<Clip>();
        public List<BBFile> Assets = new List<BBFile>();
        public List<BDJOFile> JavaObjects = new List<BDJOFile>();
        public List<JavaFile> Jars = new List<JavaFile>();
        public List<JavaFile> JavaFiles = new List<JavaFile>();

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
            using (var stream = File.Create(fileName))
                serializer.Serialize(stream, this);
        }
    }
}
