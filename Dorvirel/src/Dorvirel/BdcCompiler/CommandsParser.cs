/*
 * Turns tokenised source lines into command objects, one array slot per input line, so a line
 * index stored in Labels also indexes the result. Lines without a command yield null. So do
 * commands that cannot be resolved or that fail their own Parse. Errors are appended to the shared
 * list and the loop keeps going. Syntax.ResolveCommandName returns a code that selects either a
 * type lookup by name followed by a generic Parse, or the dedicated ncCompare parser.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Dorvirel.BdcCompiler
{
    [LicenseProvider(typeof(ProductLicenseProvider))]
    internal static class CommandsParser
    {
        internal static HDMVCommand[] Parse(
          LineTokens[] Lines,
          Dictionary<string, int> Labels,
          List<HDMVCompiler.CompileError> errors)
        {
            List<HDMVCommand> list = new List<HDMVCommand>();
            foreach (LineTokens lineTokens in Lines)
            {
                HDMVCommand hDMVCommand;
                // Label() holds the line's first token that is not a label definition. Null means
                // the line carries only label definitions, and the null slot keeps later indexes
                // aligned with Labels.
                if (lineTokens.Label() == null)
                {
                    list.Add(null);
                }
                else
                {
                    // Code 0 means text names a command type, code 1 sends the line to ncCompare,
                    // and any other code is reported as an unknown command.
                    int num = HDMVCompiler.Syntax.ResolveCommandName(lineTokens.Label().Text, out string text);
                    if (num == 0)
                    {
                        Type type = HDMVCommandsAndCodes.GetCommandType(text);
                        // A resolved name with no matching type adds a null and an unknown command
                        // error.
                        if (type == null)
                        {
                            errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceUnknownCommand, lineTokens.Label().Text), lineTokens.Label()));
                            list.Add(null);
                            continue;
                        }
                        // The type must have a parameterless constructor. The instance then parses
                        // its own operands, appending to errors and receiving Labels, and reports
                        // success through its return value.
                        hDMVCommand = (HDMVCommand)Activator.CreateInstance(type);
                        if (hDMVCommand.Parse(lineTokens.Label(), lineTokens.Tokens(), errors, Labels))
                        {
                            list.Add(hDMVCommand);
                        }
                        else
                        {
                            list.Add(null);
                        }
                    }
                    else
                    {
                        if (num == 1)
                        {
                            // Whatever ncCompare.Parse returns fills the slot directly, including
                            // null.
                            list.Add(ncCompare.Parse(lineTokens.Label(), lineTokens.Tokens(), errors, Labels));
                        }
                        else
                        {
                            errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceUnknownCommand, lineTokens.Label().Text), lineTokens.Label()));
                            list.Add(null);
                        }
                    }
                }
            }
            return list.ToArray();
        }
    }
}
