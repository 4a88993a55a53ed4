using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;

namespace Dorvirel.BdcCompiler
{
    /// <summary>
    /// Класс, осуществляющий компиляцию HDMV-программ
    /// </summary>
    public static class HDMVCompiler
    {
        /// <summary>
        /// Класс, информирующий об ошибке компиляции.
        /// </summary>       
        public class CompileError : IComparable
        {
            /// <summary>
            /// Shared message templates for compile errors; ceCommandCanNotBeUsed is given to
            /// String.Format in Compile with the command name and the program kind ("Movie Object"
            /// or "ICS") as arguments.
            /// </summary>
            public static readonly string ceRepeatingLabels;
            public static readonly string ceLabelsAfterEnd;            
            public static readonly string ceNumberAsLabel;
            public static readonly string ceUnknownCommand;
            public static readonly string ceIncorrectCountOfArguments;
            public static readonly string ceWrongArgument;
            public static readonly string ceNotFoundLabel;
             public static readonly string ceWrongComparationOperator;
             public static readonly string ceCommandCanNotBeUsed;            
            public static readonly string ceMustBeGPR;            
            public static readonly string ceMustBeImmediateValue;
            public static readonly string ceRepeatingParameter;
            public static readonly string ceNotContainParameter;
            public static readonly string ceUnnecessaryParameter;
            public static readonly string ceOnlyOnOff;
            public static readonly string ceMustNotBeSPR;
            public static readonly string ceArgumentsMustBeOneType;
            public static readonly string ceBigValue;
            public static readonly string ceSmallValue;
            public static readonly string ceValueCanBeOnly;
            public static readonly string ceButtonOrPageMustBe;
        
            /// <summary>
            /// Set only by the constructor, so an error never changes after it is created.
            /// </summary>
            private string message;
            private int position;

            /// <summary>
            /// Сравнивает текущий экземпляр этого класса относительно указанного опекта, и возвращает целое число, котоое указывает необходгимо ли поставить текущий
            /// экземпляр в сортированном списке в позицию до, после или же оставить на прежнем месте.
            /// </summary>
            /// <param name="obj">Объект, с которым сравниваем</param>
            /// <returns>Возвращает меньше нуля, если текущий экземпляр следует поставить перед obj, ноль - если текущий экземпляр находится на одной
            /// позиции со ссылкой obj, иначе возвращает число больше 0.</returns>
            public int CompareTo(object obj)
            {
                // Orders errors by source offset, which is how errors.Sort in Compile lists them
                // in text order; for positions 10 and 25 it returns -15. A null argument or any
                // other type fails the is-test and throws ArgumentException.
                if (obj is CompileError)
                    return Position - ((CompileError)obj).Position;
                else
                    throw new ArgumentException("Object is not num of CompileError.");
            }

            /// <summary>
            /// Сообщение об ошибке
            /// </summary>
            public string Message
            {
                get { return message; }
            }
            
            /// <summary>
            /// Источник ошибки в используемом при компиляции тексте
            /// </summary>
            public int Position
            {
                get { return position; }
            }

            /// <summary>
            /// Инициализирует новый экземпляр класса CompileError с указанием сообщения
            /// и источника ошибки.
            /// </summary>
            /// <param name="Message">Сообщение об ошибке</param>
            /// <param name="Position">Источник ошибки в используемом при компиляции тексте</param>
            public CompileError(string Message, int Position)
            {
                this.message = Message;
                this.position = Position;
            }

            /// <summary>
            /// Возвращает сообщение об ошибке с указанием линии и колонки в которой произошла ошибка
            /// </summary>
            /// <param name="value">Текст компилируемой прогааммы</param>
            /// <returns>В случае, если сообщение не пустое, возвращает строку формата [Ln:Col] Message</returns>
            public string ToString(string value)
            {
                // PosToLnCol returns a zero-based line in X and a zero-based column in Y, so one
                // is added to each for display; for "ab\ncd" at position 4 it gives X=1, Y=1 and
                // the text starts with "[2:2] ".
                Point lnCol = PosToLnCol(value, this.Position);
                return "[" + (lnCol.X + 1) + ":" + (lnCol.Y + 1) + "] " + this.Message;
            }
        }        
                
        /// <summary>
        /// Trie of the compiler's keywords, grouped into seven lists, where a word's group index
        /// becomes its reported type; lookups ignore letter case and return the word's listed
        /// spelling.
        /// </summary>
        internal class KeyWordsTree
        {
            /// <summary>
            /// Jagged array of keyword groups; the position of a group in this array is the value
            /// stored as its words' KeyWordType.
            /// </summary>
            string[][] keyWords;

            private class CharTreeNode
            {
                /// <summary>
                /// Values 0 to 6 are exactly the indexes of the keyword groups cast in InitTree;
                /// Number (10) is never stored in the tree and is returned only for numeric
                /// literals, and None (-1) marks nodes that end no keyword.
                /// </summary>
                public enum KeyWordType
                {
                    None = -1,
                    Command = 0,
                    IfCommand = 1,
                    Comparison = 2,
                    SystemRegister = 3,
                    SetOn = 4,
                    SetOff = 5,
                    SetKeyWord = 6,
                    Number = 10
                }

                KeyWordType kwType;
                bool isKeyWord;
                string keyWord;
                /// <summary>
                /// Child slots are indexed by a compacted character position rather than the raw
                /// char, and every node shares the same charIndex table, so all nodes have
                /// countOfChars slots.
                /// </summary>
                CharTreeNode[] childs;
                CharIndex[] charIndex;
                int countOfChilds;
                public KeyWordType KeyType { get { return kwType; } }
                public bool IsKeyWord { get { return isKeyWord; } }
                public string KeyWord { get { return keyWord; } }
                public CharTreeNode[] Childs { get { return childs; } }

                public CharTreeNode(CharIndex[] CharIndex, int CountOfChilds)
                {
                    kwType = CharTreeNode.KeyWordType.None;
                    isKeyWord = false;
                    keyWord = null;
                    countOfChilds = 0;
                    this.charIndex = CharIndex;
                    this.countOfChilds = CountOfChilds;
                    childs = new CharTreeNode[CountOfChilds];
                }

                /// <summary>
                /// Walks or creates one child per character and marks the node reached at the end
                /// of the word; if a word were added twice, the later call would overwrite its type
                /// and spelling.
                /// </summary>
                public void AddKeyWord(string KeyWord, int pos, KeyWordType KeyType)
                {
                    if (KeyWord.Length == pos)
                    {
                        isKeyWord = true;
                        keyWord = KeyWord;
                        kwType = KeyType;
                        return;
                    }
                    // Upper- and lower-case forms of a letter share one position, so "page" and
                    // "PAGE" follow the same path; InitIndex has indexed every keyword character,
                    // so the position here is never -1.
                    int curentChar = charIndex[KeyWord[pos]].Position;
                    if (childs[curentChar] == null)
                        childs[curentChar] = new CharTreeNode(charIndex, countOfChilds);
                    childs[curentChar].AddKeyWord(KeyWord, pos + 1, KeyType);
                }

                public void AddKeyWord(string KeyWord, KeyWordType KeyType)
                {
                    AddKeyWord(KeyWord, 0, KeyType);
                }

                /// <summary>
                /// Consumes exactly len characters from pos and succeeds only on a node that ends a
                /// keyword, so a prefix such as "GOT" returns null while "goto" returns the "GOTO"
                /// node.
                /// </summary>
                public CharTreeNode FindKeyWord(string value, int pos, int len)
                {
                    if (len == 0)
                        if (IsKeyWord)
                            return this;
                        else return null;
                    // A character that occurs in no keyword has position -1 and ends the search at
                    // once; charIndex spans every char value, so any input character can be looked
                    // up.
                    int curentChar = charIndex[value[pos]].Position;
                    if (curentChar == -1)
                        return null;
                    if (childs[curentChar] == null)
                        return null;
                    return childs[curentChar].FindKeyWord(value, pos + 1, len - 1);
                }

                public CharTreeNode FindKeyWord(string value)
                {
                    return FindKeyWord(value, 0, value.Length);
                }
            }

            /// <summary>
            /// Per-character entry: whether the character occurs in any keyword, and its child
            /// slot, or -1.
            /// </summary>
            private struct CharIndex
            {
                public bool IsKeyWord;
                public int Position;
            }

            /// <summary>
            /// One entry for every UTF-16 code unit, allocated with char.MaxValue + 1 (65536)
            /// elements in the constructor.
            /// </summary>
            CharIndex[] charIndex;
            /// <summary>
            /// Number of distinct slots handed out by InitIndex, which is one per upper-case
            /// keyword character; each node's child array has this length.
            /// </summary>
            int countOfChars;
            CharTreeNode ctRoot;

            /// <summary>
            /// The first pass tests only codes 0 to 255 and marks a character if it occurs in any
            /// keyword in its listed, upper-case or lower-case form. The second pass gives each
            /// marked upper-case character the next free slot and points each other marked
            /// character at its upper-case form's slot. For example, 'a' gets the slot of 'A'.
            /// </summary>
            void InitIndex()
            {
                for (char c = (char)0; c < 256; c++)
                {
                    bool found = false;
                    for (int i = 0; i != keyWords.Length && !found; i++)
                        foreach (string s in keyWords[i])
                            if ((s.Contains(c.ToString())) ||
                                (s.ToUpper().Contains(c.ToString())) ||
                                (s.ToLower().Contains(c.ToString())))
                            {
                                charIndex[c].IsKeyWord = true;
                                found = true;
                                break;
                            }
                }
                // The loop has no condition and ends on char.MaxValue, because c++ would wrap to 0
                // and a test like c <= char.MaxValue is always true.
                for (char c = (char)0; ; c++)
                {
                    if (charIndex[c].IsKeyWord)
                    {
                        char uc = char.Parse(c.ToString().ToUpper());
                        // Keyword letters are ASCII, where the upper-case form has a smaller code
                        // than the lower-case one, so uc's slot is already set when its lower-case
                        // copy reads it.
                        if (uc == c)
                        {
                            charIndex[c].Position = countOfChars++;
                        }
                        else
                        {
                            charIndex[c].Position = charIndex[uc].Position;
                        }
                    }
                    else
                        charIndex[c].Position = -1;
                    if (c == char.MaxValue)
                        break;
                }
            }

            /// <summary>
            /// Must run after InitIndex, because nodes take their width from countOfChars and their
            /// paths from the slot positions.
            /// </summary>
            void InitTree()
            {
                ctRoot = new CharTreeNode(charIndex, countOfChars);
                for (int i = 0; i != keyWords.Length; i++)
                {
                    foreach (string s in keyWords[i])
                        ctRoot.AddKeyWord(s, (CharTreeNode.KeyWordType)i);
                }
            }

            /// <summary>
            /// Accepts "0b" followed by binary digits or "0x" followed by hex digits only when len
            /// is above 2, and otherwise accepts plain decimal digits. For example, "0x1F" is true,
            /// "0x" fails the decimal check on 'x', and "0b12" is false in the binary branch. Signs
            /// are not accepted and the length is not limited, and an empty range is false.
            /// </summary>
            bool IsNumberString(string value, int pos, int len)
            {
                int i;
                if (len <= 0)
                    return false;
                if (len > 2)
                {
                    if (value[pos] == '0')
                    {
                        switch (value[pos + 1])
                        {
                            case 'b':
                            case 'B':
                                i = 2;
                                while (i < len)
                                {
                                    switch (value[pos + i])
                                    {
                                        case '0':
                                        case '1':
                                            break;
                                        default:
                                            return false;
                                    }
                                    i++;
                                }
                                return true;
                            case 'x':
                            case 'X':
                                i = 2;
                                while (i < len)
                                {
                                    switch (value[pos + i])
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
                                        case 'a':
                                        case 'b':
                                        case 'c':
                                        case 'd':
                                        case 'e':
                                        case 'f':
                                        case 'A':
                                        case 'B':
                                        case 'C':
                                        case 'D':
                                        case 'E':
                                        case 'F':
                                            break;
                                        default:
                                            return false;
                                    }
                                    i++;
                                }
                                return true;
                        }
                    }
                }
                        // Decimal check, reached for short strings and for longer ones that start
                        // with 0 but have no b/x prefix; "0c5" fails here on 'c'.
                        i = 0;
                        while (i < len)
                        {
                            switch (value[pos + i])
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
                            i++;
                        }
                        return true;
            }

            public bool IsNumberString(string value)
            {
                return IsNumberString(value, 0, value.Length);
            }

            /// <summary>
            /// Numbers are tested before the trie, so a digit string always reports Number (10) and
            /// leaves foundedValue null. Otherwise the result is the group index and foundedValue
            /// is the listed spelling, or -1 with null for an unknown word.
            /// </summary>
            public int GetKeyWordType(string value, int pos, int len, out string foundedValue)
            {
                foundedValue = null;
                if (IsNumberString(value, pos, len))
                    return (int)CharTreeNode.KeyWordType.Number;
                CharTreeNode ctn = ctRoot.FindKeyWord(value, pos, len);
                if (ctn == null)
                    return -1;
                foundedValue = ctn.KeyWord;
                return (int)ctn.KeyType;
            }
            public int GetKeyWordType(string value, out string foundedValue)
            {
                int res = GetKeyWordType(value, 0, value.Length, out foundedValue);

                return res;
            }

            /// <summary>
            /// The order matters: keyWords must exist before InitIndex scans it, and charIndex must
            /// be allocated and filled before InitTree builds nodes from it.
            /// </summary>
            public KeyWordsTree()
            {
                // Each word's type is its group's index: "GOTO" reports 0, "EQ" reports 1,
                // "AMVpSN" reports 2, "page" reports 3, "on" reports 4, "off" reports 5 and
                // "button" reports 6.
                keyWords = new string[7][]{
                    new string[]{
                                    "AND",
                                    "DIV",
                                    "GOTO",
                                    "GOTOIF",
                                    "GPR",
                                    "GPRLANGSTART",
                                    "GPRLANGVALUE",
                                    "GPRMENU",
                                    "GPRPLAY",
                                    "GPRSTYLE",
                                    "GPRSUBTITLE",
                                    "IF",
                                    "JUMP",
                                    "JUMPFROMTO",
                                    "JUMPOBJECT",
                                    "JUMPTITLE",
                                    "MENUJUMP",
                                    "MOD",
                                    "MOVE",
                                    "MUL",
                                    "NOP",
                                    "NOT",
                                    "OR",
                                    "PLAYJUMPMOVIE",
                                    "PLAYJUMPMOVIEITEM",
                                    "PLAYJUMPMOVIEMARK",
                                    "POPUP",
                                    "PUSH",
                                    "RANDOM",
                                    "READPSR",
                                    "SET",
                                    "SETSD",
                                    "SETSS",
                                    "SIGN",
                                    "STPRELOAD",
                                    "STPRELOADSECONDARY",
                                    "STPRELOADSTSTART",
                                    "STPRELOADSTSTOP",
                                    "SUB",
                                    "XOR"},
                     new string[]{                 
                                    "BC",
                                    "EQ",
                                    "GE",
                                    "GT",
                                    "LE",
                                    "LT",
                                    "NE"},
                         new string[]{
                                    "AMVpSN",
                                    "AMVpVT",
                                    "AMVpST",
                                    "AMVpAL",
                                    "AMVpAS",
                                    "AMVCL",
                                    "AMVAI",
                                    "SprmID",
                                    "SprmPSR",
                                    "SprmHR",
                                    "CUVPSR"},
                         new string[]{
                                    "a",
                                    "page"},
                         new string[]{
                                    "on"},
                         new string[]{
                                    "off"},
                         new string[]{
                                    "buttonPage",
                                    "button",
                                    "mark",
                                    "title",
                                    "programPosition",
                                    "subtitle",
                                    "streamNumber"}};

                charIndex = new CharIndex[char.MaxValue + 1];
                InitIndex();
                InitTree();
            }
        }
        /// <summary>
        /// Built once when HDMVCompiler is first used and only read afterwards, so the whole
        /// compiler shares one trie.
        /// </summary>
        internal static KeyWordsTree kwTree = new KeyWordsTree();

        /// <summary>
        /// Type of compiling program
        /// </summary>
        public enum CompilationType
        {
            /// <summary>
            /// Movie object
            /// </summary>
            MovieObject = 0,
            /// <summary>
            /// Interactive menu element
            /// </summary>
            ICS = 1
        };

        /// <summary>
        /// Компилирует исходный код с языка Lang в IG-поток
        /// </summary>
        /// <param name="value">Строка с рабочей прграммой</param>
        /// <param name="compilationType">Тип компилируемого потока</param>
        /// <param name="errors">Возвращаемый список со всеми ошибками, произошедшими при компиляции</param>
        /// <param name="debugTest">Привелегированный отладочный параметр</param>
        /// <returns>Массив DWORD, содержащий машинный код программы</returns>
        public static uint[] Compile(string value, CompilationType compilationType, out List<CompileError> errors, out string debugTest)
        {
            // A new list is created on every call; the tokenizer and parser add their errors to it
            // before the restriction checks below.
            errors = new List<CompileError>();
            LineTokens[] tokens;
            Dictionary<string, int> labels;
            // The tokenizer fills labels, and the parser needs them to resolve label references in
            // the command lines.
            tokens = SourceToTokensParser.TokenizeStream(value, errors, out labels);
            HDMVCommand[] cmds = CommandsParser.GetCommands(tokens, labels, errors);
            // The same index i is used for cmds and tokens, so each command's error position comes
            // from the token line with the same index; null commands are skipped.
            for (int i = 0; i < cmds.Length; i++)
            {
                if (cmds[i] != null)
                {
                    // A Movie Object may not use POPUP or the three PLAYJUMPMOVIE commands; each
                    // use adds an error at the start of its token line.
                    if (compilationType == CompilationType.MovieObject)
                    {
                        switch (cmds[i].GetCommandName())
                        {
                            case "POPUP":
                            case "PLAYJUMPMOVIE":
                            case "PLAYJUMPMOVIEITEM":
                            case "PLAYJUMPMOVIEMARK":
                                errors.Add(new CompileError(String.Format(CompileError.ceCommandCanNotBeUsed, cmds[i].GetCommandName(), "Movie Object"), tokens[i].LTokenizePosition));
                                break;
                            default:
                                break;

                        }
                    }
                    else
                    {
                        // An ICS program may not use GOTO, JUMPOBJECT, JUMPTITLE or JUMPFROMTO.
                        switch (cmds[i].GetCommandName())
                        {
                            case "GOTO":
                            case "JUMPOBJECT":
                            case "JUMPTITLE":
                            case "JUMPFROMTO":
                                errors.Add(new CompileError(String.Format(CompileError.ceCommandCanNotBeUsed, cmds[i].GetCommandName(), "ICS"), tokens[i].LTokenizePosition));
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
            uint[] res = null;
            // Sorting uses CompileError.CompareTo, so the errors come out in order of their
            // position in the text.
            errors.Sort();
            if (errors.Count > 0)
                debugTest = GetStringOfCompileErrors(errors, value);
            else
            {
                res = GetMachineCode(cmds);
                debugTest = HDMVDecompiler.Decompile(res);
            }
            return res;
        }

        /// <summary>
        /// Возвращает координаты на которые указывает parem: position, в тексте value. 
        /// </summary>
        /// <param name="value">Текст ссылка на который указывает position</param>
        /// <param name="position">Позиция в тексте</param>
        /// <returns>Координаты ячейки на координанте position в тексте value</returns>
        public static Point PosToLnCol(string value, int position)
        {
            // Only '\n' starts a new line, so with "\r\n" endings the '\r' counts as the last
            // column of its line. The position must not exceed value.Length, or s[i] goes out of
            // range.
            Point res = new Point(0, 0);
            string s = value;
            for (int i = 0; i < position; i++)
            {
                if (s[i] == '\n')
                {
                    res.X++;
                    res.Y = 0;
                }
                else
                    res.Y++;
            }
            return res;
        }

        /// <summary>
        /// Вощвращает позицию в тексте по линии и колонке
        /// </summary>
        /// <param name="value">еКст</param>
        /// <param name="ln">Строка</param>
        /// <param name="col">Колонка</param>
        /// <returns>Позиция ссылающаяся на строку, колонку</returns>
        public static int LnColToPos(string value, int ln, int col)
        {
            // LnColToPos is the inverse of PosToLnCol, using zero-based line and column; for
            // "ab\ncd" with ln=1 and col=1 it steps to offset 3 and returns 4.
            int res;
            if (value == "")
                return -1;
            res = 0;

            // Each pass jumps just past the next '\n'; if IndexOf finds none it returns -1, so res
            // becomes 0 and the call reports -1 because there are too few lines.
            while (ln > 0)
            {
                res = value.IndexOf('\n', res) + 1;
                if (res == 0)
                    return -1;
                ln--;
            }
            // The column is not checked against the line's length, so a large col can land on a
            // later line; only offsets beyond the text, including the offset just after the last
            // character, give -1.
            res += col;
            if (res < value.Length)
            {
                return res;
            }
            else return -1;
        }

        /// <summary>
        /// Writes one line per error in list order and trims the final line break and any trailing
        /// spaces.
        /// </summary>
        static string GetStringOfCompileErrors(List<CompileError> errors, string value)
        {
            StringBuilder sb = new StringBuilder();
            foreach (CompileError e in errors)
                sb.AppendLine(e.ToString(value));
            return sb.ToString().TrimEnd('\r', '\n', (char)32);
        }

        /// <summary>
        /// Each command takes three consecutive words: destination, source, then command. Null
        /// entries keep their three words at zero, so the index of each command's words still
        /// matches its line.
        /// </summary>
        static uint[] GetMachineCode(HDMVCommand[] cmds)
        {
            uint[] res = null;
            res = new uint[cmds.Length * 3];
            for (int i = 0; i < cmds.Length; i++)
            {
                if (cmds[i] == null)
                    continue;
                res[i * 3] = cmds[i].GetDestination();                    
                res[i * 3 + 1] = cmds[i].GetSource();                    
                res[i * 3 + 2] = cmds[i].GetCommand();
            }
            return res;
        }
    }

    /// <summary>
    /// Класс, представляющий элемент исходного кода
    /// </summary>
    public class StringToken
    {
        /// <summary>
        /// All four fields are set only in the constructor, so a token never changes after it is
        /// created.
        /// </summary>
        private string text;
        private int line;
        private int col;
        private int pos;

        /// <summary>
        /// Строка с элементом данного токена
        /// </summary>
        public string Text
        {
            get { return text; }
        }

        /// <summary>
        /// Строка в исходном коде, содержащая первый символ токена 
        /// </summary>
        public int Line
        {
            get { return line; }
        }

        /// <summary>
        /// Колонка в исходном коде, содержищая первый символ токена 
        /// </summary>
        public int Column
        {
            get { return col; }
        }


        /// <summary>
        /// Позиция, в исходном тексте программы
        /// </summary>
        public int Position
        {
            get { return pos; }
        }

        /// <summary>
        /// Создает новый экземпляр класса StringToken с указанием параметров, 
        /// которые устанавливают текст и координаты нового токена  
        /// </summary>
        /// <param name="Text">Значение, присваемое свойству Text</param> 
        /// <param name="Line">Значение, присваемое свойству Line</param> 
        /// <param name="Column">Значение, присваемое свойству Column</param> 
        /// <param name="Position">Значение, присваемое свойству Position</param>
        public StringToken(string Text, int Line, int Column, int Position)
        {
            this.text = Text;
            this.line = Line;
            this.col = Column;
            this.pos = Position;

        }
    }
}
