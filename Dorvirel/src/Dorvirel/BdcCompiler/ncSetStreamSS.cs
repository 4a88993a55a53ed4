/*
 * Encodes and renders one HDMV command whose two 32-bit operands carry optional argument fields.
 * Compile parses named arguments and checks which are present and whether each is an immediate. It
 * range-checks them, then ORs presence flags and values into operand1 and operand2 and sets one
 * immediate bit per operand in opCode. The private properties read the same bit fields back, and
 * ToString prints only the fields whose presence bit is set. The bit positions Compile writes and
 * the masks the properties read must be kept in step.
 */
using System;
using System.Collections.Generic;
using HDMVCompiler;

namespace Dorvirel.BdcCompiler
{
    /// <summary>
    /// Operand1 layout: bit 31 marks cmd, bits 16–27 hold it (16–23 when immediate), bit 15 marks
    /// value, bit 14 is x, bits 12–13 hold valueExtra and bits 0–11 hold value. Operand2 uses bit
    /// 31 and bits 16–27 for cmd2, and bit 15 with bits 0–11 for value2.
    /// </summary>
    class ncSetStreamSS : HDMVCommand
    {
        private Boolean cmdExtraLarge
        {
            // Set by Compile whenever cmd was given.
            get { return (GetOperand1() & 0x80000000) != 0; }
        }
        private Byte Value
        {
            // Immediate form of cmd: only bits 16–23, since Compile caps an immediate cmd at 0xFF.
            get { return (Byte)((GetOperand1() & 0xFF0000) >> 16); }
        }
        private UInt16 valueExtraLarge
        {
            // Non-immediate form of cmd, up to 12 bits, matching the 0xFFF cap Compile applies in
            // that case.
            get { return (UInt16)((GetOperand1() & 0xFFF0000) >> 16); }
        }
        private Boolean cmdNumber
        {
            get { return (GetOperand1() & 0x8000) != 0; }
        }
        private Byte cmd
        {
            // Reads the two-bit valueExtra field; Compile rejects values above 3 so that it fits
            // bits 12–13.
            get { return (Byte)((GetOperand1() & 0x3000) >> 0x0C); }
        }
        private UInt16 cmdValue
        {
            get { return (UInt16)(GetOperand1() & 0xFFF); }
        }
        private UInt16 digit
        {
            // Same mask as cmdValue; ToString uses this one for the bracketed, non-immediate form.
            get { return (UInt16)(GetOperand1() & 0xFFF); }
        }
        private Boolean extraLarge
        {
            // Holds the x argument; ToString prints secondary when it is set and primary when it
            // is clear.
            get { return (GetOperand1() & 0x4000) != 0; }
        }
        private Boolean cmd2extraLarge
        {
            get { return (GetOperand2() & 0x80000000) != 0; }
        }
        private Byte value2
        {
            get { return (Byte)((GetOperand2() & 0xFF0000) >> 16); }
        }
        private UInt16 value2ExtraLarge
        {
            get { return (UInt16)((GetOperand2() & 0xFFF0000) >> 16); }
        }
        private Boolean cmd2Number
        {
            get { return (GetOperand2() & 0x8000) != 0; }
        }
        private Byte cmd2
        {
            // Immediate form of value2, 8 bits, because Compile caps an immediate value2 at 0xFF.
            get { return (Byte)(GetOperand2() & 0xFF); }
        }
        private UInt16 cmdValueExtraLarge2
        {
            get { return (UInt16)(GetOperand2() & 0xFFF); }
        }
        public override string ToString()
        {
            string text = "";
            // This prefix is emitted unconditionally; each field follows only when its presence
            // bit is set.
            text += "extra large ";
            text += (extraLarge) ? "secondary " : "primary ";
            if (cmdExtraLarge)
            {
                text += "cmd: ";
                // Immediate operands print as bare numbers and the others in brackets. The choice
                // for cmd and value follows operand1's immediate state, and cmd2 and value2 follow
                // operand2's.
                if (GetOpCodeInfo().IsImmediateOperand1())
                {
                    text += Value;
                }
                else
                {
                    text += "[" + valueExtraLarge + "]";
                }
            }
            if (cmdNumber)
            {
                // valueExtra is printed only inside the value branch, so a valueExtra encoded
                // without value never appears. Example: operand1 0x8005E010, reported as
                // immediate, prints extra large secondary cmd: 5 valueExtra: 2 value: 16.
                text += " valueExtra: " + cmd;
                text += " value: ";
                if (GetOpCodeInfo().IsImmediateOperand1())
                {
                    text += cmdValue;
                }
                else
                {
                    text += "[" + digit + "]";
                }
            }
            if (cmd2extraLarge)
            {
                text += " cmd2: ";
                if (GetOpCodeInfo().IsImmediateOperand2())
                {
                    text += value2;
                }
                else
                {
                    text += "[" + value2ExtraLarge + "]";
                }
            }
            if (cmd2Number)
            {
                text += " value2: ";
                if (GetOpCodeInfo().IsImmediateOperand2())
                {
                    text += cmd2;
                }
                else
                {
                    text += "[" + cmdValueExtraLarge2 + "]";
                }
            }
            return text;
        }

        #region HDMVCommand Members

        public override bool Compile(StringToken Command, List<StringToken> Arguments, List<CompileError> errors, Dictionary<string, int> labels)
        {
            Dictionary<string, MultyParamsParser.Value> parsed;
            MultyParamsParser.Parse
                (Arguments, errors, out parsed, "x", "cmd", "valueExtra", "value", "cmd2", "value2");
            // x is the only required argument; every other field is optional.
            if (!parsed.ContainsKey("x"))
            {
                errors.Add(new CompileError(String.Format(CompileError.ceNotContainParameter, "x"), Command));
                return false;
            }
            Boolean x;
            // Matched case-insensitively, so true, TRUE and True all set x; any other text is
            // rejected.
            switch (parsed["x"].GetText().ToUpper())
            {
                case "TRUE":
                    x = true;
                    break;
                case "FALSE":
                    x = false;
                    break;
                default:
                    errors.Add(new CompileError(CompileError.ceOnlyOnOff, parsed["x"].GetPosition()));
                    return false;
            }
            // The flags and values get defaults because ParseArgument assigns them only for
            // arguments that are present. Every later test pairs them with the matching presence
            // flag.
            Boolean cmd, cmdReg = false, valueExtra, valueExtraReg = false, value, valueReg = false,
                cmd2, cmd2Reg = false, value2, value2Reg = false;
            UInt32 cmdV = 0, valueExtraV = 0, valueV = 0, cmd2V = 0, value2V = 0;

            cmd = parsed.ContainsKey("cmd");
            valueExtra = parsed.ContainsKey("valueExtra");
            value = parsed.ContainsKey("value");
            cmd2 = parsed.ContainsKey("cmd2");
            value2 = parsed.ContainsKey("value2");
            // ParseArgument turns each present argument into a number and a flag that is set when
            // it is not an immediate. The first failure ends compilation.
            if (cmd)
            {
                if (!MultyParamsParser.ParseArgument(
                    "cmd", "cmd_",
                    out cmdReg, out cmdV, parsed, errors))
                {
                    return false;
                }
            }
            if (valueExtra)
            {
                if (!MultyParamsParser.ParseArgument(
                    "valueExtra", "valueExtra_",
                    out valueExtraReg, out valueExtraV, parsed, errors))
                {
                    return false;
                }
            }
            if (value)
            {
                if (!MultyParamsParser.ParseArgument(
                    "value", "value_",
                    out valueReg, out valueV, parsed, errors))
                {
                    return false;
                }
            }
            if (cmd2)
            {
                if (!MultyParamsParser.ParseArgument(
                    "cmd2", "cmd2_",
                    out cmd2Reg, out cmd2V, parsed, errors))
                {
                    return false;
                }
            }
            if (value2)
            {
                if (!MultyParamsParser.ParseArgument(
                    "value2", "value2_",
                    out value2Reg, out value2V, parsed, errors))
                {
                    return false;
                }
            }
            // valueExtra must be an immediate, even though cmd and value may take either form.
            if (valueExtraReg)
            {
                errors.Add(new CompileError(string.Format(CompileError.ceMustBeImmediateValue, "valueExtra", GetName()),
                    parsed["valueExtra"].GetPosition()));
                return false;
            }
            // Both fields of one operand share a single immediate bit in opCode, so cmd and value
            // must both be immediates or both not. The error points at whichever of the two
            // appears later. When only one of them is given, no check is needed.
            if (cmd && value && (cmdReg ^ valueReg))
            {
                errors.Add(new CompileError(string.Format(CompileError.ceArgumentsMustBeOneType,
                    "cmd and value", "numbers or hex"),
                    Math.Max(parsed["cmd"].GetPosition(), parsed["value"].GetPosition())));
                return false;
            }
            if (cmd2 && value2 && (cmd2Reg ^ value2Reg))
            {
                errors.Add(new CompileError(string.Format(CompileError.ceArgumentsMustBeOneType,
                    "cmd2 and value2", "numbers or hex"),
                    Math.Max(parsed["cmd2"].GetPosition(), parsed["value2"].GetPosition())));
                return false;
            }

            // opCode is rebuilt from the base opcode here, while operand1 and operand2 only gain
            // bits by OR. A range error below therefore returns with opCode and the operands
            // partly written.
            opCode = GetBaseOpCode();
            if (x)
            {
                operand1 |= 0x4000;
            }
            // Marks operand1 as immediate when any of its fields is an immediate; the agreement
            // check above keeps cmd and value consistent.
            if ((cmd && !cmdReg) || (value && !valueReg))
            {
                opCode |= 0x800000;
            }
            if ((cmd2 && !cmd2Reg) || (value2 && !value2Reg))
            {
                opCode |= 0x400000;
            }
            if (cmd)
            {
                // The presence bit is set before the range check, and the value goes in from bit
                // 16 up.
                operand1 |= 0x80000000;
                if (cmdReg)
                {
                    // A non-immediate cmd may use 12 bits (up to 0xFFF), an immediate one only 8
                    // (up to 0xFF). For example, immediate 0x100 is rejected, while non-immediate
                    // 0x100 adds 0x01000000 to operand1.
                    if (cmdV > 0xFFF)
                    {
                        errors.Add(new CompileError(string.Format(CompileError.ceBigValue, 0xFFF),
                            parsed["cmd"].GetPosition()));
                        return false;
                    }
                    operand1 |= cmdV << 16;
                }
                else
                {
                    if (cmdV > 0xFF)
                    {
                        errors.Add(new CompileError(string.Format(CompileError.ceBigValue, 0xFF),
                            parsed["cmd"].GetPosition()));
                        return false;
                    }
                    operand1 |= cmdV << 16;
                }
            }
            if (value)
            {
                operand1 |= 0x8000;
                // Unlike cmd, value has the same 0xFFF cap in both forms. It fills bits 0–11,
                // below the valueExtra and x bits.
                if (valueV > 0xFFF)
                {
                    errors.Add(new CompileError(string.Format(CompileError.ceBigValue, 0xFFF),
                        parsed["value"].GetPosition()));
                    return false;
                }
                operand1 |= valueV;
            }
            if (valueExtra)
            {
                if (valueExtraV > 3)
                {
                    errors.Add(new CompileError(string.Format(CompileError.ceBigValue, 3),
                        parsed["valueExtra"].GetPosition()));
                    return false;
                }
                // Example: valueExtra 2 adds 0x2000, which the cmd property reads back as 2.
                operand1 |= valueExtraV << 12;
            }
            if (cmd2)
            {
                // For cmd2, operand2 mirrors operand1's cmd layout: bit 31 as the flag and the
                // value from bit 16.
                operand2 |= 0x80000000;
                if (cmd2Reg)
                {
                    if (cmd2V > 0xFFF)
                    {
                        errors.Add(new CompileError(string.Format(CompileError.ceBigValue, 0xFFF),
                            parsed["cmd2"].GetPosition()));
                        return false;
                    }
                    operand2 |= cmd2V << 16;
                }
                else
                {
                    if (cmd2V > 0xFF)
                    {
                        errors.Add(new CompileError(string.Format(CompileError.ceBigValue, 0xFF),
                            parsed["cmd2"].GetPosition()));
                        return false;
                    }
                    operand2 |= cmd2V << 16;
                }
            }
            if (value2)
            {
                // Unlike value in operand1, value2 is capped at 0xFF when immediate and at 0xFFF
                // otherwise.
                operand2 |= 0x8000;
                if (value2Reg)
                {
                    if (value2V > 0xFFF)
                    {
                        errors.Add(new CompileError(string.Format(CompileError.ceBigValue, 0xFFF),
                            parsed["value2"].GetPosition()));
                        return false;
                    }
                    operand2 |= value2V;
                }
                else
                {
                    if (value2V > 0xFF)
                    {
                        errors.Add(new CompileError(string.Format(CompileError.ceBigValue, 0xFF),
                            parsed["value2"].GetPosition()));
                        return false;
                    }
                    operand2 |= value2V;
                }
            }
            return true;
        }

        #endregion
    }
}
