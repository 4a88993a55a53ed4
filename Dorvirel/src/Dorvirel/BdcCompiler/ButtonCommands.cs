/*
 * Two HDMVCommand subclasses, ncEnableButton and ncDisableButton, whose parameterless constructors
 * each set Argument1 and Argument2 to the string "0000".
 */
using System.Security.Cryptography;

namespace Dorvirel.BdcCompiler
{
    class ncEnableButton : HDMVCommand
    {
        public ncEnableButton()
        {
            this.Argument1 = "0000";
            this.Argument2 = "0000";
        }
    }

    class ncDisableButton : HDMVCommand
    {
        public ncDisableButton()
        {
            this.Argument1 = "0000";
            this.Argument2 = "0000";
        }
    }
}
