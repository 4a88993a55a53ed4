/*
 * Compiles set-group commands: each type checks a parsed argument list and encodes it into the
 * dst, dst0 and dst1 fields. ncSetGroup.Command holds the shared path. It loads the opcode into
 * dst and checks the argument count from HDMVCommandsAndCodes. It then turns each operand into
 * either a GPR index or an integer value, marking each integer with a flag bit in dst. Most
 * subclasses add nothing and reuse that path, while ncSwap and ncRnd override it with stricter
 * operand rules. Every failure adds one CompileError and returns false at once, so later operands
 * are left unset.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dorvirel.BdcCompiler
{
    class ncSetGroup : HDMVCommand
    {
        /// <summary>
        /// Takes the command token c and its operand tokens. On success dst holds the opcode plus
        /// any immediate flags, and dst0 and dst1 hold the first and second operands, each as a GPR
        /// index or a literal value.
        /// </summary>
        public override bool Command(StringToken c, List<StringToken> Arguments, List<HDMVCompiler.CompileError> errors, Dictionary<string, int> labels)
        {
            // Starting from the bare opcode on every call means flag bits ORed in by an earlier
            // compile of this object cannot carry over.
            dst = Command();
            int cnt = HDMVCommandsAndCodes.CountOfArguments(Command());
            // The count must match exactly and is checked before any indexing. The error names the
            // command text, the expected count and the count given, and points at the command
            // token.
            if (Arguments.Count != cnt)
            {
                errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceIncorrectCountOfArguments, c.Text, cnt, Arguments.Count), c));
                return false;
            }
            // With a count of zero nothing else is read, and dst stays the bare opcode.
            if (cnt > 0)
            {
                if (!IsOperand(Arguments[0].Text))
                {
                    errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceWrongArgument, Arguments[0].Text), Arguments[0]));
                    return false;
                }
                // The first operand may not be a PSR or SPR; the 1 passed to the message is its
                // position.
                if (IsPSR(Arguments[0].Text) || IsSPR(Arguments[0].Text))
                {
                    errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceMustBeGPR, 1, CommandName()), Arguments[0]));
                    return false;
                }
                // Example: with a GPR first operand, dst0 is its index and dst gets no flag. With
                // a literal first operand, dst0 is the literal's value and 0x800000 is ORed into
                // dst.
                if (IsGPR(Arguments[0].Text))
                    dst0 = (uint)valueGPR(Arguments[0].Text);
                else
                {
                    dst0 = (uint)valueInt(Arguments[0].Text);
                    dst |= 0x800000u;
                }
                // A second operand is only read when the count table asks for one.
                if (cnt > 1)
                {
                    if (!IsOperand(Arguments[1].Text))
                    {
                        errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceWrongArgument, Arguments[1].Text), Arguments[1]));
                        return false;
                    }
                    // Unlike the first operand, the second is not screened for PSR or SPR here. A
                    // literal second operand sets 0x400000, so two literals give opcode |
                    // 0xC00000.
                    if (IsGPR(Arguments[1].Text))
                        dst1 = (uint)valueGPR(Arguments[1].Text);
                    else
                    {
                        dst1 = (uint)valueInt(Arguments[1].Text);
                        dst |= 0x400000u;
                    }
                }
            }
            return true;
        }
    }

    /// <summary>
    /// Adds nothing, so it compiles through ncSetGroup.Command unchanged.
    /// </summary>
    class ncMove : ncSetGroup 
    {
    }

    /// <summary>
    /// Follows the same path as ncSetGroup.Command, except that neither operand may be a PSR or
    /// SPR.
    /// </summary>
    class ncSwap : ncSetGroup
    {
        public override bool Command(StringToken c, List<StringToken> Arguments, List<HDMVCompiler.CompileError> errors, Dictionary<string, int> labels)
        {
            dst = Command();
            int cnt = HDMVCommandsAndCodes.CountOfArguments(Command());
            if (Arguments.Count != cnt)
            {
                errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceIncorrectCountOfArguments, c.Text, cnt, Arguments.Count), c));
                return false;
            }
            if (cnt > 0)
            {
                if (!IsOperand(Arguments[0].Text))
                {
                    errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceWrongArgument, Arguments[0].Text), Arguments[0]));
                    return false;
                }
                if (IsPSR(Arguments[0].Text) || IsSPR(Arguments[0].Text))
                {
                    errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceMustBeGPR, 1, CommandName()), Arguments[0]));
                    return false;
                }
                if (IsGPR(Arguments[0].Text))
                    dst0 = (uint)valueGPR(Arguments[0].Text);
                else
                {
                    dst0 = (uint)valueInt(Arguments[0].Text);
                    dst |= 0x800000u;
                }
                if (cnt > 1)
                {
                    if (!IsOperand(Arguments[1].Text))
                    {
                        errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceWrongArgument, Arguments[1].Text), Arguments[1]));
                        return false;
                    }
                    // The 2 in the message marks the second operand's position.
                    if (IsPSR(Arguments[1].Text) || IsSPR(Arguments[1].Text))
                    {
                        errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceMustBeGPR, 2, CommandName()), Arguments[1]));
                        return false;
                    }
                    if (IsGPR(Arguments[1].Text))
                        dst1 = (uint)valueGPR(Arguments[1].Text);
                    else
                    {
                        dst1 = (uint)valueInt(Arguments[1].Text);
                        dst |= 0x400000u;
                    }
                }
            }
            return true;
        }
    }

    /// <summary>
    /// ncAdd through ncMod, like ncAnd through ncShiftRight below, reuse the base Command
    /// unchanged.
    /// </summary>
    class ncAdd : ncSetGroup
    {
    }

    class ncSub : ncSetGroup
    {
    }

    class ncMul : ncSetGroup
    {
    }

    class ncDiv : ncSetGroup
    {
    }

    class ncMod : ncSetGroup
    {
    }

    /// <summary>
    /// Works like the base path, but it always reads two operands and refuses a literal zero as the
    /// second.
    /// </summary>
    class ncRnd : ncSetGroup
    {
        public override bool Command(StringToken c, List<StringToken> Arguments, List<HDMVCompiler.CompileError> errors, Dictionary<string, int> labels)
        {
            dst = Command();
            int cnt = HDMVCommandsAndCodes.CountOfArguments(Command());
            if (Arguments.Count != cnt)
            {
                errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceIncorrectCountOfArguments, c.Text, cnt, Arguments.Count), c));
                return false;
            }
            // Both arguments are indexed without testing cnt, so this needs the count table to
            // give at least two operands for this command.
            if (!IsOperand(Arguments[0].Text))
            {
                errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceWrongArgument, Arguments[0].Text), Arguments[0]));
                return false;
            }
            if (IsPSR(Arguments[0].Text) || IsSPR(Arguments[0].Text))
            {
                errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceMustBeGPR, 1, CommandName()), Arguments[0]));
                return false;
            }
            if (IsGPR(Arguments[0].Text))
                dst0 = (uint)valueGPR(Arguments[0].Text);
            else
            {
                dst0 = (uint)valueInt(Arguments[0].Text);
                dst |= 0x800000u;
            }
            if (!IsOperand(Arguments[1].Text))
            {
                errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceWrongArgument, Arguments[1].Text), Arguments[1]));
                return false;
            }
            if (IsGPR(Arguments[1].Text))
                dst1 = (uint)valueGPR(Arguments[1].Text);
            else
            {
                dst1 = (uint)valueInt(Arguments[1].Text);
                // A literal 0 is rejected with ceSmallValue; a GPR second operand skips this
                // check.
                if (dst1 == 0)
                {
                    errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceSmallValue, "0"), Arguments[1]));
                    return false;
                }
                dst |= 0x400000u;
            }
            return true;
        }
    }

    class ncAnd : ncSetGroup
    {
    }

    class ncOr : ncSetGroup
    {
    }

    class ncXor : ncSetGroup
    {
    }

    class ncBitSet : ncSetGroup
    {
    }

    class ncBitClear : ncSetGroup
    {
    }

    class ncShiftLeft : ncSetGroup
    {
    }

    class ncShiftRight : ncSetGroup
    {
    }
}
