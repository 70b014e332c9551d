/*
 * Splits an Excel-style formula, held as a char array, into typed tokens that carry a start offset
 * and length. It can instead rewrite the formula, replacing each cell reference it recognizes with
 * the text CellReference.ToA1Reference produces. Both public entry points reset the shared cursor
 * state and call Run, a state machine. In it, ReadTokenStart emits punctuation and operator tokens
 * itself and hands longer tokens to a Read method, which returns the next state: TokenStart to
 * continue, End to finish or Error to fail. The fields formula, position and tokenStart are shared
 * by every reader, and the notation field decides whether the Add helpers record tokens or write
 * rewritten text. FormulaOptions2 supplies the reference style, the separators, the localized name
 * rules and the base cell used for relative offsets.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Every call keeps its state in instance fields, so each call to Tokenize or TranslateToR1C1
    /// overwrites what the previous call left behind.
    /// </summary>
    internal class FormulaTokenizer
    {
        /// <summary>
        /// Returns the tokenizer's own tokens list, not a copy, so the next Tokenize call on this
        /// instance clears what the caller is holding. Returns null when any reader ends in Error.
        /// copiedUpTo is not reset here because only translate notation reads it.
        /// </summary>
        public IList<FormulaToken> Tokenize(char[] formula, FormulaOptions2 options)
        {
            this.formula = formula;
            this.options = options;
            this.position = 0;
            this.tokens.Clear();
            if (Run(FormulaNotation.ToToken))
            {
                return this.tokens;
            }
            return null;
        }

        /// <summary>
        /// Rewrites the formula by copying it into output piece by piece. AddReference copies the
        /// text in front of each recognized reference and then appends that reference's rewritten
        /// text, so after Run only the tail is missing.
        /// </summary>
        public IList<char> TranslateToR1C1(char[] formula, FormulaOptions2 options)
        {
            this.formula = formula;
            this.options = options;
            // copiedUpTo marks how much of formula has already been written to output; starting at
            // 0 makes the text before the first reference get copied.
            this.copiedUpTo = 0;

            this.position = 0;
            this.output.Clear();
            if (Run(FormulaNotation.ToR1C1))
            {
                // Copies the text after the last reference, or the whole formula when none was
                // found. For "SUM(A1)+1", "SUM(" was copied before A1 and ")+1" is copied here.
                if (this.copiedUpTo < this.formula.Length)
                {
                    for (int i = this.copiedUpTo; i < this.formula.Length; i++)
                    {
                        this.output.Add(this.formula[i]);
                    }
                }
                return this.output;
            }
            return null;
        }

        /// <summary>
        /// Each Read method consumes characters, may add tokens and returns the kind to read next.
        /// TokenKind.End, which ReadTokenStart returns at end of input, is the only way to return
        /// true. Error and any kind without a case fall to default and return false, and the public
        /// methods then return null.
        /// </summary>
        private bool Run(FormulaNotation notation)
        {
            this.notation = notation;
            TokenKind state = TokenKind.TokenStart;
            while (true)
            {
                switch (state)
                {
                    case TokenKind.End:
                        return true;
                    case TokenKind.TokenStart:
                        state = this.ReadTokenStart();
                        continue;
                    // IsAbsolute selects R1C1 syntax for references and A1 otherwise.
                    // ReadA1Reference may still pass some letter runs that start with R or C on to
                    // ReadR1C1Reference.
                    case TokenKind.CellReference:
                        if (this.options.IsAbsolute)
                        {
                            state = this.ReadR1C1Reference();
                            continue;
                        }
                        state = this.ReadA1Reference();
                        continue;
                    case TokenKind.Name:
                        state = this.ReadName();
                        continue;
                    case TokenKind.Number:
                        state = this.ReadNumber();
                        continue;
                    case TokenKind.Logical:
                        state = this.ReadLogical();
                        continue;
                    case TokenKind.ErrorSymbol:
                        state = this.ReadError();
                        continue;
                    case TokenKind.String:
                        state = this.ReadString();
                        continue;
                    case TokenKind.StringName:
                        state = this.ReadQuotedName();
                        continue;
                    case TokenKind.WorkbookIndex:
                        state = this.ReadWorkbookIndex();
                        continue;
                    case TokenKind.TableItem:
                        state = this.ReadTableItem();
                        continue;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Loops over characters that make complete tokens on their own, such as brackets,
        /// separators, operators, '@' and '!', and emits them directly. It returns a state as soon
        /// as it sees the start of a longer token. tokenStart is reset at the top of each pass, so
        /// each token emitted here spans from that point to the advanced position.
        /// </summary>
        private TokenKind ReadTokenStart()
        {
            char ch;
            while (true)
            {
                this.tokenStart = this.position;
                ch = this.Current();
                // A leading digit always goes to the number reader, which also recognizes row
                // ranges such as 1:3 when in A1 mode.
                if (IsDigit(ch))
                {
                    return TokenKind.Number;
                }
                // In R1C1 mode only R and C can start a reference, T and F may begin TRUE or
                // FALSE, and other letters start names.
                if (this.options.IsAbsolute)
                {
                    if (IsLetter(ch))
                    {
                        switch (ch)
                        {
                            case 'C':
                            case 'c':
                            case 'R':
                            case 'r':
                                return TokenKind.CellReference;
                            case 't':
                            case 'T':
                            case 'f':
                            case 'F':
                                return TokenKind.Logical;
                            default:
                                return TokenKind.Name;
                        }
                    }
                }
                else if (IsLetter(ch) || ch == '$')
                {
                    switch (ch)
                    {
                        case 't':
                        case 'T':
                        case 'f':
                        case 'F':
                            return TokenKind.Logical;
                        default:
                            return TokenKind.CellReference;
                    }
                }
                // ReadNumber treats options.ArgSeparator as the mark before fraction digits, so a
                // number written as the separator followed by digits starts here.
                if (ch == this.options.ArgSeparator)
                {
                    return TokenKind.Number;
                }
                // The array row separator is recorded as a Comma token.
                if (ch == this.options.ArrayRowSeparator)
                {
                    this.Advance(1);
                    this.AddToken(FormulaTokenType2.Comma, 0);
                    continue;
                }
                // TryReadOperator emits the token and advances when it matches, so the loop simply
                // restarts.
                if (!this.TryReadOperator(ch))
                {
                    if (ch == '(')
                    {
                        this.Advance(1);
                        this.AddToken(FormulaTokenType2.LeftParenthesis, 0);
                        continue;
                    }
                    if (ch == ')')
                    {
                        this.Advance(1);
                        this.AddToken(FormulaTokenType2.RightParenthesis, 0);
                        continue;
                    }
                    if (ch == '"')
                    {
                        return TokenKind.String;
                    }
                    if (ch == '\'')
                    {
                        return TokenKind.StringName;
                    }
                    if (ch == '_')
                    {
                        return TokenKind.Name;
                    }
                    if (ch == ';')
                    {
                        this.Advance(1);
                        this.AddToken(FormulaTokenType2.Semicolon, 0);
                        continue;
                    }
                    if (ch == '{')
                    {
                        this.Advance(1);
                        this.AddToken(FormulaTokenType2.LeftBrace, 0);
                        continue;
                    }
                    if (ch == '}')
                    {
                        this.Advance(1);
                        this.AddToken(FormulaTokenType2.RightBrace, 0);
                        continue;
                    }
                    if (ch == '[')
                    {
                        return TokenKind.WorkbookIndex;
                    }
                    if (ch == ']')
                    {
                        this.Advance(1);
                        this.AddToken(FormulaTokenType2.RightBracket, 0);
                        continue;
                    }
                    // Whitespace produces no token: Next runs to the first non-whitespace
                    // character, and the next pass resets tokenStart there.
                    if (IsWhitespace(ch))
                    {
                        do
                        {
                        }
                        while (IsWhitespace(this.Next()));
                        continue;
                    }
                    if (ch == '#')
                    {
                        return TokenKind.ErrorSymbol;
                    }
                    if (ch == '@')
                    {
                        this.Advance(1);
                        this.AddToken(FormulaTokenType2.Single, 0);
                        continue;
                    }
                    // A bare '!' becomes a Name token with subtype 2, the same subtype
                    // ReadQuotedName and ReadNumber give text that ends in '!'.
                    if (ch == '!')
                    {
                        this.Advance(1);
                        this.AddToken(FormulaTokenType2.Name, 2);
                        continue;
                    }
                    // This break leaves the while loop, since the switches above always return; it
                    // is reached only for characters no earlier test matched.
                    break;
                }
            }
            // Current returns U+FFFF past the end, which finishes the run. By this point the only
            // characters left that can start a name are those above U+007F.
            if (ch == '\uFFFF')
            {
                return TokenKind.End;
            }
            if (this.IsNameChar(ch, true))
            {
                return TokenKind.Name;
            }
            return TokenKind.Error;
        }
        
        /// <summary>
        /// Matches the one-character operators and the comparisons &lt;&gt;, &lt;= and &gt;=. The
        /// second character is checked with Peek, so a lone &lt; or &gt; still becomes LessThan or
        /// GreaterThan. Returns false without moving for any other character.
        /// </summary>
        private bool TryReadOperator(char next)
        {
            if (next == ':')
            {
                this.Advance(1);
                this.AddToken(FormulaTokenType2.Range, 8);
                return true;
            }
            if (next == '+')
            {
                this.Advance(1);
                this.AddToken(FormulaTokenType2.Add, 1);
                return true;
            }
            if (next == '-')
            {
                this.Advance(1);
                this.AddToken(FormulaTokenType2.Sub, 2);
                return true;
            }
            if (next == '*')
            {
                this.Advance(1);
                this.AddToken(FormulaTokenType2.Mul, 3);
                return true;
            }
            if (next == '/')
            {
                this.Advance(1);
                this.AddToken(FormulaTokenType2.Div, 4);
                return true;
            }
            if (next == '^')
            {
                this.Advance(1);
                this.AddToken(FormulaTokenType2.Exp, 5);
                return true;
            }
            if (next == '%')
            {
                this.Advance(1);
                this.AddToken(FormulaTokenType2.Per, 6);
                return true;
            }
            if (next == '&')
            {
                this.Advance(1);
                this.AddToken(FormulaTokenType2.Concat, 7);
                return true;
            }
            if (next == '=')
            {
                this.Advance(1);
                this.AddToken(FormulaTokenType2.EqualTo, 13);
                return true;
            }
            if (next == '<')
            {
                if (this.Peek(1) == '>')
                {
                    this.Advance(2);
                    this.AddToken(FormulaTokenType2.NotEqualTo, 14);
                    return true;
                }
                if (this.Peek(1) == '=')
                {
                    this.Advance(2);
                    this.AddToken(FormulaTokenType2.LessThanOrEqualTo, 16);
                    return true;
                }
                this.Advance(1);
                this.AddToken(FormulaTokenType2.LessThan, 15);
                return true;
            }
            else
            {
                if (next != '>')
                {
                    return false;
                }
                if (this.Peek(1) == '=')
                {
                    this.Advance(2);
                    this.AddToken(FormulaTokenType2.GreaterThanOrEqualto, 18);
                    return true;
                }
                this.Advance(1);
                this.AddToken(FormulaTokenType2.GreaterThan, 17);
                return true;
            }
        }

        /// <summary>
        /// Converts the digits in chars[start, end), with an optional leading '-', to an int.
        /// Absolute R1C1 numbers are 1-based in the text and become 0-based through the final
        /// decrement, while relative offsets keep their value: "R5" gives 4 and "R[-2]" gives -2.
        /// chars[start] is read without a bounds check, so callers pass a non-empty span.
        /// </summary>
        private static int ParseInteger(char[] chars, int start, int end, bool isRelative)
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
                value = value * 10 + (int)(chars[i] - '0');
            }
            if (negative)
            {
                value = -value;
            }
            if (!isRelative)
            {
                value--;
            }
            return value;
        }
        
        
		/// <summary>
		/// Re-reads a span whose shape a reader has already checked. Each letter run becomes a
		/// 0-based column and each digit run a 0-based row; '$' and any other character, such as
		/// ':', are skipped. A single cell puts its row in first and its column in second, and a
		/// row or column range puts its two ends in first and second in order. Returns false when a
		/// column goes beyond XFD or a row is 0 or above 1048576.
		/// </summary>
		private bool TryParseA1Reference(ReferenceFlags flags, int start, int end, out int first, out int second)
		{
			first = 0;
			second = 0;
			bool isFirst = true;
			while (start < end)
			{
				char ch = this.formula[start];
				if (ch == '$')
				{
					start++;
					ch = this.formula[start];
				}
				if (char.IsLetter(ch))
				{
					bool isRelative = false;
					// The second part of a range uses the Last*IsRelative flag; single cells and
					// first parts use ColumnIsRelative.
					if ((flags & ReferenceFlags.Range) == ReferenceFlags.Range && !isFirst)
					{
						isRelative = ((flags & ReferenceFlags.LastColumnIsRelative) == ReferenceFlags.LastColumnIsRelative);
					}
					else
					{
						isRelative = ((flags & ReferenceFlags.ColumnIsRelative) == ReferenceFlags.ColumnIsRelative);
					}
					int column = 0;
					while (start < end)
					{
						ch = this.formula[start];
						int digit;
						if (ch >= 'a' && ch <= 'z')
						{
							digit = (int)(ch - 'a');
						}
						else
						{
							if (ch < 'A' || ch > 'Z')
							{
								break;
							}
							digit = (int)(ch - 'A');
						}
						// Letters count in bijective base 26. For "AB", A gives 1, then B gives
						// 1*26+2 = 28, and the decrement below makes column 27. "XFD" reaches
						// 16384 and becomes 16383, the last column that passes; "XFE" fails.
						column = column * 26 + digit + 1;
						start++;
					}
					column--;
					if (column >= 16384)
					{
						return false;
					}
					// A relative column is stored as an offset from the base cell: column C (2)
					// with options.Column 5 gives -3.
					if (isRelative)
					{
						column -= this.options.Column;
					}
					// Row and Column both set means a single cell, whose column always goes to
					// second whatever the order. isFirst only advances for ranges.
					if ((flags & (ReferenceFlags.Row | ReferenceFlags.Column)) == (ReferenceFlags.Row | ReferenceFlags.Column))
					{
						second = column;
					}
					else
					{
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
				}
				else if (char.IsNumber(ch))
				{
					bool isRelative = false;
					if ((flags & ReferenceFlags.Range) == ReferenceFlags.Range && !isFirst)
					{
						isRelative = ((flags & ReferenceFlags.LastRowIsRelative) == ReferenceFlags.LastRowIsRelative);
					}
					else
					{
						isRelative = ((flags & ReferenceFlags.RowIsRelative) == ReferenceFlags.RowIsRelative);
					}
					int row = 0;
					while (start < end)
					{
						ch = this.formula[start];
						if (ch < '0' || ch > '9')
						{
							break;
						}
						// Rows are decimal and 1-based: "10" becomes row 9, while "0" becomes -1
						// and is rejected.
						row = row * 10 + (int)(ch - '0');
						start++;
					}
					row--;
					if (row < 0 || row >= 1048576)
					{
						return false;
					}
					if (isRelative)
					{
						row -= this.options.Row;
					}
					// A single cell puts its row in first, matching AddReference, which reads
					// first as Row and second as Column.
					if ((flags & (ReferenceFlags.Row | ReferenceFlags.Column)) == (ReferenceFlags.Row | ReferenceFlags.Column))
					{
						first = row;
					}
					else
					{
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
				}
				else
				{
					start++;
				}
			}
			return true;
		}

        /// <summary>
        /// Checks the numbers parsed by ReadR1C1Reference against the sheet limits. A range is
        /// checked as two rows, or as two columns when Column is set, and a single cell as a row in
        /// first and a column in second. Each part is judged with its own relative flag.
        /// </summary>
        private static bool IsValidReference(ReferenceFlags flags, int first, int second)
        {
            if ((flags & ReferenceFlags.Range) == ReferenceFlags.Range)
            {
                if ((flags & ReferenceFlags.Column) == ReferenceFlags.Column)
                {
                    return FormulaTokenizer.IsInBounds(first, false, (flags & ReferenceFlags.ColumnIsRelative) == ReferenceFlags.ColumnIsRelative) && FormulaTokenizer.IsInBounds(second, false, (flags & ReferenceFlags.LastColumnIsRelative) == ReferenceFlags.LastColumnIsRelative);
                }
                return FormulaTokenizer.IsInBounds(first, true, (flags & ReferenceFlags.RowIsRelative) == ReferenceFlags.RowIsRelative) && FormulaTokenizer.IsInBounds(second, true, (flags & ReferenceFlags.LastRowIsRelative) == ReferenceFlags.LastRowIsRelative);
            }
            return FormulaTokenizer.IsInBounds(first, true, (flags & ReferenceFlags.RowIsRelative) == ReferenceFlags.RowIsRelative) && FormulaTokenizer.IsInBounds(second, false, (flags & ReferenceFlags.ColumnIsRelative) == ReferenceFlags.ColumnIsRelative);
        }

        /// <summary>
        /// Relative values are offsets and may be negative, so only their absolute value is
        /// compared: a row offset of -5 passes. An absolute row must lie in 0..1048575 and a column
        /// in 0..16383.
        /// </summary>
        private static bool IsInBounds(int value, bool isRow, bool isRelative)
        {
            if (isRelative)
            {
                value = Math.Abs(value);
            }
            if (isRow)
            {
                if (value < 0 || value >= 1048576)
                {
                    return false;
                }
            }
            else if (value < 0 || value >= 16384)
            {
                return false;
            }
            return true;
        }

		/// <summary>
		/// Scans one A1 reference starting at tokenStart. It recognizes cells (A1, $A1, A$1, $A$1),
		/// row ranges (1:3, $1:$3) and column ranges (A:C, $A:$C), and builds ReferenceFlags saying
		/// which parts form a range and which are relative. Only the shape is checked here;
		/// CompleteA1Reference parses the numbers and emits the token. Letter runs that cannot be
		/// references return Name, so ReadName finishes them with tokenStart kept, and some runs
		/// starting with R or C go to ReadR1C1Reference instead.
		/// </summary>
		private TokenKind ReadA1Reference()
		{
			bool lastIsAbsolute;
			ReferenceFlags flags;
			char c = this.Current();
			// A leading '$' makes the first part absolute, so the flags built in this branch leave
			// out the first part's relative bit.
			if (c == '$')
			{
				c = this.Next();
				// '$' followed by digits is an absolute row, and it forms a reference only as the
				// start of a row range.
				if (!FormulaTokenizer.IsLetter(c))
				{
					if (!FormulaTokenizer.IsDigit(c))
					{
						return TokenKind.Error;
					}
					do
					{
						c = this.Next();
					}
					while (FormulaTokenizer.IsDigit(c));
					if (c != ':')
					{
						return TokenKind.Number;
					}
					// The second row may carry its own '$', and only then is LastRowIsRelative
					// left out: "$1:3" gets it and "$1:$3" does not.
					lastIsAbsolute = false;
					c = this.Next();
					if (c == '$')
					{
						lastIsAbsolute = true;
						c = this.Next();
					}
					if (!FormulaTokenizer.IsDigit(c))
					{
						return TokenKind.Error;
					}
					do
					{
						c = this.Next();
					}
					while (FormulaTokenizer.IsDigit(c));
					flags = (ReferenceFlags.Row | ReferenceFlags.Range);
					if (!lastIsAbsolute)
					{
						flags |= ReferenceFlags.LastRowIsRelative;
					}
					return this.CompleteA1Reference(c, flags);
				}
				do
				{
					c = this.Next();
				}
				while (FormulaTokenizer.IsLetter(c));
				// $A1 has an absolute column and a relative row.
				if (FormulaTokenizer.IsDigit(c))
				{
					do
					{
						c = this.Next();
					}
					while (FormulaTokenizer.IsDigit(c));
					flags = (ReferenceFlags.Row | ReferenceFlags.Column | ReferenceFlags.RowIsRelative);
					return this.CompleteA1Reference(c, flags);
				}
				// $A$1 has both parts absolute, so neither relative flag is set.
				if (c == '$')
				{
					c = this.Next();
					if (!FormulaTokenizer.IsDigit(c))
					{
						return TokenKind.Error;
					}
					do
					{
						c = this.Next();
					}
					while (FormulaTokenizer.IsDigit(c));
					flags = (ReferenceFlags.Row | ReferenceFlags.Column);
					return this.CompleteA1Reference(c, flags);
				}
				// After '$' and letters, only a column range such as $A:C remains possible.
				if (c != ':')
				{
					return TokenKind.Error;
				}
				lastIsAbsolute = false;
				c = this.Next();
				if (c == '$')
				{
					lastIsAbsolute = true;
					c = this.Next();
				}
				int lastColumnStart = this.position;
				while (FormulaTokenizer.IsLetter(c))
				{
					c = this.Next();
				}
				// The second column must be one to three letters, the width of XFD. It must not
				// run on into a function call, a sheet prefix or a longer name.
				int lastColumnLength = this.position - lastColumnStart;
				if (lastColumnLength == 0 || lastColumnLength > 3)
				{
					return TokenKind.Error;
				}
				if (c == '(' || c == '!' || this.IsNameChar(c, false))
				{
					return TokenKind.Error;
				}
				flags = (ReferenceFlags.Column | ReferenceFlags.Range);
				if (!lastIsAbsolute)
				{
					flags |= ReferenceFlags.LastColumnIsRelative;
				}
				return this.CompleteA1Reference(c, flags);
			}
			// A start that is not a letter is read as a row range with a relative first row, such
			// as "1:$3". Without ':' the position steps back one character and the number reader
			// takes over.
			if (!FormulaTokenizer.IsLetter(c))
			{
				do
				{
					c = this.Next();
				}
				while (FormulaTokenizer.IsDigit(c));
				if (c != ':')
				{
					this.Advance(-1);
					return TokenKind.Number;
				}
				lastIsAbsolute = false;
				c = this.Next();
				if (c == '$')
				{
					lastIsAbsolute = true;
					c = this.Next();
				}
				if (!FormulaTokenizer.IsDigit(c))
				{
					return TokenKind.Error;
				}
				do
				{
					c = this.Next();
				}
				while (FormulaTokenizer.IsDigit(c));
				flags = (ReferenceFlags.Row | ReferenceFlags.RowIsRelative | ReferenceFlags.Range);
				if (!lastIsAbsolute)
				{
					flags |= ReferenceFlags.LastRowIsRelative;
				}
				return this.CompleteA1Reference(c, flags);
			}
			do
			{
				c = this.Next();
			}
			while (FormulaTokenizer.IsLetter(c));
			// More than three letters cannot be a column, so a run such as "SUMX" goes to
			// ReadName, which keeps tokenStart so the name covers the letters already read.
			if (this.position - this.tokenStart > 3)
			{
				return TokenKind.Name;
			}
			if (FormulaTokenizer.IsDigit(c))
			{
				do
				{
					c = this.Next();
				}
				while (FormulaTokenizer.IsDigit(c));
				// Letters and digits followed by '(', '!' or another name character form a name
				// such as "LOG10(" or "A1B", or a sheet prefix. The exception is an R run that
				// meets a C after its digits, as in "R1C", which is reread as R1C1.
				if (c == '(' || c == '!' || this.IsNameChar(c, false))
				{
					if (char.ToLower(c) == 'c' && char.ToLower(this.formula[this.tokenStart]) == 'r')
					{
						this.position = this.tokenStart;
						return this.ReadR1C1Reference();
					}
					return TokenKind.Name;
				}
				// Plain A1 has both parts relative.
				flags = (ReferenceFlags.Row | ReferenceFlags.Column | ReferenceFlags.RowIsRelative | ReferenceFlags.ColumnIsRelative);
				return this.CompleteA1Reference(c, flags);
			}
			if (c == '$')
			{
				c = this.Next();
				if (!FormulaTokenizer.IsDigit(c))
				{
					return TokenKind.Error;
				}
				do
				{
					c = this.Next();
				}
				while (FormulaTokenizer.IsDigit(c));
				// A$1 has a relative column and an absolute row.
				flags = (ReferenceFlags.Row | ReferenceFlags.Column | ReferenceFlags.ColumnIsRelative);
				return this.CompleteA1Reference(c, flags);
			}
			// Letters with nothing reference-like after them are a name, except that a run
			// starting with R or C goes to the R1C1 reader. A single R or C is left as a name when
			// an operator, ')', the array row separator or the end follows it. So "R" in "R+1"
			// stays a name, while "RC" or "R[1]" is reread.
			if (c != ':')
			{
				char first = char.ToLower(this.formula[this.tokenStart]);
				bool endsOperand = this.options.ArrayRowSeparator == c || c == ')' || c == '\uffff' || FormulaTokenizer.IsOperatorChar(c);
				int length = this.position - this.tokenStart;
				if ((first == 'r' || first == 'c') && (!endsOperand || length != 1))
				{
					this.position = this.tokenStart;
					return this.ReadR1C1Reference();
				}
				return TokenKind.Name;
			}
			// Letters followed by ':' form a column range like A:C. If the part after ':' is not
			// one to three letters ending cleanly, position goes back to the ':' so only the
			// letters before it become a name.
			int rangeStart = this.position;
			c = this.Next();
			lastIsAbsolute = false;
			if (c == '$')
			{
				lastIsAbsolute = true;
				c = this.Next();
			}
			int columnStart = this.position;
			while (FormulaTokenizer.IsLetter(c))
			{
				c = this.Next();
			}
			int columnLength = this.position - columnStart;
			if (columnLength == 0 || columnLength > 3)
			{
				this.position = rangeStart;
				return TokenKind.Name;
			}
			if (c == '(' || c == '!' || this.IsNameChar(c, false))
			{
				this.position = rangeStart;
				return TokenKind.Name;
			}
			flags = (ReferenceFlags.Column | ReferenceFlags.ColumnIsRelative | ReferenceFlags.Range);
			if (!lastIsAbsolute)
			{
				flags |= ReferenceFlags.LastColumnIsRelative;
			}
			return this.CompleteA1Reference(c, flags);
		}

		/// <summary>
		/// Finishes a reference whose shape ReadA1Reference accepted; it must not run straight into
		/// a name character or '$'. With options.IsRelative, flags are reduced to Row, Column,
		/// Range and Error before parsing. When parsing fails on an out-of-range number, relative
		/// column ranges and fully relative cells fall back to names, and other shapes fail with
		/// Error. For example, "XFE1" becomes a name when IsRelative is off.
		/// </summary>
		private TokenKind CompleteA1Reference(char c, ReferenceFlags flags)
		{
			if (this.IsNameChar(c, false) || c == '$')
			{
				return TokenKind.Error;
			}
			if (this.options.IsRelative)
			{
				flags &= (ReferenceFlags.Row | ReferenceFlags.Column | ReferenceFlags.Range | ReferenceFlags.Error);
			}
			int first = 0;
			int second = 0;
			if (!this.TryParseA1Reference(flags, this.tokenStart, this.position, out first, out second))
			{
				if ((flags & ReferenceFlags.Range) == ReferenceFlags.Range)
				{
					if ((flags & ReferenceFlags.Column) != ReferenceFlags.Column)
					{
						return TokenKind.Error;
					}
					if ((flags & ReferenceFlags.ColumnIsRelative) != ReferenceFlags.ColumnIsRelative)
					{
						return TokenKind.Error;
					}
					// A column range rewinds to tokenStart so its text is reread as a name. The
					// cell case below leaves position after the text and lets ReadName finish from
					// there.
					this.position = this.tokenStart;
					return TokenKind.Name;
				}
				else
				{
					if ((flags & (ReferenceFlags.RowIsRelative | ReferenceFlags.ColumnIsRelative)) != (ReferenceFlags.RowIsRelative | ReferenceFlags.ColumnIsRelative))
					{
						return TokenKind.Error;
					}
					return TokenKind.Name;
				}
			}
			else
			{
				// The flags travel as the token subtype, and AddReference casts them back in
				// translate notation.
				this.AddReference(FormulaTokenType2.Reference, (byte)flags, first, second);
				return TokenKind.TokenStart;
			}
		}

		/// <summary>
		/// Reads one R1C1 reference of up to two parts: a cell such as R2C3 or R[-1]C, or a row or
		/// column range such as R1:R3 or C[2]:C4. Each part is a letter followed by an absolute
		/// number, a bracketed signed offset, or nothing, which means an offset of 0. A cell puts
		/// its row in first and its column in second; a range puts its two ends in first and
		/// second. Any letter other than R at the start of a part is treated as a column.
		/// </summary>
		private TokenKind ReadR1C1Reference()
		{
			ReferenceFlags flags = ReferenceFlags.Empty;
			bool isFirst = true;
			bool hasBracket = false;
			int first = 0;
			int second = 0;
			bool isRelative = false;
			bool singlePart = false;
			char c;
			while (true)
			{
				isRelative = false;
				bool isRow = false;
				c = this.Current();
				if (c == 'R' || c == 'r')
				{
					isRow = true;
				}
				c = this.Next();
				bool hasNumber = true;
				if (c == '[')
				{
					hasBracket = true;
					isRelative = true;
					c = this.Next();
					// A bracket must hold digits, optionally after '-', as in R[-3]; R[] or R[x]
					// fails with Error.
					if (!FormulaTokenizer.IsDigit(c) && (c != '-' || !FormulaTokenizer.IsDigit(this.Peek(1))))
					{
						return TokenKind.Error;
					}
				}
				else if (!FormulaTokenizer.IsDigit(c))
				{
					// A bare R or C is offset 0 from the base cell, so first or second keeps its
					// initial 0.
					isRelative = true;
					hasNumber = false;
				}
				if (hasNumber)
				{
					int numberStart = this.position;
					do
					{
						c = this.Next();
					}
					while (FormulaTokenizer.IsDigit(c));
					if (isFirst)
					{
						// Absolute numbers are 1-based in the text and stored 0-based: R5 gives 4,
						// while R[5] gives 5.
						first = FormulaTokenizer.ParseInteger(this.formula, numberStart, this.position, isRelative);
					}
					else
					{
						second = FormulaTokenizer.ParseInteger(this.formula, numberStart, this.position, isRelative);
					}
					if (isRelative)
					{
						// A bracketed offset must close with ']', which is consumed here.
						if (c != ']')
						{
							return TokenKind.Error;
						}
						c = this.Next();
					}
				}
				if (isRow)
				{
					flags |= ReferenceFlags.Row;
					if (isRelative)
					{
						// The second part of a range sets the Last*IsRelative bit instead, so
						// "R1:R[2]" gets LastRowIsRelative only.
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
				// At most two parts are read; after the second the loop always ends.
				if (!isFirst)
				{
					break;
				}
				isFirst = false;
				// A row part directly followed by C continues as the column part of a cell.
				if ((c == 'C' || c == 'c') && isRow)
				{
					continue;
				}
				// ':' starts a range only when the next part has the same kind as this one;
				// otherwise, as in R1:C1, the reference stops before the ':'.
				if (c == ':')
				{
					char following = this.Peek(1);
					bool sameKind = isRow ? (following == 'R' || following == 'r') : (following == 'C' || following == 'c');
					if (sameKind)
					{
						flags |= ReferenceFlags.Range;
						this.Advance(1);
						continue;
					}
				}
				singlePart = true;
				break;
			}
			// A lone row or column such as R2 or C[1] becomes a range of itself. R2 gives
			// Row|Range with first = second = 1, and a relative part also gets its Last*IsRelative
			// bit. When a name character follows, as after the R of "RATE" in R1C1 mode, no range
			// is formed.
			if (singlePart && !this.IsNameChar(c, false))
			{
				flags |= ReferenceFlags.Range;
				second = first;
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
			// Text that runs on into a name or a sheet prefix, or numbers out of bounds, do not
			// form a reference. A range rewinds to tokenStart so ReadName rereads all of it, and a
			// bracketed non-range fails. Other cases become a name that ReadName extends from the
			// current position, as with "RATE".
			if (c == '!' || this.IsNameChar(c, false) || !FormulaTokenizer.IsValidReference(flags, first, second))
			{
				if ((flags & ReferenceFlags.Range) == ReferenceFlags.Range)
				{
					this.position = this.tokenStart;
					return TokenKind.Name;
				}
				if (hasBracket)
				{
					return TokenKind.Error;
				}
				return TokenKind.Name;
			}
			else
			{
				// A well-formed R1C1 reference is accepted only in R1C1 mode. When ReadA1Reference
				// delegated here in A1 mode, the run ends with Error.
				if (!this.options.IsAbsolute)
				{
					return TokenKind.Error;
				}
				this.AddReference(FormulaTokenType2.Reference, (byte)flags, first, second);
				return TokenKind.TokenStart;
			}
		}

		/// <summary>
		/// Extends a name from the current position while keeping tokenStart, so it also finishes
		/// names that other readers began. In localized mode a character that follows a backslash
		/// is taken even if it is a delimiter. A following '(' marks a function name and leaves the
		/// '(' for the next token. A following '!' marks a sheet name and is included in the token,
		/// but the run fails if the name contains '?'.
		/// </summary>
		private TokenKind ReadName()
		{
			NameScope type = NameScope.General;
			char c = this.Current();
			while (this.IsNameChar(c, false) || (c != EndOfInput && this.options.IsLocalized && this.formula[this.position - 1] == '\\'))
			{
				c = this.Next();
			}
			if (c == '(')
			{
				type = NameScope.Function;
			}
			else if (c == '!')
			{
				for (int i = this.tokenStart; i < this.position; i++)
				{
					if (this.formula[i] == '?')
					{
						return TokenKind.Error;
					}
				}
				type = NameScope.Sheet;
				this.Advance(1);
			}
			this.AddToken(FormulaTokenType2.Name, (int)type);
			return TokenKind.TokenStart;
		}

		/// <summary>
		/// Reads an integer, a decimal that uses options.ArgSeparator as its point, and an optional
		/// exponent. It emits a Number token whose subtype is Integer only for a plain digit run.
		/// In A1 mode it also recognizes row ranges such as 1:3 and 1:$3. Digits running into a
		/// name that ends in '!' become a sheet prefix such as "2Q!".
		/// </summary>
		private TokenKind ReadNumber()
		{
			bool lastRowIsRelative = true;
			NumberKind type = NumberKind.Other;
			char c = this.Current();
			// A number that opens with the separator must have a digit next.
			if (c == this.options.ArgSeparator)
			{
				c = this.Next();
				if (!FormulaTokenizer.IsDigit(c))
				{
					return TokenKind.Error;
				}
			}
			else
			{
				do
				{
					c = this.Next();
				}
				while (FormulaTokenizer.IsDigit(c));
				// Without a separator after the integer digits, the text is an integer, an
				// exponent form, a sheet prefix or a row range.
				if (c != this.options.ArgSeparator)
				{
					if (c == 'e' || c == 'E')
					{
						return this.ReadExponent(type);
					}
					// Looks ahead through name characters, and only a closing '!' makes the run a
					// sheet prefix. Otherwise position is restored and CompleteNumber rejects the
					// number, so "12abc" fails with Error.
					if (this.IsNameChar(c, false))
					{
						int saved = this.position;
						while (this.IsNameChar(c, false))
						{
							c = this.Next();
						}
						if (c == '!')
						{
							this.Advance(1);
							this.AddToken(FormulaTokenType2.Name, 2);
							return TokenKind.TokenStart;
						}
						this.position = saved;
						c = this.Current();
					}
					if (c == '!')
					{
						this.Advance(1);
						this.AddToken(FormulaTokenType2.Name, 2);
						return TokenKind.TokenStart;
					}
					// Row ranges exist only in A1 syntax. The first row is always marked relative
					// here, and a '$' before the second row clears LastRowIsRelative. With
					// options.Row 0, "1:3" yields first 0 and second 2.
					if (c == ':' && !this.options.IsAbsolute)
					{
						c = this.Peek(1);
						bool isRowRange = false;
						if (FormulaTokenizer.IsDigit(c))
						{
							this.Advance(1);
							isRowRange = true;
						}
						else if (c == '$' && FormulaTokenizer.IsDigit(this.Peek(2)))
						{
							lastRowIsRelative = false;
							this.Advance(2);
							isRowRange = true;
						}
						if (isRowRange)
						{
							do
							{
								c = this.Next();
							}
							while (FormulaTokenizer.IsDigit(c));
							ReferenceFlags flags = ReferenceFlags.Row | ReferenceFlags.RowIsRelative | ReferenceFlags.Range;
							if (lastRowIsRelative)
							{
								flags |= ReferenceFlags.LastRowIsRelative;
							}
							int first = 0;
							int second = 0;
							if (!this.TryParseA1Reference(flags, this.tokenStart, this.position, out first, out second))
							{
								return TokenKind.Error;
							}
							this.AddReference(FormulaTokenType2.Reference, (byte)flags, first, second);
							return TokenKind.TokenStart;
						}
					}
					type = NumberKind.Integer;
					return this.CompleteNumber(c, type);
				}
			}
			// Fraction digits after the separator; only their extent matters, since the token
			// records a start and a length.
			do
			{
				c = this.Next();
			}
			while (FormulaTokenizer.IsDigit(c));
			if (c == 'e' || c == 'E')
			{
				return this.ReadExponent(type);
			}
			return this.CompleteNumber(c, type);
		}

		/// <summary>
		/// Called with position on 'e' or 'E'. It requires at least one digit, optionally after '+'
		/// or '-', so "1E5" and "1e-3" pass while "1E" and "1E+" fail.
		/// </summary>
		private TokenKind ReadExponent(NumberKind type)
		{
			char c = this.Next();
			if (!FormulaTokenizer.IsDigit(c))
			{
				if (c != '+' && c != '-')
				{
					return TokenKind.Error;
				}
				if (!FormulaTokenizer.IsDigit(this.Next()))
				{
					return TokenKind.Error;
				}
			}
			do
			{
				c = this.Next();
			}
			while (FormulaTokenizer.IsDigit(c));
			return this.CompleteNumber(c, type);
		}

		/// <summary>
		/// A number must end at a delimiter. A name character or '$' right after it makes the whole
		/// run an Error rather than splitting it into two tokens.
		/// </summary>
		private TokenKind CompleteNumber(char c, NumberKind type)
		{
			if (this.IsNameChar(c, false) || c == '$')
			{
				return TokenKind.Error;
			}
			this.AddToken(FormulaTokenType2.Number, (int)type);
			return TokenKind.TokenStart;
		}

        /// <summary>
        /// Matches TRUE (subtype 1) or FALSE (subtype 0) case-insensitively after Remaining
        /// confirms the whole word is present. A match followed by a name character or '(' is a
        /// name such as TRUEX or TRUE(, which ReadName continues from the end of the word. Other
        /// text starting with T or F goes back to name or reference reading, so in A1 mode "T1" or
        /// "F5" are still cells.
        /// </summary>
        private TokenKind ReadLogical()
        {
            if (char.ToLower(this.Current()) == 't')
            {
                if (this.Remaining() >= 4 && char.ToLower(this.Peek(1)) == 'r' && 
                    char.ToLower(this.Peek(2)) == 'u' && char.ToLower(this.Peek(3)) == 'e')
                {
                    this.Advance(4);
                    char ch = this.Current();
                    if (this.IsNameChar(ch, false) || ch == '(')
                    {
                        return TokenKind.Name;
                    }
                    this.AddToken(FormulaTokenType2.Logical, 1);
                    return TokenKind.TokenStart;
                }
            }
            else if (this.Remaining() >= 5 && char.ToLower(this.Peek(1)) == 'a' && 
                char.ToLower(this.Peek(2)) == 'l' && char.ToLower(this.Peek(3)) == 's' && char.ToLower(this.Peek(4)) == 'e')
            {
                this.Advance(5);
                char ch2 = this.Current();
                if (this.IsNameChar(ch2, false) || ch2 == '(')
                {
                    return TokenKind.Name;
                }
                this.AddToken(FormulaTokenType2.Logical, 0);
                return TokenKind.TokenStart;
            }
            if (this.options.IsAbsolute)
            {
                return TokenKind.Name;
            }
            return TokenKind.CellReference;
        }

        /// <summary>
        /// Called on '#'. Matches the error literals #NULL!, #DIV/0!, #VALUE!, #REF!, #NAME?,
        /// #NUM!, #N/A, #GETTING_DATA, #SPILL! and #CALC! case-insensitively, and emits an Error
        /// token whose subtype identifies which one. The nested tests branch on the letter after
        /// '#', and for N on the following letters, before Peek checks the rest.
        /// </summary>
        private TokenKind ReadError()
        {
            char ch = char.ToLower(this.Next());
            if (ch != 'n')
            {
                if (ch != 'd')
                {
                    if (ch != 'r')
                    {
                        if (ch != 'v')
                        {
                            if (ch != 'g')
                            {
                                if (ch != 's')
                                {
                                    if (ch == 'c' && this.Remaining() >= 5 && char.ToLower(this.Peek(1)) == 'a' && 
                                        char.ToLower(this.Peek(2)) == 'l' && char.ToLower(this.Peek(3)) == 'c' && 
                                        char.ToLower(this.Peek(4)) == '!')
                                    {
                                        this.Advance(5);
                                        this.AddToken(FormulaTokenType2.Error, 10);
                                        return TokenKind.TokenStart;
                                    }
                                }
                                else if (this.Remaining() >= 6 && char.ToLower(this.Peek(1)) == 'p' && char.ToLower(this.Peek(2)) == 'i' && 
                                    char.ToLower(this.Peek(3)) == 'l' && char.ToLower(this.Peek(4)) == 'l' && 
                                    char.ToLower(this.Peek(5)) == '!')
                                {
                                    this.Advance(6);
                                    this.AddToken(FormulaTokenType2.Error, 9);
                                    return TokenKind.TokenStart;
                                }
                            }
                            else if (this.Remaining() >= 12 && 
                                string.Equals(new string(this.formula, this.position, 12), "getting_data", StringComparison.OrdinalIgnoreCase))
                            {
                                this.Advance(12);
                                this.AddToken(FormulaTokenType2.Error, 8);
                                return TokenKind.TokenStart;
                            }
                        }
                        else if (this.Remaining() >= 6 && char.ToLower(this.Peek(1)) == 'a' && char.ToLower(this.Peek(2)) == 'l' && 
                            char.ToLower(this.Peek(3)) == 'u' && char.ToLower(this.Peek(4)) == 'e' && 
                            char.ToLower(this.Peek(5)) == '!')
                        {
                            this.Advance(6);
                            this.AddToken(FormulaTokenType2.Error, 3);
                            return TokenKind.TokenStart;
                        }
                    }
                    else if (this.Remaining() >= 4 && char.ToLower(this.Peek(1)) == 'e' && char.ToLower(this.Peek(2)) == 'f' && 
                        char.ToLower(this.Peek(3)) == '!')
                    {
                        this.Advance(4);
                        this.AddToken(FormulaTokenType2.Error, 4);
                        return TokenKind.TokenStart;
                    }
                }
                else if (this.Remaining() >= 6 && char.ToLower(this.Peek(1)) == 'i' && char.ToLower(this.Peek(2)) == 'v' && 
                    char.ToLower(this.Peek(3)) == '/' && char.ToLower(this.Peek(4)) == '0' && char.ToLower(this.Peek(5)) == '!')
                {
                    this.Advance(6);
                    this.AddToken(FormulaTokenType2.Error, 2);
                    return TokenKind.TokenStart;
                }
            }
            else
            {
                // The N group needs one more character to tell #NAME?, #NULL!, #NUM! and #N/A
                // apart.
                ch = char.ToLower(this.Next());
                if (ch == 'a')
                {
                    if (this.Remaining() >= 4 && char.ToLower(this.Peek(1)) == 'm' && 
                        char.ToLower(this.Peek(2)) == 'e' && this.Peek(3) == '?')
                    {
                        this.Advance(4);
                        this.AddToken(FormulaTokenType2.Error, 5);
                        return TokenKind.TokenStart;
                    }
                }
                else if (ch == 'u')
                {
                    ch = char.ToLower(this.Next());
                    if (ch != 'l')
                    {
                        if (ch == 'm')
                        {
                            if (char.ToLower(this.Peek(1)) == '!')
                            {
                                this.Advance(2);
                                this.AddToken(FormulaTokenType2.Error, 6);
                                return TokenKind.TokenStart;
                            }
                        }
                    }
                    else if (this.Remaining() >= 3 && char.ToLower(this.Peek(1)) == 'l' && char.ToLower(this.Peek(2)) == '!')
                    {
                        this.Advance(3);
                        this.AddToken(FormulaTokenType2.Error, 1);
                        return TokenKind.TokenStart;
                    }
                }
                else if (ch == '/')
                {
                    if (char.ToLower(this.Peek(1)) == 'a')
                    {
                        this.Advance(2);
                        this.AddToken(FormulaTokenType2.Error, 7);
                        return TokenKind.TokenStart;
                    }
                }
            }
            // Anything unmatched is not an error literal. Position returns to the '#', which is
            // emitted alone as a DynamicRange token, and the characters after it are read as new
            // tokens.
            this.position = this.tokenStart;
            this.Advance(1);
            this.AddToken(FormulaTokenType2.DynamicRange, 0);
            return TokenKind.TokenStart;
        }

        /// <summary>
        /// Called on '['. A run of digits closed by ']' is a workbook index, and anything else
        /// rewinds to the '[' to be read as a structured table reference.
        /// </summary>
        private TokenKind ReadWorkbookIndex()
        {
            int index = 0;
            char c = this.Next();
            if (!FormulaTokenizer.IsDigit(c))
            {
                this.position = this.tokenStart;
                return TokenKind.TableItem;
            }
            do
            {
                c = this.Next();
            }
            while (FormulaTokenizer.IsDigit(c));
            if (c != ']')
            {
                this.position = this.tokenStart;
                return TokenKind.TableItem;
            }
            // ParseInteger subtracts 1 for an absolute number and this adds it back, so "[3]"
            // gives 3.
            index = 1 + FormulaTokenizer.ParseInteger(this.formula, this.tokenStart + 1, this.position, false);
            c = this.Next();
            // When '!' follows immediately it is taken into a WorkbookIndex token. Otherwise the
            // token, which ends at the ']', is WorkbookIndexOrTableColumn with subtype 32.
            if (c != '!')
            {
                this.AddReference(FormulaTokenType2.WorkbookIndexOrTableColumn, 32, index, 0);
            }
            else
            {
                this.Advance(1);
                this.AddReference(FormulaTokenType2.WorkbookIndex, 0, index, 0);
            }
            return TokenKind.TokenStart;
        }

        /// <summary>
        /// Called on the opening quote. The token runs to the closing quote, and a doubled quote
        /// inside is read as text, so "a""b" is one token. Reaching the end without a closing quote
        /// fails with Error.
        /// </summary>
        private TokenKind ReadString()
        {
            char c;
            do
            {
                c = this.Next();
                // The loop stops on the last character, which Next has already returned, so a
                // closing quote there is still seen.
                while (c != '"' && this.position < this.formula.Length - 1)
                {
                    c = this.Next();
                }
                if (c != '"')
                {
                    return TokenKind.Error;
                }
                c = this.Next();
            }
            while (c == '"');
            this.AddToken(FormulaTokenType2.Text, 0);
            return TokenKind.TokenStart;
        }

        /// <summary>
        /// Reads a single-quoted name the same way, with '' standing for one quote. Followed by
        /// '!', it is a sheet prefix that takes the '!' into its token with subtype 2, as in 'My
        /// Sheet'!; otherwise the token gets subtype 3.
        /// </summary>
        private TokenKind ReadQuotedName()
        {
            char c;
            do
            {
                c = this.Next();
                while (c != '\'' && this.position < this.formula.Length - 1)
                {
                    c = this.Next();
                }
                if (c != '\'')
                {
                    return TokenKind.Error;
                }
                c = this.Next();
            }
            while (c == '\'');
            if (c == '!')
            {
                this.Advance(1);
                this.AddToken(FormulaTokenType2.Name, 2);
            }
            else
            {
                this.AddToken(FormulaTokenType2.Name, 3);
            }
            return TokenKind.TokenStart;
        }

        private TokenKind ReadTableItem()
        {
            TableRegion2 region;
            char c = this.Next();
            if (c == '#')
            {
                // The special item name lies between '#' and ']' and is compared in lower case, so
                // [#This Row] and [#this row] both match; unknown names fail.
                int num = this.position + 1;
                if (!this.SkipTo(']'))
                {
                    return TokenKind.Error;
                }
                string text = new string(this.formula, num, this.position - num).ToLowerInvariant();
                if (text == "all")
                {
                    region = TableRegion2.All;
                }
                else if (text == "data")
                {
                    region = TableRegion2.Data;
                }
                else if (text == "headers")
                {
                    region = TableRegion2.Headers;
                }
                else if (text == "totals")
                {
                    region = TableRegion2.Totals;
                }
                else
                {
                    if (!(text == "this row"))
                    {
                        return TokenKind.Error;
                    }
                    region = TableRegion2.ThisRow;
                }
                this.Advance(1);
                this.AddToken(FormulaTokenType2.TableItem, (int)region);
                return TokenKind.TokenStart;
            }
            // Only spaces before ']' make an empty item, and an unclosed bracket fails.
            if (!this.HasContentBefore(']'))
            {
                c = this.Current();
                if (c == ']')
                {
                    this.Advance(1);
                    this.AddToken(FormulaTokenType2.TableItem, 32);
                    return TokenKind.TokenStart;
                }
                return TokenKind.Error;
            }
            else
            {
                c = this.Current();
                // A second '[' starts a list of bracketed items. The outer '[' becomes its own
                // token and the state restarts at the inner one; ReadTokenStart later emits the
                // outer ']'.
                if (c == '[')
                {
                    this.AddTokenAt(this.tokenStart, this.tokenStart + 1, FormulaTokenType2.LeftBracket, 0);
                    this.tokenStart = this.position;
                    return TokenKind.TableItem;
                }
                // The '[' and '@' are emitted with AddTokenAt because their spans differ from
                // tokenStart..position. The loop skips spaces between items and turns each column
                // or ':' into its own token until the closing ']'.
                if (c == '@')
                {
                    this.AddTokenAt(this.tokenStart, this.tokenStart + 1, FormulaTokenType2.LeftBracket, 0);
                    this.AddTokenAt(this.position, this.position + 1, FormulaTokenType2.TableItem, 16);
                    this.Advance(1);
                    for (;;)
                    {
                        c = this.Current();
                        while (c == ' ')
                        {
                            c = this.Next();
                        }
                        if (c == '\uffff')
                        {
                            return TokenKind.Error;
                        }
                        if (c == ']')
                        {
                            this.AddTokenAt(this.position, this.position + 1, FormulaTokenType2.RightBracket, 0);
                            this.Advance(1);
                            return TokenKind.TokenStart;
                        }
                        if (c == ':')
                        {
                            this.AddTokenAt(this.position, this.position + 1, FormulaTokenType2.Range, 0);
                            this.Advance(1);
                        }
                        else
                        {
                            this.tokenStart = this.position;
                            if (this.ReadTableColumn() == TokenKind.Error)
                            {
                                return TokenKind.Error;
                            }
                        }
                    }
                }
                // With IsSheetScoped, a quote here starts a scan to the first ']' that ignores
                // quote escapes, unlike SkipTo. The whole bracket becomes a TableItem with subtype
                // 0.
                if (c == '\'' && this.options.IsSheetScoped)
                {
                    char c2 = ']';
                    char c3 = c;
                    while (c3 != c2 && c3 != '\uffff')
                    {
                        c3 = this.Next();
                    }
                    if (c3 == c2)
                    {
                        this.Advance(1);
                        this.AddToken(FormulaTokenType2.TableItem, 0);
                        return TokenKind.TokenStart;
                    }
                    return TokenKind.Error;
                }
                else
                {
                    // SkipTo finds the closing ']' while honoring the quote escape, so [a']b] is a
                    // single item.
                    if (!this.SkipTo(']'))
                    {
                        return TokenKind.Error;
                    }
                    this.Advance(1);
                    this.AddToken(FormulaTokenType2.TableItem, 32);
                    return TokenKind.TokenStart;
                }
            }
        }

        /// <summary>
        /// Reads one column inside [@...], either as a bracketed name through SkipTo or as bare
        /// text up to ':' or ']'. The first character is taken without a check. A bare name must
        /// not touch ':' with a space, and the name and the ':' become two tokens. Before ']'
        /// trailing spaces are trimmed from the token, and the ']' is left for the caller's loop to
        /// emit.
        /// </summary>
        private TokenKind ReadTableColumn()
        {
            char ch = this.Current();
            if (ch == '[')
            {
                if (!this.SkipTo(']'))
                {
                    return TokenKind.Error;
                }
                this.Advance(1);
                this.AddToken(FormulaTokenType2.TableItem, 32);
                return TokenKind.TokenStart;
            }
            ch = this.Next();
            while (ch != ':' && ch != ']' && ch != '\uffff')
            {
                ch = this.Next();
            }
            if (ch == ':')
            {
                if (this.formula[this.position - 1] == ' ' || this.Peek(1) == ' ')
                {
                    return TokenKind.Error;
                }
                this.AddTokenAt(this.tokenStart, this.position, FormulaTokenType2.TableItem, 32);
                this.AddTokenAt(this.position, this.position + 1, FormulaTokenType2.Range, 0);
                this.Advance(1);
                return TokenKind.TokenStart;
            }
            else
            {
                if (ch != ']')
                {
                    return TokenKind.Error;
                }
                // For "[@Col  ]", the column token covers only "Col".
                int num = this.position - 1;
                while (num > this.tokenStart && this.formula[num] == ' ')
                {
                    num--;
                }
                this.AddTokenAt(this.tokenStart, num + 1, FormulaTokenType2.TableItem, 32);
                return TokenKind.TokenStart;
            }
        }
        /// <summary>
        /// Records a token with an explicit span, for readers that emit several tokens from one
        /// scan. Like AddToken it does nothing outside token notation, so translation only changes
        /// references.
        /// </summary>
        private void AddTokenAt(int start, int end, FormulaTokenType2 type, int subtype = 0)
        {
            if (this.notation == FormulaNotation.ToToken)
            {
                this.tokens.Add(new FormulaToken(type, subtype, start, end - start));
            }
        }

        /// <summary>
        /// The token spans tokenStart to the current position, so callers advance past the token's
        /// last character before calling.
        /// </summary>
        private void AddToken(FormulaTokenType2 type, int subtype = 0)
        {
            if (this.notation == FormulaNotation.ToToken)
            {
                this.tokens.Add(new FormulaToken(type, subtype, this.tokenStart, this.position - this.tokenStart));
            }
        }

        /// <summary>
        /// In token notation the parsed first and second are stored with the token. In translate
        /// notation only Reference tokens are handled: the flags decide whether first and second
        /// become Row/LastRow, Column/LastColumn or Row/Column. The untouched text from copiedUpTo
        /// to tokenStart is copied, then the ToA1Reference text, and copiedUpTo moves past the
        /// reference. Other token types stay in the formula text and are copied later.
        /// </summary>
        private void AddReference(FormulaTokenType2 type, int subtype, int first, int second)
        {
            if (this.notation == FormulaNotation.ToToken)
            {
                this.tokens.Add(new FormulaToken(type, subtype, this.tokenStart, this.position - this.tokenStart, first, second));
                return;
            }
            if (type == FormulaTokenType2.Reference)
            {
                CellReference reference = default(CellReference);
                reference.Flags = (ReferenceFlags)(byte)subtype;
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
                if (this.tokenStart > this.copiedUpTo)
                {
                    for (int i = this.copiedUpTo; i < this.tokenStart; i++)
                    {
                        this.output.Add(this.formula[i]);
                    }
                }
                this.output.AddRange(reference.ToA1Reference(null, null).ToCharArray());
                this.copiedUpTo = this.position;
            }
        }

        /// <summary>
        /// Moves one step and returns the new character, or U+FFFF once past the end. Position is
        /// clamped to formula.Length, so repeated calls stay at the end.
        /// </summary>
        private char Next()
        {
            this.position++;
            if (this.position >= this.formula.Length)
            {
                this.position = this.formula.Length;
                return '\uffff';
            }
            return this.formula[this.position];
        }

        /// <summary>
        /// Moves position to the next target, treating a single quote as an escape for the
        /// character after it. A quote directly before the target hides that target and the search
        /// goes on, while two quotes in a row cancel out. Returns false at the end of input,
        /// leaving position at formula.Length.
        /// </summary>
        private bool SkipTo(char target)
        {
            char c = this.Current();
            bool flag = true;
            while (c != target && c != '\uffff')
            {
                if (flag && c == '\'')
                {
                    flag = false;
                }
                else
                {
                    flag = true;
                }
                c = this.Next();
            }
            if (c == target)
            {
                if (flag)
                {
                    return true;
                }
                // Steps over the escaped target and starts again with a fresh escape state.
                this.position++;
                return this.SkipTo(target);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Skips spaces and reports whether some other character comes before the target or the
        /// end. Position is left on that character, or on the target.
        /// </summary>
        private bool HasContentBefore(char target)
        {
            char c = this.Current();
            while (c != target && c != '\uffff')
            {
                if (c != ' ')
                {
                    break;
                }
                c = this.Next();
            }
            return c != target && c != '\uffff';
        }

        /// <summary>
        /// Moves without a bounds check, so position may pass formula.Length; Current and Peek then
        /// return U+FFFF.
        /// </summary>
        private void Advance(int count = 1)
        {
            this.position += count;
        }

        private char Current()
        {
            if (this.position >= this.formula.Length)
            {
                return '\uffff';
            }
            return this.formula[this.position];
        }

        /// <summary>
        /// Looks at position + offset without moving. Out-of-range offsets give U+FFFF, so
        /// look-ahead past the end never matches a letter or digit.
        /// </summary>
        private char Peek(int offset)
        {
            int num = this.position + offset;
            if (num < 0 || num >= this.formula.Length)
            {
                return '\uffff';
            }
            return this.formula[num];
        }

        /// <summary>
        /// Counts the characters from the current one to the end, including the current one.
        /// </summary>
        private int Remaining()
        {
            return this.formula.Length - this.position;
        }

        private static bool IsLetter(char ch)
        {
            return (ch >= 'A' && ch <= 'Z') || (ch >= 'a' && ch <= 'z');
        }

        private static bool IsDigit(char ch)
        {
            return ch >= '0' && ch <= '9';
        }

        /// <summary>
        /// A name can start with an ASCII letter, '_' or any character above U+007F. Later
        /// characters are anything not in the delimiter set, which leaves digits, '.', '?' and '\'
        /// allowed. Localized formulas use a set without ':', '[' and ']', so those may appear
        /// inside names.
        /// </summary>
        private bool IsNameChar(char ch, bool isStart)
        {
            if (isStart)
            {
                return ch > '\u007f' || (ch == '_' || (ch >= 'a' && ch <= 'z') || (ch >= 'A' && ch <= 'Z'));
            }
            if (this.options.IsLocalized)
            {
                return !FormulaTokenizer.localizedDelimiters.Contains(ch);
            }
            return !FormulaTokenizer.delimiters.Contains(ch);
        }

        /// <summary>
        /// Used only to decide whether a lone R or C ends an operand; '%' and ':' are not in the
        /// list.
        /// </summary>
        private static bool IsOperatorChar(char ch)
        {
			switch(ch)
			{
			case '+':
			case '-':
			case '*':
			case '/':
			case '^':
			case '&':
			case '<':
			case '>':
			case '=':
				break;
			default:
				return false;
			}
			return true;
        }

        private static bool IsWhitespace(char ch)
        {
            return ch == ' ' || ch == '\r' || ch == '\n' || ch == '\t';
		}

        /// <summary>
        /// Space and U+FFFF are added to both sets, so a name always stops at a space or at the end
        /// of input.
        /// </summary>
        static FormulaTokenizer()
        {
            FormulaTokenizer.delimiters = new HashSet<char>("+-*/%^&=><:,;#!$@|`~()[]{}'\"\r\n\t".ToCharArray());
            FormulaTokenizer.localizedDelimiters = new HashSet<char>("+-*/%^&=><,;#!$@|`~(){}'\"\r\n\t".ToCharArray());
            FormulaTokenizer.delimiters.Add(' ');
            FormulaTokenizer.delimiters.Add('\uffff');
            FormulaTokenizer.localizedDelimiters.Add(' ');
            FormulaTokenizer.localizedDelimiters.Add('\uffff');
        }

        /// <summary>
        /// Returned by Current, Next and Peek past the end; ReadTokenStart ends the run on this
        /// value wherever it comes from.
        /// </summary>
        private const char EndOfInput = '\uffff';
        private static readonly HashSet<char> delimiters;
		private static readonly HashSet<char> localizedDelimiters;
        private char[] formula;
        private FormulaOptions2 options;
        /// <summary>
        /// position is the index of the current character.
        /// </summary>
        private int position;
        /// <summary>
        /// Where the token being read began; ReadTokenStart resets it on each pass, and readers
        /// that return Name keep it so ReadName's token covers the whole text.
        /// </summary>
        private int tokenStart;
        /// <summary>
        /// Used only in translate notation: the index up to which formula text is already in
        /// output.
        /// </summary>
        private int copiedUpTo;
        /// <summary>
        /// Both lists are reused across calls and returned to callers directly.
        /// </summary>
        private readonly List<FormulaToken> tokens = new List<FormulaToken>();
        private readonly List<char> output = new List<char>();
        /// <summary>
        /// Set by Run; selects whether the Add helpers record tokens or rewrite references into
        /// output.
        /// </summary>
        private FormulaNotation notation;
	}
}
