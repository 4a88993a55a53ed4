/*
 * Defines compiler command classes for navigation, comparison and set-group instructions, each a
 * subclass of HDMVCommand that adds only what differs from the base: argument parsing into Dst,
 * Src and ID, or its own text form. Every constructor asks LicenseManager to validate its own type
 * against CompilerLicenseProvider and then runs LicenseCheck, so creating any command can throw
 * before it is used. Comparisons enter through ncCompare.CreateCompare, which checks a
 * left-operator-right form, picks one of seven subclasses by the operator text and hands it only
 * the two operands. Parsing stores each operand as a number and sets ID bits 0x00800000
 * (destination) or 0x00400000 (source) for register operands.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Dorvirel.BdcCompiler;

namespace Dorvirel.BdcCompiler
{
    using Licensing;
    using Strings;

	/// <summary>
	/// Declares no members of its own, so parsing, text output and opcode lookup all come from
	/// HDMVCommand.
	/// </summary>
	[LicenseProvider(typeof(CompilerLicenseProvider))]
    internal class ncNop : HDMVCommand
    {
        
        /// <summary>
        /// LicenseManager.Validate throws a LicenseException when the provider named on the class
        /// grants no valid license, and in that case LicenseCheck.Run is never reached.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public ncNop()
        {
            LicenseManager.Validate(typeof(ncNop));
			LicenseCheck.Run();
        }
    }

	[LicenseProvider(typeof(CompilerLicenseProvider))]
    internal class ncGoTo : HDMVCommand
    {
        
		/// <summary>
		/// Prints a jump by label name instead of by number, but only when the settings ask for
		/// labels and the destination was encoded as immediate.
		/// </summary>
		public override string ToString()
        {
			if (GetCompiler().GetSettings().MakeLabels && GetFlags().IsDstImmediate())
            {
                string val;
                // A destination with no registered name falls through to the base form, so output
                // never fails for unnamed targets.
                if (GetCompiler().GetLabels().TryGetLabelName(GetDst(), out val))
                    return GetMnemonic(GetCommandType()) + StringTable.Get(12868) + val;
            }
            return base.ToString();
        }
		
		/// <summary>
		/// Accepts exactly one operand, which is a register, a PSR or integer, or a label name, and
		/// fills Dst and ID from it.
		/// </summary>
		public override bool Parse(StringToken e, List<StringToken> Arguments, List<HDMVCompiler.CompileError> errors, Dictionary<string, int> labels)
        {
			ID = GetOpCode();
            // ID is already set before this check, so a rejected command still carries its opcode.
            if (Arguments.Count != 1)
            {
                errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceIncorrectCountOfArguments, e.Text, 1, Arguments.Count), e));
                return false;
            }

            // Numeric and register forms are tried before labels, so a label spelled like a valid
            // register or number is never looked up.
            if (IsValidGPRorPSRorInt(Arguments[0].Text))
            {
                // PSR and integer operands leave bit 0x00800000 clear, and that clear bit is what
                // ToString later reads as an immediate destination.
                if (IsValidPSRorInt(Arguments[0].Text))
                {
                    Dst = (uint) GetValidPSRorInt(Arguments[0].Text);
                }
                else
                {
                    // A general register sets bit 0x00800000 in ID, so for opcode X the result is
                    // X | 0x00800000 with the register number in Dst.
                    Dst = (uint) GetValidGPR(Arguments[0].Text);
                    ID |= 0x00800000;
                }
            }
            else
            {
                int id;
                // The lookup uses the upper-cased text, so labels only match if the dictionary
                // keys were stored upper-cased; the found value becomes Dst and ID gets the same
                // bit as the register path.
                if (labels.TryGetValue(Arguments[0].Text.ToUpper(), out id))
                {
                    Dst = (uint) id;
                    ID |= 0x00800000;
                }
                else
                {
                    // The error points at the argument token rather than the command token, so the
                    // reported position is the unknown name.
                    errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceNotFoundLabel, Arguments[0].Text), Arguments[0]));
                    return false;
                }
            }
            return true;
        }
		
        [MethodImpl(MethodImplOptions.NoInlining)]
		public ncGoTo()
        {
            LicenseManager.Validate(typeof(ncGoTo));
			LicenseCheck.Run();
        }
    }

	/// <summary>
	/// Like the other member-less navigation commands below, this relies wholly on HDMVCommand and
	/// differs only in its type, which is what the licence check and any type-based lookup see.
	/// </summary>
	[LicenseProvider(typeof(CompilerLicenseProvider))]
    internal class ncBreak : HDMVCommand
    {
        
        [MethodImpl(MethodImplOptions.NoInlining)]
		public ncBreak()
        {
            LicenseManager.Validate(typeof(ncBreak));
			LicenseCheck.Run();
        }
    }

	[LicenseProvider(typeof(CompilerLicenseProvider))]
    internal class ncJumpObject : HDMVCommand
    {
        
        [MethodImpl(MethodImplOptions.NoInlining)]
		public ncJumpObject()
        {
            LicenseManager.Validate(typeof(ncJumpObject));
			LicenseCheck.Run();
        }
    }

	[LicenseProvider(typeof(CompilerLicenseProvider))]
    internal class ncJumpTitle : HDMVCommand
    {
        
        [MethodImpl(MethodImplOptions.NoInlining)]
		public ncJumpTitle()
        {
            LicenseManager.Validate(typeof(ncJumpTitle));
			LicenseCheck.Run();
        }
    }

	[LicenseProvider(typeof(CompilerLicenseProvider))]
    internal class ncCallObject : HDMVCommand
    {
        
        [MethodImpl(MethodImplOptions.NoInlining)]
		public ncCallObject()
        {
            LicenseManager.Validate(typeof(ncCallObject));
			LicenseCheck.Run();
        }
    }

	[LicenseProvider(typeof(CompilerLicenseProvider))]
    internal class ncCallTitle : HDMVCommand
    {
        
        [MethodImpl(MethodImplOptions.NoInlining)]
		public ncCallTitle()
        {
            LicenseManager.Validate(typeof(ncCallTitle));
			LicenseCheck.Run();
        }
    }

	[LicenseProvider(typeof(CompilerLicenseProvider))]
    internal class ncResume : HDMVCommand
    {
        
        [MethodImpl(MethodImplOptions.NoInlining)]
		public ncResume()
        {
            LicenseManager.Validate(typeof(ncResume));
			LicenseCheck.Run();
        }
    }

	[LicenseProvider(typeof(CompilerLicenseProvider))]
    internal class ncPlayPL : HDMVCommand
    {
        
        [MethodImpl(MethodImplOptions.NoInlining)]
		public ncPlayPL()
        {
            LicenseManager.Validate(typeof(ncPlayPL));
			LicenseCheck.Run();
        }
    }

	[LicenseProvider(typeof(CompilerLicenseProvider))]
    internal class ncPlayPLatPI : HDMVCommand
    {
        
        [MethodImpl(MethodImplOptions.NoInlining)]
		public ncPlayPLatPI()
        {
            LicenseManager.Validate(typeof(ncPlayPLatPI));
			LicenseCheck.Run();
        }
    }

	[LicenseProvider(typeof(CompilerLicenseProvider))]
    internal class ncPlayPLatMK : HDMVCommand
    {
        
        [MethodImpl(MethodImplOptions.NoInlining)]
		public ncPlayPLatMK()
        {
            LicenseManager.Validate(typeof(ncPlayPLatMK));
			LicenseCheck.Run();
        }
    }

	[LicenseProvider(typeof(CompilerLicenseProvider))]
    internal class ncTerminatePL : HDMVCommand
    {
        
        [MethodImpl(MethodImplOptions.NoInlining)]
		public ncTerminatePL()
        {
            LicenseManager.Validate(typeof(ncTerminatePL));
			LicenseCheck.Run();
        }
    }

	[LicenseProvider(typeof(CompilerLicenseProvider))]
    internal class ncLinkPI : HDMVCommand
    {
        
        [MethodImpl(MethodImplOptions.NoInlining)]
		public ncLinkPI()
        {
            LicenseManager.Validate(typeof(ncLinkPI));
			LicenseCheck.Run();
        }
    }

	[LicenseProvider(typeof(CompilerLicenseProvider))]
    internal class ncLinkMK : HDMVCommand
    {
        
        [MethodImpl(MethodImplOptions.NoInlining)]
		public ncLinkMK()
        {
            LicenseManager.Validate(typeof(ncLinkMK));
			LicenseCheck.Run();
        }
    }

	/// <summary>
	/// Base of the seven comparison commands; subclasses only swap the operator text used in
	/// ToString.
	/// </summary>
	[LicenseProvider(typeof(CompilerLicenseProvider))]
    internal class ncCompare : HDMVCommand
    {
        
		/// <summary>
		/// Subclasses override this, and the base text is used only when an ncCompare itself is
		/// printed.
		/// </summary>
		protected virtual string GetOperatorStr()
        {
            string ret = StringTable.Get(12874);
            return ret;
        }
		
		/// <summary>
		/// With the comparison-by-if setting on, the output is built from fixed string-table
		/// pieces, Dst, the operator text and Src. Each operand is printed as a register or as an
		/// immediate according to its own immediate flag.
		/// </summary>
		public override string ToString()
        {
			if (GetCompiler().GetSettings().ComparationByIf)
            {
                return StringTable.Get(12880) +
                    GetGPRorPSRorIntStr(GetDst(), GetFlags().IsDstImmediate()) +
                    StringTable.Get(12890) +
                    GetOperatorStr() +
                    StringTable.Get(12896) +
                    GetGPRorPSRorIntStr(GetSrc(), GetFlags().IsSrcImmediate());
            }
            else
                return base.ToString();
        }
		
		/// <summary>
		/// Static factory for the three-token form left, operator, right. It returns a parsed
		/// command or null, adding a CompileError to errors for every problem it finds.
		/// </summary>
		internal static HDMVCommand CreateCompare(StringToken e, List<StringToken> Arguments, List<HDMVCompiler.CompileError> errors, Dictionary<string, int> labels)
        {
			if (Arguments.Count != 3)
            {
                errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceIncorrectCountOfArguments, e.Text, 3, Arguments.Count), e));
                return null;
            }

            // All three checks run before returning, so a line with a bad operator and a bad
            // operand reports both errors at once.
            bool IsCorrectParams = true;
            string type;
            // The lexer must classify the middle token as kind 2; any other kind is reported as a
            // wrong comparison operator.
            if (HDMVCompiler.Lexer.GetTokenKind(Arguments[1].Text, out type) != 2)
            {
                errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceWrongComparationOperator, Arguments[1].Text), Arguments[1]));
                IsCorrectParams = false;
            }
            if (!IsValidGPRorPSRorInt(Arguments[0].Text))
            {
                errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceWrongArgument, Arguments[0].Text), Arguments[0]));
                IsCorrectParams = false;
            }
            if (!IsValidGPRorPSRorInt(Arguments[2].Text))
            {
                errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceWrongArgument, Arguments[2].Text), Arguments[2]));
                IsCorrectParams = false;
            }
            if (!IsCorrectParams)
                return null;

            // Only the two operands are passed on, so the chosen command parses them as a
            // two-argument instruction with the left side as its first argument.
            var Params = new List<StringToken>();
            Params.Add(Arguments[0]);
            Params.Add(Arguments[2]);
            HDMVCommand cmd = null;
            string op = Arguments[1].Text;
            // Matching is exact string equality against string-table entries, so text that passed
            // the lexer check but equals none of the seven entries still reaches the final else.
            if (op == StringTable.Get(12902))
                cmd = new ncBC();
            else if (op == StringTable.Get(12908))
                cmd = new ncEQ();
            else if (op == StringTable.Get(12916))
                cmd = new ncNE();
            else if (op == StringTable.Get(12924))
                cmd = new ncGE();
            else if (op == StringTable.Get(12932))
                cmd = new ncGT();
            else if (op == StringTable.Get(12938))
                cmd = new ncLE();
            else if (op == StringTable.Get(12946))
                cmd = new ncLT();
            else
            {
                // This second operator error covers the case where the lexer accepts the token but
                // no subclass is mapped to it.
                errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceWrongComparationOperator, Arguments[1].Text), Arguments[1]));
                return null;
            }
            // Parsing of the two operands happens in the subclass's Parse, and any failure there
            // also yields null, so callers only need a null check.
            if (cmd.Parse(e, Params, errors, labels))
                return cmd;
            else
                return null;
        }
		
        /// <summary>
        /// Subclass constructors run this base constructor first, so creating ncEQ, for example,
        /// validates the licence for ncCompare and then for ncEQ.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public ncCompare()
        {
            LicenseManager.Validate(typeof(ncCompare));
			LicenseCheck.Run();
        }
    }

	/// <summary>
	/// Each comparison subclass adds only the operator text shown in ToString; which subclass is
	/// built is decided by the operator text in CreateCompare.
	/// </summary>
	[LicenseProvider(typeof(CompilerLicenseProvider))]
    internal class ncBC : ncCompare
    {
        
		/// <summary>
		/// Used only by ncCompare.ToString when the comparison-by-if setting is on.
		/// </summary>
		protected override string GetOperatorStr()
        {
            string ret = StringTable.Get(12952);
            return ret;
        }
		
        [MethodImpl(MethodImplOptions.NoInlining)]
		public ncBC()
        {
            LicenseManager.Validate(typeof(ncBC));
			LicenseCheck.Run();
        }
    }

	[LicenseProvider(typeof(CompilerLicenseProvider))]
    internal class ncEQ : ncCompare
    {
        
		protected override string GetOperatorStr()
        {
            string ret = StringTable.Get(12958);
            return ret;
        }
		
        [MethodImpl(MethodImplOptions.NoInlining)]
		public ncEQ()
        {
            LicenseManager.Validate(typeof(ncEQ));
			LicenseCheck.Run();
        }
    }

	[LicenseProvider(typeof(CompilerLicenseProvider))]
    internal class ncNE : ncCompare
    {
        
		protected override string GetOperatorStr()
        {
            string ret = StringTable.Get(12966);
            return ret;
        }
		
        [MethodImpl(MethodImplOptions.NoInlining)]
		public ncNE()
        {
            LicenseManager.Validate(typeof(ncNE));
			LicenseCheck.Run();
        }
    }

	[LicenseProvider(typeof(CompilerLicenseProvider))]
    internal class ncGE : ncCompare
    {
        
		protected override string GetOperatorStr()
        {
            string ret = StringTable.Get(12974);
            return ret;
        }
		
        [MethodImpl(MethodImplOptions.NoInlining)]
		public ncGE()
        {
            LicenseManager.Validate(typeof(ncGE));
			LicenseCheck.Run();
        }
    }

	[LicenseProvider(typeof(CompilerLicenseProvider))]
    internal class ncGT : ncCompare
    {
        
		protected override string GetOperatorStr()
        {
            string ret = StringTable.Get(12982);
            return ret;
        }
		
        [MethodImpl(MethodImplOptions.NoInlining)]
		public ncGT()
        {
            LicenseManager.Validate(typeof(ncGT));
			LicenseCheck.Run();
        }
    }

	[LicenseProvider(typeof(CompilerLicenseProvider))]
    internal class ncLE : ncCompare
    {
        
		protected override string GetOperatorStr()
        {
            string ret = StringTable.Get(12988);
            return ret;
        }
		
        [MethodImpl(MethodImplOptions.NoInlining)]
		public ncLE()
        {
            LicenseManager.Validate(typeof(ncLE));
			LicenseCheck.Run();
        }
    }

	[LicenseProvider(typeof(CompilerLicenseProvider))]
    internal class ncLT : ncCompare
    {
        
		protected override string GetOperatorStr()
        {
            string ret = StringTable.Get(12996);
            return ret;
        }
		
        [MethodImpl(MethodImplOptions.NoInlining)]
		public ncLT()
        {
            LicenseManager.Validate(typeof(ncLT));
			LicenseCheck.Run();
        }
    }

	/// <summary>
	/// Base for set-group instructions, whose argument count comes from the opcode table rather
	/// than from a fixed number in code.
	/// </summary>
	[LicenseProvider(typeof(CompilerLicenseProvider))]
    internal class ncSetGroup : HDMVCommand
    {
		
		/// <summary>
		/// Fills Dst from the first argument and Src from the second when the opcode takes them,
		/// stopping at the first error.
		/// </summary>
		public override bool Parse(StringToken e, List<StringToken> Arguments, List<HDMVCompiler.CompileError> errors, Dictionary<string, int> labels)
        {
			ID = GetOpCode();
            // The count is looked up for this instance's opcode, so subclasses such as ncMove
            // reuse this method with their own count.
            int arg_count = HDMVCommandsAndCodes.GetArgumentCount(GetOpCode());
            if (Arguments.Count != arg_count)
            {
                errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceIncorrectCountOfArguments, e.Text, arg_count, Arguments.Count), e));
                return false;
            }
            // An opcode with zero arguments succeeds here with only ID set and Dst and Src
            // untouched.
            if (arg_count > 0)
            {
                if (!IsValidGPRorPSRorInt(Arguments[0].Text))
                {
                    errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceWrongArgument, Arguments[0].Text), Arguments[0]));
                    return false;
                }
                // Arguments that IsBaseGPR or IsGPRInRegs accept are rejected with the must-be-GPR
                // error naming argument 1, even though they passed the general check above.
                if (IsBaseGPR(Arguments[0].Text) || IsGPRInRegs(Arguments[0].Text))
                {
                    errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceMustBeGPR, 1, GetCommandName()), Arguments[0]));
                    return false;
                }
                // Destination encoding follows the same rule as ncGoTo: an immediate leaves ID
                // alone and a general register sets bit 0x00800000.
                if (IsValidPSRorInt(Arguments[0].Text))
                {
                    Dst = (uint) GetValidPSRorInt(Arguments[0].Text);
                }
                else
                {
                    Dst = (uint) GetValidGPR(Arguments[0].Text);
                    ID |= 0x00800000;
                }

                // The second argument is only read when the opcode table asks for it; unlike the
                // first, it is not put through the IsBaseGPR or IsGPRInRegs rejection.
                if (arg_count > 1)
                {
                    if (!IsValidGPRorPSRorInt(Arguments[1].Text))
                    {
                        errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceWrongArgument, Arguments[1].Text), Arguments[1]));
                        return false;
                    }
                    if (IsValidPSRorInt(Arguments[1].Text))
                    {
                        Src = (uint) GetValidPSRorInt(Arguments[1].Text);
                    }
                    else
                    {
                        Src = (uint) GetValidGPR(Arguments[1].Text);
                        // The source uses its own bit, so two register operands give ID = opcode |
                        // 0x00800000 | 0x00400000, which is opcode | 0x00C00000.
                        ID |= 0x00400000;
                    }
                }
            }
            return true;
        }
		
        [MethodImpl(MethodImplOptions.NoInlining)]
		public ncSetGroup()
        {
            LicenseManager.Validate(typeof(ncSetGroup));
			LicenseCheck.Run();
        }
    }
	
    /// <summary>
    /// Adds no parsing of its own and takes Parse from ncSetGroup, so its argument count and
    /// operand rules come from its opcode's entry in the table.
    /// </summary>
    [LicenseProvider(typeof(CompilerLicenseProvider))]
    internal class ncMove : ncSetGroup
    {
        
        /// <summary>
        /// Creating this runs the licence check for ncSetGroup first and then for ncMove.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public ncMove()
        {
            LicenseManager.Validate(typeof(ncMove));
			LicenseCheck.Run();
        }
    }
}
