/*
 * Matches a command's argument tokens against prefix templates and splits each matched argument
 * into the text after its prefix plus that text's source position. Parse builds a map from
 * upper-cased template to argument index. After the loops, it fills values keyed by each
 * template's original spelling. ParseImm then reads one of those values and turns it into either a
 * register index or an immediate number. A repeated template aborts Parse with null, while
 * arguments that match no template are reported but still let Parse return its map.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Dorvirel.BdcCompiler
{
    [LicenseProvider(typeof(ProductLicenseProvider))]
    internal static class MultyParamsParser
    {
        internal static Dictionary<string, int> Parse(
          List<StringToken> Arguments,
          List<HDMVCompiler.CompileError> errors,
          out Dictionary<string, Value> values,
          params string[] templates)
        {
            Dictionary<string, int> result;
            values = new Dictionary<string, Value>();
            // Templates are upper-cased once here, so each comparison below ignores case and the
            // map is keyed by these upper-case forms.
            string[] array = new string[templates.Length];
            for (int i = 0; i < array.Length; i++)
            {
                array[i] = templates[i].ToUpper();
            }
            Dictionary<string, int> dictionary = new Dictionary<string, int>();
            for (int i = 0; i < Arguments.Count; i++)
            {
                string[] array2 = array;
                for (int j = 0; j < array2.Length; j++)
                {
                    string template = array2[j];
                    // A template matches when the upper-cased argument starts with it; a template
                    // "A=" would accept "a=5" as well as "A=5".
                    if (Arguments[i].Text.ToUpper().StartsWith(template))
                    {
                        // A second argument with an already matched prefix stops parsing at once.
                        // The error cites the first argument's one-based line and column, and
                        // values is still empty because it is filled only after these loops.
                        if (dictionary.TryGetValue(template, out int num))
                        {
                            errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceRepeatingParameter, Arguments[i].Text, Arguments[num].Line + 1, Arguments[num].Column + 1), Arguments[i]));
                            result = null;
                            return result;
                        }
                        dictionary.Add(template, i);
                    }
                }
            }
            // An argument that matched no template leaves the counts unequal. Each argument index
            // missing from the map is then reported as unnecessary, but the map is still returned.
            if (Arguments.Count != dictionary.Count)
            {
                for (int i = 0; i < Arguments.Count; i++)
                {
                    if (!dictionary.ContainsValue(i))
                    {
                        errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceUnnecessaryParameter, Arguments[i].Text), Arguments[i]));
                    }
                }
            }
            string[] array3 = templates;
            foreach (string text in array3)
            {
                if (dictionary.ContainsKey(text.ToUpper()))
                {
                    // The Value drops as many characters as the template has and moves the
                    // position past them; template "X=" with argument "x=R5" at Position 40 gives
                    // "R5" at 42.
                    values.Add(text, new Value(Arguments[dictionary[text.ToUpper()]].Text.Substring(text.Length), Arguments[dictionary[text.ToUpper()]].Position + text.Length));
                }
            }
            result = dictionary;
            return result;
        }

        internal static bool ParseImm(
          string key,
          string no,
          out bool isPsrIdx,
          out uint val,
          Dictionary<string, Value> values,
          List<HDMVCompiler.CompileError> errors)
        {
            bool result;
            while (true)
            {
                isPsrIdx = false;
                val = 0u;
                // The indexer throws KeyNotFoundException when key was not matched by Parse, so
                // callers must check the map before asking.
                string text = values[key].Text();
                if (HDMVCommand.IsOperand(text))
                {
                    // Only non-SPR operands are accepted. An SPR operand is reported with the
                    // argument number no, and text that is not an operand at all gets a
                    // wrong-argument error.
                    if (HDMVCommand.IsSprOperand(text))
                    {
                        errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceMustNotBeSPR, no), values[key].Position()));
                        result = false;
                        break;
                    }
                    // isPsrIdx tells the caller how to read val: as a register index when true,
                    // otherwise as an immediate. Both outs are reset first, so a failure leaves
                    // false and 0.
                    isPsrIdx = HDMVCommand.IsRegisterOperand(text);
                    val = isPsrIdx ? ((uint)HDMVCommand.GetRegisterIndex(text)) : ((uint)HDMVCommand.GetImmediateValue(text));
                    result = true;
                    break;
                }
                errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceWrongArgument, text), values[key].Position()));
                result = false;
                break;
            }
            return result;
        }

        [LicenseProvider(typeof(ProductLicenseProvider))]
        public class Value
        {
            private string value;
            private int pos;

            public string Text() { return value; }

            public int Position() { return pos; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public Value(string val, int p)
            {
                // Every Value passes the same license check before its text and position are
                // stored.
                LicenseManager.Validate(typeof(Value));
                value = val;
                pos = p;
            }
        }
    }
}
