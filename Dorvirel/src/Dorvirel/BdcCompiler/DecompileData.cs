namespace Dorvirel.BdcCompiler
{
    /// <summary>
    /// Bundles the output options with the label table. Both setters take any value, null included,
    /// with no check.
    /// </summary>
    internal class DecompileData
    {
        private DecompileOptions m_Options;
        private NCLabels m_Labels;

        public DecompileOptions Options
        {
            get
            {
                return this.m_Options;
            }
            set
            {
                this.m_Options = value;
            }
        }

        public NCLabels Labels
        {
            get
            {
                return this.m_Labels;
            }
            set
            {
                this.m_Labels = value;
            }
        }

        public DecompileData()
        {
            this.m_Options = new DecompileOptions();
            // An empty label table is set up by default, so getLinePrefix still works when
            // MakeLabels is off and every prefix comes out empty.
            this.m_Labels = new NCLabels();
        }
    }
}
