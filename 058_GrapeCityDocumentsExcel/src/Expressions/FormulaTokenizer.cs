using System;
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Expressions
{
    /// <summary>
    /// ExpressionTokenizer
    /// </summary>
    internal class FormulaTokenizer
    {
        /// <summary>
        /// Returns the instance's own _tokens list rather than a copy, so the next call on this
        /// instance clears and refills what the caller holds. Each token records a start index and
        /// length into the formula array. Returns null as soon as any reader reaches the Error
        /// state.
        /// </summary>
        public IList<FormulaToken> Tokenize(char[] formula, ParseContext context)
        {
            _formula = formula;
            this._context = context;
            this._position = 0;
            // The list is reused across calls, so tokens from the previous formula must be dropped
            // before Run appends new ones.
            this._tokens.Clear();
            if (this.Run(FormulaConversionMode.ToToken))
            {
                return this._tokens;
            }
            return null;
        }

        /// <summary>
        /// Returns the formula text with every reference the readers accept replaced by its R1C1
        /// form, and all other characters copied unchanged. Like Tokenize, it returns the
        /// instance's own list, and it returns null on a tokenizing error.
        /// </summary>
        public IList<char> TokenizeToR1C1(char[] formula, ParseContext context)
        {
            this._formula = formula;
            this._context = context;
            // _lastCopied is the index of the first formula character not yet written to
            // _r1c1Text. AddReference moves it past each rewritten reference.
            this._lastCopied = 0;
            this._position = 0;
            this._r1c1Text.Clear();
            if (this.Run(FormulaConversionMode.ToR1C1))
            {
                // Copies the text after the last reference, such as the trailing "+1" of "=A1+1".
                // With no references at all, _lastCopied is still 0 and the whole formula is
                // copied here unchanged.
                if (this._lastCopied < this._formula.Length)
                {
                    for (var i = this._lastCopied; i < this._formula.Length; ++i)
                    {
                        this._r1c1Text.Add(this._formula[i]);
                    }
                }
                return this._r1c1Text;
            }
            return null;
        }

        private bool IsAtEnd => this._position >= this._formula.Length;

        /// <summary>
        /// Each reader returns the next state. TokenStart goes back to the dispatcher, End means
        /// success, and Error (or any state without a case) falls to default and fails. _mode is
        /// stored first because the emit helpers read it while the readers run.
        /// </summary>
        private bool Run(FormulaConversionMode mode)
        {
            this._mode = mode;
            ParserState state = ParserState.TokenStart;
            while (true)
            {
                switch (state)
                {
                    case ParserState.End:
                        return true;
                    case ParserState.TokenStart:
                        state = this.ReadTokenStart();
                        continue;
                    case ParserState.CellReference:
                        // The context picks the reference syntax. In A1 mode, ReadA1Reference may
                        // still pass R/C-shaped text to ReadR1C1Reference, which rejects a
                        // well-formed R1C1 reference outside R1C1 mode.
                        if (this._context.IsR1C1)
                        {
                            state = ReadR1C1Reference();
                        }
                        else
                        {
                            state = ReadA1Reference();
                        }

                        continue;
                    case ParserState.Name:
                        state = ReadName();
                        continue;
                    case ParserState.Number:
                        state = ReadNumber();
                        continue;
                    case ParserState.Logical:
                        state = ReadLogical();
                        continue;
                    case ParserState.ErrorSymbol:
                        state = ReadError();
                        continue;
                    case ParserState.String:
                        state = ReadString();
                        continue;
                    case ParserState.StringName:
                        state = ReadQuotedName();
                        continue;
                    case ParserState.WorkbookIndex:
                        state = ReadWorkbookIndex();
                        continue;
                    case ParserState.TableItem:
                        state = ReadTableItem();
                        continue;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Emits single-character tokens in place and loops, skipping whitespace. It returns a
        /// state as soon as a character starts a longer token. _tokenStart is reset at the top of
        /// each pass, so every token emitted here spans from that point to _position. The order of
        /// the tests matters. Digits are tried first. In A1 mode every letter and '$' is tried as a
        /// cell reference, except that T and F are first tried as logicals, and the reference
        /// reader falls back to a name.
        /// </summary>
        private ParserState ReadTokenStart()
        {
            char c;
            while (true)
            {
                _tokenStart = _position;
                c = Current();
                // Digits always go to the number reader, even when they begin a whole-row range
                // like "3:5". ReadNumber recognizes that form itself.
                if (IsDigit(c))
                {
                    return ParserState.Number;
                }

                // In R1C1 mode only R and C can start a reference, and other letters go straight
                // to the name reader. Here '$' has no meaning: it falls through every test below
                // and ends in Error, since it cannot start a name.
                if (_context.IsR1C1)
                {
                    if (IsLetter(c))
                    {
                        switch (c)
                        {
                            case 'R':
                            case 'r':
                            case 'C':
                            case 'c':
                                return ParserState.CellReference;
                            case 'T':
                            case 't':
                            case 'F':
                            case 'f':
                                return ParserState.Logical;
                            default:
                                return ParserState.Name;
                        }
                    }
                }
                else if (IsLetter(c) || c == '$')
                {
                    switch (c)
                    {
                        case 'T':
                        case 't':
                        case 'F':
                        case 'f':
                            return ParserState.Logical;
                    }

                    return ParserState.CellReference;
                }

                // A character equal to _context.RowSeparator starts a number. ReadNumber treats
                // that character as the point before a fraction, so with '.' as the separator ".5"
                // is read as one number.
                if (c == _context.RowSeparator)
                {
                    return ParserState.Number;
                }

                // The column separator is checked before the operators, so it becomes a Comma
                // token even if the same character also has an operator meaning.
                if (c == _context.ColumnSeparator)
                {
                    Advance();
                    AddToken(FormulaTokenKind.Comma);
                    continue;
                }

                // TryReadOperator advances and emits for itself, so a true result only needs the
                // loop to continue.
                if (TryReadOperator(c))
                {
                    continue;
                }

                switch (c)
                {
                    case '(':
                        Advance();
                        AddToken(FormulaTokenKind.LeftParenthesis);
                        continue;
                    case ')':
                        Advance();
                        AddToken(FormulaTokenKind.RightParenthesis);
                        continue;
                    // The string and quoted-name readers both start on the opening quote and find
                    // the closing one themselves.
                    case '"':
                        return ParserState.String;
                    case '\'':
                        return ParserState.StringName;
                    // '_' is not an ASCII letter for IsLetter, so without this case it would not
                    // reach the name reader here.
                    case '_':
                        return ParserState.Name;
                    // ';' always becomes a Semicolon token, whatever _context.ColumnSeparator is.
                    case ';':
                        Advance();
                        AddToken(FormulaTokenKind.Semicolon);
                        continue;
                    case '{':
                        Advance();
                        AddToken(FormulaTokenKind.LeftBrace);
                        continue;
                    case '}':
                        Advance();
                        AddToken(FormulaTokenKind.RightBrace);
                        continue;
                    // '[' is first tried as a numeric workbook index. ReadWorkbookIndex rewinds
                    // and moves to the table-item reader when the digits-and-']' form is not
                    // found.
                    case '[':
                        return ParserState.WorkbookIndex;
                    // A ']' that no reader consumed, such as the outer bracket closing "[[Col]]",
                    // becomes a RightBracket token.
                    case ']':
                        Advance();
                        AddToken(FormulaTokenKind.RightBracket);
                        continue;
                    case '#':
                        return ParserState.ErrorSymbol;
                }

                // The do-while with an empty body just steps with Next over a run of space, CR, LF
                // and tab. No token is emitted, and the next pass resets _tokenStart after the
                // run.
                if (IsWhiteSpace(c))
                {
                    do
                    {
                    } while (IsWhiteSpace(Next()));
                    continue;
                }

                // '@' is a token only when arrays are allowed. Otherwise it reaches the end of
                // this method and gives Error, because it cannot start a name.
                if (c == '@' && _context.AllowArrays)
                {
                    Advance();
                    AddToken(FormulaTokenKind.Single);
                    continue;
                }

                // Only '!' keeps the loop going from here. Every other leftover character is
                // decided after the loop.
                if (c != '!')
                {
                    break;
                }

                Advance();
                // A bare '!' becomes a Name token with subkind 2, the subkind ReadNumber and
                // ReadQuotedName also give to a name that ends in '!'.
                AddToken(FormulaTokenKind.Name, 2);
            }

            if (c == '\uffff')
            {
                return ParserState.End;
            }

            if (this.IsNameChar(c, first: true))
            {
                return ParserState.Name;
            }

            return ParserState.Error;
        }

        /// <summary>
        /// Two-character comparisons are tested with Peek before their one-character forms, so
        /// "&lt;=" is not split into '&lt;' and '='. The numeric subkind is passed through
        /// unchanged. For any other character the method returns false without moving. ':' reaches
        /// here only when no reference reader consumed it, for example between a reference and a
        /// following cell.
        /// </summary>
        private bool TryReadOperator(char c)
        {
            switch (c)
            {
                case ':':
                    Advance();
                    AddToken(FormulaTokenKind.Range, 8);
                    return true;
                case '+':
                    Advance();
                    AddToken(FormulaTokenKind.Add, 1);
                    return true;
                case '-':
                    Advance();
                    AddToken(FormulaTokenKind.Sub, 2);
                    return true;
                case '*':
                    Advance();
                    AddToken(FormulaTokenKind.Mul, 3);
                    return true;
                case '/':
                    Advance();
                    AddToken(FormulaTokenKind.Div, 4);
                    return true;
                case '^':
                    Advance();
                    AddToken(FormulaTokenKind.Exp, 5);
                    return true;
                case '%':
                    Advance();
                    AddToken(FormulaTokenKind.Per, 6);
                    return true;
                case '&':
                    Advance();
                    AddToken(FormulaTokenKind.Concat, 7);
                    return true;
                case '=':
                    Advance();
                    AddToken(FormulaTokenKind.EqualTo, 13);
                    return true;
                case '<':
                    if (Peek(1) == '>')
                    {
                        Advance(2);
                        AddToken(FormulaTokenKind.NotEqualTo, 14);
                    }
                    else if (Peek(1) == '=')
                    {
                        Advance(2);
                        AddToken(FormulaTokenKind.LessThanOrEqualTo, 16);
                    }
                    else
                    {
                        Advance();
                        AddToken(FormulaTokenKind.LessThan, 15);
                    }

                    return true;
                case '>':
                    if (Peek(1) == '=')
                    {
                        Advance(2);
                        AddToken(FormulaTokenKind.GreaterThanOrEqualto, 18);
                    }
                    else
                    {
                        Advance();
                        AddToken(FormulaTokenKind.GreaterThan, 17);
                    }

                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Parses the digits in text[start, end), with an optional leading '-'. An absolute value
        /// is converted from 1-based to 0-based, and a relative offset is kept as it is. For
        /// example, "-2" with relative set gives -2, and "5" with relative clear gives 4. No range
        /// check is made here.
        /// </summary>
        private static int ParseIndex(char[] text, int start, int end, bool relative)
        {
            bool flag = false;
            if (text[start] == '-')
            {
                flag = true;
                start++;
            }

            int num = 0;
            for (int i = start; i < end; i++)
            {
                // 48 is the code of '0', so each step adds one decimal digit.
                num = num * 10 + (text[i] - 48);
            }

            if (flag)
            {
                num = -num;
            }

            if (!relative)
            {
                num--;
            }

            return num;
        }

        /// <summary>
        /// Scans the reference text again between index and end. Column letters become a 0-based
        /// column, and digits become a 0-based row. Each part is range-checked, and BaseColumn or
        /// BaseRow is subtracted from parts marked relative so they are stored as offsets. For a
        /// single cell, first is the row and second the column. For a whole-row or whole-column
        /// range, first and second are the two ends in text order. '$' and any other non-letter,
        /// non-digit character such as ':' is skipped. Returns false when a part is out of range.
        /// </summary>
        private bool TryParseA1(ReferenceFlags flags, int index, int end, out int first, out int second)
        {
            first = 0;
            second = 0;
            // Stays true until the first part is stored. It chooses between first and second, and
            // for ranges between the first-part and last-part relative flags.
            bool flag = true;
            while (index < end)
            {
                char c2 = this._formula[index];
                // Absoluteness is already in flags, so the '$' is only stepped over here.
                if (c2 == '$')
                {
                    index++;
                    c2 = this._formula[index];
                }

                if (char.IsLetter(c2))
                {
                    bool flag2 = false;
                    // The second part of a range uses LastColumnIsRelative, and every other column
                    // part uses ColumnIsRelative.
                    flag2 = (((flags & ReferenceFlags.Range) != ReferenceFlags.Range) || flag) ? ((flags & ReferenceFlags.ColumnIsRelative) == ReferenceFlags.ColumnIsRelative) : ((flags & ReferenceFlags.LastColumnIsRelative) == ReferenceFlags.LastColumnIsRelative);
                    int num = 0;
                    while (index < end)
                    {
                        c2 = this._formula[index];
                        int num2;
                        if (c2 >= 'a' && c2 <= 'z')
                        {
                            num2 = c2 - 97;
                        }
                        else
                        {
                            if (c2 < 'A' || c2 > 'Z')
                            {
                                break;
                            }

                            num2 = c2 - 65;
                        }

                        // Reads the letters as base-26 with no zero digit: A=1, Z=26, AA=27. For
                        // "AB": 0*26+0+1 = 1, then 26*1+1+1 = 28, and the decrement below gives
                        // the 0-based column 27.
                        num = 26 * num + num2 + 1;
                        index++;
                    }

                    // MAX_COLS = 16384
                    if (--num >= 16384)
                    {
                        return false;
                    }

                    // A relative column is stored as an offset from the base. "C5" with BaseColumn
                    // 1 stores 2-1 = 1.
                    if (flag2)
                    {
                        num -= _context.BaseColumn;
                    }

                    // For a single cell the column always goes to second, whether it came before
                    // or after the row in the text.
                    if ((flags & (ReferenceFlags.Row | ReferenceFlags.Column)) == (ReferenceFlags.Row | ReferenceFlags.Column))
                    {
                        second = num;
                    }
                    else
                    {
                        if (flag)
                        {
                            first = num;
                        }
                        else
                        {
                            second = num;
                        }

                        flag = false;
                    }
                }
                else if (char.IsNumber(c2))
                {
                    // The outer test is char.IsNumber, but the inner loop only consumes '0'-'9'.
                    // Any other numeric character leaves num3 at 0, and the check below then
                    // rejects it.
                    bool flag3 = false;
                    flag3 = (((flags & ReferenceFlags.Range) != ReferenceFlags.Range) || flag) ? ((flags & ReferenceFlags.RowIsRelative) == ReferenceFlags.RowIsRelative) : ((flags & ReferenceFlags.LastRowIsRelative) == ReferenceFlags.LastRowIsRelative);
                    int num3 = 0;
                    while (index < end)
                    {
                        c2 = this._formula[index];
                        if (c2 < '0' || c2 > '9')
                        {
                            break;
                        }

                        num3 = num3 * 10 + (c2 - 48);
                        index++;
                    }

                    //MAX_ROWS = 1048576
                    if (--num3 < 0 || num3 >= 1048576)
                    {
                        return false;
                    }

                    if (flag3)
                    {
                        num3 -= _context.BaseRow;
                    }

                    if ((flags & (ReferenceFlags.Row | ReferenceFlags.Column)) == (ReferenceFlags.Row | ReferenceFlags.Column))
                    {
                        // For a single cell the row always goes to first.
                        first = num3;
                    }
                    else
                    {
                        if (flag)
                        {
                            first = num3;
                        }
                        else
                        {
                            second = num3;
                        }

                        flag = false;
                    }
                }
                else
                {
                    // Other characters, such as the ':' in "B:D" or "3:5", are skipped so the loop
                    // reaches the second part.
                    index++;
                }
            }

            return true;
        }

        /// <summary>
        /// Checks indexes produced by ReadR1C1Reference against the sheet size. Range ends are both
        /// checked as columns when the Column flag is set, and as rows otherwise. A single cell
        /// checks first as a row and second as a column. For example, "R[-3]C2" checks row offset
        /// -3 by its magnitude 3 and absolute column 1.
        /// </summary>
        private static bool IsValidReference(ReferenceFlags flags, int first, int second)
        {
            if ((flags & ReferenceFlags.Range) == ReferenceFlags.Range)
            {
                if ((flags & ReferenceFlags.Column) == ReferenceFlags.Column)
                {
                    return IsValidIndex(first, brows: false, (flags & ReferenceFlags.ColumnIsRelative) == ReferenceFlags.ColumnIsRelative) && IsValidIndex(second, brows: false, (flags & ReferenceFlags.LastColumnIsRelative) == ReferenceFlags.LastColumnIsRelative);
                }

                return IsValidIndex(first, brows: true, (flags & ReferenceFlags.RowIsRelative) == ReferenceFlags.RowIsRelative) && IsValidIndex(second, brows: true, (flags & ReferenceFlags.LastRowIsRelative) == ReferenceFlags.LastRowIsRelative);
            }

            return IsValidIndex(first, brows: true, (flags & ReferenceFlags.RowIsRelative) == ReferenceFlags.RowIsRelative) && IsValidIndex(second, brows: false, (flags & ReferenceFlags.ColumnIsRelative) == ReferenceFlags.ColumnIsRelative);
        }

        /// <summary>
        /// A relative offset is judged by its size, so any offset from -16383 to 16383 is accepted
        /// for a column. An absolute index must already be 0-based, so "R0" (stored as -1) is
        /// rejected.
        /// </summary>
        private static bool IsValidIndex(int index, bool brows, bool relative)
        {
            //MAX_ROWS = 1048576 MAX_COLS = 16384

            if (relative)
            {
                index = Math.Abs(index);
            }

            if (brows)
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
        /// Reads, from _tokenStart, an A1 cell ("B3", "$B3", "B$3", "$B$3"), a whole-column range
        /// ("B:D", "$B:$D") or a whole-row range ("3:5", "$3:$5"). It sets flags for the form and
        /// for each part written without '$'. TryParseA1 then turns the scanned span into indexes.
        /// Text that does not fit becomes a name, is passed to ReadR1C1Reference when it starts
        /// with R or C, or is an error. A ':' after a single cell is not consumed, so "A1:B2"
        /// becomes two Reference tokens around a Range operator.
        /// </summary>
        private ParserState ReadA1Reference()
        {
            bool flag = false;
            ReferenceFlags flags = ReferenceFlags.None;
            char c = Current();
            if (c == '$')
            {
                c = Next();
                if (IsLetter(c))
                {
                    do
                    {
                        c = Next();
                    } while (IsLetter(c));

                    if (IsDigit(c))
                    {
                        do
                        {
                            c = Next();
                        } while (IsDigit(c));

                        // "$B3": the column is absolute and the row relative.
                        flags = ReferenceFlags.Row | ReferenceFlags.Column | ReferenceFlags.RowIsRelative;
                    }
                    else if (c == '$')
                    {
                        c = Next();
                        if (!IsDigit(c))
                        {
                            return ParserState.Error;
                        }

                        do
                        {
                            c = Next();
                        } while (IsDigit(c));

                        // "$B$3": neither part is relative, so no relative flag is set.
                        flags = ReferenceFlags.Row | ReferenceFlags.Column;
                    }
                    else if (c == ':')
                    {
                        // "$B:..." is a whole-column range whose first column is absolute, so
                        // ColumnIsRelative is left out.
                        c = Next();
                        if (c == '$')
                        {
                            flag = true;
                            c = Next();
                        }

                        int start = _position;
                        while (IsLetter(c))
                        {
                            c = Next();
                        }

                        int length = _position - start;
                        // A column needs one to three letters. "$A:" alone or "$A:ABCD" is an
                        // error.
                        if (length == 0 || length > 3)
                        {
                            return ParserState.Error;
                        }

                        // Text such as "$A:LOG(" cannot be a column range, and a name cannot begin
                        // with '$', so it is an error rather than a name.
                        if (c == '(' || c == '!' || IsNameChar(c, first: false))
                        {
                            return ParserState.Error;
                        }

                        flags = ReferenceFlags.Column | ReferenceFlags.Range;
                        if (!flag)
                        {
                            flags |= ReferenceFlags.LastColumnIsRelative;
                        }
                    }
                    else
                    {
                        return ParserState.Error;
                    }
                }
                else if (IsDigit(c))
                {
                    do
                    {
                        c = Next();
                    } while (IsDigit(c));

                    if (c != ':')
                    {
                        return ParserState.Number;
                    }

                    // "$3:5" or "$3:$5": a whole-row range whose first row is absolute.
                    c = Next();
                    if (c == '$')
                    {
                        flag = true;
                        c = Next();
                    }

                    if (!IsDigit(c))
                    {
                        return ParserState.Error;
                    }

                    do
                    {
                        c = Next();
                    } while (IsDigit(c));

                    flags = ReferenceFlags.Row | ReferenceFlags.Range;
                    if (!flag)
                    {
                        flags |= ReferenceFlags.LastRowIsRelative;
                    }
                }
                else
                {
                    return ParserState.Error;
                }
            }
            else if (IsLetter(c))
            {
                do
                {
                    c = Next();
                } while (IsLetter(c));

                // More than three letters cannot be a column ("XFD" is the widest). _position is
                // left after the letters and _tokenStart is unchanged, so ReadName continues the
                // same word.
                if (_position - _tokenStart > 3)
                {
                    return ParserState.Name;
                }

                if (IsDigit(c))
                {
                    do
                    {
                        c = Next();
                    } while (IsDigit(c));

                    // Letters and digits followed by '(' or '!' or a name character make a name,
                    // as in "LOG10(". The exception is "R1C1"-shaped text: the 'C' after "R1"
                    // sends it back to the start for the R1C1 reader.
                    if (c == '(' || c == '!' || IsNameChar(c, first: false))
                    {
                        if (char.ToLower(c) == 'c')
                        {
                            c = char.ToLower(_formula[_tokenStart]);
                            if (c == 'r')
                            {
                                _position = _tokenStart;
                                return ReadR1C1Reference();
                            }
                        }

                        return ParserState.Name;
                    }

                    // "B3": both the row and the column are relative.
                    flags = ReferenceFlags.Row | ReferenceFlags.Column | ReferenceFlags.RowIsRelative | ReferenceFlags.ColumnIsRelative;
                }
                else if (c == '$')
                {
                    c = Next();
                    if (!IsDigit(c))
                    {
                        return ParserState.Error;
                    }

                    do
                    {
                        c = Next();
                    } while (IsDigit(c));

                    // "B$3": the column is relative and the row absolute.
                    flags = ReferenceFlags.Row | ReferenceFlags.Column | ReferenceFlags.ColumnIsRelative;
                }
                else if (c == ':')
                {
                    // Remembered so a failed column range can rewind to the ':'. ReadName then
                    // stops there, and ':' is read next as a Range operator.
                    int colonPosition = _position;
                    c = Next();
                    if (c == '$')
                    {
                        flag = true;
                        c = Next();
                    }

                    int start = _position;
                    while (IsLetter(c))
                    {
                        c = Next();
                    }

                    int length = _position - start;
                    if (length == 0 || length > 3)
                    {
                        _position = colonPosition;
                        return ParserState.Name;
                    }

                    if (c == '(' || c == '!' || IsNameChar(c, first: false))
                    {
                        _position = colonPosition;
                        return ParserState.Name;
                    }

                    flags = ReferenceFlags.Column | ReferenceFlags.ColumnIsRelative | ReferenceFlags.Range;
                    if (!flag)
                    {
                        flags |= ReferenceFlags.LastColumnIsRelative;
                    }
                }
                else
                {
                    // Letters alone, such as "PI" or "ROW(". Words starting with R or C go through
                    // ReadR1C1Reference, which for "ROW(" finds no digits or brackets and returns
                    // Name with the cursor after the 'R'.
                    c = char.ToLower(_formula[_tokenStart]);
                    if (c == 'r' || c == 'c')
                    {
                        _position = _tokenStart;
                        return ReadR1C1Reference();
                    }

                    return ParserState.Name;
                }
            }
            else
            {
                // A start that is neither '$' nor a letter is read as digits. "3:5" gives a
                // relative whole-row range, and digits without ':' step back one character and go
                // to the number reader.
                do
                {
                    c = Next();
                } while (IsDigit(c));

                if (c != ':')
                {
                    Advance(-1);
                    return ParserState.Number;
                }

                c = Next();
                if (c == '$')
                {
                    flag = true;
                    c = Next();
                }

                if (!IsDigit(c))
                {
                    return ParserState.Error;
                }

                do
                {
                    c = Next();
                } while (IsDigit(c));

                flags = ReferenceFlags.Row | ReferenceFlags.RowIsRelative | ReferenceFlags.Range;
                if (!flag)
                {
                    flags |= ReferenceFlags.LastRowIsRelative;
                }
            }

            // A reference followed directly by a name character or '$', such as "$A1x" or "A1$",
            // is an error.
            if (IsNameChar(c, first: false) || c == '$')
            {
                return ParserState.Error;
            }

            // Inside an array constant the relative bits are cleared, so TryParseA1 subtracts no
            // base and every part is stored as absolute.
            if (_context.IsInArray)
            {
                flags &= ReferenceFlags.Row | ReferenceFlags.Column | ReferenceFlags.Range | ReferenceFlags.Error;
            }

            int firstIndex = 0;
            int secondIndex = 0;
            // When an index is out of range, a whole-column range with a relative first column
            // rewinds and is read as a name, such as "ZZZ" before ":A". A single cell relative in
            // both parts, such as "ZZZ1", becomes a name continued from the current position.
            // Every other failure is an error.
            if (!TryParseA1(flags, _tokenStart, _position, out firstIndex, out secondIndex))
            {
                if ((flags & ReferenceFlags.Range) == ReferenceFlags.Range)
                {
                    if ((flags & ReferenceFlags.Column) == ReferenceFlags.Column)
                    {
                        if ((flags & ReferenceFlags.ColumnIsRelative) != ReferenceFlags.ColumnIsRelative)
                        {
                            return ParserState.Error;
                        }

                        _position = _tokenStart;
                        return ParserState.Name;
                    }

                    return ParserState.Error;
                }

                if ((flags & (ReferenceFlags.RowIsRelative | ReferenceFlags.ColumnIsRelative)) != (ReferenceFlags.RowIsRelative | ReferenceFlags.ColumnIsRelative))
                {
                    return ParserState.Error;
                }

                return ParserState.Name;
            }

            // In R1C1 mode this call writes the rewritten reference text instead of adding a
            // token.
            AddReference(FormulaTokenKind.Reference, (byte)flags, firstIndex, secondIndex);
            return ParserState.TokenStart;
        }


        /// <summary>
        /// Reads one or two parts. Each part is 'R' or 'C' followed by nothing (relative, offset
        /// 0), an absolute 1-based number, or a signed offset in brackets. "R2C3" is a cell, and
        /// "R1:R3" or "C[1]:C[2]" is a range. A lone "R2" or "C[-1]" becomes a range of that one
        /// row or column. For example, "R[-1]C2" gives flags Row|Column|RowIsRelative, with
        /// firstIndex -1 and lastIndex 1. A token is emitted only in R1C1 mode.
        /// </summary>
        private ParserState ReadR1C1Reference()
        {
            ReferenceFlags flags = ReferenceFlags.None;
            bool isFirst = true;
            bool hasBracket = false;
            int firstIndex = 0;
            int lastIndex = 0;
            bool isRelative = false;
            bool isRow = false;
            bool checkWholeLine = false;
            char c = '\uffff';
            while (true)
            {
                isRelative = false;
                isRow = false;
                c = Current();
                // The caller leaves the cursor on R or C, so any character that is not R is taken
                // as the column letter.
                if (c == 'R' || c == 'r')
                {
                    isRow = true;
                }

                bool hasNumber = true;
                c = Next();
                // A bracket marks a relative offset and must be followed by a digit or by '-' and
                // a digit. "R[]" and "R[x]" are errors.
                if (c == '[')
                {
                    hasBracket = true;
                    isRelative = true;
                    c = Next();
                    if (!IsDigit(c))
                    {
                        if (c != '-' || !IsDigit(Peek(1)))
                        {
                            return ParserState.Error;
                        }
                    }
                }
                else if (!IsDigit(c))
                {
                    isRelative = true;
                    hasNumber = false;
                }

                if (hasNumber)
                {
                    int start = _position;
                    do
                    {
                        c = Next();
                    } while (IsDigit(c));

                    if (isFirst)
                    {
                        // For a cell, firstIndex is the row and lastIndex the column. For a range
                        // they are the two ends.
                        firstIndex = ParseIndex(this._formula, start, _position, isRelative);
                    }
                    else
                    {
                        lastIndex = ParseIndex(this._formula, start, _position, isRelative);
                    }

                    if (isRelative)
                    {
                        // A bracketed offset must close directly after its digits. "R[2" is an
                        // error.
                        if (c != ']')
                        {
                            return ParserState.Error;
                        }

                        c = Next();
                    }
                }

                if (isRow)
                {
                    flags |= ReferenceFlags.Row;
                    if (isRelative)
                    {
                        // Only the second part of a range uses the Last* relative flags. The C of
                        // "R1C[2]" is part of a cell, not a range, so it sets ColumnIsRelative.
                        if (isFirst || (flags & ReferenceFlags.Range) != ReferenceFlags.Range)
                        {
                            flags |= ReferenceFlags.RowIsRelative;
                        }
                        else
                        {
                            flags |= ReferenceFlags.LastRowIsRelative;
                        }
                    }
                }
                else
                {
                    flags |= ReferenceFlags.Column;
                    if (isRelative)
                    {
                        if (isFirst || (flags & ReferenceFlags.Range) != ReferenceFlags.Range)
                        {
                            flags |= ReferenceFlags.ColumnIsRelative;
                        }
                        else
                        {
                            flags |= ReferenceFlags.LastColumnIsRelative;
                        }
                    }
                }

                if (!isFirst)
                {
                    break;
                }

                isFirst = false;
                // A row part followed by C makes a cell, and the second pass reads the column.
                if ((c == 'C' || c == 'c') & isRow)
                {
                    continue;
                }

                if (c != ':')
                {
                    checkWholeLine = true;
                    break;
                }

                // The ':' only continues a range when the next part is the same kind. "R1:R3"
                // continues, but "R1:C3" stops here and leaves ':' to become a Range operator.
                char next = Peek(1);
                bool continuesRange = isRow ? (next == 'R' || next == 'r') : (next == 'C' || next == 'c');
                if (!continuesRange)
                {
                    checkWholeLine = true;
                    break;
                }

                flags |= ReferenceFlags.Range;
                // Steps over the ':' so the second pass starts on the R or C.
                Advance();
            }

            // A single row or column becomes a range whose ends are equal, unless a name character
            // follows. In "Rate", for example, the 'a' keeps it a non-range and leads to Name
            // below.
            if (checkWholeLine && !IsNameChar(c, first: false))
            {
                flags |= ReferenceFlags.Range;
                lastIndex = firstIndex;
                // isRelative still describes the only part read, so its Last* flag matches the
                // first part.
                if (isRelative)
                {
                    if ((flags & ReferenceFlags.Row) == ReferenceFlags.Row)
                    {
                        flags |= ReferenceFlags.LastRowIsRelative;
                    }
                    else
                    {
                        flags |= ReferenceFlags.LastColumnIsRelative;
                    }
                }
            }

            // A failed range rewinds so ReadName rescans from the start. A non-range without
            // brackets becomes a name continued from here, as "Rate" does. A failure that used
            // brackets is an error.
            if (c == '!' || IsNameChar(c, first: false) || !IsValidReference(flags, firstIndex, lastIndex))
            {
                if ((flags & ReferenceFlags.Range) == ReferenceFlags.Range)
                {
                    _position = _tokenStart;
                    return ParserState.Name;
                }

                if (hasBracket)
                {
                    return ParserState.Error;
                }

                return ParserState.Name;
            }

            // Reached from A1 mode through ReadA1Reference, so a valid R1C1 reference such as "RC"
            // is an error there.
            if (!_context.IsR1C1)
            {
                return ParserState.Error;
            }

            AddReference(FormulaTokenKind.Reference, (byte)flags, firstIndex, lastIndex);
            return ParserState.TokenStart;
        }

        /// <summary>
        /// Consumes name characters from the current position and emits one Name spanning from
        /// _tokenStart, which may include text another reader already scanned. The subkind is the
        /// ReferenceContext value: Function before '(', Sheet when a '!' follows (the '!' is
        /// included), and General otherwise.
        /// </summary>
        private ParserState ReadName()
        {
            ReferenceContext context = ReferenceContext.General;
            char c = Current();
            // Inside a defined name, the character after a backslash is consumed even when it is a
            // terminator, so "a\+b" stays one name.
            while (IsNameChar(c, false) || (c != EndOfInput && _context.IsInDefinedName && _formula[_position - 1] == '\\'))
            {
                c = Next();
            }
            if (c == '(')
            {
                context = ReferenceContext.Function;
            }
            else if (c == '!')
            {
                // A sheet prefix containing '?' is an error.
                for (int i = _tokenStart; i < _position; ++i)
                {
                    if (_formula[i] == '?')
                    {
                        return ParserState.Error;
                    }
                }

                context = ReferenceContext.Sheet;
                Advance();
            }

            AddToken(FormulaTokenKind.Name, (int)context);
            return ParserState.TokenStart;
        }

        /// <summary>
        /// Reads integers, decimals that use _context.RowSeparator as the point, and exponents. It
        /// also handles two digit-led forms that are not numbers: "2!" becomes a Name with subkind
        /// 2, and in A1 mode "3:5" or "3:$5" becomes a whole-row reference. Plain digit runs get
        /// NumberKind.Integer, and every other number gets Other. A number directly followed by a
        /// name character or '$', such as "12abc", is an error.
        /// </summary>
        private ParserState ReadNumber()
        {
            bool flag = true;
            NumberKind kind = NumberKind.Other;
            bool isInteger = false;
            bool readFraction = true;
            char c = Current();
            // A number starting with the separator needs a digit next. readFraction stays true, so
            // the fraction loop below consumes the digits.
            if (c == this._context.RowSeparator)
            {
                c = Next();
                if (!IsDigit(c))
                {
                    return ParserState.Error;
                }
            }
            else
            {
                do
                {
                    c = Next();
                } while (IsDigit(c));

                // Digits followed by the separator, as in "1.25", keep readFraction true. The
                // fraction loop's first Next then steps over the separator.
                if (c != this._context.RowSeparator)
                {
                    readFraction = false;
                    if (c != 'e' && c != 'E')
                    {
                        if (c == '!')
                        {
                            this.Advance(1);
                            this.AddToken(FormulaTokenKind.Name, 2);
                            return ParserState.TokenStart;
                        }

                        if (c == ':' && !this._context.IsR1C1)
                        {
                            // The first row cannot carry '$' here, because the token began with a
                            // digit. Only "3:$5" clears flag, which leaves LastRowIsRelative
                            // unset. "3:5" with BaseRow 0 gives first 2 and second 4.
                            char next = this.Peek(1);
                            bool isRowRange = false;
                            if (IsDigit(next))
                            {
                                this.Advance(1);
                                isRowRange = true;
                            }
                            else if (next == '$' && IsDigit(this.Peek(2)))
                            {
                                flag = false;
                                this.Advance(2);
                                isRowRange = true;
                            }

                            if (isRowRange)
                            {
                                do
                                {
                                    c = Next();
                                } while (IsDigit(c));

                                ReferenceFlags flags = ReferenceFlags.Row | ReferenceFlags.RowIsRelative | ReferenceFlags.Range;
                                if (flag)
                                {
                                    flags |= ReferenceFlags.LastRowIsRelative;
                                }

                                int row = 0;
                                int col = 0;
                                if (!this.TryParseA1(flags, this._tokenStart, this._position, out row, out col))
                                {
                                    return ParserState.Error;
                                }

                                this.AddReference(FormulaTokenKind.Reference, (byte)flags, row, col);
                                return ParserState.TokenStart;
                            }
                        }

                        // Reached for "3:A" as well. The digits are an integer, and ':' is left
                        // for the Range operator.
                        kind = NumberKind.Integer;
                        isInteger = true;
                    }
                }
            }

            if (!isInteger)
            {
                if (readFraction)
                {
                    do
                    {
                        c = Next();
                    } while (IsDigit(c));
                }

                // The exponent sign is optional, but a digit must follow. "1e" and "1e+" are
                // errors. On the signed path, Next consumes the sign, and the loop below then
                // steps past its first digit.
                if (c == 'e' || c == 'E')
                {
                    c = Next();
                    if (!IsDigit(c))
                    {
                        if ((c != '+' && c != '-') || !IsDigit(Next()))
                        {
                            return ParserState.Error;
                        }
                    }

                    do
                    {
                        c = Next();
                    } while (IsDigit(c));
                }
            }

            if (IsNameChar(c, false) || c == '$')
            {
                return ParserState.Error;
            }

            AddToken(FormulaTokenKind.Number, (int)kind);
            return ParserState.TokenStart;
        }

        /// <summary>
        /// Matches TRUE (subkind 1) and FALSE (subkind 0) in any case. When a name character or '('
        /// follows, as in "TRUE()" or "Truex", it returns Name with the cursor after the word, so
        /// ReadName extends it. Otherwise, R1C1 mode goes to the name reader and A1 mode to the
        /// reference reader, so "T5" still becomes a cell.
        /// </summary>
        private ParserState ReadLogical()
        {
            if (char.ToLower(Current()) == 't')
            {
                // Remaining counts the current character, so ">= 4" means all four letters of the
                // word fit in the array.
                if (Remaining() >= 4 && char.ToLower(Peek(1)) == 'r' && char.ToLower(Peek(2)) == 'u' && char.ToLower(Peek(3)) == 'e')
                {
                    Advance(4);
                    char c = Current();
                    if (IsNameChar(c, false) || c == '(')
                    {
                        return ParserState.Name;
                    }

                    AddToken(FormulaTokenKind.Logical, 1);
                    return ParserState.TokenStart;
                }
            }
            else if (Remaining() >= 5 && char.ToLower(Peek(1)) == 'a' && char.ToLower(Peek(2)) == 'l' && char.ToLower(Peek(3)) == 's' && char.ToLower(Peek(4)) == 'e')
            {
                Advance(5);
                char c2 = Current();
                if (IsNameChar(c2, false) || c2 == '(')
                {
                    return ParserState.Name;
                }

                AddToken(FormulaTokenKind.Logical, 0);
                return ParserState.TokenStart;
            }

            if (_context.IsR1C1)
            {
                return ParserState.Name;
            }

            return ParserState.CellReference;
        }

        /// <summary>
        /// Starts on '#'. The first Next reads the character after it, and each Advance count is
        /// measured from that character. Error literals are matched case-insensitively, and each
        /// emits Error with its own numeric subkind. The default arm comes first in the switch but
        /// still runs only for characters other than 'n'.
        /// </summary>
        private ParserState ReadError()
        {
            char c = char.ToLower(Next());
            switch (c)
            {
                default:
                    if (c == 'd' && Remaining() >= 6 && char.ToLower(Peek(1)) == 'i' && char.ToLower(Peek(2)) == 'v' && Peek(3) == '/' && Peek(4) == '0' && Peek(5) == '!')
                    {
                        Advance(6);
                        AddToken(FormulaTokenKind.Error, 2);
                        return ParserState.TokenStart;
                    }
                    if (c == 'r' && Remaining() >= 4 && char.ToLower(Peek(1)) == 'e' && char.ToLower(Peek(2)) == 'f' && char.ToLower(Peek(3)) == '!')
                    {
                        Advance(4);
                        AddToken(FormulaTokenKind.Error, 4);
                        return ParserState.TokenStart;
                    }
                    if (c == 'v' && Remaining() >= 6 && char.ToLower(Peek(1)) == 'a' && char.ToLower(Peek(2)) == 'l' && char.ToLower(Peek(3)) == 'u' && char.ToLower(Peek(4)) == 'e' && Peek(5) == '!')
                    {
                        Advance(6);
                        AddToken(FormulaTokenKind.Error, 3);
                        return ParserState.TokenStart;
                    }
                    // The Remaining guard keeps the 12-character slice passed to new string inside
                    // the array.
                    if (c == 'g' && Remaining() >= 12 && string.Equals(new string(_formula, _position, 12), "getting_data", StringComparison.OrdinalIgnoreCase))
                    {
                        Advance(12);
                        AddToken(FormulaTokenKind.Error, 8);
                        return ParserState.TokenStart;
                    }
                    if (c == 's' && Remaining() >= 6 && char.ToLower(Peek(1)) == 'p' && char.ToLower(Peek(2)) == 'i' && char.ToLower(Peek(3)) == 'l' && char.ToLower(Peek(4)) == 'l' && char.ToLower(Peek(5)) == '!')
                    {
                        Advance(6);
                        AddToken(FormulaTokenKind.Error, 9);
                        return ParserState.TokenStart;
                    }
                    if (c == 'c' && Remaining() >= 5 && char.ToLower(Peek(1)) == 'a' && char.ToLower(Peek(2)) == 'l' && char.ToLower(Peek(3)) == 'c' && char.ToLower(Peek(4)) == '!')
                    {
                        Advance(5);
                        AddToken(FormulaTokenKind.Error, 10);
                        return ParserState.TokenStart;
                    }

                    break;
                // Literals starting with N branch again on the next letters. For example, "#N/A"
                // reaches '/' and Advance(2) moves past '/' and 'A'.
                case 'n':
                    {
                        c = char.ToLower(Next());
                        switch (c)
                        {
                            case 'a':
                                if (Remaining() >= 4 && char.ToLower(Peek(1)) == 'm' && char.ToLower(Peek(2)) == 'e' && Peek(3) == '?')
                                {
                                    Advance(4);
                                    AddToken(FormulaTokenKind.Error, 5);
                                    return ParserState.TokenStart;
                                }

                                break;
                            case 'u':
                                c = char.ToLower(Next());
                                switch (c)
                                {
                                    case 'l':
                                        if (Remaining() >= 3 && char.ToLower(Peek(1)) == 'l' && char.ToLower(Peek(2)) == '!')
                                        {
                                            Advance(3);
                                            AddToken(FormulaTokenKind.Error, 1);
                                            return ParserState.TokenStart;
                                        }

                                        break;
                                    case 'm':
                                        if (char.ToLower(Peek(1)) == '!')
                                        {
                                            Advance(2);
                                            AddToken(FormulaTokenKind.Error, 6);
                                            return ParserState.TokenStart;
                                        }

                                        break;
                                }

                                break;
                            case '/':
                                if (char.ToLower(Peek(1)) == 'a')
                                {
                                    Advance(2);
                                    AddToken(FormulaTokenKind.Error, 7);
                                    return ParserState.TokenStart;
                                }

                                break;
                        }

                        break;
                    }
            }

            // With no literal matched, the cursor may be several characters in, so it is reset to
            // just after '#'. That lone '#' becomes a DynamicRange token, and the following text
            // is tokenized normally.
            if (_context.AllowArrays)
            {
                _position = _tokenStart;
                Advance();
                AddToken(FormulaTokenKind.DynamicRange);
                return ParserState.TokenStart;
            }

            return ParserState.Error;
        }

        /// <summary>
        /// Starts on '['. "[digits]" is a workbook index. If '!' follows, the '!' is consumed and
        /// the kind is WorkbookIndex. Otherwise the kind is WorkbookIndexOrTableColumn with flags
        /// 32. Any other shape rewinds to '[' and is read as a table item.
        /// </summary>
        private ParserState ReadWorkbookIndex()
        {
            int num = 0;
            char c = Next();
            if (!IsDigit(c))
            {
                _position = _tokenStart;
                return ParserState.TableItem;
            }
            while (IsDigit(c))
            {
                c = Next();
            }
            if (c != ']')
            {
                _position = _tokenStart;
                return ParserState.TableItem;
            }

            // ParseIndex subtracts 1 for a non-relative index, and the +1 restores the written
            // number, so "[3]" stores 3.
            num = ParseIndex(_formula, _tokenStart + 1, _position, false) + 1;
            c = Next();
            if (c != '!')
            {
                AddReference(FormulaTokenKind.WorkbookIndexOrTableColumn, 32, num, 0);
            }
            else
            {
                Advance(1);
                AddReference(FormulaTokenKind.WorkbookIndex, 0, num, 0);
            }

            return ParserState.TokenStart;
        }

        /// <summary>
        /// Starts on the opening quote and scans to the next '"'. A doubled quote continues the
        /// string, so "a""b" is one Text token spanning both outer quotes. The inner loop stops on
        /// the last array element, so a missing closing quote leaves c not '"' and returns Error.
        /// </summary>
        private ParserState ReadString()
        {
            char c;
            do
            {
                c = Next();
                while (c != '"' && _position < _formula.Length - 1)
                {
                    c = Next();
                }

                if (c != '"')
                {
                    return ParserState.Error;
                }

                c = Next();
            } while (c == '"');

            AddToken(FormulaTokenKind.Text);
            return ParserState.TokenStart;
        }

        /// <summary>
        /// Uses the same doubled-quote rule as ReadString, with single quotes. "'My Sheet'!A1"
        /// yields a Name with subkind 2 that includes the '!', followed by the reference. A quoted
        /// name without '!' gets subkind 3.
        /// </summary>
        private ParserState ReadQuotedName()
        {
            char c;
            do
            {
                c = Next();
                while (c != '\'' && _position < _formula.Length - 1)
                {
                    c = Next();
                }

                if (c != '\'')
                {
                    return ParserState.Error;
                }

                c = Next();
            } while (c == '\'');

            if (c == '!')
            {
                Advance();
                AddToken(FormulaTokenKind.Name, 2);
            }
            else
            {
                AddToken(FormulaTokenKind.Name, 3);
            }
            return ParserState.TokenStart;
        }

        /// <summary>
        /// Starts with _tokenStart on '['. Next reads past it, and the character after the bracket
        /// picks the form. "[#...]" is a special item. "[ ]" and "[]" are empty items. "[[" is a
        /// nested bracket, and "[@...]" is a column list. Anything else is a plain column name up
        /// to an unescaped ']', emitted as TableItem 32 spanning both brackets, as in "[Sales]".
        /// </summary>
        private ParserState ReadTableItem()
        {
            TableItemFlags item = TableItemFlags.Column;
            char c = Next();
            if (c == '#')
            {
                // The keyword begins after the '#' and ends at the ']' that MoveToUnescaped stops
                // on. It is compared in lower case, so "[#Headers]" and "[#headers]" match the
                // same way. Unknown keywords are errors.
                int num = _position + 1;
                if (!MoveToUnescaped(']'))
                {
                    return ParserState.Error;
                }
                string a = new string(this._formula, num, _position - num).ToLowerInvariant();
                if (a == "all")
                {
                    item = TableItemFlags.All;
                }
                else if (a == "data")
                {
                    item = TableItemFlags.Data;
                }
                else if (a == "headers")
                {
                    item = TableItemFlags.Headers;
                }
                else if (a == "totals")
                {
                    item = TableItemFlags.Totals;
                }
                else if (a == "this row")
                {
                    item = TableItemFlags.ThisRow;
                }
                else
                {
                    return ParserState.Error;
                }
                Advance();
                AddToken(FormulaTokenKind.TableItem, (int)item);
                return ParserState.TokenStart;
            }
            // HasContentBefore steps over spaces. If ']' comes before anything else, the brackets
            // hold an empty TableItem 32. Reaching the end is an error.
            if (!HasContentBefore(']'))
            {
                c = Current();
                if (c == ']')
                {
                    Advance();
                    AddToken(FormulaTokenKind.TableItem, 32);
                    return ParserState.TokenStart;
                }
                return ParserState.Error;
            }
            c = Current();
            // Emits only the outer '[' as LeftBracket, then re-enters this reader at the inner
            // '['. In "[[Col]]" the inner "[Col]" becomes a TableItem, and ReadTokenStart emits
            // the final ']' as RightBracket.
            if (c == '[')
            {
                AddTokenAt(_tokenStart, _tokenStart + 1, FormulaTokenKind.LeftBracket);
                _tokenStart = _position;
                return ParserState.TableItem;
            }
            if (c == '@')
            {
                // Emits the '[' and the '@' as separate tokens, then loops over spaces, column
                // names and ':' until ']'. "[@Price]" gives LeftBracket, TableItem 16, TableItem
                // 32 "Price" and RightBracket.
                AddTokenAt(_tokenStart, _tokenStart + 1, FormulaTokenKind.LeftBracket);
                AddTokenAt(_position, _position + 1, FormulaTokenKind.TableItem, 16);
                Advance();
                while (true)
                {
                    c = Current();
                    while (c == ' ')
                    {
                        c = Next();
                    }
                    if (c == '\uffff')
                    {
                        return ParserState.Error;
                    }
                    if (c == ']')
                    {
                        AddTokenAt(_position, _position + 1, FormulaTokenKind.RightBracket);
                        Advance();
                        return ParserState.TokenStart;
                    }
                    if (c == ':')
                    {
                        AddTokenAt(_position, _position + 1, FormulaTokenKind.Range);
                        Advance();
                    }
                    else
                    {
                        _tokenStart = _position;
                        ParserState state = ReadTableItemColumn();
                        // ReadTableItemColumn returns Error or TokenStart. TokenStart keeps the
                        // loop going, and reaching the end of input inside the loop is an error.
                        if (state == ParserState.Error)
                        {
                            break;
                        }
                    }
                }
                return ParserState.Error;
            }
            // MoveToUnescaped leaves the cursor on the closing ']'. Advance then includes it in
            // the token.
            if (!MoveToUnescaped(']'))
            {
                return ParserState.Error;
            }
            Advance();
            AddToken(FormulaTokenKind.TableItem, 32);
            return ParserState.TokenStart;
        }

        /// <summary>
        /// Reads one column inside "[@...]" and leaves the cursor on the ']' or just after a ':',
        /// so the caller's loop can handle what follows. A bracketed column such as "[Unit Price]"
        /// is emitted with its brackets. The caller has already ruled out ']' and ':' as the first
        /// character, so Next can skip over it.
        /// </summary>
        private ParserState ReadTableItemColumn()
        {
            char c = Current();
            if (c == '[')
            {
                if (!MoveToUnescaped(']'))
                {
                    return ParserState.Error;
                }
                Advance();
                AddToken(FormulaTokenKind.TableItem, 32);
                return ParserState.TokenStart;
            }
            c = Next();
            while (c != ':' && c != ']' && c != '\uffff')
            {
                c = Next();
            }
            if (c == ':')
            {
                // A space beside the ':' is an error.
                if (_formula[_position - 1] == ' ' || Peek(1) == ' ')
                {
                    return ParserState.Error;
                }
                // The name before ':' is emitted untrimmed, followed by a Range token. The next
                // loop pass reads the second column.
                AddTokenAt(_tokenStart, _position, FormulaTokenKind.TableItem, 32);
                AddTokenAt(_position, _position + 1, FormulaTokenKind.Range);
                Advance();
                return ParserState.TokenStart;
            }
            if (c == ']')
            {
                // Trailing spaces before ']' are left out of the column's span. The ']' itself is
                // not consumed, so the caller emits it as RightBracket.
                int num = _position - 1;
                while (num > _tokenStart && _formula[num] == ' ')
                {
                    num--;
                }
                AddTokenAt(_tokenStart, num + 1, FormulaTokenKind.TableItem, 32);
                return ParserState.TokenStart;
            }
            return ParserState.Error;
        }

        /// <summary>
        /// Emits a token with an explicit span, for pieces that do not run from _tokenStart. It
        /// does nothing in R1C1 mode.
        /// </summary>
        private void AddTokenAt(int start, int end, FormulaTokenKind kind, int subKind = 0)
        {
            if (this._mode == FormulaConversionMode.ToToken)
            {
                _tokens.Add(new FormulaToken(kind, subKind, start, end - start));
                return;
            }
        }

        /// <summary>
        /// The span runs from _tokenStart to _position. It does nothing in R1C1 mode, so only
        /// AddReference affects the rewritten text.
        /// </summary>
        private void AddToken(FormulaTokenKind kind, int subKind = 0)
        {
            if (this._mode == FormulaConversionMode.ToToken)
            {
                _tokens.Add(new FormulaToken(kind, subKind, this._tokenStart, this._position - this._tokenStart));
                return;
            }
        }

        /// <summary>
        /// In token mode, the flags and both indexes are stored on the token. In R1C1 mode only
        /// Reference kinds are written; workbook-index kinds are dropped. The unchanged text since
        /// _lastCopied is copied, then the formatted R1C1 form is appended, and _lastCopied jumps
        /// past the A1 text. In "=A1+B2", for example, "=" is copied, A1 is replaced, "+" is copied
        /// and B2 is replaced.
        /// </summary>
        private void AddReference(FormulaTokenKind kind, int flags, int first, int second)
        {
            if (this._mode == FormulaConversionMode.ToToken)
            {
                _tokens.Add(new FormulaToken(kind, flags, this._tokenStart, this._position - this._tokenStart, first, second));
                return;
            }
            if (kind == FormulaTokenKind.Reference)
            {
                Reference reference = new Reference();
                reference.Flags = (ReferenceFlags)(byte)flags;
                // Whole-row ranges fill Row and LastRow, and whole-column ranges fill Column and
                // LastColumn. A single cell takes first as its row and second as its column,
                // matching what TryParseA1 and ReadR1C1Reference produce.
                if (reference.IsRange)
                {
                    if ((reference.Flags & ReferenceFlags.Row) == ReferenceFlags.Row)
                    {
                        reference.Row = first;
                        reference.LastRow = second;
                    }
                    else
                    {
                        reference.Column = first;
                        reference.LastColumn = second;
                    }
                }
                else
                {
                    reference.Row = first;
                    reference.Column = second;
                }
                if (_tokenStart > _lastCopied)
                {
                    for (int i = _lastCopied; i < _tokenStart; ++i)
                    {
                        _r1c1Text.Add(_formula[i]);
                    }
                }

                _r1c1Text.AddRange(reference.FormatR1C1(null, null).ToCharArray());
                _lastCopied = _position;
            }
        }

        private char Next()
        {
            _position++;
            if (_position >= _formula.Length)
            {
                _position = _formula.Length;
                return '\uffff';
            }
            return this._formula[_position];
        }

        /// <summary>
        /// Moves to the next c that is not escaped by a single quote. A quote makes the following
        /// character literal, and "''" is a quote escaping a quote. When the target is found
        /// escaped, it steps over it and searches again. In "a']b]" the first ']' is skipped, and
        /// the cursor stops on the second. Returns false at end of input.
        /// </summary>
        private bool MoveToUnescaped(char c)
        {
            char c2 = Current();

            bool enable = true;
            while (c2 != c && c2 != '\uffff')
            {
                if (enable && c2 == '\'')
                {
                    enable = false;
                }
                else
                {
                    enable = true;
                }

                c2 = Next();
            }
            if (c2 == c)
            {
                if (enable)
                {
                    return true;
                }
                _position++;
                return MoveToUnescaped(c);
            }
            return false;
        }

        /// <summary>
        /// Steps over spaces from the current character and leaves the cursor on the first other
        /// character. Returns true only when that character is neither c nor the end sentinel.
        /// </summary>
        private bool HasContentBefore(char c)
        {
            char c2 = Current();
            while (c2 != c && c2 != '\uffff')
            {
                if (c2 != ' ')
                {
                    break;
                }
                c2 = Next();
            }
            return c2 != c && c2 != '\uffff';
        }

        /// <summary>
        /// Not bounds-checked. It can move past the end, and Advance(-1) steps back. Current and
        /// Peek test bounds, so reads after that still return the sentinel.
        /// </summary>
        private void Advance(int count = 1)
        {
            this._position += count;
        }

        private char Current()
        {
            if (_position >= _formula.Length)
            {
                return '\uffff';
            }
            return this._formula[_position];
        }

        private char Peek(int offset)
        {
            int num = _position + offset;
            if (num < 0 || num >= _formula.Length)
            {
                return '\uffff';
            }
            return this._formula[num];
        }

        /// <summary>
        /// Counts the current character too. A result of 4 means the current character and three
        /// more exist.
        /// </summary>
        private int Remaining()
        {
            return this._formula.Length - this._position;
        }

        /// <summary>
        /// ASCII letters only. TryParseA1 uses char.IsLetter, but it only sees spans already
        /// checked with this method.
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
        /// A first character must be non-ASCII, '_' or an ASCII letter. A later character is
        /// anything not in the terminator set, so digits, '.', '?' and '\\' continue a name. In a
        /// defined name, ':', '[' and ']' may continue it as well.
        /// </summary>
        private bool IsNameChar(char c, bool first)
        {
            if (first)
            {
                return c > '\u007f' || c == '_' || (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z');
            }
            if (_context.IsInDefinedName)
            {
                return !DefinedNameTerminators.Contains(c);
            }
            return !NameTerminators.Contains(c);
        }

        /// <summary>
        /// Covers +, -, * and / only; '^', '%' and '&amp;' are not included.
        /// </summary>
        private static bool IsArithmeticOperator(char c)
        {
            switch (c)
            {
                case '+':
                case '-':
                case '*':
                case '/':
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Only space, CR, LF and tab are skipped between tokens.
        /// </summary>
        private static bool IsWhiteSpace(char c)
        {
            return c == ' ' || c == '\r' || c == '\n' || c == '\t';
        }

        /// <summary>
        /// Returned by Next, Current and Peek outside the array. Both terminator sets contain it,
        /// so names stop at end of input.
        /// </summary>
        private const char EndOfInput = '\uffff';
        /// <summary>
        /// Held after the call returns, and the token spans index into this array.
        /// </summary>
        private char[] _formula;
        private readonly List<FormulaToken> _tokens = new List<FormulaToken>();
        private readonly List<char> _r1c1Text = new List<char>();
        private ParseContext _context;

        /// <summary>
        /// Can exceed the array length after Advance. Bounds are enforced by Current, Peek and
        /// Next, not here.
        /// </summary>
        private int _position;

        /// <summary>
        /// Set by ReadTokenStart on each pass and moved by the table-item readers. AddToken and
        /// AddReference measure spans from it.
        /// </summary>
        private int _tokenStart;

        private int _lastCopied;

        /// <summary>
        /// Set by Run before any reader runs, and read by the emit helpers.
        /// </summary>
        private FormulaConversionMode _mode;

        /// <summary>
        /// ':', '[' and ']' end an ordinary name but not a defined name. That is the only
        /// difference between these two sets.
        /// </summary>
        private static readonly HashSet<char> NameTerminators = new HashSet<char>("+-*/%^&=><:,;#!$@|`~()[]{}'\"\r\n\t".ToCharArray()) { ' ', '\uffff' };
        private static readonly HashSet<char> DefinedNameTerminators = new HashSet<char>("+-*/%^&=><,;#!$@|`~(){}'\"\r\n\t".ToCharArray()) { ' ', '\uffff' };
    }
}
