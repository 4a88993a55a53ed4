namespace Dorvirel.BdcCompiler
{
    /// <summary>
    /// Switches for script output; the constructor turns every flag on by default.
    /// </summary>
    public class DecompileOptions
    {
        /// <summary>
        /// These are plain public fields, so a caller can change any switch after construction.
        /// </summary>
        public bool MakeLabels;
        public bool SortLabels;
        public bool IndentCode;
        public string Indent;
        public bool LineNumbers;

        public DecompileOptions()
        {
            this.MakeLabels = true;
            this.SortLabels = true;
            this.IndentCode = true;
            // Null means no indent string has been chosen here.
            this.Indent = null;
            this.LineNumbers = true;
        }
    }
}
