/*
 * Splits an Excel-style formula held in a char array into tokens with a hand-written state
 * machine, or instead rebuilds the formula text with each cell reference replaced by the text
 * CellReference.ToA1Reference produces. _Lex loops over TemplateParserState values: _Start skips
 * blanks, emits one-char and operator tokens itself, and hands longer lexemes to _Number, _Name,
 * _String, _StringName, _Logical, _ErrorSymbol or one of the two reference readers, each of which
 * returns the next state. All readers share chars, Position and tokenStart, so each must leave
 * Position just past what it consumed, and every token spans tokenStart up to Position. The
 * conversion mode set at the start of _Lex decides whether _AddToken and _AddRefToken fill the
 * token list or the output char list. FormulaToken holds one token's kind, subtype, source span
 * and, for references, two numeric indexes.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Template
{
    /// <summary>
    /// One instance keeps its buffers between calls, so it handles one formula at a time; the list
    /// returned by Tokenize or TokenizeToR1C1 is the instance's own field and is cleared by the
    /// next call of that method.
    /// </summary>
    internal class FormulaTokenizer
    {
        /// <summary>
        /// Sentinel returned by _CurrentChar, _NextChar and _PeekChar outside the text; it is also
        /// in NameTerminators, so no scan loop takes the end as part of a name. A U+FFFF char
        /// inside the formula reads the same, so _Start ends lexing there.
        /// </summary>
        const char EndChar = (char)UInt16.MaxValue;

        /// <summary>
        /// The formula being lexed; the caller's array is kept by reference, not copied.
        /// </summary>
        char[] chars;
        /// <summary>
        /// Output of ToToken mode; cleared at the start of each Tokenize call and returned as is.
        /// </summary>
        readonly List<FormulaToken> tokens = new List<FormulaToken>();
        /// <summary>
        /// Output of ToR1C1 mode: source chars copied unchanged plus the rebuilt text of each
        /// reference.
        /// </summary>
        readonly List<char> r1c1Chars = new List<char>();
        /// <summary>
        /// Supplies the separator chars and IsR1C1, which picks the reference notation.
        /// </summary>
        ParseContext2 context;
        /// <summary>
        /// Index of the current char; readers advance it, and some reset it to tokenStart to rescan
        /// a lexeme as a name. It may equal chars.Length, where reads give EndChar.
        /// </summary>
        public int Position;
        /// <summary>
        /// Index where the current lexeme began; _Start sets it before each token, and token spans
        /// run from here to Position.
        /// </summary>
        int tokenStart;
        /// <summary>
        /// In ToR1C1 mode, index of the first source char not yet copied into r1c1Chars.
        /// </summary>
        int copiedPosition;
        /// <summary>
        /// Set by _Lex; tells the _Add methods which output to write.
        /// </summary>
        TokenConversionMode mode;

        #region -- data properties & methods --

        /// <summary>
        /// True once Position has reached or passed the last char.
        /// </summary>
        bool IsEnd { get { return Position >= chars.Length; } }

        #endregion

        #region -- public methods --

        /// <summary>
        /// Returns the token list, or null when a reader reached the Error state. Each token's
        /// Start and End index into formula; the list is reused, so copy it before calling Tokenize
        /// again.
        /// </summary>
        public IList<FormulaToken> Tokenize(char[] formula, ParseContext2 parserContext)
        {
            chars = formula;
            context = parserContext;
            Position = 0;
            tokens.Clear();

            if (_Lex(TokenConversionMode.ToToken))
            {
                return tokens;
            }
            return null;
        }

        /// <summary>
        /// Returns the formula with every reference rebuilt through CellReference.ToA1Reference and
        /// all other text copied unchanged, or null on a lexing error. No tokens are stored in this
        /// mode.
        /// </summary>
        public IList<char> TokenizeToR1C1(char[] formula, ParseContext2 parserContext)
        {
            chars = formula;
            context = parserContext;
            // copiedPosition must restart at zero because _AddRefToken copies the gap from it to
            // each reference's start.
            copiedPosition = 0;
            Position = 0;
            r1c1Chars.Clear();
            if (_Lex(TokenConversionMode.ToR1C1))
            {
                // Copy what follows the last reference, or the whole formula when none was found,
                // since _AddRefToken only copies text that comes before a reference.
                if (copiedPosition < chars.Length)
                {
                    for (int i = copiedPosition; i < chars.Length; i++)
                    {
                        r1c1Chars.Add(chars[i]);
                    }
                }
                return r1c1Chars;
            }
            return null;
        }

        #endregion

        #region -- private methods --

        /// <summary>
        /// Drives the lexer: each state method consumes one lexeme or a run of blanks and names the
        /// next state. Only End gives true; Error or any other unlisted state gives false at once,
        /// leaving the output list partly filled.
        /// </summary>
        bool _Lex(TokenConversionMode conversionMode)
        {
            // Kept in a field so the _Add methods, called deep inside the readers, know where to
            // write.
            mode = conversionMode;
            TemplateParserState nextState = TemplateParserState.TokenStart;
            for (;;)
            {
                switch (nextState)
                {
                    case TemplateParserState.End:
                        return true;

                    case TemplateParserState.TokenStart:
                        nextState = _Start();
                        break;

                    // The reader depends on the notation: _R1C1Ref in R1C1 mode, otherwise
                    // _CaReference, which may itself pass text such as R1C1 to _R1C1Ref so that it
                    // becomes a single name.
                    case TemplateParserState.CellReference:
                        if (context.IsR1C1)
                            nextState = _R1C1Ref();
                        else
                            nextState = _CaReference();
                        break;

                    case TemplateParserState.Name:
                        nextState = _Name();
                        break;

                    case TemplateParserState.Number:
                        nextState = _Number();
                        break;

                    case TemplateParserState.Logical:
                        nextState = _Logical();
                        break;

                    case TemplateParserState.ErrorSymbol:
                        nextState = _ErrorSymbol();
                        break;

                    case TemplateParserState.String:
                        nextState = _String();
                        break;

                    case TemplateParserState.StringName:
                        nextState = _StringName();
                        break;

                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Classifies the char at Position and either returns the state that will read it or, for
        /// punctuation, operators and blanks, consumes it here and loops. tokenStart is reset on
        /// every pass, so one-char tokens span exactly one char and blanks never fall inside a
        /// token.
        /// </summary>
        TemplateParserState _Start()
        {
            char ch;
            for (;;)
            {
                tokenStart = Position;
                ch = _CurrentChar();
                // Digits start a number in both notations; a row range such as 1:3 is recognized
                // later by _Number.
                if (_IsDigit(ch))
                {
                    return TemplateParserState.Number;
                }

                // In R1C1 mode only R or C may begin a reference and only T or F may begin TRUE or
                // FALSE; any other ASCII letter starts a name.
                if (context.IsR1C1)
                {
                    if (_IsAlphabet(ch))
                    {
                        switch (ch)
                        {
                            case 'R':
                            case 'r':
                            case 'C':
                            case 'c':
                                return TemplateParserState.CellReference;
                            case 'T':
                            case 't':
                            case 'F':
                            case 'f':
                                return TemplateParserState.Logical;
                            default:
                                return TemplateParserState.Name;
                        }
                    }
                }
                else
                {
                    // In A1 mode every ASCII letter and '$' is tried as a reference first, and
                    // _CaReference falls back to Name when the text does not fit. T and F go
                    // through _Logical first, which sends non-matching text on to CellReference.
                    if (_IsAlphabet(ch) || ch == '$')
                    {
                        switch (ch)
                        {
                            case 'T':
                            case 't':
                            case 'F':
                            case 'f':
                                return TemplateParserState.Logical;
                            default:
                                return TemplateParserState.CellReference;
                        }
                    }
                }

                // The argument separator is also what _Number reads as the decimal point, so a
                // number with a leading point starts here, and alone it gives a Dot token. Both
                // context separators are tested before the fixed chars below, so they win if they
                // equal one of them.
                if (ch == context.ArgumentSeparator)
                    return TemplateParserState.Number;

                // The array row separator is emitted as a Comma token.
                if (ch == context.ArrayRowSeparator)
                {
                    _Skip(1);
                    _AddToken(TemplateTokenKind.Comma, 0);
                }
                else if (!_CheckStartOperatorChar(ch))
                {
                    // Any operator char has already been consumed and emitted by the test above;
                    // only non-operators get here.
                    if (ch == '(')
                    {
                        _Skip(1);
                        _AddToken(TemplateTokenKind.LeftParenthesis, 0);
                    }
                    else if (ch == ')')
                    {
                        _Skip(1);
                        _AddToken(TemplateTokenKind.RightParenthesis, 0);
                    }
                    else if (ch == '"')
                    {
                        return TemplateParserState.String;
                    }
                    else if (ch == '\'')
                    {
                        // A single quote begins a quoted name, which _StringName reads up to its
                        // closing quote.
                        return TemplateParserState.StringName;
                    }
                    else if (ch == '_')
                    {
                        // An underscore starts a name in both notations.
                        return TemplateParserState.Name;
                    }
                    else if (ch == ';')
                    {
                        _Skip(1);
                        _AddToken(TemplateTokenKind.Semicolon, 0);
                    }
                    else if (ch == '{')
                    {
                        _Skip(1);
                        _AddToken(TemplateTokenKind.LeftBrace, 0);
                    }
                    else if (ch == '}')
                    {
                        _Skip(1);
                        _AddToken(TemplateTokenKind.RightBrace, 0);
                    }
                    else if (ch == '[')
                    {
                        _Skip(1);
                        _AddToken(TemplateTokenKind.LeftBracket, 0);
                    }
                    else if (ch == ']')
                    {
                        _Skip(1);
                        _AddToken(TemplateTokenKind.RightBracket, 0);
                    }
                    else if (_IsBlankChar(ch))
                    {
                        // Consume the whole run of blanks; the loop then restarts with tokenStart
                        // on the first non-blank char.
                        do
                        {
                            ch = _NextChar();
                        } while (_IsBlankChar(ch));
                    }
                    else
                    {
                        break;
                    }
                }
            }

            // Runs after a char matched none of the cases. Only end of text ends lexing. Name
            // start chars not handled above, such as non-ASCII letters, start a name. '#' starts
            // an error value. Anything else gives Error, which makes _Lex return false.
            if (ch == UInt16.MaxValue)
                return TemplateParserState.End;

            if (ch == '#')
                return TemplateParserState.ErrorSymbol;

            if (_IsValidNameStartChar(ch, true))
                return TemplateParserState.Name;

            return TemplateParserState.Error;
        }

        /// <summary>
        /// Consumes an operator at Position and emits its token, or returns false without moving
        /// when ch is none of them. Two-char operators are found by peeking, so '&lt;&gt;' and
        /// '&lt;=' win over '&lt;' and '&gt;=' over '&gt;'; '=' is always EqualTo. Each operator
        /// gets a fixed subtype number, separate from FormulaToken.Precedence, which works from the
        /// token kind.
        /// </summary>
        bool _CheckStartOperatorChar(char ch)
        {
            if (ch == ':')
            {
                _Skip(1);
                _AddToken(TemplateTokenKind.Range, 8);
                return true;
            }

            if (ch == '+')
            {
                _Skip(1);
                _AddToken(TemplateTokenKind.Add, 1);
                return true;
            }

            if (ch == '-')
            {
                _Skip(1);
                _AddToken(TemplateTokenKind.Sub, 2);
                return true;
            }

            if (ch == '*')
            {
                _Skip(1);
                _AddToken(TemplateTokenKind.Mul, 3);
                return true;
            }

            if (ch == '/')
            {
                _Skip(1);
                _AddToken(TemplateTokenKind.Div, 4);
                return true;
            }

            if (ch == '^')
            {
                _Skip(1);
                _AddToken(TemplateTokenKind.Exp, 5);
                return true;
            }

            if (ch == '%')
            {
                _Skip(1);
                _AddToken(TemplateTokenKind.Per, 6);
                return true;
            }

            if (ch == '&')
            {
                _Skip(1);
                _AddToken(TemplateTokenKind.Concat, 7);
                return true;
            }

            if (ch == '=')
            {
                _Skip(1);
                _AddToken(TemplateTokenKind.EqualTo, 13);
                return true;
            }

            if (ch == '<')
            {
                // Peeking past the end gives EndChar, so a trailing '<' simply becomes LessThan.
                if (_PeekChar(1) == '>')
                {
                    _Skip(2);
                    _AddToken(TemplateTokenKind.NotEqualTo, 14);
                    return true;
                }
                if (_PeekChar(1) == '=')
                {
                    _Skip(2);
                    _AddToken(TemplateTokenKind.LessThanOrEqualTo, 16);
                    return true;
                }
                _Skip(1);
                _AddToken(TemplateTokenKind.LessThan, 15);
                return true;
            }

            if (ch == '>')
            {
                if (_PeekChar(1) == '=')
                {
                    _Skip(2);
                    _AddToken(TemplateTokenKind.GreaterThanOrEqualto, 18);
                    return true;
                }
                _Skip(1);
                _AddToken(TemplateTokenKind.GreaterThan, 17);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Parses formula from start up to end as decimal digits with an optional leading minus,
        /// and returns the value minus one unless isRowColumn is true. _R1C1Ref passes true for
        /// bracketed offsets, so R5 gives zero-based index 4 while R[-2] keeps offset -2. The
        /// caller must pass a digit span; no bound is applied here, and _CheckReferType checks the
        /// result later.
        /// </summary>
        static int _GetNumber(char[] formula, int start, int end, bool isRowColumn)
        {
            bool isNegative = false;
            if (formula[start] == '-')
            {
                isNegative = true;
                start++;
            }
            int value = 0;
            for (int i = start; i < end; i++)
            {
                value = value * 10 + (formula[i] - '0');
            }
            if (isNegative)
                value = -value;
            if (!isRowColumn)
                value--;
            return value;
        }

        /// <summary>
        /// Reads an A1-style reference from chars between start and end into zero-based indexes,
        /// skipping '$' and any char that is neither letter nor digit, such as ':'. Letters give a
        /// column that must stay below 16384; digits give a row that must be 1 through 1048576
        /// before the minus one. Returns false when either bound is broken.
        /// </summary>
        bool _GetR1C1Index(ReferenceFlags refType, int start, int end, out int row, out int column)
        {
            row = 0;
            column = 0;
            // For row-only or column-only ranges the first value read goes to row and the second
            // to column, so the two outs then mean first and last index, not row and column.
            bool isRowText = true;
            while (start < end)
            {
                char ch = chars[start];
                if (ch == '$')
                {
                    start++;
                    ch = chars[start];
                }
                if (char.IsLetter(ch))
                {
                    int value = 0;
                    for (; start < end; start++)
                    {
                        ch = chars[start];
                        int bs = 0;
                        if (ch >= 'a' && ch <= 'z')
                            bs = ch - 'a';
                        else if (ch >= 'A' && ch <= 'Z')
                            bs = ch - 'A';
                        else break;
                        // Bijective base 26: A=1, Z=26, AA=26*1+1=27, and the decrement after the
                        // loop makes them 0, 25 and 26. XFD gives ((24*26+6)*26+4)-1 = 16383, the
                        // largest accepted; XFE gives 16384 and fails.
                        value = 26 * value + 1 + bs;
                    }
                    value--;
                    if (value >= 16384)
                        return false;
                    // A cell reference carries both Row and Column flags; letters are then the
                    // column and digits the row, whatever their order.
                    if ((refType & (ReferenceFlags.Row | ReferenceFlags.Column)) == (ReferenceFlags.Row | ReferenceFlags.Column))
                    {
                        column = value;
                    }
                    else
                    {
                        if (isRowText)
                            row = value;
                        else
                            column = value;
                        isRowText = false;
                    }
                }
                else if (char.IsNumber(ch))
                {
                    int value = 0;
                    for (; start < end; start++)
                    {
                        ch = chars[start];
                        if (ch < '0' || ch > '9')
                            break;
                        value = 10 * value + (ch - '0');
                    }
                    // A row digit of 0 becomes -1 and is rejected along with rows past 1048576, so
                    // A0 fails.
                    value--;
                    if (value < 0 || value >= 1048576)
                        return false;
                    if ((refType & (ReferenceFlags.Row | ReferenceFlags.Column)) == (ReferenceFlags.Row | ReferenceFlags.Column))
                    {
                        row = value;
                    }
                    else
                    {
                        if (isRowText)
                            row = value;
                        else
                            column = value;
                        isRowText = false;
                    }
                }
                else
                {
                    // Step over ':' and any other separator between the two parts.
                    start++;
                    continue;
                }
            }
            return true;
        }

        /// <summary>
        /// Checks the row and column values from _R1C1Ref against the sheet limits, choosing per
        /// flag combination which value counts as a row and which relative flag applies. For a
        /// column range both values are columns, for a row range both are rows, and otherwise row
        /// is a row and column a column.
        /// </summary>
        static bool _CheckReferType(ReferenceFlags refType, int row, int column)
        {
            if ((refType & ReferenceFlags.Range) == ReferenceFlags.Range)
            {
                if ((refType & ReferenceFlags.Column) == ReferenceFlags.Column)
                    return ((_CheckRowColumn(row, false, (refType & ReferenceFlags.ColumnIsRelative) == ReferenceFlags.ColumnIsRelative)) &&
                        (_CheckRowColumn(column, false, (refType & ReferenceFlags.LastColumnIsRelative) == ReferenceFlags.LastColumnIsRelative)));
                return ((_CheckRowColumn(row, true, (refType & ReferenceFlags.RowIsRelative) == ReferenceFlags.RowIsRelative)) &&
                        (_CheckRowColumn(column, true, (refType & ReferenceFlags.LastRowIsRelative) == ReferenceFlags.LastRowIsRelative)));
            }
            else
            {
                return ((_CheckRowColumn(row, true, (refType & ReferenceFlags.RowIsRelative) == ReferenceFlags.RowIsRelative)) &&
                        (_CheckRowColumn(column, false, (refType & ReferenceFlags.ColumnIsRelative) == ReferenceFlags.ColumnIsRelative)));
            }
        }

        /// <summary>
        /// Accepts 0..1048575 for rows and 0..16383 for columns. A relative offset is checked by
        /// its magnitude, so R[-3] passes as 3, while an absolute R0, which _GetNumber turned into
        /// -1, fails.
        /// </summary>
        static bool _CheckRowColumn(int value, bool isRow, bool isRelative)
        {
            if (isRelative)
                value = Math.Abs(value);
            if (isRow)
            {
                if (value < 0 || value >= 1048576)
                    return false;
            }
            else
            {
                if (value < 0 || value >= 16384)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Reads an A1 reference at tokenStart: a cell such as A1, $A$1, A$1 or $A1, a column range
        /// such as A:C or $A:$C, or a row range such as $1:$3. This method only scans the shape and
        /// builds the ReferenceFlags; _GetR1C1Index then computes the indexes from the same span.
        /// Most failures after a leading '$' give Error, while plain letters that do not fit fall
        /// back to Name, sometimes after resetting Position.
        /// </summary>
        TemplateParserState _CaReference()
        {
            bool hasLastReference = false;

            ReferenceFlags refType = ReferenceFlags.Empty;

            char ch = _CurrentChar();
            // A leading '$' means an absolute column, or an absolute row when a digit follows.
            if (ch == '$')
            {
                ch = _NextChar();
                if (_IsDigit(ch))
                {
                    // absolute row range such as $1:$2
                    for (ch = _NextChar(); _IsDigit(ch); ch = _NextChar())
                    {
                    }
                    // Without a ':' the digits are not a row range; Position stays after them and
                    // the Number state carries on from there.
                    if (ch != ':')
                        return TemplateParserState.Number;

                    ch = _NextChar();
                    if (ch == '$')
                    {
                        hasLastReference = true;
                        ch = _NextChar();
                    }

                    if (!_IsDigit(ch))
                        return TemplateParserState.Error;

                    for (; _IsDigit(ch); ch = _NextChar())
                    {
                    }
                    // The first row carries '$', so RowIsRelative stays clear and only
                    // LastRowIsRelative depends on the second part: $1:3 gives
                    // Row|Range|LastRowIsRelative.
                    refType = ReferenceFlags.Row | ReferenceFlags.Range;
                    if (!hasLastReference)
                        refType |= ReferenceFlags.LastRowIsRelative;
                }
                else if (!_IsAlphabet(ch))
                {
                    return TemplateParserState.Error;
                }
                else
                {
                    do
                    {
                        ch = _NextChar();
                    } while (_IsAlphabet(ch));

                    if (_IsDigit(ch))
                    {
                        for (ch = _NextChar(); _IsDigit(ch); ch = _NextChar())
                        {
                        }
                        // $A1: the column is absolute and only the row is relative.
                        refType = ReferenceFlags.Row | ReferenceFlags.Column | ReferenceFlags.RowIsRelative;
                    }
                    else if (ch == '$')
                    {
                        ch = _NextChar();
                        if (!_IsDigit(ch))
                            return TemplateParserState.Error;

                        for (ch = _NextChar(); _IsDigit(ch); ch = _NextChar())
                        {
                        }
                        refType = ReferenceFlags.Row | ReferenceFlags.Column;
                    }
                    else
                    {
                        // After $A only a ':' may follow, making a column range; anything else is
                        // an Error.
                        if (ch != ':')
                            return TemplateParserState.Error;

                        ch = _NextChar();
                        if (ch == '$')
                        {
                            hasLastReference = true;
                            ch = _NextChar();
                        }

                        int start2 = Position;
                        for (; _IsAlphabet(ch); ch = _NextChar())
                        {
                        }
                        int length2 = Position - start2;

                        // last reference failed
                        if (length2 == 0 || length2 > 3)
                            return TemplateParserState.Error;

                        // after last reference something found
                        if (ch == '('
                            || ch == '!'
                            || _IsValidNameStartChar(ch))
                        {
                            return TemplateParserState.Error;
                        }

                        // Only the first column carries '$' here, so ColumnIsRelative stays clear.
                        refType = ReferenceFlags.Column | ReferenceFlags.Range;
                        if (!hasLastReference)
                            refType |= ReferenceFlags.LastColumnIsRelative;
                    }
                }
            }
            else if (!_IsAlphabet(ch))
            {
                // Any other first char is read as a row range such as 2:5, with both rows relative
                // unless the second carries '$'.
                for (ch = _NextChar(); _IsDigit(ch); ch = _NextChar())
                {
                }

                if (ch != ':')
                {
                    // _Number's digit loop advances before it tests, so stepping back onto the
                    // last digit makes it resume at the same char.
                    _Skip(-1);
                    return TemplateParserState.Number;
                }

                ch = _NextChar();
                if (ch == '$')
                {
                    hasLastReference = true;
                    ch = _NextChar();
                }

                if (!_IsDigit(ch))
                    return TemplateParserState.Error;

                for (; _IsDigit(ch); ch = _NextChar())
                {
                }

                refType = ReferenceFlags.Row | ReferenceFlags.RowIsRelative | ReferenceFlags.Range;
                if (!hasLastReference)
                    refType |= ReferenceFlags.LastRowIsRelative;
            }
            else
            {
                do
                {
                    ch = _NextChar();
                } while (_IsAlphabet(ch));

                // More than three letters cannot be a column, since XFD is the largest, so ABCD1
                // is read as a name.
                if ((this.Position - this.tokenStart) > 3)
                    return TemplateParserState.Name;

                if (_IsDigit(ch))
                {
                    do
                    {
                        ch = _NextChar();
                    } while (_IsDigit(ch));

                    // A cell-like start followed by '(', '!' or another name char is a name, as in
                    // LOG10( or A1B; an R start with C after its digits goes to _R1C1Ref instead.
                    if (ch == '('
                        || ch == '!'
                        || _IsValidNameStartChar(ch))
                    {
                        // _R1C1Ref ends in Name outside R1C1 notation after resetting Position, so
                        // text like R1C1 becomes one Name token rather than R1 followed by a name.
                        if (char.ToLower(ch) == 'c')
                        {
                            ch = char.ToLower(chars[tokenStart]);
                            if (ch == 'r')
                            {
                                Position = tokenStart;
                                return _R1C1Ref();
                            }
                        }
                        return TemplateParserState.Name;
                    }

                    // A1: both parts relative.
                    refType = ReferenceFlags.Row | ReferenceFlags.Column | ReferenceFlags.RowIsRelative | ReferenceFlags.ColumnIsRelative;
                }
                else if (ch == '$')
                {
                    ch = _NextChar();
                    if (!_IsDigit(ch))
                        return TemplateParserState.Error;

                    for (ch = _NextChar(); _IsDigit(ch); ch = _NextChar())
                    {
                    }

                    // A$1: the row is absolute and only the column relative.
                    refType = ReferenceFlags.Row | ReferenceFlags.Column | ReferenceFlags.ColumnIsRelative;
                }
                else if (ch != ':')
                {
                    // Letters with no digits, '$' or ':' after them cannot be a cell; those
                    // starting with R or C go through _R1C1Ref, which gives Name in this notation,
                    // and the rest become names directly.
                    ch = char.ToLower(chars[tokenStart]);
                    if (ch == 'r' || ch == 'c')
                    {
                        Position = tokenStart;
                        return _R1C1Ref();
                    }
                    return TemplateParserState.Name;
                }
                else
                {
                    // Remember where the ':' is, so a failed column range falls back to a name
                    // that stops before it and ':' is lexed next as a Range operator.
                    int position = Position;

                    ch = _NextChar();
                    hasLastReference = false;
                    if (ch == '$')
                    {
                        hasLastReference = true;
                        ch = _NextChar();
                    }

                    int start = Position;
                    for (; _IsAlphabet(ch); ch = _NextChar())
                    {
                    }
                    int length = Position - start;

                    if (length == 0 || length > 3)
                    {
                        Position = position;
                        return TemplateParserState.Name;
                    }

                    // second reference failed
                    if (ch == '('
                        || ch == '!'
                        || _IsValidNameStartChar(ch))
                    {
                        Position = position;
                        return TemplateParserState.Name;
                    }

                    refType = ReferenceFlags.Column | ReferenceFlags.ColumnIsRelative | ReferenceFlags.Range;
                    if (!hasLastReference)
                        refType |= ReferenceFlags.LastColumnIsRelative;
                }
            }

            // A reference must not run straight into a name char or another '$': A1$ or $A$1x is
            // an Error, not a name.
            if (_IsValidNameStartChar(ch) || ch == '$')
                return TemplateParserState.Error;

            int row = 0;
            int column = 0;
            // Compute the indexes from the scanned span; failure means a bound was broken, as with
            // XFE1 or A0.
            if (!_GetR1C1Index(refType, tokenStart, Position, out row, out column))
            {
                // An out-of-range column range with a relative first column is rescanned from its
                // start as a name; a failing row range is always an Error.
                if ((refType & ReferenceFlags.Range) == ReferenceFlags.Range)
                {
                    if ((refType & ReferenceFlags.Column) == ReferenceFlags.Column)
                    {
                        if ((refType & ReferenceFlags.ColumnIsRelative) != ReferenceFlags.ColumnIsRelative)
                        {
                            // column number is large or negative
                            return TemplateParserState.Error;
                        }

                        Position = tokenStart;
                        return TemplateParserState.Name;
                    }
                    else
                    {
                        return TemplateParserState.Error;
                    }
                }

                // An out-of-range cell with any '$' part is an Error, while a fully relative one
                // such as XFE1 becomes a name read on from the current Position.
                if ((refType & (ReferenceFlags.RowIsRelative | ReferenceFlags.ColumnIsRelative)) != (ReferenceFlags.RowIsRelative | ReferenceFlags.ColumnIsRelative))
                {
                    // row number or column number is large or negative
                    return TemplateParserState.Error;
                }

                return TemplateParserState.Name;
            }

            // The subtype carries the ReferenceFlags bits; row and column become FirstIndex and
            // SecondIndex.
            _AddRefToken(TemplateTokenKind.Reference, (byte)refType, row, column);

            return TemplateParserState.TokenStart;
        }

        /// <summary>
        /// Reads an R1C1 reference at tokenStart: RnCn cells, a lone R or C part, bracketed offsets
        /// such as R[-1]C[2], a bare R or C meaning offset zero, and ranges such as R1:R3 or C2:C4.
        /// The loop runs at most twice: the first pass fills row and the second fills column, which
        /// for ranges holds the last index. Outside R1C1 notation even text that passes every check
        /// is rescanned from tokenStart as a Name rather than emitted.
        /// </summary>
        TemplateParserState _R1C1Ref()
        {
            ReferenceFlags refType = ReferenceFlags.Empty;

            bool isRow = true;

            bool isR1C1 = false;
            int row = 0;
            int column = 0;
            bool hasBrace = false;
            bool isSinglePart = false;
            bool endRef;
            char ch;
            for (;;)
            {
                endRef = false;
                isR1C1 = false;
                ch = _CurrentChar();
                // The letter at Position decides the part: R fills a row part and C a column part.
                if (ch == 'R' || ch == 'r')
                    isR1C1 = true;

                bool hasNumber = true;
                ch = _NextChar();
                // A '[' commits to a bracketed offset, which must be digits with an optional
                // leading minus; R[x] is an Error.
                if (ch == '[')
                {
                    hasBrace = true;
                    endRef = true;

                    ch = _NextChar();
                    if (!_IsDigit(ch) && !(ch == '-' && _IsDigit(_PeekChar(1))))
                        return TemplateParserState.Error;
                }
                else if (!_IsDigit(ch))
                {
                    // No number after the letter, as in RC: a relative offset of zero, leaving row
                    // or column at 0.
                    endRef = true;
                    hasNumber = false;
                }

                if (hasNumber)
                {
                    int start = Position;
                    do
                    {
                        ch = _NextChar();
                    } while (_IsDigit(ch));

                    // endRef doubles as the relative flag for _GetNumber, so bracketed values stay
                    // offsets and plain ones become zero-based.
                    if (isRow)
                        row = _GetNumber(chars, start, Position, endRef);
                    else
                        column = _GetNumber(chars, start, Position, endRef);

                    if (endRef)
                    {
                        if (ch != ']')
                            return TemplateParserState.Error;
                        ch = _NextChar();
                    }
                }

                // In the second pass of a range the relative bit goes to the Last flag, since the
                // value read there is the range end; in the column pass of a cell it goes to
                // ColumnIsRelative.
                if (isR1C1)
                {
                    refType |= ReferenceFlags.Row;
                    if (endRef)
                        if (isRow || (refType & ReferenceFlags.Range) != ReferenceFlags.Range)
                            refType |= ReferenceFlags.RowIsRelative;
                        else
                            refType |= ReferenceFlags.LastRowIsRelative;
                }
                else
                {
                    refType |= ReferenceFlags.Column;
                    if (endRef)
                        if (isRow || (refType & ReferenceFlags.Range) != ReferenceFlags.Range)
                            refType |= ReferenceFlags.ColumnIsRelative;
                        else
                            refType |= ReferenceFlags.LastColumnIsRelative;
                }

                if (!isRow)
                    break;

                isRow = false;
                // After an R part a C starts the column part of the same cell, so R2C3 gives row 1
                // and column 2.
                if ((ch == 'C' || ch == 'c') && isR1C1)
                    continue;

                // A ':' followed by the same letter makes a range: the ':' is consumed and the
                // second pass reads the end, so R1:R3 gives Row|Range with row 0 and column 2.
                if (ch == ':')
                {
                    char next = _PeekChar(1);
                    if (isR1C1 && (next == 'R' || next == 'r') ||
                        (!isR1C1 && (next == 'C' || next == 'c')))
                    {
                        refType |= ReferenceFlags.Range;
                        _Skip(1);
                        continue;
                    }
                }
                // Any other follower ends the reference after one part.
                isSinglePart = true;
                break;
            }

            // A lone part not running into a name char becomes a whole-row or whole-column range
            // from itself to itself: R4 gives Row|Range with row and column both 3.
            if (isSinglePart && !_IsValidNameStartChar(ch))
            {
                refType |= ReferenceFlags.Range;

                column = row;
                if (endRef)
                {
                    if ((refType & ReferenceFlags.Row) == ReferenceFlags.Row)
                        refType |= ReferenceFlags.LastRowIsRelative;
                    else
                        refType |= ReferenceFlags.LastColumnIsRelative;
                }
            }

            // Running into '!' or a name char, or a value out of bounds, rejects the reference:
            // ranges are rescanned from tokenStart as names, other bracketed forms are Errors, and
            // the rest become names read on from Position.
            if (ch == '!' || _IsValidNameStartChar(ch) || !_CheckReferType(refType, row, column))
            {
                if ((refType & ReferenceFlags.Range) == ReferenceFlags.Range)
                {
                    Position = tokenStart;
                    return TemplateParserState.Name;
                }
                if (hasBrace)
                    return TemplateParserState.Error;
                return TemplateParserState.Name;
            }

            if (!context.IsR1C1)
            {
                Position = tokenStart;
                return TemplateParserState.Name;
            }

            _AddRefToken(TemplateTokenKind.Reference, (byte)refType, row, column);
            return TemplateParserState.TokenStart;
        }

        /// <summary>
        /// Consumes every char outside NameTerminators, so digits, '?', '\' and non-ASCII letters
        /// all stay in the name, and emits one Name token from tokenStart, which may lie before
        /// Position when a reader fell back here. A following '(' gives the Function context and is
        /// left for _Start; a following '!' gives the Sheet context, is taken into the token, and
        /// makes any '?' in the name an Error.
        /// </summary>
        TemplateParserState _Name()
        {
            TemplateReferenceContext nameType = TemplateReferenceContext.General;
            char ch = _CurrentChar();
            for (; _IsValidNameStartChar(ch); ch = _NextChar())
            {
            }

            if (ch == '(')
            {
                nameType = TemplateReferenceContext.Function;
            }
            else if (ch == '!')
            {
                for (int i = tokenStart; i < Position; i++)
                {
                    if (chars[i] == '?')
                        return TemplateParserState.Error;
                }
                nameType = TemplateReferenceContext.Sheet;
                _Skip(1);
            }

            _AddToken(TemplateTokenKind.Name, (int)nameType);
            return TemplateParserState.TokenStart;
        }

        /// <summary>
        /// Reached from _Number when digits run into a letter, '_' or non-ASCII char, as in 12abc.
        /// Consumes ASCII letters, digits, '_' and chars from 0x80 up to but not including EndChar,
        /// and emits the whole span from tokenStart as one NumberName token; stopping on any other
        /// char that is not a NameTerminator, such as '?', is an Error.
        /// </summary>
        TemplateParserState _NumberName()
        {
            char ch = _CurrentChar();
            for (;
                (ch > 0x7F && ch < 0xFFFF) || ch == '_' || (ch >= 'a' && ch <= 'z') ||
                (ch >= 'A' && ch <= 'Z') || (ch >= '0' && ch <= '9');
               ch = _NextChar())
            {
            }

            if (_IsValidNameStartChar(ch))
                return TemplateParserState.Error;

            _AddToken(TemplateTokenKind.NumberName, 0);
            return TemplateParserState.TokenStart;
        }

        /// <summary>
        /// Reads a decimal number in which context.ArgumentSeparator serves as the decimal point,
        /// with an optional exponent such as 1.5E-3. A plain digit run gets kind Integer, while
        /// numbers with a point or exponent keep Other. Digits followed by '!' become a Name with
        /// subtype 2, and in A1 notation digits followed by ':' and a row become a row-range
        /// Reference.
        /// </summary>
        TemplateParserState _Number()
        {
            bool lastRowIsRelative = true;
            TemplateNumberKind kind = TemplateNumberKind.Other;
            bool readFraction = true;
            bool hasExponent = false;
            char ch = _CurrentChar();
            // Leading point: a point with no digit after it is emitted alone as a Dot token.
            if (ch == context.ArgumentSeparator)
            {
                ch = _NextChar();
                if (!_IsDigit(ch))
                {
                    if ((this.Position == this.tokenStart + 1))
                    {
                        _AddToken(TemplateTokenKind.Dot, 0);
                        return TemplateParserState.TokenStart;
                    }
                    return TemplateParserState.Error;
                }
            }
            else
            {
                do
                {
                    ch = _NextChar();
                } while (_IsDigit(ch));

                // No point after the digits, so no fraction; the next char decides between
                // exponent, sheet-style name, row range and plain integer.
                if (ch != context.ArgumentSeparator)
                {
                    readFraction = false;
                    if (ch == 'e' || ch == 'E')
                    {
                        hasExponent = true;
                    }
                    else
                    {
                        if (ch == '!')
                        {
                            _Skip(1);
                            _AddToken(TemplateTokenKind.Name, 2);
                            return TemplateParserState.TokenStart;
                        }

                        // In A1 notation 1:3 or 1:$3 is a row range, and the first row always
                        // counts as relative since it cannot carry '$' here. Without a row after
                        // ':' nothing more is consumed, the digits stay an Integer, and ':' is
                        // left for _Start.
                        if (ch == ':' && !context.IsR1C1)
                        {
                            ch = _PeekChar(1);
                            bool isRowRange = false;
                            if (_IsDigit(ch))
                            {
                                _Skip(1);
                                isRowRange = true;
                            }
                            else if (ch == '$' && _IsDigit(_PeekChar(2)))
                            {
                                lastRowIsRelative = false;
                                _Skip(2);
                                isRowRange = true;
                            }

                            if (isRowRange)
                            {
                                do
                                {
                                    ch = _NextChar();
                                } while (_IsDigit(ch));

                                ReferenceFlags refType = ReferenceFlags.Row | ReferenceFlags.RowIsRelative | ReferenceFlags.Range;
                                if (lastRowIsRelative)
                                    refType |= ReferenceFlags.LastRowIsRelative;

                                int row = 0;
                                int lastRow = 0;
                                // row and lastRow receive the first and last zero-based rows: 2:5
                                // gives 1 and 4.
                                if (!_GetR1C1Index(refType, tokenStart, Position, out row, out lastRow))
                                {
                                    return TemplateParserState.Error;
                                }

                                _AddRefToken(TemplateTokenKind.Reference, (byte)refType, row, lastRow);

                                return TemplateParserState.TokenStart;
                            }
                        }
                        kind = TemplateNumberKind.Integer;
                    }
                }
            }

            // The do-while steps past the point, or past the first fraction digit when the number
            // began with the point, before reading digits, so 3. with no fraction digits is still
            // accepted.
            if (readFraction)
            {
                do
                {
                    ch = _NextChar();
                } while (_IsDigit(ch));

                hasExponent = ch == 'e' || ch == 'E';
            }

            // An exponent needs at least one digit, optionally after a sign; 2E or 2E+ is an
            // Error.
            if (hasExponent)
            {
                ch = _NextChar();
                if (!_IsDigit(ch))
                {
                    switch (ch)
                    {
                        case '+':
                        case '-':
                            if (!_IsDigit(_NextChar()))
                                return TemplateParserState.Error;
                            break;
                        default:
                            return TemplateParserState.Error;
                    }
                }

                for (ch = _NextChar(); _IsDigit(ch); ch = _NextChar())
                {
                }
            }

            // A letter, '_' or non-ASCII char right after the number turns the lexeme into a
            // NumberName; the upper bound keeps EndChar out.
            if (ch > 0x7F && ch < 0xFFFF || ch == '_' || ch >= 'a' && ch <= 'z' || ch >= 'A' && ch <= 'Z')
                return _NumberName();

            // Any other name char, such as '?', or a '$' directly after a number is an Error.
            if (_IsValidNameStartChar(ch) || ch == '$')
                return TemplateParserState.Error;

            _AddToken(TemplateTokenKind.Number, (int)kind);

            return TemplateParserState.TokenStart;
        }

        /// <summary>
        /// Matches TRUE or FALSE in any case at tokenStart, with subtype 1 for TRUE and 0 for
        /// FALSE. A word running on into a name char or '(' is a name read on from after the word,
        /// so TRUE( becomes the function name TRUE and trueValue one name. A mismatch leaves
        /// Position unmoved and passes the text to Name in R1C1 notation or to CellReference in A1,
        /// where T3 or F2 are cells.
        /// </summary>
        TemplateParserState _Logical()
        {
            char ch = char.ToLower(_CurrentChar());
            if (ch == 't')
            {
                // The remaining-length test ensures all four chars exist before they are compared.
                if (_GetRemainChars() >= 4 &&
                    char.ToLower(_PeekChar(1)) == 'r' &&
                    char.ToLower(_PeekChar(2)) == 'u' &&
                    char.ToLower(_PeekChar(3)) == 'e')
                {
                    _Skip(4);
                    ch = _CurrentChar();
                    if (_IsValidNameStartChar(ch) || ch == '(')
                    {
                        return TemplateParserState.Name;
                    }
                    _AddToken(TemplateTokenKind.Logical, 1);
                    return TemplateParserState.TokenStart;
                }
            }
            else
            {
                if (_GetRemainChars() >= 5 &&
                    char.ToLower(_PeekChar(1)) == 'a' &&
                    char.ToLower(_PeekChar(2)) == 'l' &&
                    char.ToLower(_PeekChar(3)) == 's' &&
                    char.ToLower(_PeekChar(4)) == 'e')
                {
                    _Skip(5);
                    ch = _CurrentChar();
                    if (_IsValidNameStartChar(ch) || ch == '(')
                    {
                        return TemplateParserState.Name;
                    }
                    _AddToken(TemplateTokenKind.Logical, 0);
                    return TemplateParserState.TokenStart;                }
            }
            if (context.IsR1C1)
                return TemplateParserState.Name;

            return TemplateParserState.CellReference;
        }

        /// <summary>
        /// Matches an error literal at the '#' at tokenStart, in any case: #NAME?, #NULL!, #NUM!,
        /// #N/A, #DIV/0!, #REF!, #VALUE!, #GETTING_DATA, #SPILL! and #CALC!, each giving an Error
        /// token with its own fixed subtype. Anything else, a lone '#' included, gives the Error
        /// state. Chars are read with _NextChar up to a branching point and the rest compared by
        /// peeking, so each _Skip equals the chars peeked plus one; the char after a matched
        /// literal is not examined.
        /// </summary>
        TemplateParserState _ErrorSymbol()
        {
            char ch = char.ToLower(_NextChar());
            if (ch == 'n')
            {
                ch = char.ToLower(_NextChar());
                if (ch == 'a')
                {
                    if (_GetRemainChars() >= 4 &&
                        char.ToLower(_PeekChar(1)) == 'm' &&
                        char.ToLower(_PeekChar(2)) == 'e' &&
                        _PeekChar(3) == '?')
                    {
                        _Skip(4);
                        _AddToken(TemplateTokenKind.Error, 5);
                        return TemplateParserState.TokenStart;
                    }
                }
                else if (ch == 'u')
                {
                    ch = char.ToLower(_NextChar());
                    if (ch == 'l')
                    {
                        if (_GetRemainChars() >= 3 &&
                            char.ToLower(_PeekChar(1)) == 'l' &&
                            char.ToLower(_PeekChar(2)) == '!')
                        {
                            _Skip(3);
                            _AddToken(TemplateTokenKind.Error, 1);
                            return TemplateParserState.TokenStart;
                        }
                    }
                    else if (ch == 'm')
                    {
                        if (char.ToLower(_PeekChar(1)) == '!')
                        {
                            _Skip(2);
                            _AddToken(TemplateTokenKind.Error, 6);
                            return TemplateParserState.TokenStart;
                        }
                    }
                }
                else if (ch == '/')
                {
                    if (char.ToLower(_PeekChar(1)) == 'a')
                    {
                        _Skip(2);
                        _AddToken(TemplateTokenKind.Error, 7);
                        return TemplateParserState.TokenStart;
                    }
                }
            }
            else if (ch == 'd')
            {
                if (_GetRemainChars() >= 6 &&
                    char.ToLower(_PeekChar(1)) == 'i' &&
                    char.ToLower(_PeekChar(2)) == 'v' &&
                    _PeekChar(3) == '/' &&
                    _PeekChar(4) == '0' &&
                    _PeekChar(5) == '!')
                {
                    _Skip(6);
                    _AddToken(TemplateTokenKind.Error, 2);
                    return TemplateParserState.TokenStart;
                }
            }
            else if (ch == 'r')
            {
                if (_GetRemainChars() >= 4 &&
                    char.ToLower(_PeekChar(1)) == 'e' &&
                    char.ToLower(_PeekChar(2)) == 'f' &&
                    char.ToLower(_PeekChar(3)) == '!')
                {
                    _Skip(4);
                    _AddToken(TemplateTokenKind.Error, 4);
                    return TemplateParserState.TokenStart;
                }
            }
            else if (ch == 'v')
            {
                if (_GetRemainChars() >= 6 &&
                    char.ToLower(_PeekChar(1)) == 'a' &&
                    char.ToLower(_PeekChar(2)) == 'l' &&
                    char.ToLower(_PeekChar(3)) == 'u' &&
                    char.ToLower(_PeekChar(4)) == 'e' &&
                    _PeekChar(5) == '!')
                {
                    _Skip(6);
                    _AddToken(TemplateTokenKind.Error, 3);
                    return TemplateParserState.TokenStart;
                }
            }
            else if (ch == 'g')
            {
                // Here the whole word, current char included, is compared at once, so exactly
                // twelve chars are skipped.
                if (_GetRemainChars() >= 12 &&
                    string.Equals(new string(chars, Position, 12), "getting_data", StringComparison.OrdinalIgnoreCase))
                {
                    _Skip(12);
                    _AddToken(TemplateTokenKind.Error, 8);
                    return TemplateParserState.TokenStart;
                }
            }
            else if (ch == 's')
            {
                if (_GetRemainChars() >= 6 &&
                    char.ToLower(_PeekChar(1)) == 'p' &&
                    char.ToLower(_PeekChar(2)) == 'i' &&
                    char.ToLower(_PeekChar(3)) == 'l' &&
                    char.ToLower(_PeekChar(4)) == 'l' &&
                    char.ToLower(_PeekChar(5)) == '!')
                {
                    _Skip(6);
                    _AddToken(TemplateTokenKind.Error, 9);
                    return TemplateParserState.TokenStart;
                }
            }
            else if (ch == 'c')
            {
                if (_GetRemainChars() >= 5 &&
                    char.ToLower(_PeekChar(1)) == 'a' &&
                    char.ToLower(_PeekChar(2)) == 'l' &&
                    char.ToLower(_PeekChar(3)) == 'c' &&
                    char.ToLower(_PeekChar(4)) == '!')
                {
                    _Skip(5);
                    _AddToken(TemplateTokenKind.Error, 10);
                    return TemplateParserState.TokenStart;
                }
            }

            return TemplateParserState.Error;
        }

        /// <summary>
        /// Reads a double-quoted string from the quote at tokenStart and emits it, both quotes
        /// included, as one Text token. A doubled quote or a quote after a backslash does not end
        /// it, so "a""b" and "a\"b" are each one token. A missing closing quote is an Error.
        /// </summary>
        TemplateParserState _String()
        {
            for (;;)
            {
                char ch = _NextChar();
                // The scan stops on a quote or at the last char; if that last char is not a quote
                // the string is unterminated.
                while ((ch != '"') && (this.Position < (this.chars.Length - 1)))
                    ch = _NextChar();
                if (ch != '"')
                    return TemplateParserState.Error;
                // A backslash before the quote escapes it, so scanning goes on for the real end.
                if ((this.Position > this.tokenStart) && (this.chars[this.Position - 1] == '\\'))
                    continue;
                // Look past the closing quote: a second quote is an escaped quote and scanning
                // goes on; any other char ends the string with Position already on it.
                ch = _NextChar();
                if (ch != '"')
                    break;
            }

            _AddToken(TemplateTokenKind.Text, 0);
            return TemplateParserState.TokenStart;
        }

        /// <summary>
        /// Reads a single-quoted name, where a doubled quote stands for one quote inside it and a
        /// backslash has no special meaning. A '!' right after the closing quote is taken into the
        /// token and gives subtype 2, the value IsSheetName tests; otherwise the subtype is 3, the
        /// value IsQuotedName tests. A missing closing quote is an Error.
        /// </summary>
        TemplateParserState _StringName()
        {
            char ch;
            do
            {
                ch = _NextChar();
                while ((ch != '\'') && (this.Position < (this.chars.Length - 1)))
                    ch = _NextChar();
                if (ch != '\'')
                    return TemplateParserState.Error;
                ch = _NextChar();
            } while (ch == '\'');

            if (ch == '!')
            {
                _Skip(1);
                _AddToken(TemplateTokenKind.Name, 2);
            }
            else
            {
                _AddToken(TemplateTokenKind.Name, 3);
            }

            return TemplateParserState.TokenStart;
        }

        /// <summary>
        /// Adds a token over an explicit span instead of tokenStart to Position; like the other
        /// overload it stores nothing in ToR1C1 mode.
        /// </summary>
        void _AddToken(int sPos, int ePos, TemplateTokenKind type, int subtype = 0)
        {
            if (mode == TokenConversionMode.ToToken)
                tokens.Add(new FormulaToken(type, subtype, sPos, ePos - sPos));
        }

        /// <summary>
        /// Adds a token spanning tokenStart up to Position, so callers must move Position past the
        /// lexeme first. In ToR1C1 mode only references matter, so nothing is stored.
        /// </summary>
        void _AddToken(TemplateTokenKind type, int subtype = 0)
        {
            if (mode == TokenConversionMode.ToToken)
                tokens.Add(new FormulaToken(type, subtype, this.tokenStart, this.Position - this.tokenStart));
        }

        /// <summary>
        /// In ToToken mode stores the reference with row as FirstIndex and column as SecondIndex.
        /// In ToR1C1 mode it instead copies the source text between the previous reference and this
        /// one, appends the reference as rebuilt by CellReference.ToA1Reference, and moves
        /// copiedPosition past it.
        /// </summary>
        void _AddRefToken(TemplateTokenKind type, int subtype, int row, int column)
        {
            if (mode == TokenConversionMode.ToToken)
            {
                tokens.Add(new FormulaToken(type, subtype, this.tokenStart, Position - tokenStart, row, column));
                return;
            }

            if (type == TemplateTokenKind.Reference)
            {
                CellReference cellRef;
                cellRef = new CellReference()
                {
                    Flags = (ReferenceFlags)subtype,
                };
                // For ranges the two values are first and last index: rows when the Row flag is
                // set, columns otherwise, matching how _GetR1C1Index and _R1C1Ref fill them.
                if (cellRef.IsRange)
                {
                    if ((cellRef.Flags & ReferenceFlags.Row) == ReferenceFlags.Row)
                    {
                        cellRef.Row = row;
                        cellRef.LastRow = column;
                    }
                    else
                    {
                        cellRef.Column = row;
                        cellRef.LastColumn = column;
                    }
                }
                else
                {
                    cellRef.Row = row;
                    cellRef.Column = column;
                }

                if (tokenStart > copiedPosition)
                {
                    for (int i = copiedPosition; i < tokenStart; i++)
                    {
                        r1c1Chars.Add(chars[i]);
                    }
                }
                r1c1Chars.AddRange(cellRef.ToA1Reference(null, null).ToCharArray());
                // Everything up to Position is now written out; TokenizeToR1C1 copies whatever
                // follows the last reference.
                copiedPosition = Position;
            }
        }

        /// <summary>
        /// Advances one char and returns it, or clamps Position to chars.Length and returns
        /// EndChar, so repeated calls at the end keep returning EndChar and this method never moves
        /// Position past the end.
        /// </summary>
        char _NextChar()
        {
            Position++;
            if (Position >= chars.Length)
            {
                Position = chars.Length;
                return EndChar;
            }
            return chars[Position];
        }

        /// <summary>
        /// Advances from the current char until it reaches ch, returning true with Position on it,
        /// or false at the end of text.
        /// </summary>
        bool _FindChar(char ch)
        {
            char nextChar = _CurrentChar();
            while ((nextChar != ch) && (nextChar != UInt16.MaxValue))
                nextChar = _NextChar();
            if (nextChar == ch)
                return true;
            return false;
        }

        /// <summary>
        /// Skips spaces only, not tabs or line breaks, from the current char, and returns true when
        /// the first other char is neither ch nor the end; it returns false when that char is ch or
        /// the text has ended. Position is left on that char.
        /// </summary>
        bool _FindNonSpaceChar(char ch)
        {
            char nextChar = _CurrentChar();
            while ((nextChar != ch) && (nextChar != UInt16.MaxValue))
            {
                if (nextChar == ' ')
                    nextChar = _NextChar();
                else
                    break;
            }
            if (nextChar == ch || nextChar == UInt16.MaxValue)
                return false;
            return true;
        }

        /// <summary>
        /// Moves Position by value with no bounds check; callers peek first or, as with _Skip(-1),
        /// step back over a char already read.
        /// </summary>
        void _Skip(int value = 1)
        {
            Position += value;
        }

        /// <summary>
        /// Reads without moving; EndChar when Position is at or beyond the end.
        /// </summary>
        char _CurrentChar()
        {
            if (Position >= chars.Length)
                return EndChar;
            return chars[Position];
        }

        /// <summary>
        /// Looks step chars ahead or back without moving; EndChar outside the array on either side.
        /// </summary>
        char _PeekChar(int step)
        {
            int nextPtr = Position + step;
            if (nextPtr < 0 || nextPtr >= chars.Length)
                return EndChar;
            return chars[nextPtr];
        }

        /// <summary>
        /// Chars left, counting the current one; zero or less at the end.
        /// </summary>
        int _GetRemainChars()
        {
            return (chars.Length - Position);
        }

        /// <summary>
        /// ASCII letters only; non-ASCII letters reach names through _IsValidNameStartChar instead.
        /// </summary>
        static bool _IsAlphabet(char ch)
        {
            return ((ch >= 'A') && (ch <= 'Z') || (ch >= 'a') && (ch <= 'z'));
        }

        static bool _IsDigit(char ch)
        {
            return ((ch >= '0') && (ch <= '9'));
        }

        /// <summary>
        /// With valid set, accepts only ASCII letters, '_' and chars above 0x7F, EndChar included,
        /// so callers test for the end first as _Start does. Without it, accepts any char outside
        /// NameTerminators, which admits digits, '?', '\' and other punctuation as name chars.
        /// </summary>
        bool _IsValidNameStartChar(char ch, bool valid = false)
        {
            if (valid)
            {
                if (ch > 0x7f || ch == '_' || ((ch >= 'a') && (ch <= 'z')) || ((ch >= 'A') && (ch <= 'Z')))
                    return true;
                return false;
            }
            else
            {
                return !NameTerminators.Contains(ch);
            }
        }

        /// <summary>
        /// Chars that end a name: operators, separators, quotes, brackets, '#', '!', '$', '@' and
        /// blanks, plus EndChar so every scan stops at the end of text.
        /// </summary>
        static readonly HashSet<char> NameTerminators = new HashSet<char>(
            "+-*/%^&=><.:,;#!$@|`~()[]{}\'\"\r\n\t".ToCharArray())
            {
                ' ', EndChar
            };

        /// <summary>
        /// True for the four arithmetic operator chars.
        /// </summary>
        static bool _IsOp(char ch)
        {
            return ch == '+' || ch == '-' || ch == '*' || ch == '/';
        }

        /// <summary>
        /// Blanks skipped between tokens; they never become tokens.
        /// </summary>
        static bool _IsBlankChar(char ch)
        {
            return ch == ' ' || ch == '\r' || ch == '\n' || ch == '\t';
        }
        #endregion
    }

    /// <summary>
    /// One lexeme: its kind, a kind-specific subtype, its span in the source chars from Start up to
    /// but not including End, and for references two indexes.
    /// </summary>
    internal class FormulaToken
    {
        #region -- ctor --

        /// <summary>
        /// The end index is stored rather than the length; Length is derived from the two.
        /// </summary>
        public FormulaToken(TemplateTokenKind type, int subtype, int start, int length)
        {
            this.Type = type;
            this.Subtype = subtype;
            this.Start = start;
            this.End = start + length;
        }

        /// <summary>
        /// Reference tokens pass their two indexes here: row and column for a cell, first and last
        /// index for a row or column range.
        /// </summary>
        public FormulaToken(TemplateTokenKind type, int subtype, int start, int length, int firstIndex, int secondIndex)
            : this(type, subtype, start, length)
        {
            this.FirstIndex = firstIndex;
            this.SecondIndex = secondIndex;
        }

        #endregion

        #region -- data properties & methods --

        public TemplateTokenKind Type;

        /// <summary>
        /// Meaning depends on Type: an operator number, an error literal number, 1 for TRUE and 0
        /// for FALSE, a number kind, the ReferenceFlags bits of a Reference, or a name context for
        /// a Name.
        /// </summary>
        public int Subtype;

        public int Start;
        public int End;

        /// <summary>
        /// Left at zero for tokens created without indexes.
        /// </summary>
        public int FirstIndex;
        public int SecondIndex;

        public int Length { get { return this.End - this.Start; } }


        /// <summary>
        /// Tests the numeric value of Type, so it depends on the order of TemplateTokenKind;
        /// reordering that enum changes which kinds count.
        /// </summary>
        public bool IsBinaryOperator { get { return (int)Type >= 1 && (int)Type <= 7; } }
        public bool IsReference { get { return Type == TemplateTokenKind.Reference; } }

        public bool IsName { get { return Type == TemplateTokenKind.Name; } }
        /// <summary>
        /// Subtype 2 is what _Number and _StringName write for a name followed by '!'.
        /// </summary>
        public bool IsSheetName { get { return Type == TemplateTokenKind.Name && Subtype == 2; } }
        /// <summary>
        /// Subtype 3 is what _StringName writes for a quoted name with no '!' after it.
        /// </summary>
        public bool IsQuotedName { get { return Type == TemplateTokenKind.Name && Subtype == 3; } }

        /// <summary>
        /// Like IsBinaryOperator, a numeric range over TemplateTokenKind values, here 9 through 25.
        /// </summary>
        public bool IsOperatorToken { get { return (int)Type >= 9 && (int)Type <= 25; } }
        /// <summary>
        /// True for every kind in the operator range except Per.
        /// </summary>
        public bool IsNonPercentOperator
        {
            get
            {
                if (IsOperatorToken && Type != TemplateTokenKind.Per)
                    return true;
                return false;
            }
        }
        public bool IsPlusOrMinus { get { return Type == TemplateTokenKind.Add || Type == TemplateTokenKind.Sub; } }
        /// <summary>
        /// Numbers rise from Concat at 1 to Range at 8; the comparison operators share 0 with every
        /// kind that is not an operator.
        /// </summary>
        public int Precedence
        {
            get
            {
                // Excel formula operator precedence 
                switch (Type)
                {
                    case TemplateTokenKind.Concat:
                        return 1;
                    case TemplateTokenKind.Add:
                    case TemplateTokenKind.Sub:
                        return 2;
                    case TemplateTokenKind.Mul:
                    case TemplateTokenKind.Div:
                        return 3;
                    case TemplateTokenKind.Exp:
                        return 4;
                    case TemplateTokenKind.Per:
                        return 5;
                    case TemplateTokenKind.Union:
                        return 6;
                    case TemplateTokenKind.Intersect:
                        return 7;
                    case TemplateTokenKind.Range:
                        return 8;
                    case TemplateTokenKind.EqualTo:
                    case TemplateTokenKind.NotEqualTo:
                    case TemplateTokenKind.LessThan:
                    case TemplateTokenKind.LessThanOrEqualTo:
                    case TemplateTokenKind.GreaterThan:
                    case TemplateTokenKind.GreaterThanOrEqualto:
                        return 0;
                    default:
                        return 0;
                }
            }
        }

        /// <summary>
        /// Same test as IsPlusOrMinus.
        /// </summary>
        public bool IsSumOperator { get { return Type == TemplateTokenKind.Add || Type == TemplateTokenKind.Sub; } }

        public bool IsPercent { get { return Type == TemplateTokenKind.Per; } }

        #endregion
    }
}
