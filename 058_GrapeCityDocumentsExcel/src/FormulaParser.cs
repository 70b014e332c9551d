/*
 * Turns a formula string into an expression tree and writes such a tree back out as text. Parse
 * tokenizes the string, closes unbalanced left parentheses and then descends through
 * ParseExpression, ParseRest and ParseOperand. Those dispatch to helpers for parenthesized groups,
 * array constants, function calls, workbook or sheet prefixes, structured table references, names,
 * literals and cell references. All helpers share the character buffer, the token array, the short
 * cursor CurrentToken and the options stored by Parse. They advance the cursor past what they
 * consume, and callers read the token left under it. Malformed input raises
 * InvalidFormulaException carrying the whole formula text.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Keeps the state of the formula being parsed in instance fields, so one instance handles one
    /// parse at a time.
    /// </summary>
    internal class FormulaParser
    {
        /// <summary>
        /// Sentinel that NextToken, CurrentTokenOrEof and GetToken return whenever an index falls
        /// outside the token array, so loops can test its Kind instead of checking bounds.
        /// </summary>
        private readonly FormulaToken EofToken = new FormulaToken(FormulaTokenType2.Eof, 0, 0, 0);
        /// <summary>
        /// One tokenizer instance serves every Parse and StripIgnoredChars call.
        /// </summary>
        private readonly FormulaTokenizer tokenizer = new FormulaTokenizer();

        /// <summary>
        /// Set of function names, a few of them carrying the _xlws. prefix. It uses the default
        /// string comparer, so lookups are case-sensitive and "concat" does not match "CONCAT".
        /// </summary>
        internal static readonly HashSet<string> FutureFunctionNames = new HashSet<string>()
        {
            "AGGREGATE",
            "ACOT",
            "ACOTH",
            "ARABIC",
            "BASE",
            "BETA.DIST",
            "BETA.INV",
            "BINOM.DIST",
            "BINOM.DIST.RANGE",
            "BINOM.INV",
            "BITAND",
            "BITLSHIFT",
            "BITOR",
            "BITRSHIFT",
            "BITXOR",
            "CONCAT",
            "CEILING.MATH",
            "CEILING.PRECISE",
            "CHISQ.DIST",
            "CHISQ.DIST.RT",
            "CHISQ.INV",
            "CHISQ.INV.RT",
            "CHISQ.TEST",
            "COMBINA",
            "CONFIDENCE.NORM",
            "CONFIDENCE.T",
            "COT",
            "COTH",
            "COVARIANCE.P",
            "COVARIANCE.S",
            "CSC",
            "CSCH",
            "DAYS",
            "DECIMAL",
            "ERF.PRECISE",
            "ERFC.PRECISE",
            "EXPON.DIST"    ,
            "F.DIST",
            "F.DIST.RT",
            "F.INV",
            "F.INV.RT",
            "F.TEST",
            "FILTERXML",
            "FLOOR.MATH",
            "FLOOR.PRECISE",
            "FORMULATEXT",
            "GAMMA",
            "GAMMA.DIST",
            "GAMMA.INV",
            "GAMMALN.PRECISE",
            "GAUSS",
            "HYPGEOM.DIST",
            "IFNA",
            "IMCOSH",
            "IMCOT",
            "IMCSC",
            "IMCSCH",
            "IMSEC",
            "IMSECH",
            "IMSINH",
            "IMTAN",
            "ISFORMULA",
            "ISOWEEKNUM",
            "LOGNORM.DIST",
            "LOGNORM.INV",
            "MODE.MULT",
            "MODE.SNGL",
            "MUNIT",
            "NEGBINOM.DIST",
            "NORM.DIST",
            "NORM.INV",
            "NORM.S.DIST",
            "NORM.S.INV",
            "NUMBERVALUE",
            "PDURATION",
            "PERCENTILE.EXC",
            "PERCENTILE.INC",
            "PERCENTRANK.EXC",
            "PERCENTRANK.INC",
            "PERMUTATIONA",
            "PHI",
            "POISSON.DIST",
            "QUARTILE.EXC",
            "QUARTILE.INC",
            "QUERYSTRING",
            "RANK.AVG",
            "RANK.EQ",
            "RRI",
            "SEC",
            "SECH",
            "SHEET",
            "SHEETS",
            "SKEW.P",
            "STDEV.P",
            "STDEV.S",
            "T.DIST",
            "T.DIST.2T",
            "T.DIST.RT",
            "T.INV",
            "T.INV.2T",
            "T.TEST",
            "UNICHAR",
            "UNICODE",
            "VAR.P",
            "VAR.S",
            "WEBSERVICE",
            "WEIBULL.DIST",
            "XOR",
            "Z.TEST",

            "IFS",
            "SWITCH",
            "MAXIFS",
            "MINIFS",
            "TEXTJOIN",

            "_xlws.FILTER",
            "_xlws.SORT",

            "SORTBY", "UNIQUE", "SEQUENCE", "RANDARRAY", "SINGLE", "ANCHORARRAY", "XLOOKUP", "XMATCH",

            "ENCODEURL", "LET",
            "LAMBDA",

            "BYROW", "MAP", "REDUCE", "SCAN", "MAKEARRAY", "BYCOL",
            "ISOMITTED",
            "TEXTBEFORE", "TEXTAFTER", "TEXTSPLIT",
            "HSTACK", "VSTACK", "TOROW", "TOCOL",
            "TAKE", "DROP", "CHOOSEROWS", "CHOOSECOLS", "EXPAND", "WRAPROWS", "WRAPCOLS",

            "IMAGE"
        };

        public FormulaParser()
        {

        }
        /// <summary>
        /// Character copy of the formula being parsed; token Start, Length and End values index
        /// into it.
        /// </summary>
        private char[] Formula;
        /// <summary>
        /// Tokens of the current formula, including any closing parentheses that Parse appended.
        /// </summary>
        private FormulaToken[] tokens;
        /// <summary>
        /// Cursor into tokens. It is a short, and Advance adds to it with no bounds check; reads
        /// past the end go through helpers that yield EofToken.
        /// </summary>
        private short CurrentToken = 0;
        /// <summary>
        /// Options for the current parse. They supply the number locale, the localized and
        /// sheet-scoped modes, the dynamic-array kind, external normalization and table or sheet
        /// lookups.
        /// </summary>
        private FormulaOptions2 context;

        /// <summary>
        /// 解析公式。
        /// </summary>
        /// <param name="formula">公式字符串。</param>
        /// <param name="context">解析上下文。</param>
        /// <returns>返回解析后的公式。</returns>
        public ArrayFormulaAnalyzer Parse(string formula, FormulaOptions2 context)
        {
            // The character array and options are stored before tokenizing because every helper
            // reads these fields.
            Formula = formula.ToCharArray();
            this.context = context;

            var ts = tokenizer.Tokenize(Formula, context);
            if (ts == null)
            {
                // A null token list means the tokenizer rejected the text, and the parser reports
                // that as null rather than throwing.
                return null;
            }

            // Net count of unmatched left parentheses. For SUM(1,2 it ends at 1, so one right
            // parenthesis with zero start and length is appended. A negative count appends
            // nothing.
            int parens = 0;
            foreach (var token in ts)
            {
                if (token.Kind == FormulaTokenType2.LeftParenthesis)
                {
                    parens++;
                }
                else if (token.Kind == FormulaTokenType2.RightParenthesis)
                {
                    parens--;
                }
            }
            for (; parens > 0; parens--)
            {
                ts.Add(new FormulaToken(FormulaTokenType2.RightParenthesis, 0, 0, 0));
            }

            tokens = ts.ToArray();
            CurrentToken = 0;

            FormulaToken2 expression = ParseExpression(true);
            // ParseExpression stops at a right parenthesis, so surplus closing parentheses remain
            // and are accepted: 1+2) parses as 1+2. Any other leftover token means the expression
            // ended early, and the formula is rejected.
            if (tokens.Skip(CurrentToken).Any(tk => tk.Kind != FormulaTokenType2.RightParenthesis))
            {
                throw new InvalidFormulaException(new string(Formula));
            }
            return new ArrayFormulaAnalyzer(Formula, expression);
        }

        public string StripIgnoredChars(string formula, FormulaOptions2 context)
        {
            // Returns the tokenizer's TranslateToR1C1 output joined into a string, or null when
            // that call yields null.
            var ts = tokenizer.TranslateToR1C1(formula.ToCharArray(), context);
            if (ts != null)
            {
                return new string(ts.ToArray());
            }
            return null;
        }

        public string ToFormulaString(ArrayFormulaAnalyzer formula, FormulaCell cell)
        {
            // WriteFormula fills the builder with fragments, and ToText renders them against the
            // cell's row and column index.
            FragmentBuilder buf = new FragmentBuilder();
            WriteFormula(buf, formula, cell);
            return buf.ToText(cell.RowIndex, cell.ColumnIndex);
        }

        public void WriteFormula(FragmentBuilder buf, ArrayFormulaAnalyzer formula, FormulaCell cell)
        {
            if (formula.Root != null)
            {
                // An @ prefix is written only when all four conditions hold: the root is implicit,
                // the cell Format and the formula Kind are both zero, and the cell is volatile.
                if (formula.Root.IsImplicit && cell.Format == 0 && formula.Kind == 0 && cell.IsVolatile)
                {
                    buf.AppendString("@");
                }
                formula.Root.Write(buf, cell);
            }
        }

        /// <summary>
        /// Moves the cursor forward before reading, so it returns the token after the one the
        /// caller was on.
        /// </summary>
        private FormulaToken NextToken()
        {
            CurrentToken++;
            if (CurrentToken >= tokens.Length)//没有内容了就返回一个空白Token
            {
                return EofToken;
            }
            return tokens[CurrentToken];
        }
        /// <summary>
        /// Moves the cursor without reading. Callers use it to skip tokens already examined, such
        /// as a closing bracket, or a function name together with its left parenthesis.
        /// </summary>
        private void Advance(short n = 1)
        {
            CurrentToken += n;
        }
        /// <summary>
        /// Reads the token under the cursor without moving it.
        /// </summary>
        private FormulaToken CurrentTokenOrEof()
        {
            if (CurrentToken >= tokens.Length)
            {
                return EofToken;
            }
            return tokens[CurrentToken];
        }
        /// <summary>
        /// Peeks relative to the cursor. GetToken(-1) is the last consumed token, and its End is
        /// compared with the next Start to detect gaps. Out-of-range offsets, including -1 at the
        /// very start, return EofToken.
        /// </summary>
        private FormulaToken GetToken(int relpos)
        {
            int index = CurrentToken + relpos;
            if (index < 0 || index >= tokens.Length)
            {
                return EofToken;
            }
            return tokens[index];
        }

        /// <summary>
        /// 解析表达式。
        /// </summary>
        /// <param name="isTopLevel">是否是该表达式树顶级表达式。</param>
        /// <returns></returns>
        private FormulaToken2 ParseExpression(bool isTopLevel)
        {
            // Parses the first operand, then folds each following operator into root, so operators
            // met at this level group left to right. The loop ends at Kind 0, at a right
            // parenthesis or, inside an argument list, at a comma.
            FormulaToken2 root = ParseOperand();
            for (FormulaToken t = CurrentTokenOrEof(); t.Kind != 0 && t.Kind != FormulaTokenType2.RightParenthesis; t = CurrentTokenOrEof())
            {
                // Inside function arguments a comma separates arguments and is left for the
                // caller. At top level, including inside plain parentheses parsed by
                // ParseMemBrace, it becomes a union operator with precedence 9.
                if (t.Kind == FormulaTokenType2.Comma)
                {
                    if (isTopLevel == false)
                    {
                        break;
                    }
                    t = new FormulaToken(FormulaTokenType2.Union, 9, t.Start, t.Length);
                }
                //在Token已经不是运算符时
                if (t.IsRangeOperator == false)
                {
                    // A positive distance between the previous token's end and this token's start
                    // means whitespace stood between two operands. The synthetic token has
                    // precedence 10 and covers the one character before this token. The cursor
                    // does not move, because no real operator token exists.
                    if (t.Start > GetToken(-1).End)
                    {
                        //前一个紧邻Token在区域前面则是交集
                        t = new FormulaToken(FormulaTokenType2.Intersect, 10, t.Start - 1, 1);
                    }
                    else if (t.Kind != FormulaTokenType2.LeftParenthesis)
                    {
                        // Adjacent tokens that are neither an operator nor a left parenthesis
                        // cannot be joined.
                        throw new InvalidFormulaException(new string(Formula));
                    }
                }
                else
                {
                    Advance();
                }

                // An argument list written directly after the expression so far is attached to
                // root as an argument group instead of forming an operator node.
                if (t.Kind == FormulaTokenType2.LeftParenthesis)
                {
                    FormulaToken2 substr = ParseSubExpression();
                    root.ArgumentGroups.Add(substr);
                }
                else
                {
                    // ParseRest consumes the right operand together with any tighter-binding
                    // operators after it.
                    root = ParseRest(t, root);
                }
            }
            return root;
        }

        /// <summary>
        /// Precedence-climbing step that builds the node for operator operand, with left as its
        /// first argument. The right side absorbs further operators only while they bind strictly
        /// tighter. With union at 9 and intersection at 10, the top-level text A1 B1,C1 yields
        /// union(intersection(A1,B1),C1), and A1,B1 C1 yields union(A1,intersection(B1,C1)).
        /// </summary>
        private FormulaToken2 ParseRest(FormulaToken operand, FormulaToken2 left)
        {
            FormulaToken2 right = ParseOperand();
            for (; ; )
            {
                FormulaToken token = CurrentTokenOrEof();
                if (token.IsRangeOperator == false)
                {
                    // Applies the same whitespace-intersection rule as ParseExpression, except
                    // that a comma or right parenthesis after a gap ends the right operand instead
                    // of intersecting with it.
                    if (token.Kind != FormulaTokenType2.RightParenthesis &&
                        token.Kind != FormulaTokenType2.Comma &&
                        token.Start > GetToken(-1).End)
                    {
                        token = new FormulaToken(FormulaTokenType2.Intersect, 10, token.Start - 1, 1);
                    }
                    else if (token.Kind == FormulaTokenType2.LeftParenthesis)
                    {
                        // An argument list directly after the right operand is attached to it. The
                        // token stays a left parenthesis, which is not a range operator, so the
                        // check below then ends the loop.
                        FormulaToken2 substr = ParseSubExpression();
                        right.ArgumentGroups.Add(substr);
                    }
                    else
                    {
                        break;
                    }
                }
                // Equal or lower precedence returns control to the caller, which gives
                // left-to-right grouping. Only a real operator token is skipped, because a
                // synthetic intersection has nothing to consume.
                if (token.IsRangeOperator && token.Precedence > operand.Precedence)
                {
                    if (token.Kind != FormulaTokenType2.Intersect)
                    {
                        Advance();
                    }
                    right = ParseRest(token, right);
                }
                else
                {
                    break;
                }
            }

            var type = (OperatorKind2)operand.Subtype;
            if (type == OperatorKind2.Intersect || type == OperatorKind2.Range || type == OperatorKind2.Union)
            {
                // Intersection, range and union combine references, so a literal node on either
                // side is rejected.
                if (left is LiteralToken2 || right is LiteralToken2)
                {
                    throw new InvalidFormulaException(new string(Formula));
                }
            }

            // Operator nodes are FunctionTokens holding left and then right. A null side is
            // skipped, so such a node ends up with fewer than two arguments.
            FunctionToken expr = new FunctionToken((BinaryOperatorKind)(byte)operand.Subtype, operand.Start, operand.End);
            if (left != null)
            {
                expr.Arguments.Add(left);
            }
            if (right != null)
            {
                expr.Arguments.Add(right);
            }
            return expr;
        }

        /// <summary>
        /// Parses a parenthesized expression. The inside is parsed as top level, so (A1,B1) becomes
        /// a union rather than two arguments. The node spans from the left parenthesis to the end
        /// of the last token before the right one.
        /// </summary>
        private FormulaToken2 ParseMemBrace()
        {
            short startPos = CurrentToken;
            Advance();//跳过当前Token（正常情况是左括号）
            FormulaToken2 expr = ParseExpression(true);

            // A missing right parenthesis here means the inner expression stopped on an unexpected
            // token.
            if (CurrentTokenOrEof().Kind != FormulaTokenType2.RightParenthesis)
            {
                throw new InvalidFormulaException(new string(Formula));
            }

            var ret = new ParenthesisToken(tokens[startPos].Start, tokens[CurrentToken - 1].End);
            ret.Arguments.Add(expr);

            Advance();//跳过右括号
            return ret;
        }

        /// <summary>
        /// Parses an argument list that follows an expression already built, starting on its left
        /// parenthesis. Empty slots become null arguments, so (1,,2,) yields 1, null, 2, null,
        /// while () yields no arguments.
        /// </summary>
        private FormulaToken2 ParseSubExpression()
        {
            FormulaToken2 group = new ParenthesisToken(tokens[CurrentToken].Start, 0);
            Advance();
            FormulaToken t = CurrentTokenOrEof();
            while (t.Kind != FormulaTokenType2.RightParenthesis)
            {
                if (t.Kind == FormulaTokenType2.Comma)
                {
                    group.Arguments.Add(null);
                    t = NextToken();
                }
                else
                {
                    // With isTopLevel false, ParseExpression stops at commas and leaves them here
                    // to separate arguments.
                    FormulaToken2 expr = ParseExpression(false);
                    group.Arguments.Add(expr);
                    t = CurrentTokenOrEof();
                    if (t.Kind == FormulaTokenType2.RightParenthesis)
                    {
                        break;
                    }
                    if (t.Kind != FormulaTokenType2.Comma)
                    {
                        throw new InvalidFormulaException(new string(Formula));
                    }
                    t = NextToken();
                }
            }
            // A comma right before the closing parenthesis leaves a trailing empty argument that
            // the loop did not record.
            if (GetToken(-1).Kind == FormulaTokenType2.Comma)
            {
                group.Arguments.Add(null);
            }
            Advance();
            // After the Advance, index CurrentToken - 1 is the closing parenthesis, so the group
            // ends where that token ends.
            group.EndIndex = (short)tokens[CurrentToken - 1].End;
            return group;
        }

        /// <summary>
        /// Parses an array constant in braces into a CellMatrix. Elements are numbers, negated
        /// numbers, text, logicals or errors. Commas separate columns and semicolons separate rows,
        /// so {1,2;3,4} gives a 2 by 2 matrix.
        /// </summary>
        private FormulaToken2 ParseArray()
        {
            int pos = tokens[CurrentToken].Start;

            List<List<CalcValue>> rows = new List<List<CalcValue>>();
            List<CalcValue> columns = new List<CalcValue>();

            FormulaToken t = NextToken();
            for (; ; )
            {
                // Each element starts as the default CalcValue and gets exactly one of its value
                // fields set.
                CalcValue item = default(CalcValue);
                if (t.Kind == FormulaTokenType2.Number)
                {
                    string str = new string(Formula, t.Start, t.Length);
                    // Numbers are parsed with the context locale, as in ParseNum.
                    item.NumberValue = double.Parse(str, context.Locale);
                }
                else if (t.Kind == FormulaTokenType2.Sub)
                {
                    // A minus sign is allowed only directly before a number; any other token after
                    // it is rejected.
                    t = NextToken();
                    if (t.Kind == FormulaTokenType2.Number)
                    {
                        var str = new string(Formula, t.Start, t.Length);
                        item.NumberValue = -double.Parse(str, context.Locale);
                    }
                    else
                    {
                        throw new InvalidFormulaException(new string(Formula));
                    }
                }
                else if (t.Kind == FormulaTokenType2.Text)
                {
                    // The text between the quotes is kept by skipping the first character and
                    // dropping two from the length.
                    item.TextValue = new string(Formula, t.Start + 1, t.Length - 2);
                }
                else if (t.Kind == FormulaTokenType2.Logical)
                {
                    item.LogicalValue = t.Subtype != 0;
                }
                else if (t.Kind == FormulaTokenType2.Error)
                {
                    item.ErrorValue = (CalcError)t.Subtype;
                }
                else
                {
                    throw new InvalidFormulaException(new string(Formula));
                }
                columns.Add(item);
                t = NextToken();
                // A semicolon or closing brace finishes a row, and each row must match the
                // previous row's length, so {1,2;3} is rejected.
                if (t.Kind == FormulaTokenType2.Semicolon || t.Kind == FormulaTokenType2.RightBrace)
                {
                    if (rows.Count > 0 && columns.Count != rows[rows.Count - 1].Count)
                    {
                        throw new InvalidFormulaException(new string(Formula));
                    }
                    rows.Add(columns);
                    if (t.Kind == FormulaTokenType2.RightBrace)
                    {
                        break;
                    }
                    columns = new List<CalcValue>();
                }
                else if (t.Kind != FormulaTokenType2.Comma)
                {
                    throw new InvalidFormulaException(new string(Formula));
                }
                t = NextToken();
            }

            // Steps past the closing brace, which is where the loop left the cursor.
            Advance();
            var rowCount = rows.Count;
            // The width of row zero sets the column count; the length check in the loop keeps
            // every other row equal to it.
            var colCount = rows[0].Count; 
            var arr = new CellMatrix(rowCount, colCount, default(CalcValue), ArrayOptions.Default, AllocationKind.None);
            for(var row = 0; row < rowCount; row++)
            {
                for(var col = 0; col < colCount; col++)
                {
                    arr[row, col] = rows[row][col];
                }
            }
            // The node spans from the opening brace to the closing brace.
            return new ArrayToken(pos, tokens[CurrentToken - 1].End){Values = arr};
        }

        /// <summary>
        /// Parses a function call starting on its name token, which is followed by a left
        /// parenthesis. Arguments are collected as in ParseSubExpression, with null for empty
        /// slots, so SUM(1,) yields 1 and null. An argument list immediately after the closing
        /// parenthesis goes into ArgumentGroups.
        /// </summary>
        private FormulaToken2 ParseIdent()
        {
            FormulaToken t = CurrentTokenOrEof();
            string fname = new string(Formula, t.Start, t.Length);
            // The third position recorded is the start of the left parenthesis token after the
            // name.
            FormulaToken2 ident = new FunctionToken(t.Start, t.End, GetToken(1).Start, fname);
            // Skips the name and its left parenthesis together.
            Advance(2);
            t = CurrentTokenOrEof();
            while (t.Kind != FormulaTokenType2.RightParenthesis)
            {
                if (t.Kind == FormulaTokenType2.Comma)
                {
                    ident.Arguments.Add(null);
                    t = NextToken();
                }
                else
                {
                    FormulaToken2 expr = ParseExpression(false);
                    ident.Arguments.Add(expr);
                    t = CurrentTokenOrEof();
                    if (t.Kind == FormulaTokenType2.RightParenthesis)
                    {
                        break;
                    }
                    if (t.Kind != FormulaTokenType2.Comma)
                    {
                        throw new InvalidFormulaException(new string(Formula));
                    }
                    t = NextToken();
                }
            }
            if (GetToken(-1).Kind == FormulaTokenType2.Comma)
            {
                ident.Arguments.Add(null);
            }
            Advance();
            t = CurrentTokenOrEof();
            // Only an immediately following left parenthesis is checked; by now the cursor is
            // already past the call's closing parenthesis.
            if (t.Kind == FormulaTokenType2.LeftParenthesis)
            {
                FormulaToken2 expr = ParseSubExpression();
                ident.ArgumentGroups.Add(expr);
            }
            return ident;
        }

        /// <summary>
        /// Parses one operand with its prefix and postfix operators. Prefix tokens are stacked, so
        /// for two prefixes p q before A1, q wraps A1 first and p wraps that result. Postfix
        /// operators are applied after all prefixes and therefore end up outermost.
        /// </summary>
        private FormulaToken2 ParseOperand()
        {
            FormulaToken2 expr = null;
            FormulaToken t = CurrentTokenOrEof();
            Stack<FormulaToken> st = null;
            if (t.IsArithmeticLike)
            {
                st = new Stack<FormulaToken>();
                for (; t.IsArithmeticLike; t = NextToken())
                {
                    st.Push(t);
                }
            }
            // A token with IsRangeOperand set cannot start an operand here and is rejected.
            if (t.IsRangeOperand)
            {
                throw new InvalidFormulaException(new string(Formula));
            }
            if (t.Kind == FormulaTokenType2.LeftParenthesis)
            {
                expr = ParseMemBrace();
            }
            else if (t.Kind == FormulaTokenType2.LeftBrace)
            {
                expr = ParseArray();
            }
            else if (t.Kind == FormulaTokenType2.WorkbookIndex)
            {
                expr = ParseWorkbookPath(t);
            }
            else if (t.Kind == FormulaTokenType2.WorkbookIndexOrTableColumn)
            {
                expr = ParseWorkbookIndexOrTableColumn(t);
            }
            else if (t.Kind == FormulaTokenType2.Name && t.Subtype == 1)
            {
                // A Name token with Subtype 1 is parsed as a function call.
                expr = ParseIdent();
            }
            else
            {
                expr = ParseTableItem(t);

                // A number directly preceded by a prefix with Subtype 2 absorbs that prefix: the
                // value is negated in place and the prefix is popped, so no operator node is built
                // for it. Any prefixes further out still wrap the literal.
                var ne = expr as NumberToken;
                if (ne != null
                    && st != null && st.Count > 0 && st.Peek().Subtype == 2)
                {
                    ne.Value = -ne.Value;
                    st.Pop();
                }
            }
            if (st != null)
            {
                while (st.Count > 0)
                {
                    t = st.Pop();
                    // In a dynamic-array context the Single prefix only marks the operand as
                    // collapsed; in other contexts it becomes an explicit SINGLE call around the
                    // operand.
                    if (t.Kind == FormulaTokenType2.Single)
                    {
                        if (context.Kind == FormulaContext3.DynamicArray)
                        { 
                            expr.IsCollapsed = true;
                        }
                        else
                        {
                            FunctionToken fun = new FunctionToken(t.Start, t.End, t.End, "SINGLE");
                            fun.Arguments.Add(expr);
                            expr = fun;
                        }
                    }
                    else
                    {
                        // Prefix operators reuse the binary node shape, with a null left argument
                        // and the operand on the right.
                        FunctionToken op = new FunctionToken((BinaryOperatorKind)(byte)t.Subtype, t.Start, t.End);
                        op.Arguments.Add(null);
                        op.Arguments.Add(expr);
                        expr = op;
                    }
                }
            }
            // Postfix tokens are read after the operand, and NextToken consumes one of them per
            // iteration.
            t = CurrentTokenOrEof();
            while (t.IsPostfixOrDynamic)
            {
                // A DynamicRange token wraps the operand in an ANCHORARRAY call.
                if (t.Kind == FormulaTokenType2.DynamicRange)
                {
                    FunctionToken fun = new FunctionToken(t.Start, t.End, t.End, "ANCHORARRAY");
                    fun.Arguments.Add(expr);
                    expr = fun;
                }
                else
                {
                    // Any other postfix operator gets an operator node with the operand as its
                    // single argument.
                    var expr2 = new FunctionToken((BinaryOperatorKind)(byte)t.Subtype, t.Start, t.End);
                    expr2.Arguments.Add(expr);
                    expr = expr2;
                }
                t = NextToken();
            }
            return expr;
        }

        /// <summary>
        /// Handles a WorkbookIndex token, whose ArgCount is stored as SheetIndex on whatever
        /// follows: a function call, a cell reference, a name, a table reference, or an error token
        /// with Subtype 4. StartIndex is moved back to the index token, so the node's span covers
        /// the prefix.
        /// </summary>
        private FormulaToken2 ParseWorkbookPath(FormulaToken token)
        {
            FormulaToken t = NextToken();
            if (t.Kind == FormulaTokenType2.Name && t.Subtype == 1)
            {
                var func = (FunctionToken)ParseIdent();
                func.SheetIndex = token.ArgCount;
                func.StartIndex = (short)token.Start;
                return func;
            }
            if (t.IsReference)
            {
                CellRangeToken range = ParseCellReference(t);
                range.Reference.SheetIndex = token.ArgCount;
                range.StartIndex = (short)token.Start;
                return range;
            }
            if (t.IsName)
            {
                ReferenceToken reference = ParseName(t);
                var name = reference as NameToken;
                if (name != null)
                {
                    // A name that already carries a sheet index cannot take a second one.
                    if (name.SheetIndex >= 0)
                    {
                        throw new InvalidFormulaException(new string(Formula));
                    }
                    name.SheetIndex = token.ArgCount;
                    name.StartIndex = (short)token.Start;
                    return name;
                }
                var table = reference as TableReferenceToken;
                if (table != null)
                {
                    table.SheetIndex = token.ArgCount;
                    table.StartIndex = (short)token.Start;
                    return table;
                }
                throw new InvalidFormulaException(new string(Formula));
            }
            // An error token with Subtype 4 after the index becomes a Ref error whose span
            // includes the prefix.
            if (t.Kind == FormulaTokenType2.Error && t.Subtype == 4)
            {
                ErrorToken expr = new ErrorToken((short)token.Start, t.End, CalcError.Ref);
                Advance();
                return expr;
            }

            throw new InvalidFormulaException(new string(Formula));
        }

        /// <summary>
        /// Resolves a token that may be either a workbook index or a table column. A following
        /// reference or name makes it a workbook index. Any other following token makes this token
        /// a column of an unnamed table reference, and the following token is left unconsumed.
        /// </summary>
        private FormulaToken2 ParseWorkbookIndexOrTableColumn(FormulaToken token)
        {
            FormulaToken t1 = NextToken();
            FormulaToken2 expr = null;
            if (t1.IsReference)
            {
                expr = ParseCellReference(t1);
            }
            else if (t1.IsName)
            {
                expr = ParseName(t1);
            }
            else
            {
                string colName = ParseIdent(token);
                expr = new TableReferenceToken(0, null, TableRegion2.None, colName, token.Start, token.End);
            }
            if (expr is CellRangeToken)
            {
                CellRangeToken range = expr as CellRangeToken;
                // A cell reference after the index must carry a sheet name.
                if (string.IsNullOrEmpty(range.Reference.SheetName))
                {
                    throw new InvalidFormulaException(new string(Formula));
                }
                range.Reference.SheetIndex = token.ArgCount;
                range.StartIndex = (short)token.Start;
                return range;
            }
            if (expr is NameToken)
            {
                var enm = expr as NameToken;
                if (enm.SheetIndex >= 0)
                {
                    throw new InvalidFormulaException(new string(Formula));
                }
                if (string.IsNullOrEmpty(enm.SheetName))
                {
                    // With no sheet name, a name written flush against this token and not starting
                    // with an apostrophe is read as one name. Its text runs from this token's
                    // start through the name's end.
                    if (token.End == enm.StartIndex && Formula[enm.StartIndex] != '\'')
                    {
                        return new NameToken(new string(Formula, token.Start, enm.EndIndex - token.Start), token.Start, enm.EndIndex);
                    }
                    throw new InvalidFormulaException(new string(Formula));
                }
                enm.SheetIndex = token.ArgCount;
                enm.StartIndex = (short)token.Start;
                return enm;
            }
            // A table reference from ParseName, or the column reference built above, is returned
            // without a sheet index.
            return expr;
        }

        /// <summary>
        /// Dispatches a token that is not an operator: references, names, table items and left
        /// brackets. Any other token is tried as a literal by ParseNum, which returns null for
        /// kinds it does not handle.
        /// </summary>
        private ReferenceToken ParseTableItem(FormulaToken tk)
        {
            if (tk.IsReference)
            {
                return ParseCellReference(tk);
            }
            if (tk.IsName)
            {
                return ParseName(tk);
            }
            if (tk.Kind == FormulaTokenType2.TableItem)
            {
                // A TableItem followed by a reference or name acts as a bracketed prefix. Its
                // text, with the brackets removed, is looked up with GetSheetIndex, and one is
                // added to the result before it is stored as SheetIndex on the reference or name
                // that follows.
                var tn = GetToken(1);
                if (tn.IsReference || tn.IsName)
                {
                    string tableName = ParseIdent(tk);
                    tn = NextToken();
                    ReferenceToken expr = ParseTableItem(tn);
                    var range = expr as CellRangeToken;
                    if (range != null)
                    {
                        range.Reference.SheetIndex = context.Context.GetSheetIndex(tableName) + 1;
                        return range;
                    }
                    var expn = expr as NameToken;
                    if (expn != null)
                    {
                        expn.SheetIndex = context.Context.GetSheetIndex(tableName) + 1;
                        return expn;
                    }
                    // A prefix followed by something that parses to neither a cell range nor a
                    // NameToken is rejected.
                    throw new InvalidFormulaException(new string(Formula));
                }
                // Otherwise the TableItem is itself a structured-reference item.
                return ParseRange(tk);
            }
            if (tk.Kind == FormulaTokenType2.LeftBracket)
            {
                return ParseRange(tk);
            }
            return ParseNum(tk);
        }

        /// <summary>
        /// Returns a name token's text. Quoted text loses its surrounding apostrophes and each
        /// doubled apostrophe becomes one. With useParenthesis, one more character is dropped from
        /// the end; for example, 'It''s' followed by one more character gives It's.
        /// </summary>
        private string ParseText(FormulaToken token, bool useParenthesis)
        {
            string fname = null;
            int add = useParenthesis ? 1 : 0;
            {
                if (Formula[token.Start] == '\'')
                {

                    List<char> fnameArray = new List<char>();
                    for (var i = token.Start + 1; i < token.Start + token.Length - 1 - add; i++)
                    {

                        fnameArray.Add(Formula[i]);
                        if (Formula[i] == '\'' && Formula[i + 1] == '\'')
                        {
                            i++;
                        }
                    }
                    fname = new string(fnameArray.ToArray());
                }
                else
                {
                    // Unquoted text is copied directly, minus the final character when
                    // useParenthesis is set.
                    fname = new string(Formula, token.Start, token.Length - add);
                }
            }
            return fname;
        }

        /// <summary>
        /// Splits a prefix into an optional workbook part, a first sheet and an optional last
        /// sheet. A bracketed non-negative integer becomes an int dimension; other bracketed text
        /// becomes a string dimension running from the start through the closing bracket.
        /// [2]Sheet1:Sheet3 gives 2, Sheet1 and Sheet3, and [Book1.xlsx]Sheet1 gives "[Book1.xlsx]"
        /// and Sheet1.
        /// </summary>
        private bool ParseSheetAndRange(string sheetAndRange, out object dimension, out string sheetName, out string range)
        {
            dimension = null;
            sheetName = null;
            range = null;
            // Null or empty input is passed through as the sheet name and counts as success.
            if (string.IsNullOrEmpty(sheetAndRange))
            {
                sheetName = sheetAndRange;
                return true;
            }
            string lab = null;
            string text = sheetAndRange;
            try
            {
                // Any exception from path extraction is swallowed, leaving lab null, so the text
                // is treated as having no directory part.
                lab = FileSystemPaths.GetPathFromPathFileName(sheetAndRange);
            }
            catch
            {
            }
            if (!string.IsNullOrEmpty(lab))
            {
                text = FileSystemPaths.GetFileName(sheetAndRange);
            }
            var rnst = text;
            // The bracket search runs on the full input rather than the file-name part, so a
            // string dimension keeps any directory text before the bracket.
            var cA = sheetAndRange.IndexOf('[');
            if (cA >= 0)
            {
                var stbl = sheetAndRange.Substring(cA + 1);
                var cc = stbl.IndexOf(']');
                // Requiring cc > 0 means [] with nothing inside is not split, and the text is
                // handled as if it had no bracket.
                if (cc > 0)
                {
                    text = stbl.Substring(0, cc);
                    int idx;
                    if (!int.TryParse(text, out idx) || idx < 0)//不是数字或为负数
                    {
                        dimension = sheetAndRange.Substring(0, cA + cc + 2);
                    }
                    else
                    {
                        dimension = idx;
                    }
                    rnst = stbl.Substring(cc + 1);
                }
            }
            else if (!string.IsNullOrEmpty(lab))
            {
                // A path without brackets is taken entirely as the workbook part, with no sheet.
                dimension = sheetAndRange;
                return true;
            }
            // Sheet1:Sheet3 splits into a first and a last sheet. A trailing colon leaves the last
            // sheet null, and more than one colon returns false.
            var arr = rnst.Split(new char[] { ':' });
            if (arr.Count() > 2)
            {
                return false;
            }
            sheetName = arr[0];
            if (arr.Count() == 2)
            {
                range = arr[1];
                if (string.IsNullOrEmpty(range))
                {
                    range = null;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns a token's text with its outer brackets removed when it starts with [, then turns
        /// the apostrophe escapes '#, '', '[ and '] into #, ', [ and ]. For example, [Q1']] gives
        /// Q1].
        /// </summary>
        private string ParseIdent(FormulaToken t)
        {
            string sheetAndRange = null;
            if (Formula[t.Start] == '[')
            {
                sheetAndRange = new string(Formula, t.Start + 1, t.Length - 2);
            }
            else
            {
                sheetAndRange = new string(Formula, t.Start, t.Length);
            }
            sheetAndRange = sheetAndRange.Replace("'#", "#");
            sheetAndRange = sheetAndRange.Replace("''", "'");
            sheetAndRange = sheetAndRange.Replace("'[", "[");
            sheetAndRange = sheetAndRange.Replace("']", "]");
            return sheetAndRange;
        }

        /// <summary>
        /// Builds a structured table reference without a table name; callers set TableName,
        /// SheetIndex and StartIndex afterward. A bare TableItem becomes a single item, while a
        /// left bracket starts a comma-separated item list closed by a right bracket. An empty pair
        /// of brackets yields a reference with no area.
        /// </summary>
        private TableReferenceToken ParseRange(FormulaToken token)
        {
            TableReferenceToken eName = new TableReferenceToken(0, null, TableRegion2.None, null, token.Start, token.End);
            if (token.Kind == FormulaTokenType2.LeftBracket)
            {
                FormulaToken t1 = NextToken();
                if (t1.Kind == FormulaTokenType2.RightBracket)
                {
                    eName.EndIndex = (short)t1.End;
                    Advance();
                    return eName;
                }
                else if (t1.Kind != FormulaTokenType2.TableItem && t1.Kind != FormulaTokenType2.WorkbookIndexOrTableColumn)
                {
                    throw new InvalidFormulaException(new string(Formula));
                }
                // Subtype 16 selects a separate form: Area is set to ThisRow, and at most one more
                // item, which must have Subtype 32, may follow before the right bracket.
                if (t1.Subtype != 16)
                {
                    for (; ; )
                    {
                        ParseRangeItem(eName, t1);
                        t1 = CurrentTokenOrEof();
                        if (t1.Kind == FormulaTokenType2.RightBracket)
                        {
                            // Once the list closes, an area containing At is rejected, and so is
                            // ThisRow combined with any bit of All.
                            if ((eName.Area & TableRegion2.At) == TableRegion2.At)
                            {
                                throw new InvalidFormulaException(new string(Formula));
                            }
                            if ((eName.Area & TableRegion2.ThisRow) == TableRegion2.ThisRow && (eName.Area & TableRegion2.All) != TableRegion2.None)
                            {
                                throw new InvalidFormulaException(new string(Formula));
                            }
                            eName.EndIndex = (short)t1.End;
                            Advance();
                            return eName;
                        }
                        else if (t1.Kind != FormulaTokenType2.Comma)
                        {
                            throw new InvalidFormulaException(new string(Formula));
                        }
                        t1 = NextToken();
                    }
                }
                else
                {
                    eName.Area = TableRegion2.ThisRow;
                    t1 = NextToken();
                    if (t1.Kind == FormulaTokenType2.RightBracket)
                    {
                        eName.EndIndex = (short)t1.End;
                        Advance();
                        return eName;
                    }
                    if ((t1.Kind != FormulaTokenType2.TableItem &&
                        t1.Kind != FormulaTokenType2.WorkbookIndexOrTableColumn) || t1.Subtype != 32)
                    {
                        throw new InvalidFormulaException(new string(Formula));
                    }
                    ParseRangeItem(eName, t1);
                    t1 = CurrentTokenOrEof();
                    if (t1.Kind != FormulaTokenType2.RightBracket)
                    {
                        throw new InvalidFormulaException(new string(Formula));
                    }
                    eName.EndIndex = (short)t1.End;
                    Advance();
                    return eName;
                }
            }
            else if (token.Kind == FormulaTokenType2.TableItem ||
                token.Kind == FormulaTokenType2.WorkbookIndexOrTableColumn)
            {
                TableRegion2 rop = (TableRegion2)token.Subtype;
                string colName = null;
                // A Column item, or any item in a localized context, is kept by its text as a
                // column name with region None; empty text becomes null.
                if (rop == TableRegion2.Column || context.IsLocalized)
                {
                    colName = ParseIdent(token);
                    if (string.IsNullOrEmpty(colName))
                    {
                        colName = null;
                    }
                    rop = TableRegion2.None;
                }
                eName = new TableReferenceToken(0, null, rop, colName, token.Start, token.End);
                Advance();
                return eName;
            }
            else
            {
                throw new InvalidFormulaException(new string(Formula));
            }
        }

        /// <summary>
        /// Adds one item to a bracketed table reference and moves EndIndex to it. Region items are
        /// OR-ed into Area, and a bit that is already present is rejected, so repeating an item
        /// fails. A Column item sets ColumnStart and, when a range operator and a Subtype 32 item
        /// follow, ColumnEnd; only one column span is allowed per reference.
        /// </summary>
        private void ParseRangeItem(TableReferenceToken eName, FormulaToken token)
        {
            var ri = (TableRegion2)token.Subtype;
            if (ri == TableRegion2.At)
            {
                throw new InvalidFormulaException(new string(Formula));
            }
            if ((eName.Area & ri) != TableRegion2.None)
            {
                throw new InvalidFormulaException(new string(Formula));
            }
            eName.EndIndex = (short)token.End;
            if (ri != TableRegion2.Column)
            {
                eName.Area |= ri;
                // Reaching All by combining other items, rather than naming All itself, is
                // rejected.
                if (eName.Area == TableRegion2.All && ri != TableRegion2.All)
                {
                    throw new InvalidFormulaException(new string(Formula));
                }
                Advance();
            }
            else//列
            {
                if (eName.ColumnStart != null)
                {
                    throw new InvalidFormulaException(new string(Formula));
                }
                var left = ParseIdent(token);
                string right = null;
                int pos = token.End;
                var t1 = NextToken();
                // Without a range operator the cursor already sits on the token after the column,
                // and the caller checks that token for a comma or right bracket.
                if (t1.Kind == FormulaTokenType2.Range)
                {
                    t1 = NextToken();
                    if (t1.Kind != FormulaTokenType2.TableItem && t1.Kind != FormulaTokenType2.WorkbookIndexOrTableColumn || t1.Subtype != 32)
                    {
                        throw new InvalidFormulaException(new string(Formula));
                    }
                    right = ParseIdent(t1);
                    pos = t1.End;
                    Advance();
                }
                eName.ColumnStart = left;
                eName.ColumnEnd = right;
                eName.EndIndex = (short)pos;
            }
        }

        /// <summary>
        /// Parses a literal and advances past it. For any other kind it returns null and leaves the
        /// cursor in place.
        /// </summary>
        private ReferenceToken ParseNum(FormulaToken t)
        {
            if (t.Kind == FormulaTokenType2.Number)
            {
                Advance();
                var str = new string(Formula, t.Start, t.Length);

                return new NumberToken(t.Start, t.End, double.Parse(str, context.Locale));
            }
            else if (t.Kind == FormulaTokenType2.Text)
            {
                Advance();

                // The surrounding quotes are stripped and each doubled quote becomes one, so
                // "a""b" gives a"b.
                string str = new string(Formula, t.Start + 1, t.Length - 2);
                str = str.Replace("\"\"", "\"");
                return new TextToken(t.Start, t.End, str);
            }
            else if (t.Kind == FormulaTokenType2.Logical)
            {
                Advance();
                return new LogicalToken(t.Start, t.End, t.Subtype != 0);
            }
            else if (t.Kind == FormulaTokenType2.Error)
            {
                Advance();
                // An error with Subtype 4 is returned as a cell range whose reference has the
                // Error flag; other errors become ErrorToken values.
                if (t.Subtype == 4)
                {
                    return new CellRangeToken(new CellReference() { Flags = ReferenceFlags.Error }, t.Start, t.End);
                }
                return new ErrorToken(t.Start, t.End, (CalcError)t.Subtype);
            }
            return null;
        }

        /// <summary>
        /// Resolves a name token. A token with IsDefinedName is a prefix: ParseSheetAndRange splits
        /// its text, and the parts are applied to the reference, name, table reference or error
        /// reference that follows. A bare name becomes a structured reference when brackets follow
        /// it directly, a multi-sheet reference when a range operator and a prefix follow, and
        /// otherwise a table or a name, depending on ContainsTable.
        /// </summary>
        private ReferenceToken ParseName(FormulaToken token)
        {
            string name;
            if (token.IsDefinedName)
            {
                string sheetAndRange = ParseText(token, true);
                int sheetIndex = -1;
                string endSheetName = null;
                object dimension = null;
                string sheetName;
                if (!ParseSheetAndRange(sheetAndRange, out dimension, out sheetName, out endSheetName))
                {
                    throw new InvalidFormulaException(new string(Formula));
                }
                // An int dimension is used as the sheet index directly. A string dimension is
                // looked up with GetSheetIndex plus one, except in sheet-scoped contexts, where
                // sheetIndex stays -1.
                if (dimension is int)
                {
                    sheetIndex = (int)dimension;
                }
                else if (dimension is string && !context.IsSheetScoped)
                {
                    sheetIndex = context.Context.GetSheetIndex(dimension as string) + 1;
                }
                ReferenceToken result = null;
                FormulaToken next = NextToken();
                // A prefixed cell reference receives the first and last sheet names, and the index
                // only when one was set, meaning zero or more.
                if (next.Kind == FormulaTokenType2.Reference)
                {
                    CellRangeToken range = ParseCellReference(next);
                    range.Reference.SheetName = sheetName;
                    range.Reference.EndSheetName = endSheetName;
                    if (sheetIndex >= 0)
                    {
                        range.Reference.SheetIndex = sheetIndex;
                    }
                    range.StartIndex = (short)token.Start;
                    result = range;
                }
                else if (next.Kind == FormulaTokenType2.Name)
                {
                    // A workbook part with an empty sheet part, such as a prefix holding only [2],
                    // makes the identifier after it workbook level.
                    if (dimension != null && string.IsNullOrEmpty(sheetName))
                    {
                        string tableOrName = ParseText(next, false);
                        FormulaToken after = NextToken();
                        // A gap after the identifier means nothing is attached to it, so it is
                        // looked up as a table, via ContainsTable, or else taken as a name.
                        if (after.Start != next.End)
                        {
                            if (sheetIndex <= 0 && context.Context.ContainsTable(tableOrName))
                            {
                                result = new TableReferenceToken(0, tableOrName, TableRegion2.None, null, token.Start, next.End) { SheetIndex = sheetIndex };
                            }
                            else
                            {
                                result = new NameToken(tableOrName, token.Start, next.End) { SheetIndex = sheetIndex };
                            }
                        }
                        else if (after.Kind == FormulaTokenType2.TableItem || after.Kind == FormulaTokenType2.WorkbookIndexOrTableColumn || after.Kind == FormulaTokenType2.LeftBracket)
                        {
                            // Brackets directly after the identifier make it a table name with a
                            // structured reference.
                            TableReferenceToken table = ParseRange(after);
                            table.TableName = tableOrName;
                            table.SheetIndex = sheetIndex;
                            table.StartIndex = (short)token.Start;
                            result = table;
                        }
                        else
                        {
                            // Any other adjacent token leaves the identifier as a name, and the
                            // cursor stays on that token.
                            NameToken nameToken = new NameToken(new string(Formula, next.Start, next.Length), sheetName, token.Start, next.End);
                            if (sheetIndex >= 0)
                            {
                                nameToken.SheetIndex = sheetIndex;
                            }
                            result = nameToken;
                        }
                    }
                    else
                    {
                        // A name with a sheet part keeps that sheet name, and only the name token
                        // is consumed.
                        NameToken nameToken = new NameToken(new string(Formula, next.Start, next.Length), sheetName, token.Start, next.End);
                        if (sheetIndex >= 0)
                        {
                            nameToken.SheetIndex = sheetIndex;
                        }
                        Advance();
                        result = nameToken;
                    }
                }
                else if (next.Kind == FormulaTokenType2.Error && next.Subtype == 4)
                {
                    // An error with Subtype 4 after a prefix becomes an Error-flagged range that
                    // carries the sheet names and spans both the prefix and the error.
                    CellRangeToken range = new CellRangeToken(new CellReference() { Flags = ReferenceFlags.Error }, token.Start, next.End);
                    range.Reference.SheetName = sheetName;
                    range.Reference.EndSheetName = endSheetName;
                    if (sheetIndex >= 0)
                    {
                        range.Reference.SheetIndex = sheetIndex;
                    }
                    Advance();
                    result = range;
                }
                // A prefix followed by anything else is rejected.
                if (result == null)
                {
                    throw new InvalidFormulaException(new string(Formula));
                }
                // A string workbook part is applied only when no sheet index above zero was set:
                // as SheetPrefix for ranges, SheetName for table references and WorkbookName for
                // names.
                string workbook = dimension as string;
                if (workbook != null)
                {
                    CellRangeToken range = result as CellRangeToken;
                    if (range != null)
                    {
                        if (range.Reference.SheetIndex <= 0)
                        {
                            range.Reference.SheetPrefix = workbook;
                        }
                    }
                    else
                    {
                        TableReferenceToken table = result as TableReferenceToken;
                        if (table != null)
                        {
                            if (table.SheetIndex <= 0)
                            {
                                table.SheetName = workbook;
                            }
                        }
                        else
                        {
                            NameToken nameToken = result as NameToken;
                            if (nameToken != null && nameToken.SheetIndex <= 0)
                            {
                                nameToken.WorkbookName = workbook;
                            }
                        }
                    }
                }
                return result;
            }

            string text = ParseText(token, false);
            FormulaToken following = NextToken();
            // A gap after the name, including the end of the formula where EofToken starts at 0,
            // means nothing attaches to it. The name then becomes a table reference if the context
            // knows a table by that name, and a defined name otherwise.
            if (following.Start != token.End)
            {
                if (context.Context.ContainsTable(text))
                {
                    return new TableReferenceToken(0, text, TableRegion2.None, null, token.Start, token.End);
                }
                return new NameToken(text, token.Start, token.End);
            }
            if (following.Kind == FormulaTokenType2.TableItem || following.Kind == FormulaTokenType2.WorkbookIndexOrTableColumn || following.Kind == FormulaTokenType2.LeftBracket)
            {
                TableReferenceToken table = ParseRange(following);
                table.TableName = text;
                table.StartIndex = (short)token.Start;
                return table;
            }
            string sheet = ParseText(token, false);
            // A range operator followed by a prefix token makes this name the first sheet of a
            // multi-sheet reference. The prefix text, read with useParenthesis, becomes the last
            // sheet, and the reference after it supplies the cells.
            if (following.Kind == FormulaTokenType2.Range && GetToken(1).IsDefinedName)
            {
                // GetToken(2) looks past the prefix for the cell reference.
                if (GetToken(2).IsReference)
                {
                    following = NextToken();
                    string endSheet = ParseText(following, true);
                    following = NextToken();
                    CellRangeToken range = ParseCellReference(following);
                    range.Reference.SheetName = sheet;
                    range.Reference.EndSheetName = endSheet;
                    range.StartIndex = (short)token.Start;
                    return range;
                }
                // Without a reference after the prefix, only the first sheet's text is kept, as a
                // name spanning through the range operator, and the cursor stays on that operator.
                return new NameToken(sheet, token.Start, following.End);
            }
            // An external name is accepted only in a localized context.
            if (token.IsExternalName)
            {
                if (context.IsLocalized)
                {
                    return new NameToken(sheet, token.Start, following.End);
                }
                throw new InvalidFormulaException(new string(Formula));
            }
            // Remaining case: the name is directly followed by some other token. Context is
            // checked for null here before the table lookup.
            name = ParseText(token, false);
            if (context.Context != null && context.Context.ContainsTable(name))
            {
                return new TableReferenceToken(0, name, TableRegion2.None, null, token.Start, token.End);
            }
            return new NameToken(name, token.Start, token.End);
        }

        /// <summary>
        /// Builds a CellRangeToken from a reference token whose Subtype holds the ReferenceFlags
        /// and whose ArgCount and ArgIndex hold the coordinates. A single cell followed by a range
        /// operator and another single-cell reference, as in A1:B2, is merged into one range, with
        /// the second cell's relative flags copied to the Last flags.
        /// </summary>
        private CellRangeToken ParseCellReference(FormulaToken token)
        {
            CellReference reference = new CellReference() { Flags = (ReferenceFlags)(byte)token.Subtype };
            // For a token that already has the range flag, ArgCount and ArgIndex are its first and
            // last row when the Row flag is set, and its first and last column otherwise.
            if (reference.IsRange)
            {
                if ((reference.Flags & ReferenceFlags.Row) == ReferenceFlags.Row)
                {
                    reference.Row = token.ArgCount;
                    reference.LastRow = token.ArgIndex;
                }
                else
                {
                    reference.Column = token.ArgCount;
                    reference.LastColumn = token.ArgIndex;
                }
                Advance();
            }
            else
            {
                reference.Row = token.ArgCount;
                reference.Column = token.ArgIndex;
                FormulaToken next = NextToken();
                // For A1:B2 the cursor sits on the range operator after NextToken, and GetToken(1)
                // peeks at B2 without consuming it.
                if (next.Kind == FormulaTokenType2.Range)
                {
                    next = GetToken(1);
                    ReferenceFlags flags = (ReferenceFlags)(byte)next.Subtype;
                    // Only a reference without the range flag can close the range. Otherwise the
                    // range operator stays under the cursor for ParseRest to treat as an operator
                    // between two operands.
                    if (next.IsReference && (flags & ReferenceFlags.Range) != ReferenceFlags.Range)
                    {
                        reference.Flags |= ReferenceFlags.Range;
                        if ((flags & ReferenceFlags.RowIsRelative) == ReferenceFlags.RowIsRelative)
                        {
                            reference.Flags |= ReferenceFlags.LastRowIsRelative;
                        }
                        if ((flags & ReferenceFlags.ColumnIsRelative) == ReferenceFlags.ColumnIsRelative)
                        {
                            reference.Flags |= ReferenceFlags.LastColumnIsRelative;
                        }
                        reference.LastRow = next.ArgCount;
                        reference.LastColumn = next.ArgIndex;
                        // Skips the range operator and the second cell.
                        Advance(2);
                        if (context.IsExternal)
                        {
                            // In external contexts the reference is normalized against the context
                            // row and column before it is stored.
                            reference.Normalize(context.Row, context.Column);
                        }
                        // IsExternal on the node is true only when the context kind is
                        // DefinedName, which is separate from the context.IsExternal check above.
                        return new CellRangeToken(reference, token.Start, next.End) { IsExternal = context.Kind == FormulaContext3.DefinedName };
                    }
                }
            }
            if (context.IsExternal)
            {
                reference.Normalize(context.Row, context.Column);
            }
            return new CellRangeToken(reference, token.Start, token.End) { IsExternal = context.Kind == FormulaContext3.DefinedName };
        }
    }
}
