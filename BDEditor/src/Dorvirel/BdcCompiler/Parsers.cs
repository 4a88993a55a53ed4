using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;

namespace Dorvirel.BdcCompiler
{
    static class SourceToTokensParser
    {
        /// <summary>
        /// Classifies the token source[start..start+length). While labelSearch is set, a token
        /// ending in ':' becomes a label, and any other token becomes the line's command and ends
        /// label search. Otherwise the token is a parameter. A numeric or repeated label is
        /// reported, but it is still added to the line's labels.
        /// </summary>
        static void AddToken(string source, int start, int length, int line, int lineStart, List<LineTokens> tokensList, LineTokens tokens, ref bool labelSearch, List<HDMVCompiler.CompileError> errors, Dictionary<string, int> labels) {
            Point lnCol = HDMVCompiler.PosToLnCol(source, start);
            if (labelSearch) {
                if (source[start + length - 1] == ':') {
                    String name = source.Substring(start, length - 1);
                    String key = name.ToUpper();
                    Int32 index;
                    if (HDMVCompiler.VerifyIntStr(name)) {
                        errors.Add(new HDMVCompiler.CompileError(String.Format(HDMVCompiler.CompileError.ceNumberAsLabel, name), start));
                    } else if (labels.TryGetValue(key, out index)) {
                        StringToken token = tokensList[index].GetLabelToken(name);
                        if (token != null)
                            errors.Add(new HDMVCompiler.CompileError(String.Format(HDMVCompiler.CompileError.ceRepeatingLabels, name, (token.Line + 1), (token.Column + 1)), start));
                    } else {
                        // Only the first occurrence is stored, with the current entry counter, so
                        // later duplicates are checked against it.
                        labels.Add(key, line);
                    }
                    tokens.Labels.Add(new StringToken(name, lnCol.X, lnCol.Y, start));
                }
                else {
                    tokens.CommandToken = new StringToken(source.Substring(start, length), lnCol.X, lnCol.Y, start);
                    labelSearch = false;
                }
            }
            else {
                tokens.ParametersTokens.Add(new StringToken(source.Substring(start, length), lnCol.X, lnCol.Y, start));
            }
        }
        /// <summary>
        /// Puts each line's ToString on its own line and trims trailing CR, LF and spaces, so the
        /// text does not end with a blank line.
        /// </summary>
        internal static String ConvertTokensToString(LineTokens[] lines) {
            var s = new StringBuilder();
            foreach (var line in lines)
                s.AppendLine(line.ToString());
            return s.ToString().TrimEnd('\r', '\n', ' ');
        }
        /// <summary>
        /// Scans source once, with pos as the scan index and startPos as the start of the pending
        /// token. The pending token is flushed at a space, a newline, a comment or a label colon.
        /// </summary>
        internal static LineTokens[] ConvertSourceToTokens(String source, List<HDMVCompiler.CompileError> errors, out Dictionary<String, Int32> labels) {
            labels = new Dictionary<String, Int32>();
            List<LineTokens> tokensList = new List<LineTokens>();
            // Labels on lines with no command stay in this entry, so they attach to the next
            // command line.
            LineTokens tokens = new LineTokens();
            tokensList.Add(tokens);
            Int32 startPos = 0, pos = 0, lineCounter = 0, lineStart = 0;
            Boolean labelSearch = true;
            for (pos = 0; pos < source.Length; ) {
                switch(source[pos]) {
                case '/': {
                    // A '/' that is the last character is kept as ordinary token text.
                    if (pos == source.Length - 1) {
                        pos++;
                        break;
                    }
                    switch(source[pos + 1]) {
                    case '/':
                        // Pending text before a comment is flushed and label search ends, so
                        // "cmd//x" yields the command "cmd".
                        if (pos != startPos) {
                            AddToken(source, startPos, pos - startPos, lineCounter, lineStart, tokensList, tokens, ref labelSearch, errors, labels);
                            startPos = pos;
                            labelSearch = false;
                        }
                        if (pos >= source.Length - 2) {
                            pos = source.Length - 1;
                            break;
                        }
                        // Setting pos one before the newline lets the shared pos++ below land on
                        // '\n', so the newline case closes the line. With no newline, pos++
                        // reaches source.Length and the loop ends.
                        pos = source.IndexOf('\n', pos + 2);
                        if (pos == -1) {
                            pos = source.Length - 1;
                            break;
                        }
                        pos--;
                        break;
                    case '*':
                        if (pos != startPos) {
                            AddToken(source, startPos, pos - startPos, lineCounter, lineStart, tokensList, tokens, ref labelSearch, errors, labels);
                            startPos = pos;
                            labelSearch = false;
                        }
                        if (pos >= source.Length - 3) {
                            pos = source.Length - 1;
                            break;
                        }
                        // IndexOf returns the '*' of the closing pair, and pos++ plus the shared
                        // pos++ step past its '/'. Newlines inside a block comment do not advance
                        // lineCounter.
                        pos = source.IndexOf("*/", pos + 2);
                        if (pos == -1) {
                            pos = source.Length - 1;
                            break;
                        }
                        pos++;
                        break;
                    // A '/' followed by any other character is ordinary token text.
                    default:
                        pos++;
                        continue;
                    }
                    pos++;
                    startPos = pos;
                    continue;
                }
                case ' ':
                case '\n':
                    if (pos != startPos) {
                        AddToken(source, startPos, pos - startPos, lineCounter, lineStart, tokensList, tokens, ref labelSearch, errors, labels);
                        labelSearch = false;
                    }
                    if (source[pos] == '\n') {
                        // A new entry begins only after label search has ended, so a blank line or
                        // a line holding only labels keeps the current entry. lineCounter counts
                        // entries, not physical lines; physical positions come from PosToLnCol.
                        if (!labelSearch) {
                            if (tokens.IsEmpty)
                                tokensList.Remove(tokens);
                            tokens = new LineTokens();
                            tokensList.Add(tokens);
                            lineCounter++;
                            lineStart = pos + 1;
                        }
                        labelSearch = true;
                    }
                    pos++;
                    startPos = pos;
                    break;
                case ':':
                    // During label search a colon closes the token, colon included, so "L1:cmd"
                    // gives the label "L1" and the command "cmd". After that, colons are plain
                    // token text.
                    if (labelSearch) {
                        AddToken(source, startPos, pos - startPos + 1, lineCounter, lineStart, tokensList, tokens, ref labelSearch, errors, labels);
                        pos++;
                        startPos = pos;
                        break;
                    }
                    pos++;
                    break;
                default:
                    pos++;
                    break;
                }
            }
            // Flushes text that runs to the end of the source with no trailing newline.
            if (pos != startPos) {
                AddToken(source, startPos, pos - startPos, lineCounter, lineStart, tokensList, tokens, ref labelSearch, errors, labels);
                labelSearch = false;
            }
            if (tokens.IsEmpty)
                tokensList.Remove(tokens);
            var result = tokensList.ToArray();
            // Labels left on the final entry have no command to mark, so the first of them is
            // reported.
            if (result.Length > 0 && result[result.Length - 1].CommandToken == null && result[result.Length - 1].Labels.Count > 0) {
                StringToken t = result[result.Length - 1].Labels[0];
                errors.Add(new HDMVCompiler.CompileError(HDMVCompiler.CompileError.ceLabelsAfterEnd, t));
            }
            return result;
        }
    }

    static class CommandsParser
    {
        /// <summary>
        /// Returns one result per LineTokens, in order. Label-only entries and commands that fail
        /// to parse give null, so result indices stay aligned with the entry indices stored in
        /// Labels.
        /// </summary>
        internal static HDMVCommand[] ParseCommands(LineTokens[] lines, Dictionary<String, Int32> Labels, List<HDMVCompiler.CompileError> errors) {
            var cmds = new List<HDMVCommand>();
            foreach(var line in lines) {
                String name;
                if (line.CommandToken == null) {
                    cmds.Add(null);
                    continue;
                }
                // 0 resolves the name through FindCommand, 1 passes the tokens to ncCompare.Parse,
                // and any other value is reported as unknown.
                Int32 t = HDMVCompiler.GetCommandType(line.CommandToken.Text, out name);
                switch (t) {
                // An unknown name gives null and an unknown command error.
                case 0:
                    Type cType = HDMVCommandsAndCodes.FindCommand(name);
                    if (cType == null) {
                        errors.Add(new HDMVCompiler.CompileError(String.Format(HDMVCompiler.CompileError.ceUnknownCommand, line.CommandToken.Text), line.CommandToken));
                        cmds.Add(null);
                        continue;
                    }
                    // CreateInstance needs a parameterless constructor on the found type.
                    // ParseTokens returning false leaves a null slot.
                    HDMVCommand com = (HDMVCommand)Activator.CreateInstance(cType);
                    if (com.ParseTokens(line.CommandToken, line.ParametersTokens, errors, Labels))
                        cmds.Add(com);
                    else
                        cmds.Add(null);
                    break;
                case 1:
                    cmds.Add(ncCompare.Parse(line.CommandToken, line.ParametersTokens, errors, Labels));
                    break;
                default:
                    errors.Add(new HDMVCompiler.CompileError(String.Format(HDMVCompiler.CompileError.ceUnknownCommand, line.CommandToken.Text), line.CommandToken));
                    cmds.Add(null);
                    break;
                }
            }
            return cmds.ToArray();
        }
    }
}
