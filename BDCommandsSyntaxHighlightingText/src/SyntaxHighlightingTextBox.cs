/*
 * Turns a RichTextBox into a highlighting editor for a script language whose words are listed in
 * KeyWordsTree: after every text change it rebuilds the whole document as RTF and assigns it back
 * to Rtf. OnTextChanged and the Text setter raise the mParsing guard, record undo steps and call
 * Parse, which writes a color table from the token settings and hands the text to Separate.
 * Separate cuts the text into words, labels, braces, brackets and comments, and InsertWord
 * classifies each word through the case-insensitive trie before choosing its TokenSettings.
 * SetTokenSettings and SetDefaultSettings write only formatting that differs from the Last*
 * fields, which Parse resets at the start of each run, and InsertRTF escapes the characters
 * themselves. Undo and Redo keep whole-text snapshots with caret and scroll position and are bound
 * to Ctrl+Z and Ctrl+Y in WndProc.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections;
using System.Drawing;

namespace BDCommands.SyntaxHighlightingTextBox
{
    public class SyntaxHighlightingTextBox : RichTextBox
    {
        /// <summary>
        /// Raised while the control rewrites its own text or Rtf. While it is set, OnTextChanged
        /// returns at once, OnVScroll drops the event and WndProc skips WM_PAINT, so the Rtf
        /// replacement is neither recorded, reparsed nor painted half-done.
        /// </summary>
        public bool mParsing = false;
        bool mCaseSensitive = false;
        bool mFilterAutoComplete = false;
        bool mAutoCompleteShown = false;
        AutoCompleteForm mAutoCompleteForm = new AutoCompleteForm();

        /// <summary>
        /// Set by Undo and Redo around their Text assignment, so OnTextChanged neither clears the
        /// redo stack nor records the restored text as a new edit.
        /// </summary>
        bool mIsUndo = false;
        /// <summary>
        /// States from before each recorded edit, newest at index 0; LimitUndo trims the oldest end
        /// down to mMaxUndoRedoSteps.
        /// </summary>
        List<UndoRedoInfo> mUndoList = new List<UndoRedoInfo>();
        /// <summary>
        /// States that Undo replaced, newest on top; any recorded edit clears it.
        /// </summary>
        Stack<UndoRedoInfo> mRedoStack = new Stack<UndoRedoInfo>();
        /// <summary>
        /// State after the last recorded edit, pushed onto mUndoList when the next edit arrives.
        /// Because it starts as empty text at caret 0, the first recorded edit, including a Text
        /// assignment, makes an empty box the oldest undo step until ClearUndo resets it.
        /// </summary>
        UndoRedoInfo mLastInfo = new UndoRedoInfo("", new Win32.POINT(), 0);
        /// <summary>
        /// Upper bound on mUndoList; with 50, recording a 51st step drops the oldest entry.
        /// </summary>
        private int mMaxUndoRedoSteps = 50;

        /// <summary>
        /// One history step: the full text, not a difference, plus the scroll offset and caret
        /// index needed to put the view back where it was.
        /// </summary>
        private class UndoRedoInfo
        {
            public readonly Win32.POINT ScrollPos;
            public readonly int CursorLocation;
            public readonly string Text;

            public UndoRedoInfo(string text, Win32.POINT scrollPos, int cursorLoc)
            {
                Text = text;
                ScrollPos = scrollPos;
                CursorLocation = cursorLoc;
            }
        }

        [Category("Behavior")]
        public bool CaseSensitive
        {
            get { return mCaseSensitive; }
            set { mCaseSensitive = value; }
        }

        [Category("Behavior")]
        public bool FilterAutoComplete
        {
            get { return mFilterAutoComplete; }
            set { mFilterAutoComplete = value; }
        }

        /// <summary>
        /// A lower value trims mUndoList only when LimitUndo next runs, that is at the next
        /// recorded edit or Redo.
        /// </summary>
        [Category("Behavior")]
        public int MaxUndoRedoSteps
        {
            get { return mMaxUndoRedoSteps; }
            set { mMaxUndoRedoSteps = value; }
        }

        public Point CursorPosition
        {
            get
            {
                Point res = new Point(0,0);
                String text = this.Text;
                // The caret stands at the start of the selection. Going through its pixel position
                // (GetCaretPos, then GetCharIndexFromPosition) can land one character off.
                int ind = SelectionStart;
                // X counts the newlines before the caret (zero-based line) and Y the characters
                // since the last newline (zero-based column). For "ab\ncd" with SelectionStart 4:
                // a and b raise Y to 2, '\n' makes X 1 and Y 0, c makes Y 1, giving (1, 1).
                for (int i = 0; i < ind; i++)
                    if (text[i] == '\n')
                    {
                        res.X += 1;
                        res.Y = 0;
                    }
                    else
                        res.Y += 1;
                return res;
            }  
        }

        /// <summary>
        /// Escapes plain text for the RTF body. A backslash or brace gets a backslash prefix, and a
        /// newline becomes "\par" followed by the newline. A non-ASCII character becomes "\u" with
        /// its signed 16-bit code and a "?" for readers without Unicode; the others are copied.
        /// </summary>
        protected void InsertRTF(String source, int startIndex, int length, StringBuilder sb)
        {
            for (int i = startIndex; i < startIndex+length; ++i)
            {
                switch (source[i])
                {
                    case '\n':
                        sb.Append(@"\par");
                        sb.Append(source[i]);
                        break;
                    case '\\':
                    case '{':
                    case '}':
                        sb.Append(@"\");
                        sb.Append(source[i]);
                        break;
                    default:
                        if (source[i] > 127)
                            sb.Append(@"\u").Append((short)source[i]).Append('?');
                        else
                            sb.Append(source[i]);
                        break;
                }
            }            
        }

        /// <summary>
        /// Default look of each token category. A Color.Empty background makes SetTokenSettings
        /// fall back to the control's BackColor. Every color here must also be entered into the
        /// table that Parse builds, or the lookups in SetColor and SetBackColor fail.
        /// </summary>
        private TokenSettings m_KeyWordTokenSettings = new TokenSettings(Color.Blue, Color.Empty, false, false);
        private TokenSettings m_NumberTokenSettings = new TokenSettings(Color.DarkRed, Color.Empty, false, false);
        private TokenSettings m_ComparisonTokenSettings = new TokenSettings(Color.Red, Color.Empty, false, false);
        private TokenSettings m_IfTokenSettings = new TokenSettings(Color.Orange, Color.Empty, false, false);
        private TokenSettings m_LabelTokenSettings = new TokenSettings(Color.White, Color.Orange, false, false);
        private TokenSettings m_CommentTokenSettings = new TokenSettings(Color.Green, Color.GhostWhite, false, false);
        private TokenSettings m_OneLineCommentTokenSettings = new TokenSettings(Color.Green, Color.GhostWhite, false, false);
        private TokenSettings m_BraceTokenSettings = new TokenSettings(Color.MediumSlateBlue, Color.Empty, false, false);
        private TokenSettings m_SquareBracketTokenSettings = new TokenSettings(Color.LightSeaGreen, Color.Empty, false, false);
        private TokenSettings m_SystemRegisterTokenSettings = new TokenSettings(Color.Purple, Color.Empty, false, false);
        private TokenSettings m_SystemRegisterBracketTokenSettings = new TokenSettings(Color.LightSeaGreen, Color.Empty, false, false);
        private TokenSettings m_SetOnTokenSettings = new TokenSettings(Color.Red, Color.Empty, false, false);
        private TokenSettings m_SetOffTokenSettings = new TokenSettings(Color.Blue, Color.Empty, false, false);
        private TokenSettings m_SetKeyWordTokenSettings = new TokenSettings(Color.IndianRed, Color.Empty, false, false);
        private TokenSettings m_SetKeyWordBracketTokenSettings = new TokenSettings(Color.Maroon, Color.Empty, false, false);

        /// <summary>
        /// Keyword trie: one instance per control, built in the constructor from InitialKeyWords
        /// and afterwards only queried through KeyWordType.
        /// </summary>
        class KeyWordsTree
        {
            /// <summary>
            /// Row order is the type: BuildCharTree gives row i the KeyWordType value i, so rows 0
            /// to 6 are KeyWord, If, Comparison, SystemRegister, SetOn, SetOff and SetKeyWord.
            /// Registers are listed bare and with their number in parentheses, which works because
            /// Separate keeps '(' and ')' inside a word. SetKeyWord entries end in ':' because
            /// Separate ends such a word at the colon and includes it, and the "(Effect:On)" forms
            /// rely on Separate's On)/Off) look-ahead to keep the inner colon.
            /// </summary>
            private string[][] InitialKeyWords = new string[][]
            {
                new string[] {
                    "Nop",
                    "GoTo",
                    "Break",

                    "JumpObject",
                    "JumpTitle",
                    "CallObject",
                    "CallTitle",
                    "Resume",

                    "PlayPL",
                    "PlayPLatPI",
                    "PlayPLatMK",
                    "TerminatePL",
                    "LinkPI",
                    "LinkMK",

                    "BC",
                    "EQ",
                    "NE",
                    "GE",
                    "GT",
                    "LE",
                    "LT",

                    "Move",
                    "Swap",
                    "Add",
                    "Sub",
                    "Mul",
                    "Div",
                    "Mod",
                    "Rnd",
                    "And",
                    "Or",
                    "Xor",
                    "BitSet",
                    "BitClear",
                    "ShiftLeft",
                    "ShiftRight",

                    "SetStream",
                    "SetNVTimer",
                    "SetButtonPage",
                    "EnableButton",
                    "DisableButton",
                    "SetSecondaryStream",
                    "PopUpMenuOff",
                    "StillOn",
                    "StillOff",
                    "SetOutputMode",
                    "SetStreamSS",
                },
                new string[] {
                    "If",
                },
                new string[]{
                    "&",
                    "==",
                    "!=",
                    "<",
                    "<=",
                    ">",
                    ">=",                    
                },
                new string[]{
                    "InteractiveGraphics", "InteractiveGraphics(0)",
                    "PrimaryAudio", "PrimaryAudio(1)",
                    "PGPiPPGTextST", "PGPiPPGTextST(2)",
                    "Angle", "Angle(3)",
                    "Title", "Title(4)",
                    "Chapter", "Chapter(5)",
                    "PlayList", "PlayList(6)",
                    "PlayItem", "PlayItem(7)",
                    "PresentationTime", "PresentationTime(8)",
                    "Timer", "Timer(9)",
                    "SelectedButton", "SelectedButton(10)",
                    "MenuPage", "MenuPage(11)",
                    "SelectedStyle", "SelectedStyle(12)",
                    "Parental", "Parental(13)",
                    "SecondaryAudioVideo", "SecondaryAudioVideo(14)",
                    
                    "AudioCapability", "AudioCapability(15)",
                    "AudioLanguage", "AudioLanguage(16)",
                    "PGTSLanguage", "PGTSLanguage(17)",
                    "MenuLanguage", "MenuLanguage(18)",
                    "Country", "Country(19)",
                    "Region", "Region(20)",
                    "OutputModePreference", "OutputModePreference(21)",
                    "StereoscopicStatus", "StereoscopicStatus(22)",
                    "DisplayCapability", "DisplayCapability(23)",
                    "3DCapability", "3DCapability(24)",
                    
                    "VideoCapability", "VideoCapability(29)",
                    "TextCapability", "TextCapability(30)",
                    "PlayerProfileVersion", "PlayerProfileVersion(31)",
                    
                    "BackupTitle", "BackupTitle(36)",
                    "BackupChapter", "BackupChapter(37)",
                    "BackupPlayList", "BackupPlayList(38)",
                    "BackupPlayItem", "BackupPlayItem(39)",
                    "BackupPresentationTime", "BackupPresentationTime(40)",
                    
                    "BackupSelectedButton", "BackupSelectedButton(42)",
                    "BackupMenuPage", "BackupMenuPage(43)",
                    "BackupSelectedStyle", "BackupSelectedStyle(44)",
                    "BackupStereoscopicStatus", "BackupStereoscopicStatus(45)",
                    
                    "CharacteristicTextCapability(48)",
                    "CharacteristicTextCapability(49)",
                    "CharacteristicTextCapability(50)",
                    "CharacteristicTextCapability(51)",
                    "CharacteristicTextCapability(52)",
                    "CharacteristicTextCapability(53)",
                    "CharacteristicTextCapability(54)",
                    "CharacteristicTextCapability(55)",
                    "CharacteristicTextCapability(56)",
                    "CharacteristicTextCapability(57)",
                    "CharacteristicTextCapability(58)",
                    "CharacteristicTextCapability(59)",
                    "CharacteristicTextCapability(60)",
                    "CharacteristicTextCapability(61)",
                },
                new string[]{
                    "On"
                },
                new string[] {
                    "Off"
                },
                new string[] {
                    "ShowPG_textST:",
                    "Audio:",    
                    "PG_textST:",
                    "PG_textST_Alignment:",
                    "IG:",    
                    "Angle:",    
                    "Button:",    
                    "Page(Effect:On):",    
                    "Page(Effect:Off):",    
                    "ShowVideo:",    
                    "PlayAudio:",    
                    "ShowPiP_PG_textST:",    
                    "VideoSize:",    
                    "Video:",    
                    "PiP_PG_textST(Valid:On):",    
                    "PiP_PG_textST(Valid:Off):"                    
                }
            };
            private CharTreeNode CharTree;

            /// <summary>
            /// correct marks a character that occurs in some keyword in either case; index is its
            /// child slot in every CharTreeNode, or -1.
            /// </summary>
            internal struct CharIndex
            {
                public bool correct;
                public int index;
            }
            /// <summary>
            /// One entry for every char value (65536), so any character of a token can be looked up
            /// without a range check.
            /// </summary>
            private CharIndex[] CharIndexes = new CharIndex[Char.MaxValue + 1];
            /// <summary>
            /// Number of distinct child slots, which is also the length of every node's m_Chars
            /// array.
            /// </summary>
            private int CorrectCharCount = 0;
            
            public KeyWordsTree()
            {
                BuildCharIndexes();
                BuildCharTree();
            }

            private void BuildCharIndexes()
            {
                // Only codes 0 to 255 are scanned; higher characters keep correct false and later
                // map to -1, so a token containing one never matches. Testing each word also
                // upper- and lower-cased marks both cases of a letter, e.g. 'n' and 'N' from
                // "Nop".
                char ch = '\0';
                do
                {
                    foreach (string[] words in InitialKeyWords)
                        foreach (string word in words)
                            if (word.Contains(ch.ToString()) || word.ToUpperInvariant().Contains(ch.ToString()) || word.ToLowerInvariant().Contains(ch.ToString()))
                            {
                                CharIndexes[ch].correct = true;
                                // The break leaves only the inner loop; the outer one still scans
                                // the remaining rows with the flag already set.
                                break;
                            }
                    ch++;
                } while (ch < 256);

                ch = '\0';
                
                char gr = '\0';
                do
                {
                    if (CharIndexes[ch].correct)
                    {
                            gr = Char.Parse(ch.ToString().ToUpperInvariant());
                            if (gr == ch)
                            {
                                CharIndexes[ch].index = CorrectCharCount++;
                            }
                            else
                            {
                                CharIndexes[ch].index = CharIndexes[gr].index;
                            }
                    }
                    else
                    {
                        // -1 tells Test that this character ends any match.
                        CharIndexes[ch].index = -1;
                    }
                    ch++;
                } while (ch != Char.MinValue);
            }

            /// <summary>
            /// The row index becomes the KeyWordType, so reordering InitialKeyWords changes every
            /// category. A word listed twice, even in another case, keeps the type and spelling of
            /// the later row, because Add overwrites the final node.
            /// </summary>
            private void BuildCharTree()
            {
                CharTree = new CharTreeNode(CharIndexes, CorrectCharCount);
                for (int i = 0; i < InitialKeyWords.Length; ++i)
                    foreach (string word in InitialKeyWords[i])
                        CharTree.Add(word, (CharTreeNode.KeyWordType)i);
            }

            /// <summary>
            /// One trie node per keyword prefix; m_Chars holds children by slot, and all nodes of a
            /// tree share one CharIndexes array.
            /// </summary>
            internal class CharTreeNode
            {
                /// <summary>
                /// m_Final marks that a keyword ends at this node; m_Value keeps that keyword's
                /// spelling as listed and m_Type its row.
                /// </summary>
                private bool m_Final;
                private string m_Value;
                private KeyWordType m_Type = KeyWordType.None;
                private CharTreeNode[] m_Chars;

                #region public properties
                public KeyWordType Type
                {
                    get { return m_Type; }
                }
                public bool Final
                {
                    get { return m_Final; }
                }
                public String Value
                {
                    get { return m_Value; }
                }
                public CharTreeNode[] Chars
                {
                    get { return m_Chars; }
                }
                #endregion

                #region private variables
                private CharIndex[] CharIndexes;
                private int CorrectCharCount;
                #endregion

                public CharTreeNode(CharIndex[] CharIndexes, int CorrectCharCount)
                {
                    this.CharIndexes = CharIndexes;
                    this.CorrectCharCount = CorrectCharCount;
                    m_Chars = new CharTreeNode[CorrectCharCount];
                }

                /// <summary>
                /// Descends one character per call, creating missing children, and marks the node
                /// reached after the last character. Every keyword character must map to a slot,
                /// which holds because CharIndexes was built from these same words.
                /// </summary>
                public void Add(String value, int startIndex, KeyWordType type)
                {
                    if (value.Length == startIndex)
                    {
                        m_Final = true;
                        m_Value = value;
                        m_Type = type;
                    }
                    else
                    {
                        int ind = CharIndexes[value[startIndex]].index;
                        if (m_Chars[ind] == null)
                        {
                            m_Chars[ind] = new CharTreeNode(CharIndexes, CorrectCharCount);
                        }
                        m_Chars[ind].Add(value, startIndex + 1, type);
                    }
                }
                public void Add(string value, KeyWordType type)
                {
                    Add(value, 0, type);
                }

                /// <summary>
                /// Consumes one character per call. A proper prefix of a keyword reaches a node
                /// that is not Final and yields null. For "goto", the letters fold onto the slots
                /// of "GoTo", and the returned node's Value is "GoTo".
                /// </summary>
                public CharTreeNode Test(string value, int startIndex, int length)
                {
                    if (length == 0)
                    {
                        if (Final)
                            return this;
                        else
                            return null;
                    }
                    else
                    {
                        int ind = CharIndexes[value[startIndex]].index;
                        if (ind == -1)
                            return null;
                        else
                        {
                            if (m_Chars[ind] == null)
                                return null;
                            else
                                return m_Chars[ind].Test(value, startIndex + 1, length - 1);
                        }
                    }
                }

                /// <summary>
                /// Values 0 to 6 must match the InitialKeyWords rows. Number is never stored in the
                /// trie; KeyWordType returns it from IsNumber. None equals the -1 returned when
                /// nothing matches.
                /// </summary>
                public enum KeyWordType : int
                {
                    None = -1,
                    KeyWord = 0,
                    If = 1,
                    Comparison = 2,
                    SystemRegister = 3,
                    SetOn = 4,
                    SetOff = 5,
                    SetKeyWord = 6,
                    Number = 10
                }
            }

            /// <summary>
            /// Accepts three forms, with no sign or point: "0b" or "0B" followed by binary digits,
            /// "0x" or "0X" followed by hex digits in either case, or decimal digits only. A prefix
            /// form needs a digit after it, so "0x" alone falls to the decimal loop and fails on
            /// 'x'. "0x1F" and "0b101" pass, "0b12" fails on '2', and "007" passes as decimal.
            /// </summary>
            private bool IsNumber(String value, int startIndex, int length)
            {
                if (length <= 0)
                    return false;
                if ((length > 2) && (value[startIndex] == '0'))
                {
                    char ch = value[startIndex+1];
                    switch (ch)
                    {
                        case 'b':
                        case 'B':
                            for (int i = 2; i < length; ++i)
                            {
                                ch = value[startIndex + i];
                                switch (ch)
                                {
                                    case '0':
                                    case '1':
                                        break;
                                    default:
                                        return false;
                                }
                            }
                            return true;
                        case 'x':
                        case 'X':
                            for (int i = 2; i < length; ++i)
                            {
                                ch = value[startIndex + i];
                                switch (ch)
                                {
                                    case '0':
                                    case '1':
                                    case '2':
                                    case '3':
                                    case '4':
                                    case '5':
                                    case '6':
                                    case '7':
                                    case '8':
                                    case '9':
                                    case 'A':
                                    case 'B':
                                    case 'C':
                                    case 'D':
                                    case 'E':
                                    case 'F':
                                    case 'a':
                                    case 'b':
                                    case 'c':
                                    case 'd':
                                    case 'e':
                                    case 'f':                                        
                                        break;
                                    default:
                                        return false;
                                }
                            }
                            return true;
                    }
                }
                for (int i = 0; i < length; ++i)
                {
                    char ch = value[startIndex+i];
                    switch (ch)
                    {
                        case '0':
                        case '1':
                        case '2':
                        case '3':
                        case '4':
                        case '5':
                        case '6':
                        case '7':
                        case '8':
                        case '9':
                            break;
                        default:
                            return false;
                    }
                }
                return true;
            }
            
            /// <summary>
            /// Numbers are tested first, so a digit token is never looked up in the trie. original
            /// gets the keyword as listed, or stays empty for a number or no match; the result is a
            /// KeyWordType value cast to int.
            /// </summary>
            public int KeyWordType(string value, int startIndex, int length, out string original)
            {
                original = "";
                if (IsNumber(value, startIndex, length))
                    return (int)CharTreeNode.KeyWordType.Number;
                CharTreeNode ctn = CharTree.Test(value, startIndex, length);
                if (ctn == null)
                    return -1;
                original = ctn.Value;

                return (int)ctn.Type;
            }
        }
        /// <summary>
        /// Built per control by its field initializer, so each control allocates its own
        /// 65536-entry index and trie.
        /// </summary>
        KeyWordsTree KeyWordsTester = new KeyWordsTree();

        /// <summary>
        /// The converter lets a property grid expand Color, BackgroundColor, Bold and Italic.
        /// Color.Empty for either color means SetTokenSettings uses the control's ForeColor or
        /// BackColor instead.
        /// </summary>
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public class TokenSettings
        {
            private Color m_Color = Color.Empty;
            private Color m_BackgroundColor = Color.Empty;
            private bool m_Bold = false;
            private bool m_Italic = false;


            #region public properties
            public Color Color
            {
                get { return m_Color; }
                set { m_Color = value; }
            }
            public Color BackgroundColor
            {
                get { return m_BackgroundColor; }
                set { m_BackgroundColor = value; }
            }
            public bool Bold
            {
                get { return m_Bold; }
                set { m_Bold = value; }
            }
            public bool Italic
            {
                get { return m_Italic; }
                set { m_Italic = value; }
            }
            #endregion

            public TokenSettings(Color Color, Color BackgroundColor, bool Bold, bool Italic)
            {
                m_Color = Color;
                m_BackgroundColor = BackgroundColor;
                m_Bold = Bold;
                m_Italic = Italic;
            }

            /// <summary>
            /// ToKnownColor gives 0 for a color that is not a known color; such a color is shown as
            /// hex RGB with alpha left out. For example Color.FromArgb(255, 16, 32, 48) gives
            /// "R:10,G:20,B:30".
            /// </summary>
            private string GetColorString(Color value)
            {
                if (value == Color.Empty)
                    return "Empty";
                KnownColor col = value.ToKnownColor();
                if (col != 0)
                    return Enum.GetName(typeof(KnownColor), col);
                Color clr = Color.FromArgb(value.R, value.G, value.B);
                return "R:" + clr.R.ToString("X2") + ",G:" + clr.G.ToString("X2") + ",B:" + clr.B.ToString("X2");
            }

            /// <summary>
            /// For the keyword defaults this gives "Clr: Blue; BgClr: Empty; Bold: False; Italic:
            /// False".
            /// </summary>
            public override string ToString()
            {
                return "Clr: " + GetColorString(Color) + "; BgClr: " + GetColorString(BackgroundColor) + "; Bold: " + Bold.ToString() + "; Italic: " + Italic.ToString();
            }
        }

        /// <summary>
        /// Only the keyword settings object can be replaced; the others are fixed objects whose
        /// properties can still be changed. Any change shows at the next Parse.
        /// </summary>
        public TokenSettings KeyWordTokenSettings
        {
            get { return m_KeyWordTokenSettings; }
            set { m_KeyWordTokenSettings = value; }
        }

        public TokenSettings NumberTokenSettings { get { return m_NumberTokenSettings; } }
        public TokenSettings ComparisonTokenSettings { get { return m_ComparisonTokenSettings; } }
        public TokenSettings IfTokenSettings { get { return m_IfTokenSettings; } }
        public TokenSettings LabelTokenSettings { get { return m_LabelTokenSettings; } }
        public TokenSettings CommentTokenSettings { get { return m_CommentTokenSettings; } }
        public TokenSettings OneLineCommentTokenSettings { get { return m_OneLineCommentTokenSettings; } }
        public TokenSettings BraceTokenSettings { get { return m_BraceTokenSettings; } }
        public TokenSettings SquareBracketTokenSettings { get { return m_SquareBracketTokenSettings; } }
        public TokenSettings SystemRegisterTokenSettings {get { return m_SystemRegisterTokenSettings; } }
        public TokenSettings SystemRegisterBracketTokenSettings { get { return m_SystemRegisterBracketTokenSettings; } }

        public TokenSettings SetOnTokenSettings { get { return m_SetOnTokenSettings; } }
        public TokenSettings SetOffTokenSettings { get { return m_SetOffTokenSettings; } }
        public TokenSettings SetKeyWordTokenSettings { get { return m_SetKeyWordTokenSettings; } }
        public TokenSettings SetKeyWordBracketTokenSettings { get { return m_SetKeyWordBracketTokenSettings; } }

        /// <summary>
        /// Classifies one token and appends it with its formatting. Keywords and If are written in
        /// the spelling from InitialKeyWords, so typed "goto" appears as "GoTo"; the length stays
        /// the same, which keeps the caret index that OnTextChanged restores in place. The other
        /// cases copy the source text.
        /// </summary>
        protected void InsertWord(string source, int startIndex, int length, StringBuilder sb, Dictionary<Color, int> colors)
        {
            string word;
            switch (KeyWordsTester.KeyWordType(source, startIndex, length, out word))
            {
                case (int)KeyWordsTree.CharTreeNode.KeyWordType.KeyWord:
                    SetTokenSettings(sb, KeyWordTokenSettings, colors);
                    InsertRTF(word, 0, word.Length, sb);
                    break;
                case (int)KeyWordsTree.CharTreeNode.KeyWordType.If:
                    SetTokenSettings(sb, IfTokenSettings, colors);
                    InsertRTF(word, 0, word.Length, sb);
                    break;
                case (int)KeyWordsTree.CharTreeNode.KeyWordType.Comparison:
                    SetTokenSettings(sb, ComparisonTokenSettings, colors);
                    InsertRTF(source, startIndex, length, sb);
                    break;
                case (int)KeyWordsTree.CharTreeNode.KeyWordType.SystemRegister:
                    SetTokenSettings(sb, SystemRegisterTokenSettings, colors);
                    // A register match means the token is a listed "Name(n)" form, so ')' is its
                    // last character. For "PlayItem(7)" (11 characters), ind is startIndex+8 and
                    // ind2 startIndex+10: "PlayItem" gets the register look, '(' and ')' the
                    // bracket look, and "7" the number look.
                    int ind = source.IndexOf('(', startIndex, length);
                    if (ind != -1)
                    {
                        int ind2 = source.IndexOf(')', ind+1, length - (ind-startIndex) - 1);
                        InsertRTF(source, startIndex, ind-startIndex, sb);
                        SetTokenSettings(sb, SystemRegisterBracketTokenSettings, colors);
                        sb.Append('(');
                        SetTokenSettings(sb, NumberTokenSettings, colors);
                        InsertRTF(source, ind + 1, ind2 - ind - 1, sb);
                        SetTokenSettings(sb, SystemRegisterBracketTokenSettings, colors);
                        sb.Append(')');
                    }
                    else
                        InsertRTF(source, startIndex, length, sb);
                    break;
                // "On" is colored only when the character before it is ':', as in "Audio:On",
                // where Separate ends "Audio:" at the colon; anywhere else it is written as plain
                // text. Off below follows the same rule.
                case (int)KeyWordsTree.CharTreeNode.KeyWordType.SetOn:
                    if ((startIndex > 0)&&(source[startIndex - 1] == ':'))
                        SetTokenSettings(sb, SetOnTokenSettings, colors);
                    else
                        SetDefaultSettings(sb, colors);
                    InsertRTF(source, startIndex, length, sb);
                    break;
                case (int)KeyWordsTree.CharTreeNode.KeyWordType.SetOff:
                    if ((startIndex > 0)&&(source[startIndex - 1] == ':'))
                        SetTokenSettings(sb, SetOffTokenSettings, colors);
                    else
                        SetDefaultSettings(sb, colors);
                    InsertRTF(source, startIndex, length, sb);
                    break;
                case (int)KeyWordsTree.CharTreeNode.KeyWordType.SetKeyWord:
                    SetTokenSettings(sb, SetKeyWordTokenSettings, colors);
                    // For "Page(Effect:On):" (16 characters), ind points at '(' and ind2 at ')' 10
                    // characters later. "Page" and "Effect:" get the set-keyword look, '(' and ')'
                    // the bracket look, and "On" goes back through InsertWord, which gives it
                    // SetOn because it follows ':'. The final ':' is appended rather than copied.
                    // Without a colon inside the brackets, their content is copied whole.
                    ind = source.IndexOf('(', startIndex, length);
                    if (ind != -1)
                    {
                        int ind2 = source.IndexOf(')', ind + 1, Math.Min(length, source.Length - ind - 1));
                        InsertRTF(source, startIndex, ind - startIndex, sb);
                        SetTokenSettings(sb, SetKeyWordBracketTokenSettings, colors);
                        sb.Append('(');
                        SetTokenSettings(sb, SetKeyWordTokenSettings, colors);
                        int ind3 = source.IndexOf(':', ind + 1, ind2 - ind - 1);
                        if (ind3 != -1)
                        {
                            InsertRTF(source, ind + 1, ind3 - ind, sb);
                            InsertWord(source, ind3 + 1, ind2 - ind3 - 1, sb, colors);
                        }
                        else
                            InsertRTF(source, ind + 1, ind2 - ind - 1, sb);
                        SetTokenSettings(sb, SetKeyWordBracketTokenSettings, colors);
                        sb.Append(")");
                        SetTokenSettings(sb, SetKeyWordTokenSettings, colors);
                        sb.Append(":");
                    }
                    else
                        InsertRTF(source, startIndex, length, sb);
                    break;
                case (int)KeyWordsTree.CharTreeNode.KeyWordType.Number:
                    SetTokenSettings(sb, NumberTokenSettings, colors);
                    InsertRTF(source, startIndex, length, sb);
                    break;
                default:
                    SetDefaultSettings(sb, colors);
                    InsertRTF(source, startIndex, length, sb);
                    break;
            }
        }

        public SyntaxHighlightingTextBox()
            : base()
        {
            // Zero clears every RichTextBoxLanguageOptions flag, such as AutoFont and DualFont, so
            // the control applies none of those automatic language behaviors.
            LanguageOption = 0;
        }

        string fontString;
        /// <summary>
        /// Keeps the RTF up to its first newline, which is the header with the font table, so Parse
        /// can reuse it. Parse saves it itself when the user types before Text was ever set.
        /// </summary>
        private void SaveFontString()
        {
            string rtf = Rtf;
            int endIndex = rtf.IndexOf("\n");
            fontString = rtf.Substring(0, endIndex);
        }

        public override string Text
        {
            set
            {
                base.Text = value;
                SaveFontString();
                // Guarded like OnTextChanged, so the Rtf that Parse assigns records no second step.
                mParsing = true;
                Parse();
                mParsing = false;
                OnSelectionChanged(new EventArgs());
            }
        }

        /// <summary>
        /// Splits the text into tokens. startIndex marks the start of the pending word, and i moves
        /// ahead until a separator flushes that word through InsertWord. Spaces, newlines, ':',
        /// closing braces and brackets, and comment starts end a word; '(' and ')' do not, which
        /// keeps register and set-keyword forms whole.
        /// </summary>
        protected void Separate(string value, StringBuilder sb, Dictionary<Color, int> colors)
        {
            int startIndex = 0;
            int i = 0;
            // True at the start of the text and after each newline until a word is emitted on that
            // line; it decides whether a ':' closes a label.
            bool sol = true;
            for (i = 0; i < value.Length; )
            {
                switch (value[i])
                {
                    // Flushes the pending word, then writes the separator in default settings; a
                    // newline goes through InsertRTF and becomes "\par" plus the newline.
                    case '\n':
                    case ' ':
                        if (i != startIndex)
                        {
                            InsertWord(value, startIndex, i - startIndex, sb, colors);
                            sol = false;
                        }
                        SetDefaultSettings(sb, colors);                        
                        InsertRTF(value, i, 1, sb);
                        if (value[i] == '\n')
                            sol = true;
                        ++i;
                        startIndex = i;
                        break;
                    // At line start everything from startIndex through the colon becomes a label,
                    // so "loop:" is drawn in LabelTokenSettings, white on orange by default.
                    // Leading spaces keep sol true, and a label does not clear it.
                    case ':':
                        if (sol)
                        {
                            SetTokenSettings(sb, LabelTokenSettings, colors);
                            InsertRTF(value, startIndex, i - startIndex + 1, sb);
                            ++i;
                            startIndex = i;
                        }
                        else
                        {
                            // Skips a colon followed by "On)" or "Off)" in either case, so
                            // "(Effect:On)" stays inside one word; the bounds tests keep i+3 and
                            // i+4 inside the text.
                            if ((i < value.Length - 3)&&(value[i+1].ToString().ToUpper() == "O")&&(value[i+2].ToString().ToUpper() == "N")&&(value[i+3] == ')'))
                                ++i;
                            else if ((i < value.Length - 4)&&(value[i+1].ToString().ToUpper() == "O")&&(value[i+2].ToString().ToUpper() == "F")&&(value[i+3].ToString().ToUpper() == "F")&&(value[i+4] == ')'))
                                ++i;
                            else
                            {
                                // The word is emitted including its colon, so "Audio:" matches the
                                // SetKeyWord entries. The next word then starts right after the
                                // colon, which the SetOn and SetOff check in InsertWord relies on.
                                InsertWord(value, startIndex, i - startIndex+1, sb, colors);
                                ++i;
                                startIndex = i;
                            }
                        }                        
                        break;
                    // A '{' inside a word stays part of it; only at a word start is it written as
                    // a brace. '[' below works the same way.
                    case '{':
                        if (i != startIndex)
                            ++i;
                        else
                        {
                            SetTokenSettings(sb, BraceTokenSettings, colors);
                            InsertRTF(value, i, 1, sb);
                            ++i;
                            startIndex = i;
                        }
                        break;
                    // A closing brace always ends the pending word first, then is written in brace
                    // colors; ']' below works the same way.
                    case '}':
                        if (i != startIndex)
                        {
                            InsertWord(value, startIndex, i - startIndex, sb, colors);
                            sol = false;
                        }
                        SetTokenSettings(sb, BraceTokenSettings, colors);
                        InsertRTF(value, i, 1, sb);
                        ++i;
                        startIndex = i;
                        break;
                    case '[':
                        if (i != startIndex)
                            ++i;
                        else
                        {
                            SetTokenSettings(sb, SquareBracketTokenSettings, colors);
                            InsertRTF(value, i, 1, sb);
                            ++i;
                            startIndex = i;
                        }
                        break;
                    case ']':
                        if (i != startIndex)
                        {
                            InsertWord(value, startIndex, i - startIndex, sb, colors);
                            sol = false;
                        }
                        SetTokenSettings(sb, SquareBracketTokenSettings, colors);
                        InsertRTF(value, i, 1, sb);
                        ++i;
                        startIndex = i;
                        break;
                    case '/':
                        if (i < value.Length-1)
                        {
                            if (value[i+1] == '*')
                            {
                                if (i != startIndex)
                                {
                                    InsertWord(value, startIndex, i - startIndex, sb, colors);
                                    startIndex = i;
                                    sol = false;
                                }
                                if (i < value.Length - 3)
                                {
                                    i = value.IndexOf("*/", i + 2);
                                    if (i == -1)
                                        i = value.Length - 1;
                                    else
                                        ++i;
                                }
                                else
                                    i = value.Length-1;
                                SetTokenSettings(sb, CommentTokenSettings, colors);
                                InsertRTF(value, startIndex, i - startIndex+1, sb);
                                ++i;
                                startIndex = i;
                            }
                            else if (value[i+1] == '/')
                            {
                                if (i != startIndex)
                                {
                                    InsertWord(value, startIndex, i - startIndex, sb, colors);
                                    startIndex = i;
                                    sol = false;
                                }
                                if (i < value.Length - 2)
                                {
                                    i = value.IndexOf('\n', i + 2);
                                    if (i == -1)
                                        i = value.Length - 1;
                                    else
                                        --i;
                                }
                                else
                                    i = value.Length - 1;
                                SetTokenSettings(sb, OneLineCommentTokenSettings, colors);
                                InsertRTF(value, startIndex, i - startIndex+1, sb);
                                ++i;
                                startIndex = i;
                            }
                            else
                                ++i;
                        }
                        else
                            ++i;
                        break;
                    // Any other character, including '(' and ')', extends the pending word.
                    default:
                        ++i;
                        break;
                }
            }

            // Emits the last word when the text does not end with a separator, then closes the RTF
            // group that fontString opened. No closing \par: Mono keeps it as an extra line.
            if (i != startIndex)
            {
                InsertWord(value, startIndex, i - startIndex, sb, colors);
                sol = false;
            }
                        
            sb.Append("\n" + @"}" + "\n");
        }

        /// <summary>
        /// Rebuilds the whole document on each call: header, color table, default formatting, font
        /// size, then the tokenized body from Separate.
        /// </summary>
        protected void Parse()
        {
            String text = this.Text;
            if (fontString == null)
                SaveFontString();
            StringBuilder sb = new StringBuilder(text.Length * 20);
            sb.Append(fontString).Append("\n");
            // The empty first entry is color 0, the automatic color in RTF, so real entries start
            // at index 1.
            sb.Append(@"{\colortbl ;");
            Dictionary<Color, int> colors = new Dictionary<Color, int>();
            int colorCounter = 1;
            // Every color that SetColor or SetBackColor may receive must be added here, because
            // their dictionary lookup throws KeyNotFoundException for a missing one. Entries are
            // merged by RGB, so the blue of keywords and the blue of Off share one index.
            AddColorToTable(sb, this.ForeColor, ref colorCounter, colors);
            AddColorToTable(sb, this.BackColor, ref colorCounter, colors);
            AddColorToTable(sb, this.KeyWordTokenSettings.Color, ref colorCounter, colors);
            AddColorToTable(sb, this.KeyWordTokenSettings.BackgroundColor, ref colorCounter, colors);
            AddColorToTable(sb, this.NumberTokenSettings.Color, ref colorCounter, colors);
            AddColorToTable(sb, this.NumberTokenSettings.BackgroundColor, ref colorCounter, colors);
            AddColorToTable(sb, this.ComparisonTokenSettings.Color, ref colorCounter, colors);
            AddColorToTable(sb, this.ComparisonTokenSettings.BackgroundColor, ref colorCounter, colors);
            AddColorToTable(sb, this.IfTokenSettings.Color, ref colorCounter, colors);
            AddColorToTable(sb, this.IfTokenSettings.BackgroundColor, ref colorCounter, colors);
            AddColorToTable(sb, this.LabelTokenSettings.Color, ref colorCounter, colors);
            AddColorToTable(sb, this.LabelTokenSettings.BackgroundColor, ref colorCounter, colors);
            AddColorToTable(sb, this.CommentTokenSettings.Color, ref colorCounter, colors);
            AddColorToTable(sb, this.CommentTokenSettings.BackgroundColor, ref colorCounter, colors);
            AddColorToTable(sb, this.OneLineCommentTokenSettings.Color, ref colorCounter, colors);
            AddColorToTable(sb, this.OneLineCommentTokenSettings.BackgroundColor, ref colorCounter, colors);
            AddColorToTable(sb, this.BraceTokenSettings.Color, ref colorCounter, colors);
            AddColorToTable(sb, this.BraceTokenSettings.BackgroundColor, ref colorCounter, colors);
            AddColorToTable(sb, this.SquareBracketTokenSettings.Color, ref colorCounter, colors);
            AddColorToTable(sb, this.SquareBracketTokenSettings.BackgroundColor, ref colorCounter, colors);
            AddColorToTable(sb, this.SystemRegisterTokenSettings.Color, ref colorCounter, colors);
            AddColorToTable(sb, this.SystemRegisterTokenSettings.BackgroundColor, ref colorCounter, colors);
            AddColorToTable(sb, this.SystemRegisterBracketTokenSettings.Color, ref colorCounter, colors);
            AddColorToTable(sb, this.SystemRegisterBracketTokenSettings.BackgroundColor, ref colorCounter, colors);
            AddColorToTable(sb, this.SetOnTokenSettings.Color, ref colorCounter, colors);
            AddColorToTable(sb, this.SetOnTokenSettings.BackgroundColor, ref colorCounter, colors);
            AddColorToTable(sb, this.SetOffTokenSettings.Color, ref colorCounter, colors);
            AddColorToTable(sb, this.SetOffTokenSettings.BackgroundColor, ref colorCounter, colors);
            AddColorToTable(sb, this.SetKeyWordTokenSettings.Color, ref colorCounter, colors);
            AddColorToTable(sb, this.SetKeyWordTokenSettings.BackgroundColor, ref colorCounter, colors);
            AddColorToTable(sb, this.SetKeyWordBracketTokenSettings.Color, ref colorCounter, colors);
            AddColorToTable(sb, this.SetKeyWordBracketTokenSettings.BackgroundColor, ref colorCounter, colors);
            sb.Append("}\n").Append(@"\viewkind4\uc1\pard");
            
            // The cache describes formatting already written to this document, so it must start
            // empty each run; stale values could leave out the opening tags. -1 never equals a
            // table index, so the first color is always written.
            DefaultSettings = false;
            LastBackColor = -1;
            LastColor = -1;
            LastBold = false;
            LastItalic = false;
            SetDefaultSettings(sb, colors);
            
            // The delimiter space from EndTags is dropped so the control words run on;
            // SetFontSize's trailing space then closes the whole run.
            if (sb[sb.Length - 1] == ' ')
                sb.Remove(sb.Length - 1, 1);
            // \f0 selects the first font of the font table carried in fontString.
            sb.Append(@"\f0");
            // \fs is measured in half-points, so the size is doubled and rounded. For example,
            // 9.75pt is written as \fs20.
            SetFontSize(sb, Font.Size);
            Separate(text, sb, colors);
                        
            // Assigning Rtf raises TextChanged again, which is ignored because callers hold
            // mParsing; OnTextChanged restores the caret and scroll position around this call.
            Rtf = sb.ToString();
        }

        /// <summary>
        /// Formatting last written into the RTF being built. DefaultSettings means the current run
        /// already has the default look; the Last* fields let the Set* helpers skip tags that would
        /// change nothing.
        /// </summary>
        bool DefaultSettings = false;
        int LastBackColor = -1;
        int LastColor = -1;
        bool LastBold = false;
        bool LastItalic = false;

        /// <summary>
        /// DefaultSettings short-circuits repeated resets between plain words. SetTokenSettings
        /// clears it, so the next default reset really writes.
        /// </summary>
        private void SetDefaultSettings(StringBuilder sb, Dictionary<Color, int> colors)
        {
            if (DefaultSettings)
                return;
            bool tags = false;
            tags |= SetColor(sb, ForeColor, colors);
            tags |= SetBackColor(sb, BackColor, colors);
            tags |= SetBold(sb, false);
            tags |= SetItalic(sb, false);
            if (tags)
                EndTags(sb);
            DefaultSettings = true;
        }


        /// <summary>
        /// Falls back to the control's BackColor and ForeColor for empty colors. Only attributes
        /// that differ from the cache are written, so a second keyword after a first one in the
        /// same look adds no tags; EndTags runs only if something was written.
        /// </summary>
        private void SetTokenSettings(StringBuilder sb, TokenSettings ts, Dictionary<Color, int> colors)
        {
            DefaultSettings = false;
            bool tags = false;
            if (ts.BackgroundColor != Color.Empty)
                tags |= SetBackColor(sb, ts.BackgroundColor, colors);
            else
                tags |= SetBackColor(sb, BackColor, colors);
            if (ts.Color != Color.Empty)
                tags |= SetColor(sb, ts.Color, colors);
            else
                tags |= SetColor(sb, ForeColor, colors);
            tags |= SetBold(sb, ts.Bold);
            tags |= SetItalic(sb, ts.Italic);
            if (tags)
                EndTags(sb);
        }

        /// <summary>
        /// Returns whether it wrote a tag. Empty writes nothing, and the lookup uses the same
        /// alpha-free RGB key as AddColorToTable, since Color equality also compares known-color
        /// state. SetBackColor below does the same with \highlight.
        /// </summary>
        private bool SetColor(StringBuilder sb, Color color, Dictionary<Color, int> colors)
        {
            if (color == Color.Empty)
                return false;
            int ind = colors[Color.FromArgb(color.R, color.G, color.B)];
            if (ind == LastColor)
                return false;
            sb.Append(@"\cf").Append(ind);
            LastColor = ind;
            return true;
        }
        private bool SetBackColor(StringBuilder sb, Color color, Dictionary<Color, int> colors)
        {
            if (color == Color.Empty)
                return false;
            int ind = colors[Color.FromArgb(color.R, color.G, color.B)];
            if (ind == LastBackColor)
                return false;
            sb.Append(@"\highlight").Append(ind);
            LastBackColor = ind;
            return true;
        }
        /// <summary>
        /// Writes \b or \b0 only on a change; SetItalic below does the same with \i and \i0.
        /// </summary>
        private bool SetBold(StringBuilder sb, bool value)
        {
            if (value == LastBold)
                return false;
            sb.Append(value ? @"\b" : @"\b0");
            LastBold = value;
            return true;
        }
        private bool SetItalic(StringBuilder sb, bool value)
        {
            if (value == LastItalic)
                return false;
            sb.Append(value ? @"\i" : @"\i0");
            LastItalic = value;
            return true;
        }
        private void SetFont(StringBuilder sb, Font font, Dictionary<string, int> fonts)
        {
            if (font == null)
                return;
            sb.Append(@"\f").Append(fonts[font.Name]);
        }
        private void SetFontSize(StringBuilder sb, float size)
        {
            sb.Append(@"\fs").Append((int)Math.Round(size * 2)).Append(' ');
        }
        private void AddNewLine(StringBuilder sb)
        {
            sb.Append(@"\par" + "\n");
        }
        /// <summary>
        /// The space ends the preceding control word. Without it, a number token "10" after \cf3
        /// would read as \cf310.
        /// </summary>
        private void EndTags(StringBuilder sb)
        {
            sb.Append(' ');
        }

        private void AddFontToTable(StringBuilder sb, Font font, ref int counter, Dictionary<string, int> fonts)
        {
            sb.Append(@"\f").Append(counter).Append(@"\fnil\fcharset0 ").Append(font.Name).Append(";");
            sb.Append("}");
            fonts.Add(font.Name, counter++);
        }
        /// <summary>
        /// Adds a color only if its RGB is new and gives it the next index; for example keyword
        /// blue becomes \red0\green0\blue255; and advances counter by one.
        /// </summary>
        private void AddColorToTable(StringBuilder sb, Color color, ref int counter, Dictionary<Color, int> colors)
        {
            Color clr = Color.FromArgb(color.R, color.G, color.B);
            if (colors.ContainsKey(clr))
                return;
            sb.Append(@"\red").Append(clr.R).Append(@"\green").Append(clr.G).Append(@"\blue").Append(clr.B).Append(";");
            colors.Add(clr, counter++);
        }

        /// <summary>
        /// mParsing turns the Rtf assignment inside Parse into a no-op here. LockWindowUpdate stops
        /// the window from drawing until it is released with IntPtr.Zero below.
        /// </summary>
        protected override void OnTextChanged(EventArgs e)
        {
            if (mParsing)
                return;
            mParsing = true;
            Win32.LockWindowUpdate(Handle);

            base.OnTextChanged(e);

            // The state before this edit is mLastInfo, which is pushed first; mLastInfo then
            // describes the text after this edit for the next one to push.
            if (!mIsUndo)
            {
                mRedoStack.Clear();
                mUndoList.Insert(0, mLastInfo);
                LimitUndo();
                mLastInfo = new UndoRedoInfo(Text, GetScrollPos(), SelectionStart);
            }

            // Parse's Rtf assignment moves the caret and scroll position, so both are saved first
            // and restored after it.
            Win32.POINT scrollPos = GetScrollPos();
            int selectionStart = SelectionStart;
            Parse();
            SelectionStart = selectionStart;
            mParsing = false;
            SetScrollPos(scrollPos);
            Win32.LockWindowUpdate(IntPtr.Zero);
            Refresh();
            OnSelectionChanged(new EventArgs());
        }

        /// <summary>
        /// Drops VScroll events only while mParsing is set, so scrolling caused by the Rtf
        /// replacement stays silent.
        /// </summary>
        protected override void OnVScroll(EventArgs e)
        {
            if (!mParsing)
                base.OnVScroll(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);            
        }

        /// <summary>
        /// Messages that return early never reach base.WndProc, so the base control does not act on
        /// them at all.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case Win32.WM_PAINT:
                    if (mParsing)
                        return;
                    break;
                case Win32.WM_KEYDOWN:
                    if (mAutoCompleteShown)
                    {
                        switch ((Keys)m.WParam)
                        {
                            case Keys.Down:
                                // Down wraps to the first item: with 3 items and index 2, (2 + 1)
                                // % 3 gives 0.
                                if (mAutoCompleteForm.Items.Count > 0)
                                    mAutoCompleteForm.SelectedIndex = (mAutoCompleteForm.SelectedIndex + 1) % mAutoCompleteForm.Items.Count;
                                return;
                            case Keys.Up:
                                // Up wraps to the last item from index 0, and also from -1 when
                                // nothing is selected.
                                if (mAutoCompleteForm.Items.Count > 0)
                                    if (mAutoCompleteForm.SelectedIndex < 1)
                                        mAutoCompleteForm.SelectedIndex = mAutoCompleteForm.Items.Count - 1;
                                    else
                                        mAutoCompleteForm.SelectedIndex--;

                                return;
                            case Keys.Return:
                            case Keys.Space:
                            case Keys.Escape:
                                return;
                        }
                    }
                    else
                    {
                        // 0x11 is the virtual-key code of Ctrl, so Ctrl+Z and Ctrl+Y run this
                        // class's Undo and Redo instead of reaching the base control.
                        if ((((int)m.WParam) == 'Z') && ((Win32.GetKeyState(0x11) & 0x80) != 0))
                        {
                            Undo();
                            return;
                        }
                        else if ((((int)m.WParam) == 'Y') && ((Win32.GetKeyState(0x11) & 0x80) != 0))
                        {
                            Redo();
                            return;
                        }
                    }
                    break;
                case Win32.WM_CHAR:
                    switch ((Keys)m.WParam)
                    {
                        // Enter is swallowed while the list is shown, and Space while Ctrl is
                        // held, so neither inserts a character then.
                        case Keys.Return:
                            if (mAutoCompleteShown)
                                return;
                            break;
                        case Keys.Space:
                            if ((Win32.GetKeyState(0x11) & 0x80) != 0)
                                return;
                            break;
                    }
                    break;
                default:
                    break;
            }
            base.WndProc(ref m);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
        }

        #region Undo Redo
        /// <summary>
        /// Counts this class's own history, not the base control's.
        /// </summary>
        public bool CanUndo
        {
            get { return (mUndoList.Count > 0); }
        }

        public bool CanRedo
        {
            get { return (mRedoStack.Count > 0); }
        }

        /// <summary>
        /// Starts the history afresh at the current text: nothing before it can be undone.
        /// </summary>
        public new void ClearUndo()
        {
            mUndoList.Clear();
            mRedoStack.Clear();
            mLastInfo = new UndoRedoInfo(Text, GetScrollPos(), SelectionStart);
        }

        /// <summary>
        /// Removes from the oldest end: with max 50 and 51 entries, index 50 goes.
        /// </summary>
        private void LimitUndo()
        {
            while (mUndoList.Count > mMaxUndoRedoSteps)
                mUndoList.RemoveAt(mMaxUndoRedoSteps);
        }

        /// <summary>
        /// Saves the current state for Redo, then restores the newest undo entry. The Text
        /// assignment reparses with mIsUndo set, so it is not recorded, and mLastInfo becomes the
        /// restored state so the next edit pushes it.
        /// </summary>
        public void Undo()
        {
            if (!CanUndo)
                return;
            mIsUndo = true;
            mRedoStack.Push(new UndoRedoInfo(Text, GetScrollPos(), SelectionStart));
            UndoRedoInfo urf = mUndoList[0];
            mUndoList.RemoveAt(0);
            Text = urf.Text;
            SelectionStart = urf.CursorLocation;
            SetScrollPos(urf.ScrollPos);
            mLastInfo = urf;
            mIsUndo = false;
        }

        /// <summary>
        /// Redo pushes the current state onto the undo list, not the stack, so that it can be
        /// undone again. LimitUndo is applied the same way as after a normal edit. As in Undo,
        /// mLastInfo becomes the restored state.
        /// </summary>
        public void Redo()
        {
            if (!CanRedo)
                return;
            mIsUndo = true;
            mUndoList.Insert(0, new UndoRedoInfo(Text, GetScrollPos(), SelectionStart));
            LimitUndo();
            UndoRedoInfo urf = mRedoStack.Pop();
            Text = urf.Text;
            SelectionStart = urf.CursorLocation;
            SetScrollPos(urf.ScrollPos);
            mLastInfo = urf;
            mIsUndo = false;
        }
        #endregion

        #region Scroll Pos
        /// <summary>
        /// EM_GETSCROLLPOS fills the POINT through a pointer to this stack local; SendMessage
        /// returns only after the control has written it, so the pointer stays valid for the call.
        /// </summary>
        private unsafe Win32.POINT GetScrollPos()
        {
            Win32.POINT point = new Win32.POINT();
            IntPtr lParam = new IntPtr((void*)&point);
            Win32.SendMessage(Handle, Win32.EM_GETSCROLLPOS, 0, lParam);
            return point;
        }

        /// <summary>
        /// Passes a pointer to the parameter's own copy, read by the control during the synchronous
        /// SendMessage.
        /// </summary>
        private unsafe void SetScrollPos(Win32.POINT point)
        {
            IntPtr lParam = new IntPtr((void*)&point);
            Win32.SendMessage(Handle, Win32.EM_SETSCROLLPOS, 0, lParam);
        }
        #endregion

    }
}
