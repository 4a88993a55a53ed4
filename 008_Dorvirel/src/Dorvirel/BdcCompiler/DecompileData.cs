namespace Dorvirel.BdcCompiler
{
    using System.Runtime.CompilerServices;

    internal class DecompileData
    {
        private DecompileOptions m_Options;
        private NCLabels m_Labels;

        public DecompileOptions Options
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                DecompileOptions options = this.m_Options;
                return options;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.m_Options = value;
            }
        }

        public NCLabels Labels
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                NCLabels labels = this.m_Labels;
                return labels;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.m_Labels = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DecompileData()
        {
            this.m_Options = new DecompileOptions();
            // An empty label table is set up by default, so getLinePrefix still works when
            // MakeLabels is off and every prefix comes out empty.
            this.m_Labels = new NCLabels();
        }
    }
}
