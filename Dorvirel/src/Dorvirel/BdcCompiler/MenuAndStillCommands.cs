namespace Dorvirel.BdcCompiler
{
    /// <summary>
    /// Adds no fields or overrides; everything an instance does comes from HDMVCommand.
    /// </summary>
    internal class ncPopUpMenuOff : HDMVCommand
    {
        public ncPopUpMenuOff()
        {
        }
    }

    internal class ncStillOn : HDMVCommand
    {
        public ncStillOn()
        {
        }
    }

    /// <summary>
    /// Like the classes above, its empty constructor sets nothing.
    /// </summary>
    internal class ncStillOff : HDMVCommand
    {
        public ncStillOff()
        {
        }
    }
}
