/*
 * Validates the operands of register-setting navigation commands and stores them in the inherited
 * Command, Dest, Source and Operand members. ncSwap and ncRnd override Translate: each copies
 * NavCommand into Command, checks the argument count against HDMVCommandsAndCodes, then checks
 * each argument's register kind and records its value. When a value comes from GetRegisterValue
 * rather than GetPRegValue, the IMM_DST or IMM_SRC bit is added to Operand. On the first failed
 * check a CompileError tied to the offending token is appended to errors and Translate returns
 * false, keeping any fields already set.
 */
using System;
using System.Collections.Generic;
using HDMVCompiler;

namespace Dorvirel.BdcCompiler
{
    class ncSwap : ncSetGroup
    {
        /// <summary>
        /// Returns true only when every check passes; the labels dictionary is not read here.
        /// </summary>
        public override bool Translate(StringToken e, List<StringToken> Arguments, List<CompileError> errors, Dictionary<string, int> labels)
        {
            Command = NavCommand; 
            // The expected count comes from the command code, so with one expected argument only
            // Dest is set, and with two both Dest and Source are set.
            int countOfArguments = HDMVCommandsAndCodes.GetCountOfArguments(NavCommand);
            if (Arguments.Count != countOfArguments)
            {
                // Example: if two arguments are expected and three are given, the message is built
                // from e.Text, 2 and 3, and the error points at the command token itself.
                errors.Add(new CompileError(String.Format(CompileError.ceIncorrectCountOfArguments, e.Text, countOfArguments, Arguments.Count), e ) );
                return false;
            }

            if (countOfArguments > 0)
            {
                if (!HDMVCommand.IsRegister(Arguments[0].Text))
                {
                    errors.Add(new CompileError(String.Format(CompileError.ceWrongArgument, Arguments[0].Text), Arguments[0] ) );
                    return false;
                }
                // An argument that passes IsRegister is still rejected when IsGPR or IsSPR reports
                // true for it; the error names its position, here 1.
                if (HDMVCommand.IsGPR(Arguments[0].Text) || HDMVCommand.IsSPR(Arguments[0].Text))
                {
                    errors.Add(new CompileError(String.Format(CompileError.ceMustBeGPR, 1, getArgContDescr()), Arguments[0]));
                    return false;
                }
                if (HDMVCommand.IsPReg(Arguments[0].Text))
                {
                    Dest = (uint)HDMVCommand.GetPRegValue(Arguments[0].Text);
                }
                else
                {
                    Dest = (uint)HDMVCommand.GetRegisterValue(Arguments[0].Text);
                    // Operand is only OR-ed, so this flag adds to whatever bits Operand already
                    // holds and nothing here clears them.
                    Operand |= (uint)Setting.IMM_DST;
                }

                // The second argument goes through the same checks as the first, filling Source
                // and the IMM_SRC bit instead.
                if (countOfArguments > 1)
                {
                    if (!HDMVCommand.IsRegister(Arguments[1].Text))
                    {
                        errors.Add(new CompileError(String.Format(CompileError.ceWrongArgument, Arguments[1].Text), Arguments[1] ) );
                        return false;
                    }

                    if (HDMVCommand.IsGPR(Arguments[1].Text) || HDMVCommand.IsSPR(Arguments[1].Text))
                    {
                        errors.Add(new CompileError(String.Format(CompileError.ceMustBeGPR, 2, getArgContDescr()), Arguments[1]));
                        return false;
                    }

                    if (HDMVCommand.IsPReg(Arguments[1].Text))
                    {
                        Source = (uint)HDMVCommand.GetPRegValue(Arguments[1].Text);
                    }
                    else
                    {
                        Source = (uint)HDMVCommand.GetRegisterValue(Arguments[1].Text);
                        Operand |= (uint)Setting.IMM_SRC;
                    }
                }
            }

            return true ;
        }
    }

    /// <summary>
    /// These classes declare no members, so each behaves exactly as ncSetGroup.
    /// </summary>
    class ncAdd : ncSetGroup { }
    class ncSub : ncSetGroup { }
    class ncMul : ncSetGroup { }
    class ncDiv : ncSetGroup { }
    class ncMod : ncSetGroup { }
    class ncRnd : ncSetGroup
    {
        public override bool Translate(StringToken e, List<StringToken> Arguments, List<CompileError> errors, Dictionary<string, int> labels)
        {
            Command = NavCommand; 
            int countOfArguments = HDMVCommandsAndCodes.GetCountOfArguments(NavCommand);

            if (Arguments.Count != countOfArguments)
            {
                errors.Add(new CompileError(String.Format(CompileError.ceIncorrectCountOfArguments, e.Text, countOfArguments, Arguments.Count), e ) );
                return false;
            }

            // Both arguments are indexed directly, so this relies on the count from
            // HDMVCommandsAndCodes being at least two for this command.
            if (!HDMVCommand.IsRegister(Arguments[0].Text))
            {
                errors.Add(new CompileError(String.Format(CompileError.ceWrongArgument, Arguments[0].Text), Arguments[0] ) );
                return false;
            }
            if (HDMVCommand.IsGPR(Arguments[0].Text) || HDMVCommand.IsSPR(Arguments[0].Text))
            {
                errors.Add(new CompileError(String.Format(CompileError.ceMustBeGPR, 1, getArgContDescr()), Arguments[0]));
                return false;
            }
            if (HDMVCommand.IsPReg(Arguments[0].Text))
            {
                Dest = (uint)HDMVCommand.GetPRegValue(Arguments[0].Text);
            }
            else
            {
                Dest = (uint)HDMVCommand.GetRegisterValue(Arguments[0].Text);
                Operand |= (uint)Setting.IMM_DST;
            }

            // Unlike the first argument, the second is not tested with IsGPR or IsSPR, so any
            // register form accepted by IsRegister may supply Source.
            if (!HDMVCommand.IsRegister(Arguments[1].Text))
            {
                errors.Add(new CompileError(String.Format(CompileError.ceWrongArgument, Arguments[1].Text), Arguments[1] ) );
                return false;
            }
            if (HDMVCommand.IsPReg(Arguments[1].Text))
            {
                Source = (uint)HDMVCommand.GetPRegValue(Arguments[1].Text);
            }
            else
            {
                // Only this branch rejects zero, reporting a minimum of "1"; a zero from
                // GetPRegValue is accepted.
                Source = (uint)HDMVCommand.GetRegisterValue(Arguments[1].Text);
                if (Source == (uint)0) // номер регистра == 0
                {
                    errors.Add(new CompileError(String.Format(CompileError.ceSmallValue, "1"), Arguments[1]));
                    return false;
                }
                Operand |= (uint)Setting.IMM_SRC;
            }
            return true;
        }
    }
    /// <summary>
    /// Like the arithmetic classes above, these add nothing to ncSetGroup.
    /// </summary>
    class ncAnd : ncSetGroup { }
    class ncOr : ncSetGroup { }
    class ncXor : ncSetGroup { }
    class ncBitSet : ncSetGroup { }
    class ncBitClear : ncSetGroup { }
    class ncShiftLeft : ncSetGroup { }
    class ncShiftRight : ncSetGroup { }
}
