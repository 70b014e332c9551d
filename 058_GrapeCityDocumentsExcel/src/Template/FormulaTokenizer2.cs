namespace GrapeCity.Documents.Excel.Template
{
    /// <summary>
    /// All parsing state lives in instance fields that Tokenize overwrites, so one instance serves
    /// one call at a time and its results stay valid only until the next call.
    /// </summary>
    internal class FormulaTokenizer2
    {
        /// <summary>
        /// Holds the caller's array itself, not a copy; every token offset and length indexes into
        /// it.
        /// </summary>
        private char[] buffer;

        private ParseOptions options;

        /// <summary>
        /// Index of the character being examined. It is public, so after Tokenize returns it shows
        /// where the last reader stopped. Advance clamps it to buffer.Length, while Skip can move
        /// it past that or backwards.
        /// </summary>
        public int position;

        /// <summary>
        /// Offset where the token being read begins. Readers that hand over to another state leave
        /// it unchanged, so the finished token still spans from here to position.
        /// </summary>
        private int tokenStart;

        /// <summary>
        /// Characters that end a name after its first character; anything else, including digits,
        /// '_', '?' and non-ASCII letters, continues a name.
        /// </summary>
        private static readonly System.Collections.Generic.HashSet<char> nameTerminators;

        /// <summary>
        /// Reused across calls and returned directly by Tokenize, so a later call clears a list
        /// that a caller received earlier.
        /// </summary>
        private readonly System.Collections.Generic.List<FormulaToken2> tokens = new System.Collections.Generic.List<FormulaToken2>();

        static FormulaTokenizer2()
        {
            nameTerminators = new System.Collections.Generic.HashSet<char>("+-*/%^&=><.:,;#!$@|`~()[]{}'\"\r\n\t".ToCharArray());
            nameTerminators.Add(' ');
            nameTerminators.Add('\uffff');
        }

        /// <summary>
        /// Returns the token list for the whole input, or null if any reader hit malformed text.
        /// Tokens collected before the failure stay in the list but are not returned.
        /// </summary>
        public System.Collections.Generic.IList<FormulaToken2> Tokenize(char[] chars, ParseOptions parseOptions)
        {
            buffer = chars;
            options = parseOptions;
            // Only position is reset here; ReadTokenStart sets tokenStart before any token is
            // read.
            position = 0;
            tokens.Clear();
            if (this.ReadAll())
            {
                return tokens;
            }
            return null;
        }

        /// <summary>
        /// Drives the state machine: each reader returns the next state, and TokenStart follows
        /// every completed token. Only End gives true; Error, and any state without a case, stops
        /// the loop with false.
        /// </summary>
        private bool ReadAll()
        {
            TemplateTokenState state = TemplateTokenState.TokenStart;
            while (true)
            {
                switch (state)
                {
                    // End is returned only by ReadTokenStart once it reaches the sentinel.
                    case TemplateTokenState.End:
                        return true;
                    case TemplateTokenState.TokenStart:
                        state = this.ReadTokenStart();
                        continue;
                    case TemplateTokenState.Reference:
                        // options.UseR1C1 selects R1C1 reading of references. When it is false, the A1
                        // reader is used.
                        state = ((!options.UseR1C1)
                            ? this.ReadA1Reference()
                            : this.ReadR1C1Reference());
                        continue;
                    case TemplateTokenState.TableItem:
                        state = this.ReadTableItem();
                        continue;
                    case TemplateTokenState.Name:
                        state = this.ReadName();
                        continue;
                    case TemplateTokenState.Number:
                        state = this.ReadNumber();
                        continue;
                    case TemplateTokenState.Logical:
                        state = this.ReadLogical();
                        continue;
                    case TemplateTokenState.ErrorSymbol:
                        state = this.ReadError();
                        continue;
                    case TemplateTokenState.String:
                        state = this.ReadString();
                        continue;
                    case TemplateTokenState.StringName:
                        state = this.ReadQuotedName();
                        continue;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Finds the start of the next token. Operators, separators and brackets are emitted here
        /// and the loop repeats for the next token; any other recognised first character returns
        /// the reader state for it, with tokenStart already set. Example: for "=A1+2" in A1 mode
        /// with references on, '=' becomes EqualTo and the loop repeats, then 'A' returns
        /// Reference.
        /// </summary>
        private TemplateTokenState ReadTokenStart()
        {
            char current;
            do
            {
                current = this.Current();
                // Spaces, CR, LF and tabs are skipped and never become tokens.
                for (; IsWhitespace(current); current = this.Advance())
                {
                }
                if (current == '\uffff')
                {
                    return TemplateTokenState.End;
                }
                // Set after the whitespace so the token excludes it; the operator readers in the
                // loop condition also use it for their one- or two-character tokens.
                this.tokenStart = this.position;
                if (IsDigit(current))
                {
                    // With reference parsing on (options.ParseReferences) and A1 style, a leading digit may
                    // begin a whole-row range such as "1:3". It goes to the reference reader,
                    // which hands plain numbers back to the number reader.
                    return (!options.ParseReferences || options.UseR1C1)
                        ? TemplateTokenState.Number
                        : TemplateTokenState.Reference;
                }
                // options.DecimalSeparator is compared against the decimal separator position in ReadNumber, so a
                // leading separator such as ".5" is read as a number.
                if (current == options.DecimalSeparator)
                {
                    return TemplateTokenState.Number;
                }
                // Any of these letters may begin TRUE or FALSE. ReadLogical passes other words on
                // to the reference or name reader, so for example "Total" still ends up as a name.
                switch (current)
                {
                    case 'T':
                    case 't':
                    case 'F':
                    case 'f':
                        return TemplateTokenState.Logical;
                }
                // Error literals such as #REF!; unrecognised text after '#' fails the whole call.
                if (current == '#')
                {
                    return TemplateTokenState.ErrorSymbol;
                }
                // Double quotes start a text literal, and single quotes start a quoted name such
                // as a sheet name containing spaces.
                if (current == '"')
                {
                    return TemplateTokenState.String;
                }
                if (current == '\'')
                {
                    return TemplateTokenState.StringName;
                }
                // A bracket at token start begins a structured table reference, handled by
                // ReadTableItem rather than emitted as a bracket token.
                if (current == '[')
                {
                    return TemplateTokenState.TableItem;
                }
                // With references off, letters skip the reference readers and fall through to the
                // name check after the loop.
                if (options.ParseReferences)
                {
                    if (options.UseR1C1)
                    {
                        switch (current)
                        {
                            case 'R':
                            case 'r':
                            case 'C':
                            case 'c':
                                break;
                            // In R1C1 mode only R and C may begin a reference. Because this is
                            // inside a do-while, continue jumps to the loop condition, so any
                            // other character is tried as an operator, separator or bracket and,
                            // failing those, as a name.
                            default:
                                continue;
                        }
                        return TemplateTokenState.Reference;
                    }
                    // In A1 mode every letter and '$' goes to the reference reader, which hands
                    // words such as SUM back to the Name state.
                    if (IsLetter(current) || current == '$')
                    {
                        return TemplateTokenState.Reference;
                    }
                }
            }
            while (this.TryReadOperator(current) || this.TryReadSeparator(current) || this.TryReadBracket(current));
            // Reached only when the character is no operator, separator or bracket. An underscore,
            // an ASCII letter or any character above U+007F can start a name; characters such as
            // '|' or '~' give Error.
            if (this.IsNameChar(current, isFirst: true))
            {
                return TemplateTokenState.Name;
            }
            return TemplateTokenState.Error;
        }

        /// <summary>
        /// Emits the token for an operator at position and returns true, or returns false without
        /// moving. Each kind carries its own fixed value stored in the token; '@' uses the default
        /// 0.
        /// </summary>
        private bool TryReadOperator(char c)
        {
            if (c == '@')
            {
                this.Skip();
                this.AddToken(TemplateLexemeKind.Single);
                return true;
            }
            if (c == ':')
            {
                this.Skip();
                this.AddToken(TemplateLexemeKind.Range, 8);
                return true;
            }
            if (c == '+')
            {
                this.Skip();
                this.AddToken(TemplateLexemeKind.Add, 1);
                return true;
            }
            if (c == '-')
            {
                this.Skip();
                this.AddToken(TemplateLexemeKind.Sub, 2);
                return true;
            }
            if (c == '*')
            {
                this.Skip();
                this.AddToken(TemplateLexemeKind.Mul, 3);
                return true;
            }
            if (c == '/')
            {
                this.Skip();
                this.AddToken(TemplateLexemeKind.Div, 4);
                return true;
            }
            if (c == '^')
            {
                this.Skip();
                this.AddToken(TemplateLexemeKind.Exp, 5);
                return true;
            }
            if (c == '%')
            {
                this.Skip();
                this.AddToken(TemplateLexemeKind.Per, 6);
                return true;
            }
            if (c == '&')
            {
                this.Skip();
                this.AddToken(TemplateLexemeKind.Concat, 7);
                return true;
            }
            if (c == '=')
            {
                this.Skip();
                this.AddToken(TemplateLexemeKind.EqualTo, 13);
                return true;
            }
            // The two-character forms are checked first so "<>" and "<=" become single tokens.
            // Peek returns the sentinel at the end, so a trailing '<' is still LessThan.
            if (c == '<')
            {
                if (this.Peek(1) == '>')
                {
                    this.Skip(2);
                    this.AddToken(TemplateLexemeKind.NotEqualTo, 14);
                    return true;
                }
                if (this.Peek(1) == '=')
                {
                    this.Skip(2);
                    this.AddToken(TemplateLexemeKind.LessThanOrEqualTo, 16);
                    return true;
                }
                this.Skip();
                this.AddToken(TemplateLexemeKind.LessThan, 15);
                return true;
            }
            // Only ">=" pairs with '>'; "><" gives GreaterThan followed by LessThan.
            if (c == '>')
            {
                if (this.Peek(1) == '=')
                {
                    this.Skip(2);
                    this.AddToken(TemplateLexemeKind.GreaterThanOrEqualTo, 18);
                    return true;
                }
                this.Skip();
                this.AddToken(TemplateLexemeKind.GreaterThan, 17);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Called after TryReadOperator in ReadTokenStart, so a character already claimed by an
        /// operator, such as '/', is taken there first.
        /// </summary>
        private bool TryReadSeparator(char c)
        {
            // options.ArgumentSeparator is the argument separator character. It is compared first, so it takes
            // precedence over the fixed ';' below if both are the same.
            if (c == options.ArgumentSeparator)
            {
                this.Skip();
                this.AddToken(TemplateLexemeKind.Comma);
                return true;
            }
            // A lone '!', as after an unquoted sheet name; a quoted name takes its own '!' in
            // ReadQuotedName.
            if (c == '!')
            {
                this.Skip();
                this.AddToken(TemplateLexemeKind.Exclamation);
                return true;
            }
            if (c == ';')
            {
                this.Skip();
                this.AddToken(TemplateLexemeKind.Semicolon);
                return true;
            }
            if (c == '/')
            {
                this.Skip();
                this.AddToken(TemplateLexemeKind.ForwardSlash);
                return true;
            }
            if (c == '\\')
            {
                this.Skip();
                this.AddToken(TemplateLexemeKind.Backslash);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Emits one token per bracket or brace character; pairs are not matched here.
        /// </summary>
        private bool TryReadBracket(char c)
        {
            if (c == '(')
            {
                this.Skip();
                this.AddToken(TemplateLexemeKind.LeftParenthesis);
                return true;
            }
            if (c == ')')
            {
                this.Skip();
                this.AddToken(TemplateLexemeKind.RightParenthesis);
                return true;
            }
            if (c == '[')
            {
                this.Skip();
                this.AddToken(TemplateLexemeKind.LeftBracket);
                return true;
            }
            if (c == ']')
            {
                this.Skip();
                this.AddToken(TemplateLexemeKind.RightBracket);
                return true;
            }
            if (c == '{')
            {
                this.Skip();
                this.AddToken(TemplateLexemeKind.LeftBrace);
                return true;
            }
            if (c == '}')
            {
                this.Skip();
                this.AddToken(TemplateLexemeKind.RightBrace);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Converts the digits of one R1C1 part in chars[start, end) to an index. A leading '-'
        /// negates it. Absolute numbers are 1-based in the text and become 0-based, while relative
        /// offsets are kept as written: "5" absolute gives 4, "-2" relative gives -2. start must
        /// point at a digit or '-', and digits are accumulated without a range check;
        /// IsValidReference tests the result later.
        /// </summary>
        private static int ParseOffset(char[] chars, int start, int end, bool relative)
        {
            bool negative = false;
            if (chars[start] == '-')
            {
                negative = true;
                start++;
            }
            int value = 0;
            for (int i = start; i < end; i++)
            {
                value = value * 10 + (chars[i] - 48);
            }
            if (negative)
            {
                value = -value;
            }
            if (!relative)
            {
                value--;
            }
            return value;
        }

        /// <summary>
        /// Extracts row and column numbers from A1 text in [start, end). Letters form a base-26
        /// column where A=1 and AA=27, and digits form a row. Both are converted to 0-based values.
        /// Relative parts are then shifted by the base column (options.ColumnOffset) or base row (options.RowOffset).
        /// </summary>
        private bool TryGetA1Indexes(TemplateReferenceFlags flags, int start, int end, out int first, out int second)
        {
            first = 0;
            second = 0;
            bool isFirst = true;
            // Walks the span once and steps over ':' and other separators in the final else, so
            // the first letter or digit run fills one output and the next run fills the other.
            while (start < end)
            {
                char c = this.buffer[start];
                // A '$' only marks an absolute part, which the caller has already encoded in
                // flags, so it is stepped over.
                if (c == '$')
                {
                    start++;
                    c = this.buffer[start];
                }
                if (char.IsLetter(c))
                {
                    bool relative = false;
                    // In a range the first run uses the first-part relativity flag and the later
                    // run the Last flag; a single cell always uses the first-part flags.
                    relative = ((flags & TemplateReferenceFlags.Range) != TemplateReferenceFlags.Range || isFirst) ? ((flags & TemplateReferenceFlags.ColumnIsRelative) == TemplateReferenceFlags.ColumnIsRelative) : ((flags & TemplateReferenceFlags.LastColumnIsRelative) == TemplateReferenceFlags.LastColumnIsRelative);
                    int column = 0;
                    for (; start < end; start++)
                    {
                        c = this.buffer[start];
                        int letter;
                        if (c >= 'a' && c <= 'z')
                        {
                            letter = c - 97;
                        }
                        else
                        {
                            if (c < 'A' || c > 'Z')
                            {
                                break;
                            }
                            letter = c - 65;
                        }
                        // Base-26 with letters worth 1 to 26: for "AB", A gives 1, then B gives
                        // 26*1+1+1 = 28, and the decrement below makes it 27.
                        column = 26 * column + letter + 1;
                    }
                    column--;
                    // Columns 0 to 16383 are accepted. The limit is checked before the relative
                    // shift, so a shifted value may fall outside it or below zero.
                    if (column >= 16384)
                    {
                        return false;
                    }
                    if (relative)
                    {
                        column -= this.options.ColumnOffset;
                    }
                    // For a single cell the column goes to second and the row to first whatever
                    // the text order, and isFirst is not advanced; "B3" with zero offsets gives
                    // first 2 and second 1.
                    if ((flags & (TemplateReferenceFlags.Row | TemplateReferenceFlags.Column)) == (TemplateReferenceFlags.Row | TemplateReferenceFlags.Column))
                    {
                        second = column;
                        continue;
                    }
                    if (isFirst)
                    {
                        first = column;
                    }
                    else
                    {
                        second = column;
                    }
                    isFirst = false;
                }
                else if (char.IsNumber(c))
                {
                    bool relative = false;
                    relative = ((flags & TemplateReferenceFlags.Range) != TemplateReferenceFlags.Range || isFirst) ? ((flags & TemplateReferenceFlags.RowIsRelative) == TemplateReferenceFlags.RowIsRelative) : ((flags & TemplateReferenceFlags.LastRowIsRelative) == TemplateReferenceFlags.LastRowIsRelative);
                    int row = 0;
                    for (; start < end; start++)
                    {
                        c = this.buffer[start];
                        if (c < '0' || c > '9')
                        {
                            break;
                        }
                        row = row * 10 + (c - 48);
                    }
                    // Rows are 1-based in the text, so "0" becomes -1 and is rejected along with
                    // anything past row 1048576.
                    row--;
                    if (row < 0 || row >= 1048576)
                    {
                        return false;
                    }
                    if (relative)
                    {
                        row -= this.options.RowOffset;
                    }
                    if ((flags & (TemplateReferenceFlags.Row | TemplateReferenceFlags.Column)) == (TemplateReferenceFlags.Row | TemplateReferenceFlags.Column))
                    {
                        first = row;
                        continue;
                    }
                    if (isFirst)
                    {
                        first = row;
                    }
                    else
                    {
                        second = row;
                    }
                    isFirst = false;
                }
                else
                {
                    start++;
                }
            }
            return true;
        }

        /// <summary>
        /// Range checks for R1C1 results. A column range tests both indexes as columns, a row range
        /// tests both as rows, and a single cell tests first as a row and second as a column, each
        /// with its own relativity flag.
        /// </summary>
        private static bool IsValidReference(TemplateReferenceFlags flags, int first, int second)
        {
            if ((flags & TemplateReferenceFlags.Range) == TemplateReferenceFlags.Range)
            {
                if ((flags & TemplateReferenceFlags.Column) == TemplateReferenceFlags.Column)
                {
                    return FormulaTokenizer2.IsValidIndex(first, false, (flags & TemplateReferenceFlags.ColumnIsRelative) == TemplateReferenceFlags.ColumnIsRelative) && FormulaTokenizer2.IsValidIndex(second, false, (flags & TemplateReferenceFlags.LastColumnIsRelative) == TemplateReferenceFlags.LastColumnIsRelative);
                }
                return FormulaTokenizer2.IsValidIndex(first, true, (flags & TemplateReferenceFlags.RowIsRelative) == TemplateReferenceFlags.RowIsRelative) && FormulaTokenizer2.IsValidIndex(second, true, (flags & TemplateReferenceFlags.LastRowIsRelative) == TemplateReferenceFlags.LastRowIsRelative);
            }
            return FormulaTokenizer2.IsValidIndex(first, true, (flags & TemplateReferenceFlags.RowIsRelative) == TemplateReferenceFlags.RowIsRelative) && FormulaTokenizer2.IsValidIndex(second, false, (flags & TemplateReferenceFlags.ColumnIsRelative) == TemplateReferenceFlags.ColumnIsRelative);
        }

        private static bool IsValidIndex(int index, bool isRow, bool relative)
        {
            if (relative)
            {
                // Relative offsets may be negative, so only their magnitude is limited; absolute
                // indexes must lie in 0..1048575 for rows or 0..16383 for columns.
                index = System.Math.Abs(index);
            }
            if (isRow)
            {
                if (index < 0 || index >= 1048576)
                {
                    return false;
                }
            }
            else if (index < 0 || index >= 16384)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads an A1 reference at tokenStart: a cell such as A1 or $B$2, a whole-column range
        /// such as A:C, or a whole-row range such as 3:5. Text that turns out not to be a reference
        /// is returned as Number or Name so that reader continues the same token, and malformed '$'
        /// forms return Error. Flags mark each part that has no '$' as relative.
        /// </summary>
        private TemplateTokenState ReadA1Reference()
        {
            bool lastIsAbsolute = false;
            TemplateReferenceFlags flags;
            char current = this.Current();
            // A leading '$' makes the first column, or for rows the first row, absolute, so no
            // first-part relative flag is set in this branch.
            if (current == '$')
            {
                current = this.Advance();
                if (IsDigit(current))
                {
                    current = this.Advance();
                    for (; IsDigit(current); current = this.Advance())
                    {
                    }
                    // "$12" not followed by ':' is not a row range and is handed to the number
                    // reader.
                    if (current != ':')
                    {
                        return TemplateTokenState.Number;
                    }
                    current = this.Advance();
                    if (current == '$')
                    {
                        lastIsAbsolute = true;
                        current = this.Advance();
                    }
                    // After "$n:" the second row must be digits, optionally after '$'.
                    if (!IsDigit(current))
                    {
                        return TemplateTokenState.Error;
                    }
                    do
                    {
                        current = this.Advance();
                    }
                    while (IsDigit(current));
                    flags = TemplateReferenceFlags.Row | TemplateReferenceFlags.Range;
                    if (!lastIsAbsolute)
                    {
                        flags |= TemplateReferenceFlags.LastRowIsRelative;
                    }
                }
                else if (!IsLetter(current))
                {
                    return TemplateTokenState.Error;
                }
                else
                {
                    do
                    {
                        current = this.Advance();
                    }
                    while (IsLetter(current));
                    // "$A1": absolute column, relative row.
                    if (IsDigit(current))
                    {
                        do
                        {
                            current = this.Advance();
                        }
                        while (IsDigit(current));
                        flags = TemplateReferenceFlags.Row | TemplateReferenceFlags.Column | TemplateReferenceFlags.RowIsRelative;
                    }
                    else if (current == '$')
                    {
                        // "$A$1": both parts absolute, and '$' must be followed by digits.
                        current = this.Advance();
                        if (!IsDigit(current))
                        {
                            return TemplateTokenState.Error;
                        }
                        do
                        {
                            current = this.Advance();
                        }
                        while (IsDigit(current));
                        flags = TemplateReferenceFlags.Row | TemplateReferenceFlags.Column;
                    }
                    else if (current != ':')
                    {
                        // After "$A" only a row number, '$' or ':' may follow.
                        return TemplateTokenState.Error;
                    }
                    else
                    {
                        current = this.Advance();
                        if (current == '$')
                        {
                            lastIsAbsolute = true;
                            current = this.Advance();
                        }
                        int columnStart = this.position;
                        for (; IsLetter(current); current = this.Advance())
                        {
                        }
                        int columnLength = this.position - columnStart;
                        // The second column of a range must have one to three letters.
                        if (columnLength == 0 || columnLength > 3)
                        {
                            return TemplateTokenState.Error;
                        }
                        // In the '$' branch, a column range followed by '(', '!' or a name
                        // character is an error.
                        if (current == '(' || current == '!' || this.IsNameChar(current, isFirst: false))
                        {
                            return TemplateTokenState.Error;
                        }
                        flags = TemplateReferenceFlags.Column | TemplateReferenceFlags.Range;
                        if (!lastIsAbsolute)
                        {
                            flags |= TemplateReferenceFlags.LastColumnIsRelative;
                        }
                    }
                }
            }
            else if (IsLetter(current))
            {
                do
                {
                    current = this.Advance();
                }
                while (IsLetter(current));
                // More than three leading letters cannot be a column, so the text is a name.
                // position stays after the letters and ReadName extends the same token.
                if (this.position - this.tokenStart > 3)
                {
                    return TemplateTokenState.Name;
                }
                if (IsDigit(current))
                {
                    do
                    {
                        current = this.Advance();
                    }
                    while (IsDigit(current));
                    // A cell followed by '(', '!' or another name character is a name, for example
                    // LOG10( or a sheet named A1 before '!'.
                    if (current == '(' || current == '!' || this.IsNameChar(current, isFirst: false))
                    {
                        return TemplateTokenState.Name;
                    }
                    // "A1": row and column both relative.
                    flags = TemplateReferenceFlags.Row | TemplateReferenceFlags.Column | TemplateReferenceFlags.RowIsRelative | TemplateReferenceFlags.ColumnIsRelative;
                }
                else if (current == '$')
                {
                    // "A$1": relative column, absolute row; the '$' must be followed by digits.
                    current = this.Advance();
                    if (!IsDigit(current))
                    {
                        return TemplateTokenState.Error;
                    }
                    do
                    {
                        current = this.Advance();
                    }
                    while (IsDigit(current));
                    flags = TemplateReferenceFlags.Row | TemplateReferenceFlags.Column | TemplateReferenceFlags.ColumnIsRelative;
                }
                else if (current != ':')
                {
                    // Letters followed by anything else, such as "SUM(" or "PI", are a name.
                    return TemplateTokenState.Name;
                }
                else
                {
                    // The index of ':' is kept so that a failed column range can rewind, leaving
                    // the letters as a name and ':' as a Range operator.
                    int rangeStart = this.position;
                    current = this.Advance();
                    if (current == '$')
                    {
                        lastIsAbsolute = true;
                        current = this.Advance();
                    }
                    int columnStart = this.position;
                    for (; IsLetter(current); current = this.Advance())
                    {
                    }
                    int columnLength = this.position - columnStart;
                    if (columnLength == 0 || columnLength > 3)
                    {
                        this.position = rangeStart;
                        return TemplateTokenState.Name;
                    }
                    // Here a following '(', '!' or name character rewinds to ':' and keeps the
                    // leading letters as a name, instead of failing.
                    if (current == '(' || current == '!' || this.IsNameChar(current, isFirst: false))
                    {
                        this.position = rangeStart;
                        return TemplateTokenState.Name;
                    }
                    // "A:C": the first column is relative, and the second is relative unless
                    // written with '$'.
                    flags = TemplateReferenceFlags.Column | TemplateReferenceFlags.ColumnIsRelative | TemplateReferenceFlags.Range;
                    if (!lastIsAbsolute)
                    {
                        flags |= TemplateReferenceFlags.LastColumnIsRelative;
                    }
                }
            }
            else
            {
                // A digit start, sent here only in A1 mode with references on: either a whole-row
                // range such as 1:3 or a plain number.
                current = this.Advance();
                for (; IsDigit(current); current = this.Advance())
                {
                }
                if (current != ':')
                {
                    // Steps back onto the last digit because ReadNumber's integer loop advances
                    // once before testing; the number token still begins at tokenStart. With '.'
                    // as separator, "12.5" moves back to '2', and ReadNumber then reads ".5" as
                    // the fraction.
                    this.Skip(-1);
                    return TemplateTokenState.Number;
                }
                current = this.Advance();
                if (current == '$')
                {
                    lastIsAbsolute = true;
                    current = this.Advance();
                }
                if (!IsDigit(current))
                {
                    return TemplateTokenState.Error;
                }
                do
                {
                    current = this.Advance();
                }
                while (IsDigit(current));
                // The first row is relative; the second is relative unless written with '$'.
                flags = TemplateReferenceFlags.Row | TemplateReferenceFlags.RowIsRelative | TemplateReferenceFlags.Range;
                if (!lastIsAbsolute)
                {
                    flags |= TemplateReferenceFlags.LastRowIsRelative;
                }
            }
            // A reference directly followed by a name character or '$', such as "$A$1B" or "1:3x",
            // is malformed.
            if (this.IsNameChar(current, isFirst: false) || current == '$')
            {
                return TemplateTokenState.Error;
            }
            int first = 0;
            int second = 0;
            // Converts the scanned span to indexes; failure means a part lies outside the grid
            // limits.
            if (!this.TryGetA1Indexes(flags, this.tokenStart, this.position, out first, out second))
            {
                if ((flags & TemplateReferenceFlags.Range) == TemplateReferenceFlags.Range)
                {
                    if ((flags & TemplateReferenceFlags.Column) == TemplateReferenceFlags.Column)
                    {
                        // An out-of-range column range is a name only when its first column has no
                        // '$'. "XFE:XFF" rewinds to tokenStart so "XFE" is read as a name, then
                        // ':' and "XFF" follow as separate tokens.
                        if ((flags & TemplateReferenceFlags.ColumnIsRelative) != TemplateReferenceFlags.ColumnIsRelative)
                        {
                            return TemplateTokenState.Error;
                        }
                        this.position = this.tokenStart;
                        return TemplateTokenState.Name;
                    }
                    // An out-of-range row range is always an error.
                    return TemplateTokenState.Error;
                }
                // An out-of-range cell stays a name only when fully relative, for example "XFE1"
                // or "A1048577"; any '$' makes it an error.
                if ((flags & (TemplateReferenceFlags.RowIsRelative | TemplateReferenceFlags.ColumnIsRelative)) != (TemplateReferenceFlags.RowIsRelative | TemplateReferenceFlags.ColumnIsRelative))
                {
                    return TemplateTokenState.Error;
                }
                return TemplateTokenState.Name;
            }
            // The flags become the token value, and first and second carry the indexes from
            // TryGetA1Indexes.
            this.AddReference(TemplateLexemeKind.Reference, (byte)flags, first, second);
            return TemplateTokenState.TokenStart;
        }

        /// <summary>
        /// Reads an R1C1 reference of at most two parts. Forms include a cell such as R2C3 or
        /// R[-1]C, a row or column range such as R1:R3 or C[1]:C[2], or a single row or column. A
        /// part with brackets or no number is relative, and a plain number is absolute and made
        /// 0-based by ParseOffset. Letters that only look like a reference, such as ROUND, go back
        /// to the Name state.
        /// </summary>
        private TemplateTokenState ReadR1C1Reference()
        {
            TemplateReferenceFlags flags = TemplateReferenceFlags.Empty;
            bool isFirst = true;
            bool hasBracket = false;
            int first = 0;
            int second = 0;
            bool singlePart = false;
            bool relative, isRow;
            char current;
            while (true)
            {
                relative = false;
                isRow = false;
                current = this.Current();
                // The part kind comes from its first letter; anything other than R or r is taken
                // as a column.
                if (current == 'R' || current == 'r')
                {
                    isRow = true;
                }
                current = this.Advance();
                bool hasNumber = true;
                // A bracketed offset must start with a digit, or with '-' followed by a digit.
                if (current == '[')
                {
                    hasBracket = true;
                    relative = true;
                    current = this.Advance();
                    if (!IsDigit(current))
                    {
                        if (current != '-' || !IsDigit(this.Peek(1)))
                        {
                            return TemplateTokenState.Error;
                        }
                    }
                }
                else if (!IsDigit(current))
                {
                    // A bare R or C with no number means an offset of 0 from the current row or
                    // column.
                    relative = true;
                    hasNumber = false;
                }
                if (hasNumber)
                {
                    // numberStart sits on the '-' or first digit, as ParseOffset expects; the
                    // do-while moves past that character before testing.
                    int numberStart = this.position;
                    do
                    {
                        current = this.Advance();
                    }
                    while (IsDigit(current));
                    if (isFirst)
                    {
                        first = FormulaTokenizer2.ParseOffset(this.buffer, numberStart, this.position, relative);
                    }
                    else
                    {
                        second = FormulaTokenizer2.ParseOffset(this.buffer, numberStart, this.position, relative);
                    }
                    if (relative)
                    {
                        // A relative offset must close with ']'.
                        if (current != ']')
                        {
                            return TemplateTokenState.Error;
                        }
                        current = this.Advance();
                    }
                }
                if (isRow)
                {
                    flags |= TemplateReferenceFlags.Row;
                    // The second part of a range sets the Last flags. The column of a cell such as
                    // R1C[2] is also a second part, but without Range it sets ColumnIsRelative.
                    if (relative)
                    {
                        if (!isFirst && (flags & TemplateReferenceFlags.Range) == TemplateReferenceFlags.Range)
                        {
                            flags |= TemplateReferenceFlags.LastRowIsRelative;
                        }
                        else
                        {
                            flags |= TemplateReferenceFlags.RowIsRelative;
                        }
                    }
                }
                else
                {
                    flags |= TemplateReferenceFlags.Column;
                    if (relative)
                    {
                        if (!isFirst && (flags & TemplateReferenceFlags.Range) == TemplateReferenceFlags.Range)
                        {
                            flags |= TemplateReferenceFlags.LastColumnIsRelative;
                        }
                        else
                        {
                            flags |= TemplateReferenceFlags.ColumnIsRelative;
                        }
                    }
                }
                // A token holds at most two parts, so the loop stops after the second.
                if (!isFirst)
                {
                    break;
                }
                isFirst = false;
                // R followed by C forms a cell, with its column stored in second.
                if ((current == 'C' || current == 'c') && isRow)
                {
                    continue;
                }
                // A ':' joins a range only when the next part has the same kind. Otherwise ':' is
                // left unread for the Range operator, and current is set back to it because Peek
                // overwrote it.
                if (current == ':')
                {
                    current = this.Peek(1);
                    if (isRow ? (current == 'R' || current == 'r') : (current == 'C' || current == 'c'))
                    {
                        flags |= TemplateReferenceFlags.Range;
                        this.Skip();
                        continue;
                    }
                    current = ':';
                }
                // Any other ending leaves a single row or column.
                singlePart = true;
                break;
            }
            // A lone part not followed by a name character becomes a range of one: "R[2]" gives a
            // row range with first and second both 2 and both relative.
            if (singlePart && !this.IsNameChar(current, isFirst: false))
            {
                flags |= TemplateReferenceFlags.Range;
                second = first;
                if (relative)
                {
                    if ((flags & TemplateReferenceFlags.Row) == TemplateReferenceFlags.Row)
                    {
                        flags |= TemplateReferenceFlags.LastRowIsRelative;
                    }
                    else
                    {
                        flags |= TemplateReferenceFlags.LastColumnIsRelative;
                    }
                }
            }
            // A trailing '!' or name character, or an index off the grid, rejects the reference. A
            // range rewinds so the text is re-read as a name, and a bracketed non-range is an
            // error. Otherwise position stays put and ReadName extends the token, as for "ROUND",
            // where R was taken as a relative row and 'O' stopped the reader.
            if (current == '!' || this.IsNameChar(current, isFirst: false) || !FormulaTokenizer2.IsValidReference(flags, first, second))
            {
                if ((flags & TemplateReferenceFlags.Range) == TemplateReferenceFlags.Range)
                {
                    this.position = this.tokenStart;
                    return TemplateTokenState.Name;
                }
                if (hasBracket)
                {
                    return TemplateTokenState.Error;
                }
                return TemplateTokenState.Name;
            }
            if (!this.options.UseR1C1)
            {
                return TemplateTokenState.Error;
            }
            this.AddReference(TemplateLexemeKind.Reference, (byte)flags, first, second);
            return TemplateTokenState.TokenStart;
        }

        /// <summary>
        /// Extends the token from the current position through every non-terminator character,
        /// completing text that other readers already consumed, then emits one Name from
        /// tokenStart.
        /// </summary>
        private TemplateTokenState ReadName()
        {
            for (char current = this.Current(); this.IsNameChar(current, isFirst: false); current = this.Advance())
            {
            }
            this.AddToken(TemplateLexemeKind.Name);
            return TemplateTokenState.TokenStart;
        }

        /// <summary>
        /// Reads a numeric literal, recording in the token value which parts were present: integer
        /// digits, a separator, fraction digits and an exponent. With references off or in R1C1
        /// mode, digits followed by ':' are read here as an A1 row range instead. With '.' as
        /// separator, "1.5e-3" sets Integer, Dot, Decimal and Exponent.
        /// </summary>
        private TemplateTokenState ReadNumber()
        {
            NumberFormatParts parts = NumberFormatParts.None;
            bool lastRowIsRelative = true;
            bool readFraction = true;
            char current = this.Current();
            // A leading separator not followed by a digit, as in a lone ".", becomes a Dot token.
            if (current == options.DecimalSeparator)
            {
                current = this.Peek(1);
                if (!IsDigit(current) && this.position == this.tokenStart)
                {
                    this.Advance();
                    this.AddToken(TemplateLexemeKind.Dot);
                    return TemplateTokenState.TokenStart;
                }
            }
            else
            {
                do
                {
                    parts |= NumberFormatParts.Integer;
                    current = this.Advance();
                }
                while (IsDigit(current));
                // With no separator after the integer digits, the fraction loop is skipped.
                if (current != options.DecimalSeparator)
                {
                    readFraction = false;
                    // Row range such as "2:5" or "2:$5": Skip lands on the second row's first
                    // digit and the do-while below advances past it; the '$' form turns off
                    // LastRowIsRelative.
                    if (current == ':')
                    {
                        current = this.Peek(1);
                        if (IsDigit(current))
                        {
                            this.Skip();
                        }
                        else if (current == '$' && IsDigit(this.Peek(2)))
                        {
                            lastRowIsRelative = false;
                            this.Skip(2);
                        }
                        do
                        {
                            current = this.Advance();
                        }
                        while (IsDigit(current));
                        // The first row is always relative here; "2:5" with RowOffset 0 gives
                        // first 1 and second 4.
                        TemplateReferenceFlags flags = TemplateReferenceFlags.Row | TemplateReferenceFlags.RowIsRelative | TemplateReferenceFlags.Range;
                        if (lastRowIsRelative)
                        {
                            flags |= TemplateReferenceFlags.LastRowIsRelative;
                        }
                        int first = 0;
                        int second = 0;
                        // A row outside 1..1048576 fails the whole tokenization.
                        if (!this.TryGetA1Indexes(flags, this.tokenStart, this.position, out first, out second))
                        {
                            return TemplateTokenState.Error;
                        }
                        this.AddReference(TemplateLexemeKind.Reference, (byte)flags, first, second);
                        return TemplateTokenState.TokenStart;
                    }
                }
            }
            if (readFraction)
            {
                // Entered with current on the separator; each pass marks Dot, advances, and marks
                // Decimal for every following digit.
                while (true)
                {
                    parts |= NumberFormatParts.Dot;
                    current = this.Advance();
                    if (!IsDigit(current))
                    {
                        break;
                    }
                    parts |= NumberFormatParts.Decimal;
                }
            }
            // An exponent needs at least one digit, optionally after a sign; "1e" or "1e+" returns
            // Error rather than a number followed by a name.
            if (current == 'e' || current == 'E')
            {
                parts |= NumberFormatParts.Exponent;
                current = this.Advance();
                if (!IsDigit(current))
                {
                    if ((current != '+' && current != '-') || !IsDigit(this.Advance()))
                    {
                        return TemplateTokenState.Error;
                    }
                }
                // Moves past the first exponent digit, which the checks above left current on.
                current = this.Advance();
                for (; IsDigit(current); current = this.Advance())
                {
                }
            }
            // The token holds no parsed number, only its span and the bit set of parts found.
            this.AddToken(TemplateLexemeKind.Number, (int)parts);
            return TemplateTokenState.TokenStart;
        }

        /// <summary>
        /// Recognises TRUE and FALSE without regard to case, with value 1 for true and 0 for false.
        /// A match followed by '(' or a name character, as in TRUE( or TRUEVALUE, is a name;
        /// position stays past the word so ReadName extends it.
        /// </summary>
        private TemplateTokenState ReadLogical()
        {
            if (char.ToLower(this.Current()) == 't')
            {
                // Remaining counts from the current position, so 4 covers the whole word including
                // the T.
                if (this.Remaining() >= 4 && char.ToLower(this.Peek(1)) == 'r' && char.ToLower(this.Peek(2)) == 'u' && char.ToLower(this.Peek(3)) == 'e')
                {
                    this.Skip(4);
                    char next = this.Current();
                    if (!this.IsNameChar(next, isFirst: false) && next != '(')
                    {
                        this.AddToken(TemplateLexemeKind.Logical, 1);
                        return TemplateTokenState.TokenStart;
                    }
                    return TemplateTokenState.Name;
                }
            }
            else if (this.Remaining() >= 5 && char.ToLower(this.Peek(1)) == 'a' && char.ToLower(this.Peek(2)) == 'l' && char.ToLower(this.Peek(3)) == 's' && char.ToLower(this.Peek(4)) == 'e')
            {
                this.Skip(5);
                char next = this.Current();
                if (!this.IsNameChar(next, isFirst: false) && next != '(')
                {
                    this.AddToken(TemplateLexemeKind.Logical, 0);
                    return TemplateTokenState.TokenStart;
                }
                return TemplateTokenState.Name;
            }
            // Other words starting with T or F, such as "F2" or "Total", go to the reference
            // reader when references are on.
            if (options.ParseReferences)
            {
                return TemplateTokenState.Reference;
            }
            return TemplateTokenState.Name;
        }

        /// <summary>
        /// Matches the spreadsheet error literals after '#'. Letters are compared without regard to
        /// case, while '/', '0' and '?' must match exactly. Each literal gets its own token value,
        /// and the token spans from '#' through the last character. Unknown text after '#' returns
        /// Error, so Tokenize returns null.
        /// </summary>
        private TemplateTokenState ReadError()
        {
            // Advance moves off '#', so the Peek offsets below count from the first letter.
            char current = char.ToLower(this.Advance());
            if (current == 'n')
            {
                current = char.ToLower(this.Advance());
                if (current == 'a')
                {
                    // "#NAME?" checked from the 'A': Remaining 4 covers A, M, E and '?'.
                    if (this.Remaining() >= 4 && char.ToLower(this.Peek(1)) == 'm' && char.ToLower(this.Peek(2)) == 'e' && this.Peek(3) == '?')
                    {
                        this.Skip(4);
                        this.AddToken(TemplateLexemeKind.Error, 5);
                        return TemplateTokenState.TokenStart;
                    }
                }
                else if (current == 'u')
                {
                    switch (current = char.ToLower(this.Advance()))
                    {
                        case 'l':
                            if (this.Remaining() >= 3 && char.ToLower(this.Peek(1)) == 'l' && char.ToLower(this.Peek(2)) == '!')
                            {
                                this.Skip(3);
                                this.AddToken(TemplateLexemeKind.Error, 1);
                                return TemplateTokenState.TokenStart;
                            }
                            break;
                        case 'm':
                            if (char.ToLower(this.Peek(1)) == '!')
                            {
                                this.Skip(2);
                                this.AddToken(TemplateLexemeKind.Error, 6);
                                return TemplateTokenState.TokenStart;
                            }
                            break;
                    }
                }
                else
                {
                    // "#N/A" has no trailing '!'.
                    if (current == '/' && char.ToLower(this.Peek(1)) == 'a')
                    {
                        this.Skip(2);
                        this.AddToken(TemplateLexemeKind.Error, 7);
                        return TemplateTokenState.TokenStart;
                    }
                }
            }
            else
            {
                switch (current)
                {
                    case 'd':
                        if (this.Remaining() >= 6 && char.ToLower(this.Peek(1)) == 'i' && char.ToLower(this.Peek(2)) == 'v' && this.Peek(3) == '/' && this.Peek(4) == '0' && this.Peek(5) == '!')
                        {
                            this.Skip(6);
                            this.AddToken(TemplateLexemeKind.Error, 2);
                            return TemplateTokenState.TokenStart;
                        }
                        break;
                    case 'r':
                        if (this.Remaining() >= 4 && char.ToLower(this.Peek(1)) == 'e' && char.ToLower(this.Peek(2)) == 'f' && char.ToLower(this.Peek(3)) == '!')
                        {
                            this.Skip(4);
                            this.AddToken(TemplateLexemeKind.Error, 4);
                            return TemplateTokenState.TokenStart;
                        }
                        break;
                    case 'v':
                        if (this.Remaining() >= 6 && char.ToLower(this.Peek(1)) == 'a' && char.ToLower(this.Peek(2)) == 'l' && char.ToLower(this.Peek(3)) == 'u' && char.ToLower(this.Peek(4)) == 'e' && this.Peek(5) == '!')
                        {
                            this.Skip(6);
                            this.AddToken(TemplateLexemeKind.Error, 3);
                            return TemplateTokenState.TokenStart;
                        }
                        break;
                    case 'g':
                        // Remaining is checked first because the string constructor would throw if
                        // fewer than 12 characters were left; the comparison ignores case.
                        if (this.Remaining() >= 12 && string.Equals(new string(this.buffer, this.position, 12), "getting_data", System.StringComparison.OrdinalIgnoreCase))
                        {
                            this.Skip(12);
                            this.AddToken(TemplateLexemeKind.Error, 8);
                            return TemplateTokenState.TokenStart;
                        }
                        break;
                    case 's':
                        if (this.Remaining() >= 6 && char.ToLower(this.Peek(1)) == 'p' && char.ToLower(this.Peek(2)) == 'i' && char.ToLower(this.Peek(3)) == 'l' && char.ToLower(this.Peek(4)) == 'l' && char.ToLower(this.Peek(5)) == '!')
                        {
                            this.Skip(6);
                            this.AddToken(TemplateLexemeKind.Error, 9);
                            return TemplateTokenState.TokenStart;
                        }
                        break;
                    case 'c':
                        if (this.Remaining() >= 5 && char.ToLower(this.Peek(1)) == 'a' && char.ToLower(this.Peek(2)) == 'l' && char.ToLower(this.Peek(3)) == 'c' && char.ToLower(this.Peek(4)) == '!')
                        {
                            this.Skip(5);
                            this.AddToken(TemplateLexemeKind.Error, 10);
                            return TemplateTokenState.TokenStart;
                        }
                        break;
                }
            }
            return TemplateTokenState.Error;
        }

        /// <summary>
        /// Reads a double-quoted text literal, with the token spanning both quotes. A quote
        /// preceded by a backslash, or a doubled quote, does not end it, so "a""b" stays one token.
        /// Reaching the last buffer character without a closing quote returns Error.
        /// </summary>
        private TemplateTokenState ReadString()
        {
            while (true)
            {
                char current = this.Advance();
                for (; current != '"' && this.position < this.buffer.Length - 1; current = this.Advance())
                {
                }
                if (current != '"')
                {
                    return TemplateTokenState.Error;
                }
                // A backslash right before the quote keeps the literal open, and scanning resumes
                // after that quote.
                if (this.position > this.tokenStart && this.buffer[this.position - 1] == '\\')
                {
                    continue;
                }
                // A second quote right after the first is an escaped quote; the loop's leading
                // Advance steps past it.
                current = this.Advance();
                if (current != '"')
                {
                    break;
                }
            }
            this.AddToken(TemplateLexemeKind.Text);
            return TemplateTokenState.TokenStart;
        }

        /// <summary>
        /// Reads a single-quoted name in which doubled single quotes do not end the name. A '!'
        /// right after the closing quote is included, so 'My Sheet'! is one Name token; both
        /// outcomes are Name tokens and differ only in span.
        /// </summary>
        private TemplateTokenState ReadQuotedName()
        {
            char current;
            do
            {
                current = this.Advance();
                // Stops on the last buffer character, so an unclosed quote returns Error.
                for (; current != '\'' && this.position < this.buffer.Length - 1; current = this.Advance())
                {
                }
                if (current != '\'')
                {
                    return TemplateTokenState.Error;
                }
                current = this.Advance();
            }
            while (current == '\'');
            if (current == '!')
            {
                this.Skip();
                this.AddToken(TemplateLexemeKind.Name);
            }
            else
            {
                this.AddToken(TemplateLexemeKind.Name);
            }
            return TemplateTokenState.TokenStart;
        }

        /// <summary>
        /// Reads a structured table reference from its '['. A "[#Data]" specifier gives one
        /// TableItem with a TableItemSelection value, and "[Col]" gives one TableItem spanning the
        /// brackets. A "[[...]...]" form emits the outer '[' and re-enters for the inner part, and
        /// "[@...]" emits its pieces separately. The outer ']' of the nested form is left for
        /// TryReadBracket.
        /// </summary>
        private TemplateTokenState ReadTableItem()
        {
            TableItemSelection selection = TableItemSelection.Column;
            char current = this.Advance();
            if (current == '#')
            {
                // nameStart skips the '#'. The specifier is matched without regard to case but is
                // not trimmed, so "[#This Row]" matches and "[# Data]" does not.
                int nameStart = this.position + 1;
                if (!this.SkipTo(']'))
                {
                    return TemplateTokenState.Error;
                }
                string name = new string(this.buffer, nameStart, this.position - nameStart).ToLowerInvariant();
                if (name == "all")
                {
                    selection = TableItemSelection.All;
                }
                else if (name == "data")
                {
                    selection = TableItemSelection.Data;
                }
                else if (name == "headers")
                {
                    selection = TableItemSelection.Headers;
                }
                else if (name == "totals")
                {
                    selection = TableItemSelection.Totals;
                }
                else if (name == "this row")
                {
                    selection = TableItemSelection.ThisRow;
                }
                else
                {
                    return TemplateTokenState.Error;
                }
                this.Skip();
                this.AddToken(TemplateLexemeKind.TableItem, (int)selection);
                return TemplateTokenState.TokenStart;
            }
            // Only spaces are skipped. "[]" or "[  ]" gives an empty TableItem with value 32, and
            // end of input gives Error.
            if (!this.SkipSpacesToContent(']'))
            {
                current = this.Current();
                if (current == ']')
                {
                    this.Skip();
                    this.AddToken(TemplateLexemeKind.TableItem, 32);
                    return TemplateTokenState.TokenStart;
                }
                return TemplateTokenState.Error;
            }
            current = this.Current();
            // Nested form: only the outer '[' is emitted now, then tokenStart moves to the inner
            // '[' and the TableItem state reads it as a new item.
            if (current == '[')
            {
                this.AddTokenAt(this.tokenStart, this.tokenStart + 1, TemplateLexemeKind.LeftBracket);
                this.tokenStart = this.position;
                return TemplateTokenState.TableItem;
            }
            // "[@Col]" or "[@[Col 1]]": emits '[', a TableItem with value 16 for '@', then
            // columns, ':' operators and the closing ']'. "[@Qty]" yields LeftBracket, TableItem
            // 16, TableItem 32 for "Qty", and RightBracket.
            if (current == '@')
            {
                this.AddTokenAt(this.tokenStart, this.tokenStart + 1, TemplateLexemeKind.LeftBracket);
                this.AddTokenAt(this.position, this.position + 1, TemplateLexemeKind.TableItem, 16);
                this.Skip();
                TemplateTokenState state;
                while (true)
                {
                    current = this.Current();
                    // Only spaces are skipped between pieces.
                    for (; current == ' '; current = this.Advance())
                    {
                    }
                    if (current == '\uffff')
                    {
                        return TemplateTokenState.Error;
                    }
                    if (current == ']')
                    {
                        this.AddTokenAt(this.position, this.position + 1, TemplateLexemeKind.RightBracket);
                        this.Skip();
                        return TemplateTokenState.TokenStart;
                    }
                    if (current == ':')
                    {
                        this.AddTokenAt(this.position, this.position + 1, TemplateLexemeKind.Range);
                        this.Skip();
                    }
                    else
                    {
                        // Each column starts its own token at the current position.
                        this.tokenStart = this.position;
                        state = this.ReadTableColumn();
                        if (state == TemplateTokenState.Error)
                        {
                            break;
                        }
                    }
                }
                // Reached only through the break, so state is Error here.
                return state;
            }
            // A quote starts a scan straight to ']' with no escape handling; the token spans both
            // brackets and keeps the default value 0.
            if (current == '\'')
            {
                char terminator = ']';
                char next = current;
                for (; next != terminator && next != '\uffff'; next = this.Advance())
                {
                }
                if (next == terminator)
                {
                    this.Skip();
                    this.AddToken(TemplateLexemeKind.TableItem);
                    return TemplateTokenState.TokenStart;
                }
                return TemplateTokenState.Error;
            }
            // Any other content runs to the first ']', so "[Sales]" is one TableItem with value
            // 32, brackets included.
            if (!this.SkipTo(']'))
            {
                return TemplateTokenState.Error;
            }
            this.Skip();
            this.AddToken(TemplateLexemeKind.TableItem, 32);
            return TemplateTokenState.TokenStart;
        }

        /// <summary>
        /// Reads one column inside "[@...]", with tokenStart set by the caller. A bracketed column
        /// is taken through its ']'. A bare column runs to ':' or ']' and stops there, leaving ']'
        /// for the caller's RightBracket.
        /// </summary>
        private TemplateTokenState ReadTableColumn()
        {
            char current = this.Current();
            if (current == '[')
            {
                if (!this.SkipTo(']'))
                {
                    return TemplateTokenState.Error;
                }
                this.Skip();
                this.AddToken(TemplateLexemeKind.TableItem, 32);
                return TemplateTokenState.TokenStart;
            }
            // The first character is not a space, ':' or ']', because the caller checked it.
            current = this.Advance();
            for (; current != ':' && current != ']' && current != '\uffff'; current = this.Advance())
            {
            }
            if (current == ':')
            {
                // A bare column may not have a space directly before or after ':'.
                if (this.buffer[this.position - 1] == ' ' || this.Peek(1) == ' ')
                {
                    return TemplateTokenState.Error;
                }
                // Both the column and the ':' are emitted here, and position moves past ':' so the
                // caller continues with the next column.
                this.AddTokenAt(this.tokenStart, this.position, TemplateLexemeKind.TableItem, 32);
                this.AddTokenAt(this.position, this.position + 1, TemplateLexemeKind.Range);
                this.Skip();
                return TemplateTokenState.TokenStart;
            }
            if (current == ']')
            {
                // Trailing spaces are trimmed from the column token, and position stays on ']'.
                int end = this.position - 1;
                for (; end > this.tokenStart && this.buffer[end] == ' '; end--)
                {
                }
                this.AddTokenAt(this.tokenStart, end + 1, TemplateLexemeKind.TableItem, 32);
                return TemplateTokenState.TokenStart;
            }
            // End of input without ']' fails.
            return TemplateTokenState.Error;
        }

        /// <summary>
        /// Adds a token with an explicit span, used when one step yields several tokens that do not
        /// start at tokenStart.
        /// </summary>
        private void AddTokenAt(int start, int end, TemplateLexemeKind kind, int value = 0)
        {
            this.tokens.Add(new FormulaToken2(kind, value, start, end - start));
        }

        /// <summary>
        /// The span runs from tokenStart to position, so position must already be past the token's
        /// last character.
        /// </summary>
        private void AddToken(TemplateLexemeKind kind, int value = 0)
        {
            this.tokens.Add(new FormulaToken2(kind, value, this.tokenStart, this.position - this.tokenStart));
        }

        /// <summary>
        /// Like AddToken, but also stores a reference's two indexes; callers pass the flag byte as
        /// the value.
        /// </summary>
        private void AddReference(TemplateLexemeKind kind, int value, int first, int second)
        {
            this.tokens.Add(new FormulaToken2(kind, value, this.tokenStart, this.position - this.tokenStart, first, second));
        }

        private char Advance()
        {
            this.position++;
            if (this.position >= this.buffer.Length)
            {
                this.position = this.buffer.Length;
                return '\uffff';
            }
            return this.buffer[this.position];
        }

        /// <summary>
        /// Leaves position on target and returns true, or stops at the end and returns false. The
        /// current character is tested first, so nothing is skipped if it is already the target.
        /// </summary>
        private bool SkipTo(char target)
        {
            char current = this.Current();
            for (; current != target && current != '\uffff'; current = this.Advance())
            {
            }
            if (current != target)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Skips spaces only. Returns true when it stops on some other character, with position on
        /// it, and false when it reaches terminator or the end.
        /// </summary>
        private bool SkipSpacesToContent(char terminator)
        {
            char current = this.Current();
            for (; current != terminator && current != '\uffff'; current = this.Advance())
            {
                if (current != ' ')
                {
                    break;
                }
            }
            if (current != terminator && current != '\uffff')
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Moves by count without any bound, and a negative count steps back. Current and Peek
        /// return the sentinel once position is at or past the end.
        /// </summary>
        private void Skip(int count = 1)
        {
            this.position += count;
        }

        private char Current()
        {
            if (this.position >= this.buffer.Length)
            {
                return '\uffff';
            }
            return this.buffer[this.position];
        }

        private char Peek(int offset)
        {
            int index = this.position + offset;
            if (index < 0 || index >= this.buffer.Length)
            {
                return '\uffff';
            }
            return this.buffer[index];
        }

        /// <summary>
        /// Characters from position to the end, including the current one; checked before
        /// multi-character matches.
        /// </summary>
        private int Remaining()
        {
            return this.buffer.Length - this.position;
        }

        /// <summary>
        /// Matches ASCII letters only, unlike char.IsLetter used in TryGetA1Indexes.
        /// </summary>
        private static bool IsLetter(char c)
        {
            return (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z');
        }

        private static bool IsDigit(char c)
        {
            return c >= '0' && c <= '9';
        }

        /// <summary>
        /// A first character may be an underscore, an ASCII letter, or any character above U+007F,
        /// so digits and symbols cannot start a name. Later characters may be anything not in
        /// nameTerminators.
        /// </summary>
        private bool IsNameChar(char c, bool isFirst)
        {
            if (isFirst)
            {
                if (c <= '\u007f' && c != '_' && ((c < 'a' || c > 'z') && (c < 'A' || c > 'Z')))
                {
                    return false;
                }
                return true;
            }
            return !FormulaTokenizer2.nameTerminators.Contains(c);
        }

        /// <summary>
        /// Only these four characters separate tokens; other Unicode spaces do not count as
        /// whitespace here.
        /// </summary>
        private static bool IsWhitespace(char c)
        {
            return c == ' ' || c == '\r' || c == '\n' || c == '\t';
        }
    }
}
