/*
 * Holds the tokens of one source line in three groups filled by SourceToTokensParser: label
 * definitions in Comments, the line's first other token in Label, and every later token in Tokens.
 * The parser appends through the lists the getters return, so the constructor must create both
 * lists before any token arrives. The paired setters replace a list or the label wholesale.
 * ToString lists every token with its one-based line and column for LineTokensToString.
 * FindTokenByText locates an earlier label definition when a duplicate label is reported.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Text;

namespace Dorvirel.BdcCompiler
{
    [LicenseProvider(typeof(ProductLicenseProvider))]
    internal class LineTokens
    {
        private List<StringToken> comments;
        private StringToken label;
        private List<StringToken> tokens;

        public List<StringToken> Comments() { return comments; }

        public void Comments(List<StringToken> value) { comments = value; }

        public StringToken Label() { return label; }

        public void Label(StringToken value) { label = value; }

        public List<StringToken> Tokens() { return tokens; }

        public void Tokens(List<StringToken> value) { tokens = value; }

        /// <summary>
        /// A line is empty only when all three groups are empty; the parser drops such lines
        /// instead of keeping an entry for them.
        /// </summary>
        public bool IsEmpty() { return comments.Count == 0 && label == null && tokens.Count == 0; }

        public override string ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            // separatorNeeded stays false until the first token is written, so a separator is
            // placed only between tokens, across all three groups, and never before the first one.
            bool separatorNeeded = false;
            if (Comments().Count > 0)
            {
                foreach (StringToken comment in Comments())
                {
                    if (separatorNeeded)
                    {
                        stringBuilder.Append(EncryptedStrings.Get(24884));
                    }
                    stringBuilder.Append(comment.Text);
                    stringBuilder.Append(EncryptedStrings.Get(24890));
                    stringBuilder.Append(EncryptedStrings.Get(24896));
                    stringBuilder.Append(comment.Line + 1);
                    stringBuilder.Append(EncryptedStrings.Get(24904));
                    stringBuilder.Append(comment.Column + 1);
                    stringBuilder.Append(EncryptedStrings.Get(24910));
                    separatorNeeded = true;
                }
            }
            if (Label() != null)
            {
                if (separatorNeeded)
                {
                    stringBuilder.Append(EncryptedStrings.Get(24918));
                }
                stringBuilder.Append(Label().Text);
                stringBuilder.Append(EncryptedStrings.Get(24924));
                stringBuilder.Append(Label().Line + 1);
                stringBuilder.Append(EncryptedStrings.Get(24932));
                stringBuilder.Append(Label().Column + 1);
                stringBuilder.Append(EncryptedStrings.Get(24938));
                separatorNeeded = true;
            }
            if (Tokens().Count > 0)
            {
                foreach (StringToken token in Tokens())
                {
                    if (separatorNeeded)
                    {
                        stringBuilder.Append(EncryptedStrings.Get(24946));
                    }
                    stringBuilder.Append(token.Text);
                    stringBuilder.Append(EncryptedStrings.Get(24952));
                    stringBuilder.Append(token.Line + 1);
                    stringBuilder.Append(EncryptedStrings.Get(24960));
                    stringBuilder.Append(token.Column + 1);
                    stringBuilder.Append(EncryptedStrings.Get(24966));
                    separatorNeeded = true;
                }
            }
            return stringBuilder.ToString();
        }

        public StringToken FindTokenByText(string text)
        {
            // Both sides are upper-cased, so a search for "Loop" matches a stored "LOOP" or
            // "loop". Only Comments(), the label definitions, is searched, and null is returned
            // when nothing matches.
            string cmpVal = text.ToUpper();
            foreach (StringToken t in Comments())
            {
                if (t.Text.ToUpper() == cmpVal)
                {
                    return t;
                }
            }
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public LineTokens()
        {
            // LicenseManager.Validate consults the class's LicenseProvider attribute and throws if
            // no valid license is granted, so no instance is built without one.
            LicenseManager.Validate(typeof(LineTokens));
            // Empty lists and a null label are exactly the state IsEmpty reports as an empty line.
            comments = new List<StringToken>();
            label = null;
            tokens = new List<StringToken>();
        }
    }
}
