namespace Dorvirel.BdcCompiler
{
    using System;
    using System.Collections.Generic;
    using System.Text;

    public static class HDMVDecompiler
    {
        public static string Decompile(uint[] Codes, DecompileOptions Options)
        {
            string data;
            DecompileData mydata = null;
            HDMVCommand[] mycmds = null;
            // Each command takes exactly three words, so 7 codes are refused while 6 give two
            // commands.
            if (Codes.Length % 3 != 0)
            {
                throw new Exception("cannot decompile, number of codes must be a multiple of 3 (" + 3.ToString() + ")");
            }
            mydata = new DecompileData();
            mydata.Options = Options;
            List<HDMVCommand> cmd_list = new List<HDMVCommand>();
            for (int i = 0; i < Codes.Length / 3; i++)
            {
                cmd_list.Add(HDMVCommand.InstanceFromCodes(Codes[3 * i], Codes[3 * i + 1], Codes[3 * i + 2], mydata));
            }
            mycmds = cmd_list.ToArray();
            if (Options.MakeLabels)
            {
                mydata.Labels = new NCLabels(mycmds, Options.SortLabels);
            }
            StringBuilder ScriptText = new StringBuilder();
            for (int i = 0; i < mycmds.Length; i++)
            {
                // A null prefix from getLinePrefix appends nothing, so unlabelled lines start
                // directly with the command text.
                ScriptText.Append(mydata.Labels.getLinePrefix((uint)i) + mycmds[i].ToString() + "\n");
            }
            // The trailing newline is trimmed; an empty Codes array yields an empty string.
            data = ScriptText.ToString().TrimEnd(new char[]
            {
                '\r',
                '\n',
                ' '
            });
            return data;
        }

        public static string Decompile(uint[] Codes)
        {
            return HDMVDecompiler.Decompile(Codes, new DecompileOptions());
        }
    }
}
