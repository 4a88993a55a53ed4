using System.Collections.Generic;

namespace BDEditor
{
    /// <summary>
    /// The labels of the undo history, by number.
    /// </summary>
    public static class CStrings
    {
        /// <summary>
        /// Labels ending in ": " are prefixes that take a name after them; the others stand alone.
        /// </summary>
        static readonly Dictionary<int, string> strings = new Dictionary<int, string>
        {
            { 6026, "Add sub path: " },
            { 6028, "Delete sub path: " },
            { 6029, "Code change" },
            { 6030, "Compile commands" },
            { 6033, "Delete movie object: " },
            { 6035, "Add movie object: " },
            { 6037, "Add title: " },
            { 6038, "Add mark: " },
            { 6039, "Delete title: " },
            { 6040, "Delete mark: " },
            { 6043, "Delete BD-J object: " },
            { 6045, "Add BD-J object: " },
        };

        public static string Get(int id)
        {
            string text;
            // An unknown id gives an empty label rather than an exception.
            return strings.TryGetValue(id, out text) ? text : "";
        }
    }
}
