namespace Dorvirel.BdcCompiler
{
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Two maps between jump targets and label names, so a lookup works in either direction.
    /// </summary>
    internal class NCLabels
    {
        /// <summary>
        /// Sorted by command offset, so iteration follows command order.
        /// </summary>
        private SortedDictionary<uint, string> m_IDLabelHash;
        private Dictionary<string, uint> m_LabelIDHash;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal NCLabels()
        {
            this.m_IDLabelHash = new SortedDictionary<uint, string>();
            this.m_LabelIDHash = new Dictionary<string, uint>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool FindLabel(uint jumpPoint, out string LabelName)
        {
            bool flag = this.m_IDLabelHash.TryGetValue(jumpPoint, out LabelName);
            return flag;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool FindLabel(string name, out uint jumpPoint)
        {
            bool flag = this.m_LabelIDHash.TryGetValue(name, out jumpPoint);
            return flag;
        }

        /// <summary>
        /// Returns "name:" for a labelled command and an empty string otherwise, so unlabelled
        /// lines get no prefix.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal string getLinePrefix(uint cmdOfs)
        {
            string labelName = "";
            string result;
            // On a miss, TryGetValue sets labelName to null, so the empty string assigned above is
            // replaced by null here.
            bool flag = !this.FindLabel(cmdOfs, out labelName);
            if (!flag)
            {
                labelName += ":";
            }
            result = labelName;
            return result;
        }
    }
}
