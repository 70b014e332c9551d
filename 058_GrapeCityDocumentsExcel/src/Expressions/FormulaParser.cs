/*
 * Turns formula text into a tree of SyntaxNode objects wrapped in a TableItemDetector, and turns
 * such trees back into text. Parse tokenizes the text, appends any missing closing parentheses,
 * and then runs a recursive-descent parser over the token array. ParseExpression and ParseBinary
 * handle binary operators by precedence climbing, and ParseUnary dispatches each operand to the
 * parenthesis, array, function, reference, name, table-item or constant parsers. All of these
 * share one cursor into the token array, reached only through Next, Skip, Current and Peek.
 * Unparse does not use that state: it walks the tree with a FormulaWriter visitor and renders the
 * result through a FragmentBuilder.
 */
namespace GrapeCity.Documents.Excel.Expressions
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    /// <summary>
    /// Every Parse call overwrites the formula, context, tokens and cursor fields, and the private
    /// parse methods read those fields rather than taking them as arguments, so they are only
    /// meaningful while a Parse call is running.
    /// </summary>
    internal class FormulaParser
    {
        /// <summary>
        /// Sentinel returned whenever the cursor is out of range, so callers can test Kind against
        /// Eof instead of checking bounds. Its Start is 0, which also makes adjacency tests against
        /// it fail.
        /// </summary>
        private readonly FormulaToken _endToken = new FormulaToken(FormulaTokenKind.Eof, 0, 0, 0);

        /// <summary>
        /// Characters of the formula being parsed; tokens carry only Start and Length, so all token
        /// text is cut from this array.
        /// </summary>
        private char[] _formula;

        /// <summary>
        /// Context of the current Parse; supplies number settings, R1C1 mode, structured-reference
        /// base cell and workbook lookup.
        /// </summary>
        private ParseContext _context;

        /// <summary>
        /// Tokens of the current formula, including any right parentheses appended by Parse.
        /// </summary>
        private FormulaToken[] _tokens;

        /// <summary>
        /// Tokenizer reused across calls; the static IsValidReference creates its own instead.
        /// </summary>
        private FormulaTokenizer _tokenizer = new FormulaTokenizer();

        /// <summary>
        /// Cursor into _tokens; it may move past the end, and Current, Next and Peek then return
        /// _endToken.
        /// </summary>
        private short _position;

        /// <summary>
        /// Set of function names using the default string comparer, so lookups are ordinal and
        /// case-sensitive; some entries carry a "_xlws." prefix and must be matched with it.
        /// </summary>
        internal static readonly HashSet<string> KnownFunctionNames = new HashSet<string>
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
            "EXPON.DIST",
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
            "SORTBY",
            "UNIQUE",
            "SEQUENCE",
            "RANDARRAY",
            "SINGLE",
            "ANCHORARRAY",
            "XLOOKUP",
            "XMATCH",
            "ENCODEURL",
            "LET",
            "TEXTBEFORE",
            "TEXTAFTER",
            "TEXTSPLIT",
            "HSTACK",
            "VSTACK",
            "TOROW",
            "TOCOL",
            "TAKE",
            "DROP",
            "CHOOSEROWS",
            "CHOOSECOLS",
            "EXPAND",
            "WRAPROWS",
            "WRAPCOLS",
        };

        /// <summary>
        /// Returns null when the tokenizer rejects the text, and throws InvalidFormulaException
        /// when the tokens do not form a complete expression.
        /// </summary>
        public TableItemDetector Parse(string formula, ParseContext context)
        {
            _formula = formula.ToCharArray();
            _context = context;
            // The tokenizer receives the same context, so A1 versus R1C1 syntax is decided there,
            // before parsing starts.
            IList<FormulaToken> list = _tokenizer.Tokenize(_formula, context);
            if (list == null)
            {
                return null;
            }

            // Net parenthesis depth: each unclosed "(" leaves it positive. For example, "SUM(A1"
            // ends at depth 1, so one synthetic ")" is appended and the text parses as "SUM(A1)".
            var depth = 0;
            foreach (var token in list)
            {
                if (token.Kind == FormulaTokenKind.LeftParenthesis)
                {
                    depth++;
                }
                else if (token.Kind == FormulaTokenKind.RightParenthesis)
                {
                    depth--;
                }
            }

            // Appended tokens have Start 0 and Length 0, so they have no text of their own in
            // _formula.
            for (; depth > 0; depth--)
            {
                list.Add(new FormulaToken(FormulaTokenKind.RightParenthesis, 0, 0, 0));
            }

            _tokens = list.ToArray();
            _position = 0;
            // The top level allows union, so a bare comma here is read as the union operator and
            // not as an argument separator.
            SyntaxNode root = ParseExpression(true);
            // Parsing stops at the first ")" that matches nothing, so surplus closing parentheses
            // are accepted; any other leftover token means the expression ended early and the
            // formula is rejected.
            if (_tokens.Skip(_position).Any(tk => tk.Kind != FormulaTokenKind.RightParenthesis))
            {
                throw new InvalidFormulaException(new string(_formula));
            }
            return new TableItemDetector(root);
        }

        /// <summary>
        /// Gives R1C1 text for the formula, or null when the tokenizer rejects it; no syntax tree
        /// is built.
        /// </summary>
        public string Normalize(string formula, ParseContext context)
        {
            IList<char> list = _tokenizer.TokenizeToR1C1(formula.ToCharArray(), context);
            if (list != null)
            {
                return new string(list.ToArray());
            }

            return null;
        }

        /// <summary>
        /// The context's base row and column are passed to ToText so the builder can resolve
        /// references against that cell.
        /// </summary>
        public string Unparse(TableItemDetector node, UnParseContext context)
        {
            var builder = new FragmentBuilder();
            Write(builder, node, context);
            var text = builder.ToText(context.BaseRow, context.BaseColumn);
            return text;
        }

        /// <summary>
        /// Does nothing when the detector holds no root node; otherwise the writer visits the tree
        /// and appends fragments to env.
        /// </summary>
        public void Write(FragmentBuilder env, TableItemDetector node, UnParseContext context)
        {
            if (node.Node != null)
            {
                FormulaWriter writer = new FormulaWriter(env, context);
                node.Node.Accept(writer);
            }
        }

        /// <summary>
        /// Parses a chain of binary operators at the lowest level and repeatedly folds the tree
        /// built so far in as the left operand, so operators of equal precedence group to the left.
        /// allowUnion is false inside function arguments, so there a comma ends the argument.
        /// </summary>
        private SyntaxNode ParseExpression(bool allowUnion)
        {
            var syntaxNode = ParseUnary();
            var lookahead = Current();
            while (true)
            {
                FormulaToken op;
                // End of input or a ")" ends the expression; the caller decides whether the ")" is
                // consumed.
                if (lookahead.Kind == FormulaTokenKind.Eof || lookahead.Kind == FormulaTokenKind.RightParenthesis)
                {
                    break;
                }

                if (lookahead.Kind == FormulaTokenKind.Comma)
                {
                    if (!allowUnion)
                    {
                        break;
                    }

                    // A comma is rewritten as a Union operator token with precedence 9, one below
                    // the synthetic Intersect token's 10, so intersections group before unions.
                    lookahead = new FormulaToken(FormulaTokenKind.Union, 9, lookahead.Start, lookahead.Length);
                }

                // A token for which IsRangeOnly is false, sitting where an operator is expected,
                // is treated as an implicit intersection. This needs at least one character of gap
                // after the previous token: "A1:B5 B2:C3" yields an intersect, while two operands
                // that touch are rejected.
                if (!lookahead.IsRangeOnly)
                {
                    if (lookahead.Start <= this.Peek(-1).End)
                    {
                        throw new InvalidFormulaException(new string(_formula));
                    }

                    // The synthetic Intersect token sits one character before the next operand. No
                    // token is consumed, because the operand is still the current token.
                    op = new FormulaToken(FormulaTokenKind.Intersect, 10, lookahead.Start - 1, 1);
                }
                else
                {
                    Skip();
                    op = lookahead;
                }

                // ParseBinary reads the right operand and any higher-precedence operators that
                // follow it, so the result becomes the new left operand.
                syntaxNode = ParseBinary(op, syntaxNode);
                lookahead = Current();
            }

            return syntaxNode;
        }

        /// <summary>
        /// Precedence climbing: reads the right operand of op, then keeps absorbing following
        /// operators whose precedence is strictly greater than op's into that right operand. For
        /// operators A of lower precedence and B of higher precedence, "x A y B z" gives A(x, B(y,
        /// z)). An equal or lower operator stops the loop and is left for ParseExpression.
        /// </summary>
        private SyntaxNode ParseBinary(FormulaToken op, SyntaxNode left)
        {
            var syntaxNode = ParseUnary();
            while (true)
            {
                var lookahead = Current();
                if (!lookahead.IsRangeOnly)
                {
                    // At ")", at a comma, or when the next token touches the previous one (which
                    // includes the Eof sentinel, whose Start is 0), there is no implicit
                    // intersection, so the right operand is complete.
                    if (lookahead.Kind == FormulaTokenKind.RightParenthesis || lookahead.Kind == FormulaTokenKind.Comma || lookahead.Start <= this.Peek(-1).End)
                    {
                        break;
                    }

                    lookahead = new FormulaToken(FormulaTokenKind.Intersect, 10, lookahead.Start - 1, 1);
                }

                if (!lookahead.IsRangeOnly || lookahead.Precedence <= op.Precedence)
                {
                    break;
                }

                // A synthetic Intersect has no token to consume; a real operator token is skipped
                // before its right operand is parsed.
                if (lookahead.Kind != FormulaTokenKind.Intersect)
                {
                    Skip();
                }

                syntaxNode = ParseBinary(lookahead, syntaxNode);
            }

            var binaryOperator = (BinaryOperator)op.SubKind;
            // Range, intersect and union operators need reference-like operands; a constant on
            // either side makes the formula invalid.
            if (binaryOperator == BinaryOperator.Intersect || binaryOperator == BinaryOperator.Range || binaryOperator == BinaryOperator.Union)
            {
                if (left is ConstNode || syntaxNode is ConstNode)
                {
                    throw new InvalidFormulaException(new string(_formula));
                }
            }

            // GetOperatorKind maps the token to the node kind; callers in this file always supply
            // a non-null left operand.
            OperatorNode operatorNode = new OperatorNode(GetOperatorKind(op));
            if (left != null)
            {
                operatorNode.Children.Add(left);
            }

            if (syntaxNode != null)
            {
                operatorNode.Children.Add(syntaxNode);
            }

            return operatorNode;
        }

        /// <summary>
        /// The cursor is on "(" when this is called. Parse has balanced the parentheses, so the ")"
        /// check fails only when the inner expression stops at some other token. The
        /// ParenthesisNode keeps the grouping in the tree so it can be written back.
        /// </summary>
        private SyntaxNode ParseParenthesis()
        {
            Skip();
            SyntaxNode syntaxNode = ParseExpression(allowUnion: true);
            if (Current().Kind != FormulaTokenKind.RightParenthesis)
            {
                throw new InvalidFormulaException(new string(_formula));
            }

            ParenthesisNode parenthesisNode = new ParenthesisNode();
            parenthesisNode.Children.Add(syntaxNode);
            Skip();
            return parenthesisNode;
        }

        /// <summary>
        /// Parses an inline array constant: columns separated by Comma, rows by Semicolon, ending
        /// at RightBrace. "{1,2;3,4}" becomes a 2 by 2 object array. Each element must be a number
        /// (optionally preceded by Sub), text, logical or error value. "{}" is rejected because
        /// RightBrace is not a valid element.
        /// </summary>
        private SyntaxNode ParseArray()
        {
            var list = new List<List<object>>();
            var list2 = new List<object>();
            var lookahead = Next();
            while (true)
            {
                object item;
                if (lookahead.Kind == FormulaTokenKind.Number)
                {
                    // This parse uses _context.FormulaSettings, as ParseConstant does.
                    item = double.Parse(new string(_formula, lookahead.Start, lookahead.Length), _context.FormulaSettings);
                }
                else if (lookahead.Kind == FormulaTokenKind.Sub)
                {
                    lookahead = Next();
                    if (lookahead.Kind != FormulaTokenKind.Number)
                    {
                        throw new InvalidFormulaException(new string(_formula));
                    }

                    item = -double.Parse(new string(_formula, lookahead.Start, lookahead.Length), _context.FormulaSettings);
                }
                else if (lookahead.Kind == FormulaTokenKind.Text)
                {
                    // Only the surrounding quote characters are removed; the inner text is taken
                    // as it stands.
                    item = new string(_formula, lookahead.Start + 1, lookahead.Length - 2);
                }
                else if (lookahead.Kind == FormulaTokenKind.Logical)
                {
                    // Any nonzero SubKind gives true.
                    item = lookahead.SubKind != 0;
                }
                else
                {
                    if (lookahead.Kind != FormulaTokenKind.Error)
                    {
                        throw new InvalidFormulaException(new string(_formula));
                    }

                    item = (CalcError)lookahead.SubKind;
                }

                list2.Add(item);
                lookahead = Next();
                // A row is complete at a Semicolon or RightBrace, and every row must have the same
                // length as the one before it. For example, "{1,2;3}" throws when the second row
                // closes with a single element.
                if (lookahead.Kind == FormulaTokenKind.Semicolon || lookahead.Kind == FormulaTokenKind.RightBrace)
                {
                    if (list.Count > 0 && list2.Count != list.Last().Count)
                    {
                        throw new InvalidFormulaException(new string(_formula));
                    }

                    list.Add(list2);
                    if (lookahead.Kind == FormulaTokenKind.RightBrace)
                    {
                        break;
                    }

                    list2 = new List<object>();
                }
                else if (lookahead.Kind != FormulaTokenKind.Comma)
                {
                    throw new InvalidFormulaException(new string(_formula));
                }

                // Moves past the Comma or Semicolon to the next element. At RightBrace the loop
                // has already exited, with the cursor still on the brace.
                lookahead = Next();
            }

            // Consumes the RightBrace. list always has at least one row here, because a row is
            // added before the loop can exit.
            Skip();
            var num = list.Count;
            var num2 = list[0].Count;
            var array = new object[num, num2];
            for (var i = 0; i < num; i++)
            {
                for (var j = 0; j < num2; j++)
                {
                    array[i, j] = list[i][j];
                }
            }

            return new ArrayNode(array);
        }

        /// <summary>
        /// The cursor is on the function-name token and the tokenizer is expected to place "("
        /// right after it; Skip(2) passes over both. Empty arguments become EmptyNode: "F(,1,)"
        /// yields Empty, 1, Empty, while "F()" yields no children.
        /// </summary>
        private SyntaxNode ParseFunction()
        {
            var lookahead = Current();
            SyntaxNode syntaxNode = new FunctionNode(new string(_formula, lookahead.Start, lookahead.Length));
            Skip(2);
            lookahead = Current();
            while (lookahead.Kind != FormulaTokenKind.RightParenthesis)
            {
                if (lookahead.Kind == FormulaTokenKind.Comma)
                {
                    // A comma met while an argument is expected means that argument is empty.
                    syntaxNode.Children.Add(EmptyNode.Instance);
                    lookahead = Next();
                    continue;
                }

                // Union is disallowed so that the comma after the argument separates arguments
                // instead of joining ranges.
                SyntaxNode syntaxNode2 = ParseExpression(allowUnion: false);
                syntaxNode.Children.Add(syntaxNode2);
                lookahead = Current();
                if (lookahead.Kind == FormulaTokenKind.RightParenthesis)
                {
                    break;
                }

                if (lookahead.Kind != FormulaTokenKind.Comma)
                {
                    throw new InvalidFormulaException(new string(_formula));
                }

                lookahead = Next();
            }

            // A comma right before ")" means a trailing empty argument, which the loop above does
            // not add.
            if (this.Peek(-1).Kind == FormulaTokenKind.Comma)
            {
                syntaxNode.Children.Add(EmptyNode.Instance);
            }

            Skip();
            return syntaxNode;
        }

        /// <summary>
        /// Parses one operand together with its prefix and postfix operators. Prefix tokens are
        /// pushed onto a stack, so the token nearest the operand is popped and applied first:
        /// prefixes P1 P2 before X give P1(P2(X)). Postfix dynamic-range tokens are applied
        /// afterwards, so they end up outermost.
        /// </summary>
        private SyntaxNode ParseUnary()
        {
            var lookahead = Current();
            Stack<FormulaToken> stack = null;
            if (lookahead.IsAdditiveOrSingle)
            {
                stack = new Stack<FormulaToken>();
                for (; lookahead.IsAdditiveOrSingle; lookahead = Next())
                {
                    stack.Push(lookahead);
                }
            }

            // An operator such as ":" found where an operand should start is a syntax error.
            if (lookahead.IsRangeOperator)
            {
                throw new InvalidFormulaException(new string(_formula));
            }

            SyntaxNode syntaxNode;
            if (lookahead.Kind == FormulaTokenKind.LeftParenthesis)
            {
                syntaxNode = ParseParenthesis();
            }
            else if (lookahead.Kind == FormulaTokenKind.LeftBrace)
            {
                syntaxNode = ParseArray();
            }
            else if (lookahead.Kind == FormulaTokenKind.WorkbookIndex)
            {
                syntaxNode = ParseWorkbookIndex(lookahead);
            }
            else if (lookahead.Kind == FormulaTokenKind.WorkbookIndexOrTableColumn)
            {
                syntaxNode = ParseWorkbookIndexOrTableColumn(lookahead);
            }
            else if (lookahead.Kind == FormulaTokenKind.Name && lookahead.SubKind == 1)
            {
                syntaxNode = ParseFunction();
            }
            else
            {
                syntaxNode = ParseTerminal(lookahead);
                // If the prefix nearest a number literal has SubKind 2, it is folded into the
                // literal by negating its value, and no operator node is created for it. Any other
                // prefixes still wrap the negated number.
                if (syntaxNode is NumberNode && stack != null && stack.Count > 0 && stack.Peek().SubKind == 2)
                {
                    ((NumberNode)syntaxNode).Value = -((NumberNode)syntaxNode).Value;
                    stack.Pop();
                }
            }

            if (stack != null)
            {
                while (stack.Count > 0)
                {
                    lookahead = stack.Pop();
                    OperatorNode operatorNode = new OperatorNode(GetOperatorKind(lookahead));
                    // An EmptyNode is used as the left child so that unary operator nodes have the
                    // same two-child shape as binary ones.
                    operatorNode.Children.Add(EmptyNode.Instance);
                    operatorNode.Children.Add(syntaxNode);
                    syntaxNode = operatorNode;
                }
            }

            lookahead = Current();
            // Each trailing dynamic-range token wraps the node built so far, and the cursor moves
            // past it.
            while (lookahead.IsDynamicRange)
            {
                OperatorNode operatorNode2 = new OperatorNode(GetOperatorKind(lookahead));
                operatorNode2.Children.Add(syntaxNode);
                syntaxNode = operatorNode2;
                lookahead = Next();
            }

            return syntaxNode;
        }

        /// <summary>
        /// A nonzero SubKind is cast directly to OperatorKind, so the tokenizer's SubKind numbering
        /// must match that enum. With SubKind 0, only Single and DynamicRange tokens are accepted
        /// (they map to Single and Spill), and any other token throws.
        /// </summary>
        private static OperatorKind GetOperatorKind(FormulaToken lexeme)
        {
            OperatorKind result;
            switch (lexeme.SubKind)
            {
                case 0:
                    switch (lexeme.Kind)
                    {
                        case FormulaTokenKind.Single:
                            result = OperatorKind.Single;
                            break;
                        case FormulaTokenKind.DynamicRange:
                            result = OperatorKind.Spill;
                            break;
                        default:
                            throw new InvalidFormulaException("Formula is invalid!");
                    }

                    break;
                default:
                    result = (OperatorKind)lexeme.SubKind;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Called with the cursor on a workbook-index token. The following function, reference or
        /// name is parsed, and the index in the token's Offset is attached as a WorkbookReference.
        /// Functions are returned without a workbook attached.
        /// </summary>
        private SyntaxNode ParseWorkbookIndex(FormulaToken lexeme)
        {
            FormulaToken lookahead = Next();
            if (lookahead.Kind == FormulaTokenKind.Name && lookahead.SubKind == 1)
            {
                return ParseFunction() as FunctionNode;
            }

            if (lookahead.IsReference)
            {
                ReferenceNode referenceNode = ParseReference(lookahead);
                referenceNode.Reference.Workbook = WorkbookReference.FromId(lexeme.Offset);
                return referenceNode;
            }

            if (lookahead.IsName)
            {
                NameNode nameNode = (NameNode)ParseName(lookahead);
                nameNode.Workbook = WorkbookReference.FromId(lexeme.Offset);
                return nameNode;
            }

            throw new InvalidFormulaException(new string(_formula));
        }

        /// <summary>
        /// If a reference or name follows the token, the token is a workbook index; that target
        /// must name a worksheet, or the formula is rejected. Otherwise the token's text becomes a
        /// column of a TableItemNode with no table name. Next has already moved the cursor past the
        /// token, so no Skip is needed in that case.
        /// </summary>
        private SyntaxNode ParseWorkbookIndexOrTableColumn(FormulaToken lexeme)
        {
            FormulaToken lookahead = Next();
            SyntaxNode syntaxNode = null;
            if (lookahead.IsReference)
            {
                syntaxNode = ParseReference(lookahead);
            }
            else if (lookahead.IsName)
            {
                syntaxNode = ParseName(lookahead);
            }
            else
            {
                string text = GetTableItemText(lexeme);
                syntaxNode = new TableItemNode(null, TableItemType.None, text);
            }

            ReferenceNode referenceNode = syntaxNode as ReferenceNode;
            if (referenceNode != null)
            {
                if (string.IsNullOrEmpty((syntaxNode as ReferenceNode).Reference.WorksheetName))
                {
                    throw new InvalidFormulaException(new string(_formula));
                }

                referenceNode.Reference.Workbook = WorkbookReference.FromId(lexeme.Offset);
                return referenceNode;
            }

            NameNode nameNode = syntaxNode as NameNode;
            if (nameNode != null)
            {
                if (string.IsNullOrEmpty((syntaxNode as NameNode).WorksheetName))
                {
                    throw new InvalidFormulaException(new string(_formula));
                }

                nameNode.Workbook = WorkbookReference.FromId(lexeme.Offset);
                return nameNode;
            }

            return syntaxNode;
        }

        /// <summary>
        /// True when the text, read first as A1 and then as R1C1, tokenizes to exactly one
        /// reference token. Text that produces any additional token, such as "SUM(A1)", returns
        /// false. The parser's own state is not used.
        /// </summary>
        public static bool IsValidReference(string formula)
        {
            var tokenizer = new FormulaTokenizer();
            var parseContext = new ParseContext();
            if (IsSingleReference(formula, tokenizer, parseContext))
            {
                return true;
            }

            var parseContext2 = new ParseContext
            {
                IsR1C1 = true
            };
            if (IsSingleReference(formula, tokenizer, parseContext2))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// A tokenizer failure (null), an empty token list or more than one token all give false.
        /// </summary>
        private static bool IsSingleReference(string formula, FormulaTokenizer lexer, ParseContext context)
        {
            IList<FormulaToken> list = lexer.Tokenize(formula.ToCharArray(), context);
            if (list == null)
            {
                return false;
            }

            if (list.Count != 1)
            {
                return false;
            }

            if (list[0].IsReference)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Dispatches a single operand token. References and names are checked first; then table
        /// items, bracketed structured references, and finally constants, which throw for any other
        /// token.
        /// </summary>
        private TerminalNode ParseTerminal(FormulaToken lexeme)
        {
            if (lexeme.IsReference)
            {
                return ParseReference(lexeme);
            }

            if (lexeme.IsName)
            {
                return ParseName(lexeme);
            }

            // A table-item token directly followed by a reference or name is read as a workbook
            // prefix: its text becomes the workbook name of that reference or name. Without such a
            // follower, it is parsed as a structured reference.
            if (lexeme.Kind == FormulaTokenKind.TableItem)
            {
                FormulaToken next = Peek(1);
                if (next.IsReference || next.IsName)
                {
                    string text = GetTableItemText(lexeme);
                    next = Next();
                    TerminalNode terminalNode = ParseTerminal(next);
                    if (terminalNode is ReferenceNode)
                    {
                        ReferenceNode referenceNode = (ReferenceNode)terminalNode;
                        referenceNode.Reference.Workbook = WorkbookReference.FromName(text);
                        return referenceNode;
                    }

                    if (terminalNode is NameNode)
                    {
                        NameNode nameNode = (NameNode)terminalNode;
                        nameNode.Workbook = WorkbookReference.FromName(text);
                        return nameNode;
                    }
                    // Reached when ParseName returns some other node, such as a table item, which
                    // cannot carry a workbook prefix.
                    throw new InvalidFormulaException(new string(_formula));
                }

                return ParseTableItem(lexeme);
            }

            if (lexeme.Kind == FormulaTokenKind.LeftBracket)
            {
                return ParseTableItem(lexeme);
            }

            return ParseConstant(lexeme);
        }

        /// <summary>
        /// Extracts a sheet or table name from the token text. When shouldRemoveLast is true, one
        /// trailing character after the name is dropped. Quoted names lose their quotes and have
        /// doubled quotes collapsed: the token text 'It''s'! gives It's, and Sheet1! gives Sheet1.
        /// </summary>
        private string GetSheetName(FormulaToken lexeme, bool shouldRemoveLast)
        {
            string result = null;
            int num = (shouldRemoveLast ? 1 : 0);
            if (_formula[lexeme.Start] == '\'')
            {
                var list = new List<char>();
                for (var i = lexeme.Start + 1; i < lexeme.Start + lexeme.Length - 1 - num; i++)
                {
                    list.Add(_formula[i]);
                    // When a doubled quote is found, the second quote is skipped so that only one
                    // quote is kept.
                    if (_formula[i] == '\'' && _formula[i + 1] == '\'')
                    {
                        i++;
                    }
                }

                result = new string(list.ToArray());
            }
            else
            {
                result = new string(_formula, lexeme.Start, lexeme.Length - num);
            }

            return result;
        }

        /// <summary>
        /// Splits a sheet prefix into workbook and sheet parts. Empty input gives bookIndex -1 and
        /// sheetName equal to the input. "Sheet1:Sheet3" gives bookIndex -1 with start and end
        /// sheets. "[1]Sheet1" gives bookIndex 1 and sheetName "Sheet1". A non-numeric bracket, or
        /// a directory part, sets fileName or filePath. Returns false only when more than one ":"
        /// separates sheets.
        /// </summary>
        private bool TryParseExternalReference(string externReference, out int bookIndex, out string sheetName, out string endSheetName, out string filePath, out string fileName, out bool isFileUri)
        {
            bookIndex = -1;
            sheetName = null;
            endSheetName = null;
            filePath = null;
            fileName = null;
            isFileUri = false;
            if (string.IsNullOrEmpty(externReference))
            {
                sheetName = externReference;
                return true;
            }

            // A web URI is tried before path handling and is recorded with bookIndex 0 and
            // isFileUri set.
            if (TryParseUriReference(externReference, ref filePath, ref fileName, ref sheetName, ref endSheetName))
            {
                bookIndex = 0;
                isFileUri = true;
                return true;
            }

            string shortFilePath;
            try
            {
                // Path.GetDirectoryName returns an empty string when there is no directory part
                // and null for a root path. Characters the platform rejects raise exceptions,
                // which are caught and treated as having no directory part.
                shortFilePath = Path.GetDirectoryName(externReference);
            }
            catch (ArgumentException)
            {
                shortFilePath = string.Empty;
            }
            catch (IOException)
            {
                shortFilePath = string.Empty;
            }

            var text = externReference;
            if (shortFilePath != string.Empty)
            {
                text = Path.GetFileName(externReference);
            }

            var text2 = text;
            var num = externReference.IndexOf('[');
            string[] array;
            if (num >= 0)
            {
                var text3 = externReference.Substring(num + 1);
                var num2 = text3.IndexOf(']');
                if (num2 > 0)
                {
                    text = text3.Substring(0, num2);
                    // A numeric book index inside the brackets is used as is; otherwise the
                    // bracket text is a file name, which is combined with any directory part, and
                    // the index is looked up through the context.
                    if (!int.TryParse(text, out bookIndex) || bookIndex < 0)
                    {
                        if (shortFilePath == string.Empty)
                        {
                            fileName = text;
                        }
                        else
                        {
                            if (shortFilePath == null)
                            {
                                // A null directory comes from a root path, so the separator
                                // character is used as the directory.
                                shortFilePath = new string(Path.DirectorySeparatorChar, 1);
                            }

                            filePath = Path.Combine(shortFilePath, text);
                        }

                        bookIndex = _context.FindSheetIndex(filePath) + 1;
                    }

                    // Whatever follows "]" is the sheet part, for example "Sheet1:Sheet3".
                    text2 = text3.Substring(num2 + 1);
                }
            }
            else if (!string.IsNullOrEmpty(shortFilePath))
            {
                // A directory with no brackets means the whole text refers to a file. The method
                // returns without a sheet name.
                if (shortFilePath == null)
                {
                    shortFilePath = new string(Path.DirectorySeparatorChar, 1);
                }

                filePath = Path.Combine(shortFilePath, text);
                bookIndex = _context.FindSheetIndex(filePath) + 1;
                return true;
            }

            // More than two parts, as in "A:B:C", is rejected. A trailing ":" leaves an empty end
            // sheet, which is stored as null.
            array = text2.Split(':');
            if (array.Length > 2)
            {
                return false;
            }

            sheetName = array[0];
            if (array.Length == 2)
            {
                endSheetName = array[1];
                if (string.IsNullOrEmpty(endSheetName))
                {
                    endSheetName = null;
                }
            }

            return true;
        }

        /// <summary>
        /// Accepts only absolute, non-file URIs that have a host and whose WorkbookReference name
        /// contains "[file]". For example, a name of "[Book.xlsx]Sheet%201" gives fileName
        /// "Book.xlsx", absPath BaseUri + "/Book.xlsx" and sheetName "Sheet 1".
        /// </summary>
        private bool TryParseUriReference(string externReference, ref string absPath, ref string fileName, ref string sheetName, ref string endSheetName)
        {
            var result = Uri.TryCreate(externReference, UriKind.Absolute, out Uri result2);
            if (!result)
            {
                return false;
            }

            if (result2.IsFile)
            {
                return false;
            }

            if (string.IsNullOrEmpty(result2.Host))
            {
                return false;
            }

            WorkbookReference name = WorkbookReference.FromAbsoluteUri(result2);
            var uri = name.Name;
            var num = uri.IndexOf('[');
            if (num < 0)
            {
                return false;
            }

            var num2 = uri.IndexOf(']', num + 1);
            if (num2 <= 0)
            {
                return false;
            }

            var text = uri.Substring(num + 1, num2 - num - 1);
            var text2 = uri.Substring(num2 + 1);
            // Only the sheet part is unescaped; the file name is used as it appears between the
            // brackets.
            text2 = Uri.UnescapeDataString(text2);
            fileName = text;
            absPath = name.BaseUri + "/" + fileName;
            // The sheet part is split at the first ":" into start and end sheets. A ":" at
            // position 0 is not treated as a split, so the whole text becomes the sheet name.
            var num3 = text2.IndexOf(':');
            if (num3 > 0)
            {
                sheetName = text2.Substring(0, num3);
                endSheetName = text2.Substring(num3 + 1);
            }
            else
            {
                sheetName = text2;
            }

            return true;
        }

        /// <summary>
        /// Returns the text of a table item, dropping the surrounding brackets when present.
        /// Quote-escaped "#", "'", "[" and "]" are unescaped and carriage returns are removed, so
        /// "[Col'[1']]" gives "Col[1]".
        /// </summary>
        private string GetTableItemText(FormulaToken lexeme)
        {
            string text;
            if (_formula[lexeme.Start] == '[')
            {
                var array = _formula;
                var value = lexeme.Length - 2;
                text = new string(array, lexeme.Start + 1, value);
            }
            else
            {
                text = new string(_formula, lexeme.Start, lexeme.Length);
            }

            text = text.Replace("'#", "#");
            text = text.Replace("''", "'");
            text = text.Replace("\r", "");
            text = text.Replace("'[", "[");
            text = text.Replace("']", "]");
            return text;
        }

        /// <summary>
        /// A LeftBracket starts a bracketed list of parts: "[]" gives an item with no type, and
        /// other parts are separated by commas up to "]". A bare TableItem or
        /// WorkbookIndexOrTableColumn token gives a single-part item. Any other token throws.
        /// </summary>
        private TableItemNode ParseTableItem(FormulaToken lexeme)
        {
            TableItemNode tableItemNode = new TableItemNode(null, TableItemType.None, null);
            if (lexeme.Kind == FormulaTokenKind.LeftBracket)
            {
                FormulaToken lookahead = Next();
                if (lookahead.Kind == FormulaTokenKind.RightBracket)
                {
                    Skip();
                    return tableItemNode;
                }

                if (lookahead.Kind != FormulaTokenKind.TableItem && lookahead.Kind != FormulaTokenKind.WorkbookIndexOrTableColumn)
                {
                    throw new InvalidFormulaException(new string(_formula));
                }

                // Tokens whose SubKind is not 16 start the general comma-separated part list;
                // SubKind 16 takes the separate path further down.
                if (lookahead.SubKind != 16)
                {
                    while (true)
                    {
                        ParseTableItemPart(tableItemNode, lookahead);
                        lookahead = Current();
                        if (lookahead.Kind == FormulaTokenKind.RightBracket)
                        {
                            // A combination that sets every bit of SpecialItem, or sets ThisRow
                            // together with any All bit, is rejected when "]" closes the list.
                            if ((tableItemNode.ItemType & TableItemType.SpecialItem) == TableItemType.SpecialItem)
                            {
                                throw new InvalidFormulaException(new string(_formula));
                            }

                            if ((tableItemNode.ItemType & TableItemType.ThisRow) == TableItemType.ThisRow && (tableItemNode.ItemType & TableItemType.All) != 0)
                            {
                                throw new InvalidFormulaException(new string(_formula));
                            }

                            Skip();
                            return tableItemNode;
                        }

                        if (lookahead.Kind != FormulaTokenKind.Comma)
                        {
                            throw new InvalidFormulaException(new string(_formula));
                        }

                        lookahead = Next();
                    }
                }

                // For SubKind 16 the type is ThisRow. Either "]" follows directly, or exactly one
                // column token with SubKind 32 and then "]".
                tableItemNode.ItemType = TableItemType.ThisRow;
                lookahead = Next();
                if (lookahead.Kind == FormulaTokenKind.RightBracket)
                {
                    Skip();
                    return tableItemNode;
                }

                if ((lookahead.Kind != FormulaTokenKind.TableItem && lookahead.Kind != FormulaTokenKind.WorkbookIndexOrTableColumn) || lookahead.SubKind != 32)
                {
                    throw new InvalidFormulaException(new string(_formula));
                }

                ParseTableItemPart(tableItemNode, lookahead);
                lookahead = Current();
                if (lookahead.Kind != FormulaTokenKind.RightBracket)
                {
                    throw new InvalidFormulaException(new string(_formula));
                }

                Skip();
                return tableItemNode;
            }

            if (lexeme.Kind == FormulaTokenKind.TableItem || lexeme.Kind == FormulaTokenKind.WorkbookIndexOrTableColumn)
            {
                // A column token gives its text, or null when the text is empty, and type None;
                // other tokens use their flags as the item type.
                var flags = (TableItemFlags)lexeme.SubKind;
                string text = null;
                if (flags == TableItemFlags.Column)
                {
                    text = GetTableItemText(lexeme);
                    if (string.IsNullOrEmpty(text))
                    {
                        text = null;
                    }

                    flags = TableItemFlags.None;
                }

                tableItemNode = new TableItemNode(null, (TableItemType)flags, text);
                Skip();
                return tableItemNode;
            }

            throw new InvalidFormulaException(new string(_formula));
        }

        /// <summary>
        /// Merges one part into node and advances the cursor past it. The At flag is not allowed in
        /// a list, and a flag that is already set is a duplicate. A non-column flag is OR-ed into
        /// the type; if that produces exactly All without the part itself being All, the part is
        /// rejected. At most one column, or column range, is allowed.
        /// </summary>
        private void ParseTableItemPart(TableItemNode node, FormulaToken lexeme)
        {
            var flags = (TableItemFlags)lexeme.SubKind;
            if (flags == TableItemFlags.At)
            {
                throw new InvalidFormulaException(new string(_formula));
            }

            if ((node.ItemType & (TableItemType)flags) != 0)
            {
                throw new InvalidFormulaException(new string(_formula));
            }

            if (flags != TableItemFlags.Column)
            {
                node.ItemType |= (TableItemType)flags;
                if (node.ItemType == TableItemType.All && flags != TableItemFlags.All)
                {
                    throw new InvalidFormulaException(new string(_formula));
                }

                Skip();
                return;
            }

            if (node.ColumnFrom != null)
            {
                throw new InvalidFormulaException(new string(_formula));
            }

            var text = GetTableItemText(lexeme);
            string text2 = null;
            FormulaToken lookahead = Next();
            // "Col1:Col2" is read as a column range; the token after ":" must be a column token
            // with SubKind 32.
            if (lookahead.Kind == FormulaTokenKind.Range)
            {
                lookahead = Next();
                if ((lookahead.Kind != FormulaTokenKind.TableItem && lookahead.Kind != FormulaTokenKind.WorkbookIndexOrTableColumn) || lookahead.SubKind != 32)
                {
                    throw new InvalidFormulaException(new string(_formula));
                }

                text2 = GetTableItemText(lookahead);
                Skip();
            }

            node.ColumnFrom = text;
            node.ColumnTo = text2;
        }

        /// <summary>
        /// Builds a literal node from a number, text, logical or error token and consumes that
        /// token; any other token kind throws.
        /// </summary>
        private TerminalNode ParseConstant(FormulaToken lexeme)
        {
            if (lexeme.Kind == FormulaTokenKind.Number)
            {
                Skip();
                // The number text is parsed with _context.FormulaSettings.cc.
                return new NumberNode(double.Parse(new string(_formula, lexeme.Start, lexeme.Length), _context.FormulaSettings.cc));
            }

            if (lexeme.Kind == FormulaTokenKind.Text)
            {
                Skip();
                var value = new string(_formula, lexeme.Start + 1, lexeme.Length - 2);
                // The surrounding quotes are removed and doubled quotes are collapsed: the token
                // "a""b" gives a"b.
                return new TextNode(value.Replace("\"\"", "\""));
            }

            if (lexeme.Kind == FormulaTokenKind.Logical)
            {
                Skip();
                return new LogicalNode(lexeme.SubKind != 0);
            }

            if (lexeme.Kind == FormulaTokenKind.Error)
            {
                Skip();
                // An error token with SubKind 4 becomes a reference node flagged Error, so it can
                // take part in reference operators; other errors become ErrorNode values.
                if (lexeme.SubKind == 4)
                {
                    return new ReferenceNode(new Reference
                    {
                        Flags = ReferenceFlags.Error
                    });
                }

                return new ErrorNode((CalcError)lexeme.SubKind);
            }

            throw new InvalidFormulaException(new string(_formula));
        }

        /// <summary>
        /// Handles name tokens in three forms. A sheet-scoped prefix is followed by a reference,
        /// name or SubKind 4 error. A name directly followed by a table item becomes a structured
        /// reference. A name directly followed by ":" and another sheet prefix forms a 3D
        /// reference. Anything else is a plain name.
        /// </summary>
        private TerminalNode ParseName(FormulaToken lexeme)
        {
            if (lexeme.IsSheetScopedName)
            {
                var text = GetSheetName(lexeme, shouldRemoveLast: true);
                // text is reused as the output start-sheet name, so from here on it holds the
                // sheet and no longer the raw prefix.
                if (!TryParseExternalReference(text, out var bookIndex, out text, out var endSheetName, out var filePath, out var fileName, out var isFileUri))
                {
                    throw new InvalidFormulaException(new string(_formula));
                }

                FormulaToken lookahead = Next();
                if (lookahead.Kind == FormulaTokenKind.Reference)
                {
                    ReferenceNode referenceNode = ParseReference(lookahead);
                    referenceNode.Reference.WorksheetName = text;
                    referenceNode.Reference.LastWorksheetName = endSheetName;
                    // bookIndex is -1 for prefixes that name only a sheet, and in that case no
                    // workbook is attached.
                    if (bookIndex >= 0)
                    {
                        referenceNode.Reference.Workbook = CreateWorkbookReference(bookIndex, filePath, fileName, isFileUri);
                    }

                    return referenceNode;
                }

                if (lookahead.Kind == FormulaTokenKind.Name)
                {
                    var nameNode = new NameNode(new string(_formula, lookahead.Start, lookahead.Length), text, endSheetName);
                    if (bookIndex >= 0)
                    {
                        nameNode.Workbook = CreateWorkbookReference(bookIndex, filePath, fileName, isFileUri);
                    }

                    Skip();
                    return nameNode;
                }

                if (lookahead.Kind == FormulaTokenKind.Error && lookahead.SubKind == 4)
                {
                    var referenceNode2 = new ReferenceNode(new Reference
                    {
                        Flags = ReferenceFlags.Error
                    });
                    referenceNode2.Reference.WorksheetName = text;
                    referenceNode2.Reference.LastWorksheetName = endSheetName;
                    if (bookIndex >= 0)
                    {
                        referenceNode2.Reference.Workbook = CreateWorkbookReference(bookIndex, filePath, fileName, isFileUri);
                    }

                    Skip();
                    return referenceNode2;
                }

                throw new InvalidFormulaException(new string(_formula));
            }

            var text2 = GetSheetName(lexeme, shouldRemoveLast: false);
            FormulaToken lookahead2 = Next();
            // Next has already consumed the name. If the following token is not directly adjacent
            // (for example, there is a space), the name stands alone.
            if (lookahead2.Start != lexeme.End)
            {
                NameNode native = new NameNode(new string(_formula, lexeme.Start, lexeme.Length));
                return native;
            }

            if (lookahead2.Kind == FormulaTokenKind.TableItem || lookahead2.Kind == FormulaTokenKind.WorkbookIndexOrTableColumn || lookahead2.Kind == FormulaTokenKind.LeftBracket)
            {
                TableItemNode tableItemNode = ParseTableItem(lookahead2);
                tableItemNode.TableName = text2;
                return tableItemNode;
            }

            string sheetName = GetSheetName(lexeme, shouldRemoveLast: false);
            // "Sheet1:Sheet3!A1": the name is the first sheet and the adjacent ":" is followed by
            // a sheet-scoped token. Its name, with the trailing character dropped, becomes the
            // last sheet, and the token after it must be a reference or a name.
            if (lookahead2.Kind == FormulaTokenKind.Range && Peek(1).IsSheetScopedName)
            {
                if (Peek(2).IsReference)
                {
                    lookahead2 = Next();
                    string endSheetName;
                    endSheetName = GetSheetName(lookahead2, shouldRemoveLast: true);
                    lookahead2 = Next();
                    ReferenceNode referenceNode3 = ParseReference(lookahead2);
                    referenceNode3.Reference.WorksheetName = sheetName;
                    referenceNode3.Reference.LastWorksheetName = endSheetName;
                    return referenceNode3;
                }

                // Checks the token after the sheet.
                if (Peek(2).IsName)
                {
                    lookahead2 = Next();
                    string text4;
                    text4 = GetSheetName(lookahead2, shouldRemoveLast: true);
                    lookahead2 = Next();
                    NameNode nameNode2 = new NameNode(new string(_formula, lookahead2.Start, lookahead2.Length), sheetName, text4);
                    Skip();
                    return nameNode2;
                }

                throw new InvalidFormulaException(new string(_formula));
            }

            // A workbook-scoped name token cannot stand alone without the sheet-scoped form
            // handled above.
            if (lexeme.IsWorkbookScopedName)
            {
                throw new InvalidFormulaException(new string(_formula));
            }

            NameNode nameNode3 = new NameNode(GetSheetName(lexeme, shouldRemoveLast: false));
            return nameNode3;
        }

        /// <summary>
        /// Picks the most specific workbook identity: a file path (as a URI or as a file path),
        /// then a bare file name, then the numeric index.
        /// </summary>
        private static WorkbookReference CreateWorkbookReference(int bookIndex, string filePath, string fileName, bool isFileUri)
        {
            WorkbookReference result;
            if (filePath != null)
            {
                if (isFileUri)
                {
                    result = WorkbookReference.FromUri(filePath);
                }
                else
                {
                    result = WorkbookReference.FromFilePath(filePath);
                }
            }
            else if (fileName != null)
            {
                result = WorkbookReference.FromName(fileName);
            }
            else
            {
                result = WorkbookReference.FromId(bookIndex);
            }

            return result;
        }

        /// <summary>
        /// The token's SubKind is the reference's flags. For whole-row or whole-column ranges,
        /// Offset and Extent are the first and last row or column. For a cell, they are row and
        /// column, and a following ":" plus a non-range reference merge into one area such as
        /// A1:B2.
        /// </summary>
        private ReferenceNode ParseReference(FormulaToken lexeme)
        {
            var reference = new Reference
            {
                Flags = (ReferenceFlags)lexeme.SubKind
            };
            if (reference.IsRange)
            {
                if ((reference.Flags & ReferenceFlags.Row) == ReferenceFlags.Row)
                {
                    reference.Row = lexeme.Offset;
                    reference.LastRow = lexeme.Extent;
                }
                else
                {
                    reference.Column = lexeme.Offset;
                    reference.LastColumn = lexeme.Extent;
                }

                Skip();
            }
            else
            {
                reference.Row = lexeme.Offset;
                reference.Column = lexeme.Extent;
                // The cell token is consumed here. If no range follows, the cursor stays on the
                // next token for the caller.
                var next = Next();
                if (next.Kind == FormulaTokenKind.Range)
                {
                    var last = Peek(1);
                    var lastFlags = (ReferenceFlags)last.SubKind;
                    // The second endpoint's relative-row and relative-column flags are carried
                    // over as the LastRow and LastColumn relative flags, so A1:$B$2 keeps a
                    // relative start and an absolute end.
                    if (last.IsReference && (lastFlags & ReferenceFlags.Range) != ReferenceFlags.Range)
                    {
                        reference.Flags |= ReferenceFlags.Range;
                        if ((lastFlags & ReferenceFlags.RowIsRelative) == ReferenceFlags.RowIsRelative)
                        {
                            reference.Flags |= ReferenceFlags.LastRowIsRelative;
                        }

                        if ((lastFlags & ReferenceFlags.ColumnIsRelative) == ReferenceFlags.ColumnIsRelative)
                        {
                            reference.Flags |= ReferenceFlags.LastColumnIsRelative;
                        }

                        reference.LastRow = last.Offset;
                        reference.LastColumn = last.Extent;
                        // Skip(2) passes over ":" and the second reference, which were only peeked
                        // at.
                        Skip(2);
                        // In structured-reference mode the range ends are shifted by the context's
                        // base cell; both return paths do this.
                        if (_context.IsStructuredReference)
                        {
                            reference.ShiftRangeEnds(_context.BaseRow, _context.BaseColumn);
                        }

                        return new ReferenceNode(reference);
                    }
                }
            }

            if (_context.IsStructuredReference)
            {
                reference.ShiftRangeEnds(_context.BaseRow, _context.BaseColumn);
            }

            return new ReferenceNode(reference);
        }

        /// <summary>
        /// Advances first and then returns the new current token, or _endToken past the end.
        /// </summary>
        private FormulaToken Next()
        {
            _position++;
            if (_position >= _tokens.Length)
            {
                return _endToken;
            }

            return _tokens[_position];
        }

        /// <summary>
        /// Moves without any bounds check; later reads through Current, Next or Peek return
        /// _endToken.
        /// </summary>
        private void Skip(short steps = 1)
        {
            _position += steps;
        }

        private FormulaToken Current()
        {
            if (_position >= _tokens.Length)
            {
                return _endToken;
            }

            return _tokens[_position];
        }

        /// <summary>
        /// Relative lookup without moving the cursor. Peek(-1) returns the token just consumed; at
        /// position 0 it returns _endToken.
        /// </summary>
        private FormulaToken Peek(int step)
        {
            var num = _position + step;
            if (num < 0 || num >= _tokens.Length)
            {
                return _endToken;
            }

            return _tokens[num];
        }
    }
}
