using System.Collections.Generic;

namespace EasyBD.Project
{
    /// <summary>
    /// The program's texts, by key.
    /// </summary>
    public static class AppSettings
    {
        /// <summary>
        /// Reading a key not listed here through the indexer throws KeyNotFoundException.
        /// </summary>
        public static readonly Dictionary<string, string> Language = new Dictionary<string, string>
        {
            { "untitled", "Untitled" }
        };
    }
}
