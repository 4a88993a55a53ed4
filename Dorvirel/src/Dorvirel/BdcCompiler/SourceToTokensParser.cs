/*
 * Splits source text into LineTokens, one per line that holds a command. At the same time it
 * builds a label table mapping each upper-cased label name to the index of the entry it belongs
 * to. Parse scans character by character, cuts tokens at spaces and newlines, skips line and block
 * comments, and hands each token to TokenAdd. TokenAdd files the token as a label definition, the
 * line's first token, or a later token. The isLabel flag, shared by ref, stays true from a line's
 * start until a token without a trailing colon is filed. LineTokensToString renders the result
 * back as text.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;

namespace Dorvirel.BdcCompiler
{
    [LicenseProvider(typeof(ProductLicenseProvider))]
    internal static class SourceToTokensParser
    {
        private static void TokenAdd(
          string src,
          int at,
          int len,
          int lineIndex,
          int lineStartIndex,
          List<LineTokens> tokensList,
          LineTokens curTokens,
          ref bool isLabel,
          List<HDMVCompiler.CompileError> errors,
          Dictionary<string, int> labels)
        {
            Point point = HDMVCompiler.PosToLnCol(src, at);
            if (isLabel)
            {
                // At line start, a token ending in ':' defines a label. The text without the colon
                // is stored, so "loop:" gives "loop", and a number such as "10:" is rejected.
                if (src[at + len - 1] == ':')
                {
                    string text = src.Substring(at, len - 1);
                    string upper = text.ToUpper();
                    if (HDMVCompiler.Syntax.IsNumber(text))
                    {
                        errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceNumberAsLabel, text), at));
                    }
                    else
                    {
                        // For a repeated name the table keeps its first entry index. The error
                        // quotes the earlier definition's one-based line and column, found in that
                        // entry's Comments.
                        if (labels.TryGetValue(upper, out int num))
                        {
                            StringToken stringToken = tokensList[num].FindTokenByText(text);
                            if (stringToken != null)
                            {
                                errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceRepeatingLabels, text, stringToken.Line + 1, stringToken.Column + 1), at));
                            }
                        }
                        else
                        {
                            labels.Add(upper, lineIndex);
                        }
                    }
                    // The definition is stored even after an error, so the line still counts as
                    // non-empty.
                    curTokens.Comments().Add(new StringToken(text, point.X, point.Y, at));
                }
                else
                {
                    curTokens.Label(new StringToken(src.Substring(at, len), point.X, point.Y, at));
                    // The first token without a trailing colon ends the label zone; every later
                    // token on the line goes to Tokens().
                    isLabel = false;
                }
            }
            else
            {
                curTokens.Tokens().Add(new StringToken(src.Substring(at, len), point.X, point.Y, at));
            }
        }

        internal static string LineTokensToString(LineTokens[] lines)
        {
            StringBuilder stringBuilder = new StringBuilder();
            LineTokens[] array = lines;
            for (int i = 0; i < array.Length; i++)
            {
                LineTokens line = array[i];
                stringBuilder.AppendLine(line.ToString());
            }
            // Trimming CR, LF and spaces removes the line break AppendLine adds after the final
            // entry.
            char[] trimChars = new char[3]
            {
        '\r',
        '\n',
        ' '
            };
            return stringBuilder.ToString().TrimEnd(trimChars);
        }

        internal static LineTokens[] Parse(
          string source,
          List<HDMVCompiler.CompileError> errors,
          out Dictionary<string, int> labels)
        {
            labels = new Dictionary<string, int>();
            List<LineTokens> list = new List<LineTokens>();
            LineTokens lineTokens = new LineTokens();
            list.Add(lineTokens);
            int at = 0;
            int i = 0;
            int lineIndex = 0;
            int lineStartIndex = 0;
            // isLabel starts true because the first character of the source is at a line start.
            bool isLabel = true;
            while (i < source.Length)
            {
                switch (source[i])
                {
                    case '\n':
                    case ' ':
                        {
                            if (at != i)
                            {
                                TokenAdd(source, at, i - at, lineIndex, lineStartIndex, list, lineTokens, ref isLabel, errors, labels);
                                // A token cut at a space or newline always ends the label zone,
                                // since label definitions are already cut at their ':'.
                                isLabel = false;
                            }
                            if (source[i] == '\n')
                            {
                                // A newline closes the current entry only after a non-label token.
                                // Blank lines and lines holding just label definitions leave it
                                // open, so those labels attach to the next command line, and
                                // lineIndex keeps matching the entry's index in the list.
                                if (!isLabel)
                                {
                                    if (lineTokens.IsEmpty())
                                    {
                                        list.Remove(lineTokens);
                                    }
                                    lineTokens = new LineTokens();
                                    list.Add(lineTokens);
                                    lineIndex++;
                                    lineStartIndex = i + 1;
                                }
                                isLabel = true;
                            }
                            i++;
                            at = i;
                            break;
                        }
                    case ':':
                        {
                            // Only inside the label zone does ':' end a token, and the cut
                            // includes the colon so TokenAdd sees it as the last character; later
                            // on the line ':' is ordinary text.
                            if (isLabel)
                            {
                                TokenAdd(source, at, i - at + 1, lineIndex, lineStartIndex, list, lineTokens, ref isLabel, errors, labels);
                                i++;
                                at = i;
                            }
                            else
                            {
                                i++;
                            }
                            break;
                        }
                    case '/':
                        {
                            if (i >= source.Length - 1)
                            {
                                // A '/' as the last character stays part of the current token.
                                i++;
                            }
                            else
                            {
                                switch (source[i + 1])
                                {
                                    case '*':
                                        {
                                            if (at != i)
                                            {
                                                TokenAdd(source, at, i - at, lineIndex, lineStartIndex, list, lineTokens, ref isLabel, errors, labels);
                                                at = i;
                                                isLabel = false;
                                            }
                                            if (i >= source.Length - 3)
                                            {
                                                i = source.Length - 1;
                                            }
                                            else
                                            {
                                                // The search starts after the two opening
                                                // characters. When a match is found, i ends up two
                                                // characters past its start; newlines inside the
                                                // skipped block are never counted, so they start no
                                                // new entry.
                                                i = source.IndexOf(EncryptedStrings.Get(24974), i + 2);
                                                if (i == -1)
                                                {
                                                    i = source.Length - 1;
                                                }
                                                else
                                                {
                                                    i++;
                                                }
                                            }
                                            i++;
                                            at = i;
                                            break;
                                        }
                                    case '/':
                                        {
                                            if (at != i)
                                            {
                                                TokenAdd(source, at, i - at, lineIndex, lineStartIndex, list, lineTokens, ref isLabel, errors, labels);
                                                at = i;
                                                isLabel = false;
                                            }
                                            if (i >= source.Length - 2)
                                            {
                                                i = source.Length - 1;
                                            }
                                            else
                                            {
                                                // i-- followed by i++ leaves i on the '\n' itself,
                                                // so the newline case still runs and closes the
                                                // line.
                                                i = source.IndexOf('\n', i + 2);
                                                if (i == -1)
                                                {
                                                    i = source.Length - 1;
                                                }
                                                else
                                                {
                                                    i--;
                                                }
                                            }
                                            i++;
                                            at = i;
                                            break;
                                        }
                                    default:
                                        i++;
                                        break;
                                }
                            }
                            break;
                        }
                    default:
                        i++;
                        break;
                }
            }
            // A token running to the end of the source has no space or newline to cut it, so it is
            // flushed here.
            if (at != i)
            {
                TokenAdd(source, at, i - at, lineIndex, lineStartIndex, list, lineTokens, ref isLabel, errors, labels);
                isLabel = false;
            }
            // An entry left empty, as after a final newline, is dropped.
            if (lineTokens.IsEmpty())
            {
                list.Remove(lineTokens);
            }
            LineTokens[] array = list.ToArray();
            // A last entry with label definitions but no command has labels pointing past the
            // final command, so its first definition is reported.
            if (array.Length != 0 && array[array.Length - 1].Label() == null && array[array.Length - 1].Comments().Count > 0)
            {
                StringToken at2 = array[array.Length - 1].Comments()[0];
                errors.Add(new HDMVCompiler.CompileError(HDMVCompiler.CompileError.ceLabelsAfterEnd, at2));
            }
            return array;
        }
    }
}
