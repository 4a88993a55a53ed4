/*
 * Wraps one 32-bit HDMV command word, given either as a raw code or through a command object, and
 * reads its two immediate flags and its group code from that word.
 */
namespace Dorvirel.BdcCompiler
{

    internal class CommandCodeInfo
    {
        private uint m_MyCommand;
        private HDMVCommand m_CommandObj;

        public uint CommandCode
        {
            get
            {
                // With a command object the code is asked from it on every read; the stored raw
                // code is used only when the object is null.
                return (this.m_CommandObj == null) ? this.m_MyCommand : this.m_CommandObj.GetCommandCode();
            }
        }

        internal CommandCodeInfo(uint code)
        {
            this.m_MyCommand = 0u;
            this.m_CommandObj = null;
            this.m_MyCommand = code;
        }

        internal CommandCodeInfo(HDMVCommand cmd)
        {
            this.m_MyCommand = 0u;
            this.m_CommandObj = null;
            this.m_CommandObj = cmd;
        }

        internal bool Immediate_Right
        {
            get
            {
                return (this.CommandCode & 0x800000) != 0L;
            }
        }

        internal bool Immediate_Left
        {
            get
            {
                return (this.CommandCode & 0x400000) != 0L;
            }
        }

        internal byte Group_Code
        {
            get
            {
                return HDMVCommandsAndCodes.GetGroupCode(this.CommandCode);
            }
        }
    }
}
