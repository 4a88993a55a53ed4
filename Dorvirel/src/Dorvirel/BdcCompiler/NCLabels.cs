namespace Dorvirel.BdcCompiler
{
    using System.Collections.Generic;

    /// <summary>
    /// Two maps between jump targets and label names, so a lookup works in either direction.
    /// </summary>
    internal class NCLabels
    {
        /// <summary>
        /// Sorted by command offset, so iteration follows command order.
        /// </summary>
        private SortedDictionary<uint, string> m_IDLabelHash;
        /// <summary>
        /// Reverse map from label name to offset. It uses the default string comparer, so names
        /// must match exactly, including case.
        /// </summary>
        private Dictionary<string, uint> m_LabelIDHash;

        /// <summary>
        /// Both maps start empty, so until entries are added every lookup misses and getLinePrefix
        /// returns null.
        /// </summary>
        internal NCLabels()
        {
            this.m_IDLabelHash = new SortedDictionary<uint, string>();
            this.m_LabelIDHash = new Dictionary<string, uint>();
        }

        internal bool FindLabel(uint jumpPoint, out string LabelName)
        {
            return this.m_IDLabelHash.TryGetValue(jumpPoint, out LabelName);
        }

        internal bool FindLabel(string name, out uint jumpPoint)
        {
            return this.m_LabelIDHash.TryGetValue(name, out jumpPoint);
        }

        /// <summary>
        /// Returns "name:" for a labelled command and null otherwise (TryGetValue sets labelName
        /// to null on a miss), so unlabelled lines get no prefix.
        /// </summary>
        internal string getLinePrefix(uint cmdOfs)
        {
            string labelName;
            if (this.FindLabel(cmdOfs, out labelName))
            {
                labelName += ":";
            }
            return labelName;
        }
    }
}
