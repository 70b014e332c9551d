/*
 * Parses template formula text into expression trees and into lists of binding commands, and
 * renders trees back to formula text. Parse and ParseCommands each tokenize the text with a
 * FormulaTokenizer2, append closing parentheses for any left unclosed, and store the tokens in
 * fields. Every other method reads and moves one shared cursor over those tokens (position,
 * bounded by startIndex and endIndex), so an instance must not run two parses at once. Expressions
 * come from a precedence-climbing pair, ParseExpression and ParseOperator, built on ParsePrimary
 * and the name, table and literal helpers. Commands come from the trailing parenthesized
 * "name=value" list: ParseCommandList splits it into entries, and ParseCommand narrows the cursor
 * to each value before calling a per-command parser.
 */
using GrapeCity.Documents.Excel;
using GrapeCity.Documents.Excel.Resources;
using GrapeCity.Documents.Excel.Template;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace GrapeCity.Documents.Excel.Template
{
    /// <summary>
    /// Holds all parse state in instance fields that Parse and ParseCommands reset at the start of
    /// each call, so one instance can be reused for one formula after another but not for two at
    /// the same time.
    /// </summary>
    class FormulaParser
    {
        /// <summary>
        /// Uses the default HashSet comparer, so a lookup matches only the exact uppercase spelling
        /// stored here, including the "_xlws." prefixed entries.
        /// </summary>
        internal static readonly HashSet<string> knownFunctionNames = new HashSet<string>()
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
            "LAMBDA",
            "BYROW",
            "MAP",
            "REDUCE",
            "SCAN",
            "MAKEARRAY",
            "BYCOL",
            "ISOMITTED",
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
        /// Characters of the formula being parsed. Tokens store only offsets into this array, so
        /// every helper that needs a name, number or string slices it from here.
        /// </summary>
        char[] text;
        /// <summary>
        /// Supplies Culture for number parsing in literals, and RowOffset and ColumnOffset, which
        /// are added to relative rows and columns of parsed references.
        /// </summary>
        ParseOptions options;
        /// <summary>
        /// Token array for the current formula, including any closing parentheses appended to
        /// balance it.
        /// </summary>
        FormulaToken2[] tokens;
        /// <summary>
        /// Cursor index into tokens that every Parse* helper reads and advances.
        /// </summary>
        int position;
        /// <summary>
        /// Lowest index PeekToken may read; a negative offset that reaches below it returns
        /// eofToken instead of a token from before the window.
        /// </summary>
        int startIndex;
        /// <summary>
        /// Exclusive upper bound of the token window. ParseCommand sets it to the end of one
        /// command value, so the sub-parsers see Eof there rather than the next entry's tokens.
        /// </summary>
        int endIndex;
        /// <summary>
        /// Sentinel returned whenever the cursor or a peek leaves the window, so lookahead never
        /// indexes outside the tokens array and loops can stop on Kind Eof.
        /// </summary>
        readonly FormulaToken2 eofToken = new FormulaToken2(TemplateLexemeKind.Eof, 0, 0, 0);
        /// <summary>
        /// One tokenizer instance is reused for every call on this parser.
        /// </summary>
        readonly FormulaTokenizer2 tokenizer = new FormulaTokenizer2();
        /// <summary>
        /// Word keywords that ConvertKeyword turns into operator tokens during command parsing. The
        /// lengths range from 2 ("or") to 4 ("like"), which is the length filter ConvertKeyword
        /// applies before comparing text.
        /// </summary>
        const string AndKeyword = "and";
        const string OrKeyword = "or";
        const string NotKeyword = "not";
        const string LikeKeyword = "like";

        /// <summary>
        /// Throws with the whole formula text as the message, the same form used by the inline
        /// throws throughout the parser.
        /// </summary>
        void ThrowInvalid()
        {
            throw new InvalidTemplateException(new string(text));
        }

        /// <summary>
        /// Returns null when the tokenizer returns null; otherwise returns the root expression,
        /// throws InvalidTemplateException on malformed input, and flags the root when it uses page
        /// functions.
        /// </summary>
        public Expr Parse(string formula, ParseOptions parseOptions)
        {
            text = formula.ToCharArray();
            options = parseOptions;
            var tokenList = tokenizer.Tokenize(text, parseOptions);
            if (tokenList == null)
            {
                return null;
            }

            // Net count of opening minus closing parentheses across the whole token list.
            var depth = 0;
            foreach (var token in tokenList)
            {
                if (token.Kind == TemplateLexemeKind.LeftParenthesis)
                {
                    depth++;
                }
                else if (token.Kind == TemplateLexemeKind.RightParenthesis)
                {
                    depth--;
                }
            }

            // Appends one zero-length ")" at offset formula.Length per unclosed "(", so "SUM(A1"
            // parses as "SUM(A1)". A surplus of closers leaves depth negative and appends nothing.
            for (; depth > 0; depth--)
            {
                tokenList.Add(new FormulaToken2(TemplateLexemeKind.RightParenthesis, 0, formula.Length, 0));
            }

            // The window covers the full array here, unlike ParseCommand, which narrows it to one
            // value.
            tokens = tokenList.ToArray();

            //填充到自有队列中，方便自由操作前后值
            startIndex = 0;
            endIndex = tokens.Length;
            position = 0;

            // Keywords such as "and" are not converted on this path, so they remain Name tokens
            // here.
            var root = this.ParseExpression(false);
            // Walks the finished tree once; the returned flag is stored on the root and
            // hasOtherFunction reports any other non-binary operator node.
            root.HasPageFunction = this.ResolvePageFunctions(root, out var hasOtherFunction);
            // A page function may not share a formula with any other non-binary operator node, so
            // mixing the two is rejected.
            if (hasOtherFunction && root.HasPageFunction)
            {
                throw new InvalidTemplateException(string.Format(ResourceStrings.ExceptionInvalidPageNumberOrPageCountFunction2, new string(text)));
            }

            return root;
        }

        /// <summary>
        /// Returns true when this node or any descendant is a page function, and through
        /// hasOtherFunction reports whether any OperatorExpression in the subtree is neither a page
        /// function nor binary.
        /// </summary>
        bool ResolvePageFunctions(Expr node, out bool hasOtherFunction)
        {
            var hasPageFunction = false;
            hasOtherFunction = false;
            if (node is OperatorExpression operatorNode)
            {
                // Lowercasing makes the "pagenumber" and "pagecount" match case-insensitive, so
                // "PageNumber" is also flagged.
                var name = operatorNode.Name.ToLower();
                if (name == "pagenumber" || name == "pagecount")
                {
                    node.HasPageFunction = true;
                }

                // Reads the node flag rather than the name test, so a node already flagged before
                // this call also counts as a page function.
                if (node.HasPageFunction)
                {
                    hasPageFunction = true;
                }
                else if (!operatorNode.IsBinary)
                {
                    hasOtherFunction = true;
                }
            }

            // Recurses into every child and ORs both results upward, so a flag set anywhere in the
            // subtree reaches the root.
            foreach (var child in node.Children)
            {
                // Omitted function arguments are stored as null children, so they are skipped
                // here.
                if (child == null)
                {
                    continue;
                }

                hasPageFunction |= this.ResolvePageFunctions(child, out var childHasOtherFunction);
                hasOtherFunction |= childHasOtherFunction;
            }

            return hasPageFunction;
        }

        /// <summary>
        /// Tokenizes the formula, converts keyword names into operator tokens and parses the
        /// trailing "(name=value, ...)" list. commandStart receives the character offset of that
        /// list's opening parenthesis, or -1 when no list was found.
        /// </summary>
        public IList<Command> ParseCommands(string formula, ParseOptions parseOptions, out int commandStart)
        {
            // Stays -1 on every path that returns before a list is accepted.
            commandStart = -1;
            text = formula.ToCharArray();
            options = parseOptions;
            var tokenList = tokenizer.Tokenize(text, parseOptions);
            if (tokenList == null)
            {
                return null;
            }

            var depth = 0;
            foreach (var token in tokenList)
            {
                if (token.Kind == TemplateLexemeKind.LeftParenthesis)
                {
                    depth++;
                }
                else if (token.Kind == TemplateLexemeKind.RightParenthesis)
                {
                    depth--;
                }

                // Keyword conversion happens in this same pass, so "and", "or", "not" and "like"
                // act as operators inside command values such as FILTER conditions.
                ConvertKeyword(token);
            }

            // Same balancing as Parse: each unclosed "(" gets a synthetic ")" at the end of the
            // text, which also lets ParseCommandList's final-token check pass.
            for (; depth > 0; depth--)
            {
                tokenList.Add(new FormulaToken2(TemplateLexemeKind.RightParenthesis, 0, formula.Length, 0));
            }

            tokens = tokenList.ToArray();

            // Only position is reset here; ParseCommand sets startIndex and endIndex for each
            // value before any cursor helper reads tokens.
            position = 0;

            var commands = ParseCommandList(out var openIndex);
            if (openIndex >= 0)
            {
                // Converts the token index of the list's "(" into a character offset in the
                // formula.
                commandStart = tokens[openIndex].Start;
            }

            return commands;
        }

        /// <summary>
        /// Changes the token in place, setting both Kind and Code. The comparison ignores case, so
        /// "AND", "And" and "and" all become the And operator.
        /// </summary>
        void ConvertKeyword(FormulaToken2 token)
        {
            // Only Name tokens of 2 to 4 characters can match a keyword, which skips the text
            // comparisons for every other token.
            if (token.Kind == TemplateLexemeKind.Name && token.Length >= 2 && token.Length <= 4)
            {
                var word = GetTokenText(token);
                if (string.Equals(word, AndKeyword, StringComparison.OrdinalIgnoreCase))
                {
                    token.Kind = TemplateLexemeKind.And;
                    token.Code = (short)ExpressionOperator.And;
                }

                if (string.Equals(word, OrKeyword, StringComparison.OrdinalIgnoreCase))
                {
                    token.Kind = TemplateLexemeKind.Or;
                    token.Code = (short)ExpressionOperator.Or;
                }

                if (string.Equals(word, NotKeyword, StringComparison.OrdinalIgnoreCase))
                {
                    token.Kind = TemplateLexemeKind.Not;
                    token.Code = (short)ExpressionOperator.Not;
                }

                if (string.Equals(word, LikeKeyword, StringComparison.OrdinalIgnoreCase))
                {
                    token.Kind = TemplateLexemeKind.Like;
                    token.Code = (short)ExpressionOperator.Like;
                }
            }
        }

        /// <summary>
        /// Checks that the whole token sequence has matched (), [] and {} pairs and ends with ")",
        /// then reads the list opened by the "(" that matches that final ")". Returns null when the
        /// list is empty or any entry is not "name = value"; otherwise returns the commands built
        /// from the non-empty values, with openIndex set to the "(" token index.
        /// </summary>
        IList<Command> ParseCommandList(out int openIndex)
        {
            openIndex = -1;
            // A formula that does not end with ")" carries no command list.
            if (tokens[tokens.Length - 1].Kind != TemplateLexemeKind.RightParenthesis)
            {
                return null;
            }

            // Type 0 is a parenthesis, 1 a bracket and 2 a brace; a closer must pop an opener of
            // the same type.
            var stack = new Stack<(int Type, int Position)>();

            (int Type, int Position) last = (0, 0);
            for (int index = 0; index < tokens.Length; index++)
            {
                var token = tokens[index];

                if (token.Kind == TemplateLexemeKind.LeftParenthesis)
                {
                    stack.Push((Type: 0, Position: index));
                }
                else if (token.Kind == TemplateLexemeKind.RightParenthesis)
                {
                    last = stack.Pop();
                    // A closer of the wrong type, as in "(]", rejects the whole formula.
                    if (last.Type != 0)
                    {
                        ThrowInvalid();
                    }
                }
                else if (token.Kind == TemplateLexemeKind.LeftBracket)
                {
                    stack.Push((Type: 1, Position: index));
                }
                else if (token.Kind == TemplateLexemeKind.RightBracket)
                {
                    last = stack.Pop();
                    if (last.Type != 1)
                    {
                        ThrowInvalid();
                    }
                }
                else if (token.Kind == TemplateLexemeKind.LeftBrace)
                {
                    stack.Push((Type: 2, Position: index));
                }
                else if (token.Kind == TemplateLexemeKind.RightBrace)
                {
                    last = stack.Pop();
                    if (last.Type != 2)
                    {
                        ThrowInvalid();
                    }
                }
            }

            // Any opener still on the stack means an unclosed bracket or brace; parentheses were
            // already balanced by the caller.
            if (stack.Count != 0)
            {
                ThrowInvalid();
            }

            var entries = new List<(string Left, int Start, int End)>();
            // Scans entries between the list's "(" and its final ")"; that final ")" sits at
            // tokens.Length - 1 and is excluded.
            for (var index = last.Position + 1; index < tokens.Length - 1; index++)
            {
                var name = new StringBuilder();
                var token = tokens[index];
                // Reads a dotted name, Name (Dot Name)*, up to "=". Any other token shape returns
                // null for the whole list, so "img.w=10" yields the name "img.w" but "1=2" yields
                // no commands.
                while (true)
                {
                    if (token.Kind != TemplateLexemeKind.Name)
                    {
                        return null;
                    }

                    // Parts are rejoined with '.', so "img . w" and "img.w" give the same command
                    // name.
                    if (name.Length > 0)
                    {
                        name.Append('.');
                    }

                    name.Append(GetTokenText(token));
                    token = tokens[++index];
                    if (token.Kind == TemplateLexemeKind.EqualTo)
                    {
                        break;
                    }

                    if (token.Kind != TemplateLexemeKind.Dot)
                    {
                        return null;
                    }

                    token = tokens[++index];
                }

                // The value starts right after "=". Commas and ")" end it only at nesting level
                // zero, so "S=(A1 desc, B1)" keeps its inner comma within the SORT value.
                var valueStart = ++index;
                var nesting = 0;
                while (true)
                {
                    token = tokens[index];
                    if (nesting == 0 && (token.Kind == TemplateLexemeKind.Comma || token.Kind == TemplateLexemeKind.RightParenthesis))
                    {
                        break;
                    }

                    // Braces, brackets and parentheses all share one nesting counter; their
                    // pairing was already checked by the stack pass above.
                    if (token.Kind == TemplateLexemeKind.LeftBrace || token.Kind == TemplateLexemeKind.LeftBracket || token.Kind == TemplateLexemeKind.LeftParenthesis)
                    {
                        nesting++;
                    }
                    else if (token.Kind == TemplateLexemeKind.RightBrace || token.Kind == TemplateLexemeKind.RightBracket || token.Kind == TemplateLexemeKind.RightParenthesis)
                    {
                        nesting--;
                    }

                    // On exit, index rests on the separating comma or the final ")"; the for
                    // loop's increment then steps past a comma to the next entry's name.
                    index++;
                }

                // End is exclusive and becomes endIndex when ParseCommand narrows the window to
                // this value.
                entries.Add((Left: name.ToString(), Start: valueStart, End: index));
            }

            // An empty list such as "()" gives null rather than an empty command list.
            if (entries.Count == 0)
            {
                return null;
            }

            var commands = new List<Command>();
            foreach (var entry in entries)
            {
                // An entry written as "E=" with nothing after "=" has Start equal to End and is
                // skipped silently.
                if (entry.End != entry.Start)
                {
                    var command = ParseCommand(entry.Left, entry.Start, entry.End);
                    // Unknown names and PAGEBREAK set to false make ParseCommand return null, and
                    // those entries are dropped rather than rejected.
                    if (command != null)
                    {
                        commands.Add(command);
                    }
                }
            }

            openIndex = last.Position;

            return commands;
        }

        /// <summary>
        /// Limits the token window to [start, end) and places the cursor at start, so each
        /// per-command parser sees Eof at the end of its own value and cannot read into the next
        /// entry.
        /// </summary>
        Command ParseCommand(string name, int start, int end)
        {
            startIndex = start;
            endIndex = end;
            position = start;

            // Maps short and long spellings to one canonical name; a name not in that table
            // becomes null and falls through to the final null return.
            name = this.NormalizeCommandName(name);
            if (name == "CONTEXT")
            {
                return ParseContext();
            }
            else if (name == "RANGE")
            {
                return ParseRange();
            }
            else if (name == "EXPANSION")
            {
                return ParseExpansion();
            }
            else if (name == "GROUP")
            {
                return ParseGroup();
            }
            else if (name == "SORT")
            {
                return ParseSort();
            }
            else if (name == "FILLMODE")
            {
                return ParseFillMode();
            }
            else if (name == "FILLRANGE")
            {
                return ParseFillRange();
            }
            else if (name == "DEFAULTVALUE")
            {
                return ParseDefaultValue();
            }
            else if (name == "COUNTPERPAGE")
            {
                return ParseCountPerPage();
            }
            else if (name == "REPEATTYPE")
            {
                return ParseRepeatType();
            }
            else if (name == "NOREPEATACTION")
            {
                return ParseNoRepeatAction();
            }
            else if (name == "REPEATWITHGROUP")
            {
                return ParseRepeatWithGroup();
            }
            else if (name == "REPEATOUTPUT")
            {
                return ParseRepeatOutput();
            }
            else if (name == "KEEPTOGETHER")
            {
                return ParseKeepTogether();
            }
            else if (name == "ATTACHTO")
            {
                return ParseAttachTo();
            }
            else if (name == "PAGEBREAK")
            {
                return ParsePageBreak();
            }
            else if (name == "IMAGE")
            {
                return ParseImage();
            }
            else if (name == "IMAGE.WIDTH")
            {
                return ParseImageWidth();
            }
            else if (name == "IMAGE.HEIGHT")
            {
                return ParseImageHeight();
            }
            else if (name == "IMAGE.KEEPASPECT")
            {
                return ParseImageKeepAspect();
            }
            else if (name == "FORM")
            {
                return ParseForm();
            }
            else if (name == "FILTER")
            {
                return ParseFilter();
            }

            return null;
        }

        /// <summary>
        /// Uppercases the name and maps each accepted alias to its canonical command name, for
        /// example "img.w" to "IMAGE.WIDTH" and "dv" or "def" to "DEFAULTVALUE". REPEATOUTPUT,
        /// KEEPTOGETHER and ATTACHTO have no short form and return as they are. Any other name
        /// returns null.
        /// </summary>
        string NormalizeCommandName(string name)
        {
            name = name.ToUpper();
            if (name == "C" || name == "CONTEXT")
            {
                return "CONTEXT";
            }
            else if (name == "R" || name == "RANGE")
            {
                return "RANGE";
            }
            else if (name == "E" || name == "EXPANSION")
            {
                return "EXPANSION";
            }
            else if (name == "G" || name == "GROUP")
            {
                return "GROUP";
            }
            else if (name == "S" || name == "SORT")
            {
                return "SORT";
            }
            else if (name == "PC" || name == "PAGECOUNT")
            {
                return "PAGECOUNT";
            }
            else if (name == "FM" || name == "FILLMODE")
            {
                return "FILLMODE";
            }
            else if (name == "FR" || name == "FILLRANGE")
            {
                return "FILLRANGE";
            }
            else if (name == "DV" || name == "DEF" || name == "DEFAULTVALUE")
            {
                return "DEFAULTVALUE";
            }
            else if (name == "COUNTPERPAGE" || name == "CP")
            {
                return "COUNTPERPAGE";
            }
            else if (name == "REPEATTYPE" || name == "RT")
            {
                return "REPEATTYPE";
            }
            else if (name == "NOREPEATACTION" || name == "NRA")
            {
                return "NOREPEATACTION";
            }
            else if (name == "REPEATWITHGROUP" || name == "RWG")
            {
                return "REPEATWITHGROUP";
            }
            else if (name == "REPEATOUTPUT" || name == "KEEPTOGETHER" || name == "ATTACHTO")
            {
                return name;
            }
            else if (name == "PAGEBREAK" || name == "PB")
            {
                return "PAGEBREAK";
            }
            else if (name == "IMAGE" || name == "IMG")
            {
                return "IMAGE";
            }
            else if (name == "IMAGE.WIDTH" || name == "IMAGE.W" || name == "IMG.WIDTH" || name == "IMG.W")
            {
                return "IMAGE.WIDTH";
            }
            else if (name == "IMAGE.HEIGHT" || name == "IMAGE.H" || name == "IMG.HEIGHT" || name == "IMG.H")
            {
                return "IMAGE.HEIGHT";
            }
            else if (name == "IMAGE.KEEPASPECT" || name == "IMAGE.KA" || name == "IMG.KEEPASPECT" || name == "IMG.KA")
            {
                return "IMAGE.KEEPASPECT";
            }
            else if (name == "FRM" || name == "FORM")
            {
                return "FORM";
            }
            else if (name == "F" || name == "FILTER")
            {
                return "FILTER";
            }

            return null;
        }

        /// <summary>
        /// Builds a CellReference from the current reference token and consumes it. A following ":"
        /// with a second single reference is merged into one range. Relative coordinates are then
        /// shifted by the option offsets.
        /// </summary>
        CellReference ParseCellReference(FormulaToken2 token)
        {
            // The token's Code carries the ReferenceFlags bits set by the tokenizer.
            var reference = new CellReference() { Flags = (ReferenceFlags)token.Code };
            if (reference.IsRange)
            {
                // A token that is already a range holds a row span or a column span in First and
                // Second; the Row flag decides which pair of fields receives it.
                if ((reference.Flags & ReferenceFlags.Row) == ReferenceFlags.Row)
                {
                    reference.Row = token.First;
                    reference.LastRow = token.Second;
                }
                else
                {
                    reference.Column = token.First;
                    reference.LastColumn = token.Second;
                }

                Advance();
            }
            else
            {
                // A reference followed directly by "." is rejected with NotSupportedException
                // rather than InvalidTemplateException.
                if (PeekToken(1).Kind == TemplateLexemeKind.Dot)
                {
                    throw new NotSupportedException();
                }

                reference.Row = token.First;
                reference.Column = token.Second;
                // NextToken consumes the reference. If no ":" follows, the cursor stays on the
                // next token and the reference is complete as a single cell.
                var next = NextToken();
                if (next.Kind == TemplateLexemeKind.Range)
                {
                    next = PeekToken(1);
                    var nextFlags = (ReferenceFlags)next.Code;
                    // Merges only when the token after ":" is a single reference, not another
                    // range; the second cell's relative flags are copied onto the Last* flags so
                    // each corner keeps its own relativity.
                    if (next.IsReference && (nextFlags & ReferenceFlags.Range) != ReferenceFlags.Range)
                    {
                        reference.Flags |= ReferenceFlags.Range;
                        if ((nextFlags & ReferenceFlags.RowIsRelative) == ReferenceFlags.RowIsRelative)
                        {
                            reference.Flags |= ReferenceFlags.LastRowIsRelative;
                        }

                        if ((nextFlags & ReferenceFlags.ColumnIsRelative) == ReferenceFlags.ColumnIsRelative)
                        {
                            reference.Flags |= ReferenceFlags.LastColumnIsRelative;
                        }

                        reference.LastRow = next.First;
                        reference.LastColumn = next.Second;
                        // Skips both the ":" token and the second reference.
                        Advance(2);
                    }
                }
            }

            // Only relative coordinates move. With RowOffset 5, a relative row 2 becomes 7, while
            // an absolute row 2 stays 2; the range end moves only when its own Last*Relative flag
            // is set.
            if ((reference.Flags & ReferenceFlags.Row) == ReferenceFlags.Row)
            {
                if (reference.IsRowRelative)
                {
                    reference.Row += options.RowOffset;
                }

                if (reference.IsRange && reference.IsLastRowRelative)
                {
                    reference.LastRow += options.RowOffset;
                }
            }

            if ((reference.Flags & ReferenceFlags.Column) == ReferenceFlags.Column)
            {
                if (reference.IsColumnRelative)
                {
                    reference.Column += options.ColumnOffset;
                }

                if (reference.IsRange && reference.IsLastColumnRelative)
                {
                    reference.LastColumn += options.ColumnOffset;
                }
            }

            return reference;
        }

        /// <summary>
        /// Reads a CONTEXT value into up to two parts separated by "*". Each part is either a
        /// dotted name, uppercased and joined with '.', or a single-cell reference. The word NONE
        /// leaves that part null.
        /// </summary>
        PairItem ParseContext()
        {
            var token = CurrentToken();

            var item = new PairItem();
            if (token.Kind == TemplateLexemeKind.Name)
            {
                var path = new StringBuilder();
                // Name and Dot tokens are gathered until "*", a comma or the end of the value
                // window; any other token inside the path rejects the formula.
                for (; token.Kind != TemplateLexemeKind.Mul && token.Kind != TemplateLexemeKind.Eof && token.Kind != TemplateLexemeKind.Comma; token = CurrentToken())
                {
                    if (token.Kind == TemplateLexemeKind.Name)
                    {
                        path.Append(GetName(token, false).ToUpper());
                    }
                    else if (token.Kind == TemplateLexemeKind.Dot)
                    {
                        path.Append(".");
                    }
                    else
                    {
                        throw new InvalidTemplateException(new string(text));
                    }

                    Advance();
                }

                // The comparison runs after uppercasing, so "none" and "None" also leave First
                // null.
                if (path.ToString() != "NONE")
                {
                    item.First = path.ToString();
                }
            }
            else if (token.Kind == TemplateLexemeKind.Reference)
            {
                // Ranges are rejected for CONTEXT; only a single cell is accepted.
                var reference = ParseCellReference(token);
                if (reference.IsRange)
                {
                    throw new InvalidTemplateException(new string(text));
                }

                // ParseCellReference already moved the cursor past the reference, so the token is
                // refreshed before the "*" check below.
                token = CurrentToken();
                item.First = reference;
            }
            else
            {
                throw new InvalidTemplateException(new string(text));
            }

            // The part after "*" is optional; without it, Second stays unset.
            if (token.Kind == TemplateLexemeKind.Mul)
            {
                Advance();

                token = CurrentToken();
                if (token.Kind == TemplateLexemeKind.Name)
                {
                    var path = new StringBuilder();
                    // This loop also stops at ")", so a second name part ends at a closing
                    // parenthesis as well as at "*", a comma or Eof.
                    for (; token.Kind != TemplateLexemeKind.Mul && token.Kind != TemplateLexemeKind.RightParenthesis && token.Kind != TemplateLexemeKind.Eof && token.Kind != TemplateLexemeKind.Comma; token = CurrentToken())
                    {
                        if (token.Kind == TemplateLexemeKind.Name)
                        {
                            path.Append(GetName(token, false).ToUpper());
                        }
                        else if (token.Kind == TemplateLexemeKind.Dot)
                        {
                            path.Append(".");
                        }
                        else
                        {
                            throw new InvalidTemplateException(new string(text));
                        }

                        Advance();
                    }

                    if (path.ToString() != "NONE")
                    {
                        item.Second = path.ToString();
                    }
                }
                else if (token.Kind == TemplateLexemeKind.Reference)
                {
                    var reference = ParseCellReference(token);
                    if (reference.IsRange)
                    {
                        throw new InvalidTemplateException(new string(text));
                    }

                    item.Second = reference;
                }
                else
                {
                    throw new InvalidTemplateException(new string(text));
                }
            }

            return item;
        }

        /// <summary>
        /// Accepts only a reference, single or range, and wraps it as the target.
        /// </summary>
        TargetItem ParseRange()
        {
            var token = CurrentToken();

            if (token.Kind == TemplateLexemeKind.Reference)
            {
                var reference = ParseCellReference(token);
                return new TargetItem() { Target = reference };
            }

            throw new InvalidTemplateException(new string(text));
        }

        /// <summary>
        /// Accepts three forms: "(ref [order] [{values}], ...)" gives one binding per reference;
        /// "{values}" alone gives one ascending binding on the cell at the option offsets; a bare
        /// order word sets Scope only. Any other start throws.
        /// </summary>
        ItemListValue ParseSort()
        {
            var token = CurrentToken();
            if (token.Kind == TemplateLexemeKind.LeftParenthesis)
            {
                var bindings = new List<(CellReference, SortOrder3, object[])>();

                // Steps past "(" to the first reference of the list.
                token = NextToken();

                while (token.Kind != TemplateLexemeKind.RightParenthesis)
                {
                    if (token.Kind != TemplateLexemeKind.Reference)
                    {
                        throw new InvalidTemplateException(new string(text));
                    }

                    var reference = ParseCellReference(token);
                    // Ascending is the default when neither an order word nor a custom array
                    // follows the reference.
                    var order = SortOrder3.Asc;
                    object[] customOrder = null;
                    token = CurrentToken();
                    // A custom order array may follow the reference directly or after the order
                    // word, for example "A1 {\"b\",\"a\"}" or "A1 desc {\"b\",\"a\"}".
                    if (token.Kind == TemplateLexemeKind.LeftBrace)
                    {
                        customOrder = ParseConstantArray();
                        token = CurrentToken();
                    }
                    else if (token.Kind == TemplateLexemeKind.Name)
                    {
                        order = ParseSortOrder(token);
                        token = NextToken();
                        if (token.Kind == TemplateLexemeKind.LeftBrace)
                        {
                            customOrder = ParseConstantArray();
                            token = CurrentToken();
                        }
                    }

                    // A comma must be followed by another reference, so "(A1,)" throws; any token
                    // other than "," or ")" after a binding also throws.
                    if (token.Kind == TemplateLexemeKind.Comma)
                    {
                        token = NextToken();
                        if (token.Kind == TemplateLexemeKind.RightParenthesis)
                        {
                            throw new InvalidTemplateException(new string(text));
                        }
                    }
                    else if (token.Kind != TemplateLexemeKind.RightParenthesis)
                    {
                        throw new InvalidTemplateException(new string(text));
                    }

                    bindings.Add((reference, order, customOrder));
                }

                // "()" with no references is rejected.
                if (bindings.Count == 0)
                {
                    throw new InvalidTemplateException(new string(text));
                }
                // Steps past the closing ")".
                Advance();

                return new ItemListValue() { Bindings = bindings };
            }
            else if (token.Kind == TemplateLexemeKind.LeftBrace)
            {
                var customOrder = ParseConstantArray();
                var reference = new CellReference();
                // Row and Column flags are set without any relative flag, so ParseCellReference's
                // offset logic is not involved; the offsets are stored directly as the
                // coordinates.
                reference.Flags = ReferenceFlags.Row | ReferenceFlags.Column;
                reference.Row = options.RowOffset;
                reference.Column = options.ColumnOffset;
                var bindings = new List<(CellReference, SortOrder3, object[])>();
                bindings.Add((reference, SortOrder3.Asc, customOrder));
                return new ItemListValue() { Bindings = bindings };
            }
            else if (token.Kind == TemplateLexemeKind.Name)
            {
                var value = new ItemListValue();
                value.Scope = ParseSortOrder(token);
                Advance();
                return value;
            }
            else
            {
                throw new InvalidTemplateException(new string(text));
            }
        }

        /// <summary>
        /// Matches the uppercased word against ASC/ASCENDING, DESC/DESCENDING and N/NONE; any other
        /// word throws.
        /// </summary>
        SortOrder3 ParseSortOrder(FormulaToken2 token)
        {
            var word = GetName(token, false).ToUpper();

            if (word == "ASC" || word == "ASCENDING")
            {
                return SortOrder3.Asc;
            }
            else if (word == "DESC" || word == "DESCENDING")
            {
                return SortOrder3.Desc;
            }
            else if (word == "N" || word == "NONE")
            {
                return SortOrder3.None;
            }

            throw new InvalidTemplateException(new string(text));
        }

        /// <summary>
        /// Reads a brace-enclosed list of constants starting at the current "{" and consumes up to
        /// and including the closing "}". Numbers become double values, strings are unquoted and
        /// unescaped, logicals become bool and errors become CalcError.
        /// </summary>
        object[] ParseConstantArray()
        {
            var values = new List<object>();

            var token = NextToken();
            while (token.Kind != TemplateLexemeKind.RightBrace)
            {
                if (token.Kind == TemplateLexemeKind.Number)
                {
                    var number = new string(text, token.Start, token.Length);
                    // Parsed with options.Culture, so the decimal separator follows the configured
                    // culture.
                    values.Add(double.Parse(number, options.Culture));
                }
                else if (token.Kind == TemplateLexemeKind.Text)
                {
                    // Strips the surrounding quotes and turns each doubled quote into one, so
                    // "\"a\"\"b\"" becomes a"b.
                    var value = new string(text, token.Start + 1, token.Length - 2);
                    value = value.Replace("\"\"", "\"");
                    values.Add(value);
                }
                else if (token.Kind == TemplateLexemeKind.Logical)
                {
                    values.Add(token.Code != 0);
                }
                else if (token.Kind == TemplateLexemeKind.Error)
                {
                    Advance();
                    // Error Code 4 is rejected inside arrays, while ParseLiteral turns the same
                    // code into an error reference.
                    if (token.Code == 4)
                    {
                        throw new InvalidTemplateException(new string(text));
                    }
                    else
                    {
                        values.Add((CalcError)token.Code);
                    }
                }
                else
                {
                    // Any other token kind, including Eof when the "}" is missing from the value
                    // window, rejects the formula.
                    throw new InvalidTemplateException(new string(text));
                }

                token = NextToken();
                // A comma directly before "}", as in "{1,}", throws.
                if (token.Kind == TemplateLexemeKind.Comma)
                {
                    token = NextToken();
                    if (token.Kind == TemplateLexemeKind.RightBrace)
                    {
                        throw new InvalidTemplateException(new string(text));
                    }
                }
            }

            // "{}" is rejected.
            if (values.Count == 0)
            {
                throw new InvalidTemplateException(new string(text));
            }

            // Steps past the closing "}".
            Advance();
            return values.ToArray();
        }

        /// <summary>
        /// Accepts "(condition)" optionally followed by a slice token, or a slice optionally
        /// followed by "(condition)". In the first form the condition goes to Start and the slice
        /// to End; in the second form Start becomes the slice AND the condition, and a further
        /// slice throws.
        /// </summary>
        RangePairItem ParseFilter()
        {
            var token = CurrentToken();
            var item = new RangePairItem();
            if (token.Kind == TemplateLexemeKind.LeftParenthesis)
            {
                // The current "(" makes ParsePrimary build a ParenthesizedExpression, which
                // BuildCondition then unwraps.
                var expression = ParseExpression(false);
                item.Start = BuildCondition(expression);
                var next = CurrentToken();
                if (next.Kind == TemplateLexemeKind.TableItem)
                {
                    var slice = new RangePairItem();
                    // ParseSlice writes into Start of a scratch item, which is copied over to End
                    // here.
                    ParseSlice(next, slice);
                    item.End = slice.Start;
                }
            }
            else if (token.Kind == TemplateLexemeKind.TableItem)
            {
                ParseSlice(token, item);
                if (CurrentToken().Kind == TemplateLexemeKind.LeftParenthesis)
                {
                    var conditionItem = new RangePairItem();
                    var expression = ParseExpression(false);
                    conditionItem.Start = BuildCondition(expression);
                    // Both constraints must hold; the slice is the left side of the AndCondition.
                    var combined = new AndCondition(item.Start, conditionItem.Start);
                    item.Start = combined;
                    if (CurrentToken().Kind == TemplateLexemeKind.TableItem)
                    {
                        throw new InvalidTemplateException(new string(text));
                    }
                }
            }
            else
            {
                throw new InvalidTemplateException(new string(text));
            }

            return item;
        }

        /// <summary>
        /// Reads a TableItem token of the form "[start:end]" or "[start:end:step]" into a
        /// SliceCondition stored in item.Start, then consumes it. Empty parts become null, so
        /// "[:5]" gives (null, 5, null) and "[1:10:2]" gives (1, 10, 2).
        /// </summary>
        void ParseSlice(FormulaToken2 token, RangePairItem item)
        {
            // At least three characters are needed: the two delimiters plus at least one character
            // between them.
            if (token.Length < 3)
            {
                throw new InvalidTemplateException(new string(text));
            }

            // Drops the first and last characters of the token, the delimiters around the slice
            // text.
            var content = new string(text, token.Start + 1, token.Length - 2);

            var parts = content.Split(':');


            // One part (no colon) or more than three parts is rejected.
            if (parts.Length == 2 || parts.Length == 3)
            {
                int? start = null;
                int? end = null;
                int? step = null;
                // Convert.ToInt32 failures, such as non-numeric or out-of-range parts, are
                // rethrown as InvalidTemplateException with the formula text.
                try
                {
                    if (!string.IsNullOrEmpty(parts[0]))
                    {
                        start = Convert.ToInt32(parts[0]);
                    }

                    if (!string.IsNullOrEmpty(parts[1]))
                    {
                        end = Convert.ToInt32(parts[1]);
                    }

                    if (parts.Length == 3 && !string.IsNullOrEmpty(parts[2]))
                    {
                        step = Convert.ToInt32(parts[2]);
                        // A step of zero is rejected; negative steps pass.
                        if (step == 0)
                        {
                            throw new InvalidTemplateException(new string(text));
                        }
                    }
                }
                catch (Exception)
                {
                    throw new InvalidTemplateException(new string(text));
                }

                item.Start = new SliceCondition(start, end, step);
            }
            else
            {
                throw new InvalidTemplateException(new string(text));
            }

            Advance();
        }

        /// <summary>
        /// Turns a parsed expression tree into condition objects. Parentheses are unwrapped,
        /// comparisons and LIKE become leaf conditions, and And, Or and Not recurse into their
        /// children. Any other node type or operator throws.
        /// </summary>
        IBindingTarget BuildCondition(Expr node)
        {
            if (node is ParenthesizedExpression)
            {
                // A parenthesized group must hold exactly one expression.
                if (node.Children == null || node.Children.Count != 1)
                {
                    throw new InvalidTemplateException(new string(text));
                }

                return BuildCondition(node.Children[0]);
            }
            else if (node is OperatorExpression)
            {
                var operatorNode = (OperatorExpression)node;

                switch (operatorNode.Operator)
                {
                    case ExpressionOperator.EqualTo:
                    case ExpressionOperator.NotEqualTo:
                    case ExpressionOperator.LessThan:
                    case ExpressionOperator.LessThanOrEqualTo:
                    case ExpressionOperator.GreaterThan:
                    case ExpressionOperator.GreaterThanOrEqualTo:
                        return BuildComparison(operatorNode);
                    case ExpressionOperator.Like:
                        return BuildLikeCondition(operatorNode);
                    case ExpressionOperator.And:
                        // Binary logical operators use Children[0] and Children[1], in the order
                        // ParseOperator added them: left operand, then right.
                        return new AndCondition(BuildCondition(operatorNode.Children[0]), BuildCondition(operatorNode.Children[1]));
                    case ExpressionOperator.Or:
                        return new OrCondition(BuildCondition(operatorNode.Children[0]), BuildCondition(operatorNode.Children[1]));
                    case ExpressionOperator.Not:
                        // A prefix Not parsed with no left operand has its operand as its only
                        // child, Children[0].
                        return new NotCondition(BuildCondition(operatorNode.Children[0]));
                    default:
                        throw new InvalidTemplateException(new string(text));
                }
            }

            throw new InvalidTemplateException(new string(text));
        }

        /// <summary>
        /// Requires a field path on the left (checked by GetComparisonLeft) and a non-null text
        /// literal on the right, and builds a TextEqualsCondition from them.
        /// </summary>
        IBindingTarget BuildLikeCondition(OperatorExpression node)
        {
            var left = GetComparisonLeft(node);
            var right = node.Children[1];
            if (!(right is TextLiteral))
            {
                throw new InvalidTemplateException(new string(text));
            }

            if (((TextLiteral)right).Value == null)
            {
                throw new InvalidTemplateException(new string(text));
            }

            var condition = new TextEqualsCondition(((ArrayExpr)left).Names.ToArray());
            condition.SetText(((TextLiteral)right).Value);
            return condition;
        }

        /// <summary>
        /// Builds the comparison condition for the operator with the left field path, then sets the
        /// right side: another path of exactly two names, a number, a bool or a text. Any other
        /// right-hand node throws. For "price &gt; 10" this gives GreaterThanCondition(["price"])
        /// with number 10.
        /// </summary>
        IBindingTarget BuildComparison(OperatorExpression node)
        {
            var left = GetComparisonLeft(node);
            var right = node.Children[1];
            if (!(right is ArrayExpr) && !(right is NumberLiteral) && !(right is BoolLiteral) && !(right is TextLiteral))
            {
                throw new InvalidTemplateException(new string(text));
            }

            ComparisonCondition condition;
            var path = ((ArrayExpr)left).Names.ToArray();
            switch (node.Operator)
            {
                case ExpressionOperator.EqualTo:
                    condition = new EqualCondition(path);
                    break;
                case ExpressionOperator.NotEqualTo:
                    condition = new NotEqualCondition(path);
                    break;
                case ExpressionOperator.LessThan:
                    condition = new LessThanCondition(path);
                    break;
                case ExpressionOperator.LessThanOrEqualTo:
                    condition = new LessOrEqualCondition(path);
                    break;
                case ExpressionOperator.GreaterThan:
                    condition = new GreaterThanCondition(path);
                    break;
                case ExpressionOperator.GreaterThanOrEqualTo:
                    condition = new GreaterOrEqualCondition(path);
                    break;
                default:
                    throw new InvalidTemplateException(new string(text));
            }

            if (right is ArrayExpr)
            {
                var lookup = (ArrayExpr)right;
                // A path used on the right must have exactly two names; a single name or a
                // three-part path throws.
                if (lookup.Names != null && lookup.Names.Count == 2)
                {
                    condition.SetLookupPath(lookup.Names.ToArray());
                }
                else
                {
                    throw new InvalidTemplateException(new string(text));
                }
            }
            else if (right is NumberLiteral)
            {
                condition.SetNumber(((NumberLiteral)right).Value);
            }
            else if (right is BoolLiteral)
            {
                condition.SetBool(((BoolLiteral)right).Value);
            }
            else if (right is TextLiteral)
            {
                condition.SetText(((TextLiteral)right).Value);
            }

            return condition;
        }

        /// <summary>
        /// Checks that a comparison node has exactly two children and that the left one is an
        /// ArrayExpr with at least one name, and returns that left node.
        /// </summary>
        Expr GetComparisonLeft(OperatorExpression node)
        {
            if (node.Children == null || node.Children.Count != 2)
            {
                throw new InvalidTemplateException(new string(text));
            }

            var left = node.Children[0];
            if (!(left is ArrayExpr))
            {
                throw new InvalidTemplateException(new string(text));
            }

            if (((ArrayExpr)left).Names == null || ((ArrayExpr)left).Names.Count == 0)
            {
                throw new InvalidTemplateException(new string(text));
            }

            return left;
        }

        /// <summary>
        /// Accepts V/VERTICAL, H/HORIZONTAL or N/NONE, compared after uppercasing, and consumes the
        /// word.
        /// </summary>
        FillItem ParseExpansion()
        {
            var token = CurrentToken();
            if (token.Kind != TemplateLexemeKind.Name)
            {
                throw new InvalidTemplateException(new string(text));
            }

            var word = GetName(token, false).ToUpper();
            var item = new FillItem();
            if (word == "V" || word == "VERTICAL")
            {
                item.Kind = Direction2.V;
            }
            else if (word == "H" || word == "HORIZONTAL")
            {
                item.Kind = Direction2.H;
            }
            else if (word == "N" || word == "NONE")
            {
                item.Kind = Direction2.None;
            }
            else
            {
                throw new InvalidTemplateException(new string(text));
            }

            Advance();
            return item;
        }

        /// <summary>
        /// Accepts N/NORMAL, R/REPEAT, L/LIST or M/MERGE, compared after uppercasing.
        /// </summary>
        AlignmentItem ParseGroup()
        {
            var token = CurrentToken();
            if (token.Kind != TemplateLexemeKind.Name)
            {
                throw new InvalidTemplateException(new string(text));
            }

            var word = GetName(token, false).ToUpper();
            var item = new AlignmentItem();
            if (word == "N" || word == "NORMAL")
            {
                item.Alignment = DataRegionType.Normal;
            }
            else if (word == "R" || word == "REPEAT")
            {
                item.Alignment = DataRegionType.Repeat;
            }
            else if (word == "L" || word == "LIST")
            {
                item.Alignment = DataRegionType.List;
            }
            else if (word == "M" || word == "MERGE")
            {
                item.Alignment = DataRegionType.Merge;
            }
            else
            {
                throw new InvalidTemplateException(new string(text));
            }

            Advance();
            return item;
        }

        /// <summary>
        /// Accepts O/OVERWRITE, OF/OVERWRITEWITHFORMAT or I/INSERT. Whole-word equality keeps "OF"
        /// from matching the "O" branch.
        /// </summary>
        OrientationItem ParseFillMode()
        {
            var token = CurrentToken();
            if (token.Kind != TemplateLexemeKind.Name)
            {
                throw new InvalidTemplateException(new string(text));
            }

            var word = GetName(token, false).ToUpper();
            var item = new OrientationItem();
            if (word == "O" || word == "OVERWRITE")
            {
                item.Orientation = PasteMode.Overwrite;
            }
            else if (word == "OF" || word == "OVERWRITEWITHFORMAT")
            {
                item.Orientation = PasteMode.OverwriteWithFormat;
            }
            else if (word == "I" || word == "INSERT")
            {
                item.Orientation = PasteMode.Insert;
            }
            else
            {
                throw new InvalidTemplateException(new string(text));
            }

            Advance();
            return item;
        }

        /// <summary>
        /// Accepts only a reference, single or range, as the fill source.
        /// </summary>
        SourceItem ParseFillRange()
        {
            var token = CurrentToken();
            if (token.Kind == TemplateLexemeKind.Reference)
            {
                var reference = ParseCellReference(token);
                return new SourceItem() { Source = reference };
            }

            throw new InvalidTemplateException(new string(text));
        }

        /// <summary>
        /// Takes one literal: a culture-parsed number, an unescaped string, a logical or an error.
        /// Unlike ParseConstantArray, every error code is accepted here, including 4.
        /// </summary>
        ValueItem ParseDefaultValue()
        {
            var item = new ValueItem();

            var token = CurrentToken();
            if (token.Kind == TemplateLexemeKind.Number)
            {
                var number = new string(text, token.Start, token.Length);
                item.Value = double.Parse(number, options.Culture);
            }
            else if (token.Kind == TemplateLexemeKind.Text)
            {
                var value = new string(text, token.Start + 1, token.Length - 2);
                item.Value = value.Replace("\"\"", "\"");
            }
            else if (token.Kind == TemplateLexemeKind.Logical)
            {
                item.Value = (token.Code != 0);
            }
            else if (token.Kind == TemplateLexemeKind.Error)
            {
                item.Value = (CalcError)token.Code;
            }
            else
            {
                throw new InvalidTemplateException(new string(text));
            }

            this.Advance();
            return item;
        }

        /// <summary>
        /// Reads a whole number parsed with options.Culture via int.Parse, or "*", which is stored
        /// as -1.
        /// </summary>
        IndexItem ParseCountPerPage()
        {
            var item = new IndexItem();
            var token = CurrentToken();
            if (token.Kind == TemplateLexemeKind.Number)
            {
                var number = new string(text, token.Start, token.Length);
                item.Index = int.Parse(number, options.Culture);
                Advance();
                return item;
            }
            else if (token.Kind == TemplateLexemeKind.Mul)
            {
                item.Index = -1;
                Advance();
                return item;
            }

            throw new InvalidTemplateException(new string(text));
        }

        /// <summary>
        /// Accepts only the full words PERPAGE, FIRSTPAGE and LASTPAGE, with no short forms.
        /// </summary>
        PositionItem ParseRepeatType()
        {
            var token = CurrentToken();
            if (token.Kind != TemplateLexemeKind.Name)
            {
                throw new InvalidTemplateException(new string(text));
            }

            var word = GetName(token, false).ToUpper();
            var item = new PositionItem();
            if (word == "PERPAGE")
            {
                item.Position = RepeatType.PerPage;
            }
            else if (word == "FIRSTPAGE")
            {
                item.Position = RepeatType.FirstPage;
            }
            else if (word == "LASTPAGE")
            {
                item.Position = RepeatType.LastPage;
            }
            else
            {
                throw new InvalidTemplateException(new string(text));
            }

            Advance();
            return item;
        }

        /// <summary>
        /// Accepts CLEARCELLS, DELETEROWS or DELETECOLUMNS, compared after uppercasing the input
        /// word.
        /// </summary>
        DimensionItem ParseNoRepeatAction()
        {
            var token = CurrentToken();
            if (token.Kind != TemplateLexemeKind.Name)
            {
                throw new InvalidTemplateException(new string(text));
            }

            var word = GetName(token, false).ToUpper();
            var item = new DimensionItem();
            if (word == "ClearCells".ToUpper())
            {
                item.Dimension = NoRepeatAction.ClearCells;
            }
            else if (word == "DeleteRows".ToUpper())
            {
                item.Dimension = NoRepeatAction.DeleteRows;
            }
            else if (word == "DeleteColumns".ToUpper())
            {
                item.Dimension = NoRepeatAction.DeleteColumns;
            }
            else
            {
                throw new InvalidTemplateException(new string(text));
            }

            Advance();
            return item;
        }

        /// <summary>
        /// Accepts only a reference as the owning group cell; ranges are not rejected here.
        /// </summary>
        OwnerItem ParseRepeatWithGroup()
        {
            var token = CurrentToken();
            if (token.Kind == TemplateLexemeKind.Reference)
            {
                var reference = ParseCellReference(token);
                return new OwnerItem() { Owner = reference };
            }

            throw new InvalidTemplateException(new string(text));
        }

        /// <summary>
        /// Requires a logical literal; a non-zero Code means enabled.
        /// </summary>
        EnabledItem ParseRepeatOutput()
        {
            var token = CurrentToken();
            if (token.Kind != TemplateLexemeKind.Logical)
            {
                throw new InvalidTemplateException(new string(text));
            }

            var item = new EnabledItem();
            item.IsEnabled = token.Code != 0;

            Advance();
            return item;
        }

        /// <summary>
        /// Accepts HORIZONTAL, VERTICAL, BOTH or NONE, compared after uppercasing.
        /// </summary>
        SizeModeItem ParseKeepTogether()
        {
            var token = CurrentToken();
            if (token.Kind != TemplateLexemeKind.Name)
            {
                throw new InvalidTemplateException(new string(text));
            }

            var word = GetName(token, false).ToUpper();
            var item = new SizeModeItem();
            if (word == "Horizontal".ToUpper())
            {
                item.Mode = KeepTogetherMode.Horizontal;
            }
            else if (word == "Vertical".ToUpper())
            {
                item.Mode = KeepTogetherMode.Vertical;
            }
            else if (word == "Both".ToUpper())
            {
                item.Mode = KeepTogetherMode.Both;
            }
            else if (word == "None".ToUpper())
            {
                item.Mode = KeepTogetherMode.None;
            }
            else
            {
                throw new InvalidTemplateException(new string(text));
            }

            Advance();
            return item;
        }

        /// <summary>
        /// Accepts only a reference as the parent.
        /// </summary>
        ParentItem ParseAttachTo()
        {
            var token = CurrentToken();
            if (token.Kind == TemplateLexemeKind.Reference)
            {
                var reference = ParseCellReference(token);
                return new ParentItem() { Parent = reference };
            }

            throw new InvalidTemplateException(new string(text));
        }

        /// <summary>
        /// True yields an EmptyItem. False consumes the token and returns null, so ParseCommandList
        /// drops the entry and no page-break command results.
        /// </summary>
        EmptyItem ParsePageBreak()
        {
            var token = CurrentToken();
            if (token.Kind == TemplateLexemeKind.Logical)
            {
                if (token.Code != 0)
                {
                    var item = new EmptyItem();
                    Advance();
                    return item;
                }

                Advance();
                return null;
            }

            throw new InvalidTemplateException(new string(text));
        }

        /// <summary>
        /// Requires a logical literal; its truth is stored in IsLocked.
        /// </summary>
        LockedItem ParseImage()
        {
            var token = CurrentToken();
            if (token.Kind != TemplateLexemeKind.Logical)
            {
                throw new InvalidTemplateException(new string(text));
            }

            var item = new LockedItem();
            item.IsLocked = token.Code != 0;

            Advance();
            return item;
        }

        /// <summary>
        /// Parses the number with the invariant culture regardless of options.Culture, so "1.5"
        /// reads the same under every culture setting.
        /// </summary>
        WidthItem ParseImageWidth()
        {
            var token = CurrentToken();
            if (token.Kind != TemplateLexemeKind.Number)
            {
                throw new InvalidTemplateException(new string(text));
            }

            var size = double.Parse(new string(text, token.Start, token.Length), NumberStyles.Float, InvariantFormats.Invariant);
            token = NextToken();
            // A "px" unit (any case) makes the value pass through FormulaUtil.PointsToPixels with
            // -1 before it is stored; without the unit, the number is stored as written.
            if (token.Kind == TemplateLexemeKind.Name && GetTokenText(token).ToUpperInvariant() == "PX")
            {
                size = FormulaUtil.PointsToPixels(size, -1);
            }

            var item = new WidthItem();
            item.Width = size;

            // Moves past the unit token when present; otherwise past whatever followed the number,
            // which is Eof at the end of the value.
            Advance();
            return item;
        }

        /// <summary>
        /// Same parsing as ParseImageWidth, with the invariant culture and an optional "px" unit,
        /// but the result is stored as the height.
        /// </summary>
        HeightItem ParseImageHeight()
        {
            var token = CurrentToken();
            if (token.Kind != TemplateLexemeKind.Number)
            {
                throw new InvalidTemplateException(new string(text));
            }

            var size = double.Parse(new string(text, token.Start, token.Length), NumberStyles.Float, InvariantFormats.Invariant);
            token = NextToken();
            if (token.Kind == TemplateLexemeKind.Name && GetTokenText(token).ToUpperInvariant() == "PX")
            {
                size = FormulaUtil.PointsToPixels(size, -1);
            }

            var item = new HeightItem();
            item.Height = size;

            Advance();
            return item;
        }

        /// <summary>
        /// Requires a logical literal; its truth is stored in IsSelected.
        /// </summary>
        SelectedItem ParseImageKeepAspect()
        {
            var token = CurrentToken();
            if (token.Kind != TemplateLexemeKind.Logical)
            {
                throw new InvalidTemplateException(new string(text));
            }

            var item = new SelectedItem();
            item.IsSelected = token.Code != 0;

            Advance();
            return item;
        }

        /// <summary>
        /// Requires a "{" and walks tokens until its matching "}", counting nested braces. The
        /// stored text is a raw substring of the formula, not parsed tokens.
        /// </summary>
        TextItem ParseForm()
        {
            var token = CurrentToken();
            if (token.Kind != TemplateLexemeKind.LeftBrace)
            {
                throw new InvalidTemplateException(new string(text));
            }

            // The character offset of the opening brace starts the substring.
            var start = tokens[position].Start;
            var depth = 0;
            while (true)
            {
                token = CurrentToken();
                if (token.Kind == TemplateLexemeKind.LeftBrace)
                {
                    depth++;
                }
                else if (token.Kind == TemplateLexemeKind.RightBrace)
                {
                    depth--;
                }

                // Depth returns to zero on the "}" that matches the first "{", and the loop stops
                // on it.
                if (depth == 0)
                {
                    break;
                }

                NextToken();
            }

            var item = new TextItem();
            // The substring runs from the opening brace to the character before the formula's last
            // character, not to the matching brace.
            item.Text = (new string(text)).Substring(start, text.Length - start - 1);

            Advance();
            return item;
        }

        /// <summary>
        /// Renders a tree through a fresh FormulaWriter and returns the resulting formula text; a
        /// null node gives whatever an empty writer produces.
        /// </summary>
        public string RenderFormula(Expr node, FormulaContext context)
        {
            var writer = new FormulaWriter();
            RenderNode(writer, node, context);
            return writer.ToFormula();
        }

        /// <summary>
        /// Each node writes itself through WriteTo with the supplied context; a null node writes
        /// nothing.
        /// </summary>
        public void RenderNode(FormulaWriter writer, Expr node, FormulaContext context)
        {
            if (node != null)
            {
                node.WriteTo(writer, context);
            }
        }

        /// <summary>
        /// Parses one expression. A leading operator is taken as a prefix operator; otherwise a
        /// primary is read. Then each following operator is folded onto the result from the left,
        /// so operators of equal precedence group left to right.
        /// </summary>
        Expr ParseExpression(bool nested)
        {
            Expr result = null;
            var token = CurrentToken();
            // A leading operator, as in "-A1", starts with no left operand, and ParseOperator
            // requires it to be unary.
            if (token.IsOperator)
            {
                result = ParseOperator(result);
            }
            else
            {
                result = ParsePrimary();
            }

            token = CurrentToken();
            // Each pass makes the whole result so far the left child. For "1-2-3" the first pass
            // gives -(1,2), and the next pass wraps it as -(-(1,2),3).
            while (token.IsOperator)
            {
                result = ParseOperator(result);
                token = CurrentToken();
            }

            return result;
        }

        /// <summary>
        /// Builds one operator node from the current token with the given left operand, or none for
        /// a prefix. Its right operand is a primary or a nested prefix operator, extended while the
        /// following operators bind tighter.
        /// </summary>
        Expr ParseOperator(Expr left)
        {
            Expr right = null;
            var op = CurrentToken();
            // Without a left operand, only an operator that can be unary is valid; with one, an
            // operator that is only unary is invalid.
            if (left == null)
            {
                if (!op.IsUnary)
                {
                    throw new InvalidTemplateException(new string(text));
                }
            }
            else if (op.IsUnary && !op.IsBinary)
            {
                throw new InvalidTemplateException(new string(text));
            }

            Advance();

            // An operator that is neither binary nor unary takes no right operand, so its node
            // holds only the left operand.
            if (op.IsBinary || op.IsUnary)
            {
                var next = CurrentToken();
                // Consecutive prefix operators, as in "--1", recurse with no left operand.
                if (next.IsOperator)
                {
                    right = ParseOperator(null);
                }
                else
                {
                    right = ParsePrimary();
                }

                next = CurrentToken();
                // Only strictly higher precedence is pulled into the right side. For "1+2*3", if *
                // has higher Precedence than +, the right side becomes *(2,3) and the result is
                // +(1,*(2,3)); equal precedence returns to ParseExpression's loop instead.
                while (next.IsOperator && next.Precedence > op.Precedence)
                {
                    right = ParseOperator(right);
                    next = CurrentToken();
                }
            }

            // Children are added in order, left then right, so a prefix operator's operand is
            // Children[0] and a binary operator's right operand is Children[1].
            var node = new OperatorExpression((ExpressionOperator)op.Code);
            if (left != null)
            {
                node.Children.Add(left);
            }

            if (right != null)
            {
                node.Children.Add(right);
            }

            return node;
        }

        /// <summary>
        /// Parses the "( ... )" after a callable target, collecting arguments with null for empty
        /// slots, and wraps the target in an ExpressionGroup that gains one argument list per call.
        /// Chained calls such as "(1)(2)" recurse and append a second list to the same group.
        /// </summary>
        ExpressionGroup ParseInvocation(Expr target)
        {
            var arguments = new List<Expr>();
            var token = NextToken();
            while (token.Kind != TemplateLexemeKind.RightParenthesis)
            {
                // A comma with no argument before it stores a null slot, so "(1,,2)" yields [1,
                // null, 2].
                if (token.Kind == TemplateLexemeKind.Comma)
                {
                    arguments.Add(null);
                    token = NextToken();
                }
                else
                {
                    arguments.Add(ParseExpression(false));
                    token = CurrentToken();
                    if (token.Kind == TemplateLexemeKind.RightParenthesis)
                    {
                        break;
                    }
                    else if (token.Kind != TemplateLexemeKind.Comma)
                    {
                        throw new InvalidTemplateException(new string(text));
                    }

                    token = NextToken();
                }

                // A comma directly before ")" adds a final null slot, so "(1,)" yields [1, null];
                // "()" yields an empty list.
                if (token.Kind == TemplateLexemeKind.RightParenthesis)
                {
                    arguments.Add(null);
                    break;
                }
            }

            // An existing group is reused, so each chained call adds to its Groups rather than
            // nesting a new group.
            var group = target as ExpressionGroup;
            if (group == null)
            {
                group = new ExpressionGroup();
                group.Inner = target;
            }

            group.Groups.Add(arguments);

            // Moves past the closing ")" and checks for a further call.
            token = NextToken();
            if (token.Kind == TemplateLexemeKind.LeftParenthesis)
            {
                group = ParseInvocation(group);
            }

            return group;
        }

        /// <summary>
        /// Consumes "(", parses the inner expression, requires ")", and wraps the result in a
        /// ParenthesizedExpression. A "(" immediately after it turns the group into a call target.
        /// </summary>
        Expr ParseParenthesized()
        {
            Advance();
            var inner = ParseExpression(true);
            if (CurrentToken().Kind != TemplateLexemeKind.RightParenthesis)
            {
                throw new InvalidTemplateException(new string(text));
            }

            Expr result = new ParenthesizedExpression();
            result.Children.Add(inner);

            if (NextToken().Kind == TemplateLexemeKind.LeftParenthesis)
            {
                result = ParseInvocation(result);
            }

            return result;
        }

        /// <summary>
        /// Parses a parenthesized, comma-separated list into a ParenthesizedExpression whose
        /// children are the arguments, with null for empty slots, and consumes the closing ")".
        /// </summary>
        Expr ParseArgumentList()
        {
            var list = new ParenthesizedExpression();

            Advance();

            var token = CurrentToken();
            while (token.Kind != TemplateLexemeKind.RightParenthesis)
            {
                // A comma seen where an argument should start stores null, so "(,b)" yields [null,
                // b].
                if (token.Kind == TemplateLexemeKind.Comma)
                {
                    list.Children.Add(null);
                    token = NextToken();
                }
                else
                {
                    var argument = ParseExpression(false);
                    list.Children.Add(argument);
                    token = CurrentToken();
                    if (token.Kind == TemplateLexemeKind.RightParenthesis)
                    {
                        break;
                    }
                    else if (token.Kind != TemplateLexemeKind.Comma)
                    {
                        throw new InvalidTemplateException(new string(text));
                    }

                    token = NextToken();
                }
            }

            // A trailing comma leaves the token before ")" as a comma, which adds a last null
            // slot; "(a,,)" yields [a, null, null].
            if (PeekToken(-1).Kind == TemplateLexemeKind.Comma)
            {
                list.Children.Add(null);
            }

            Advance();
            return list;
        }

        /// <summary>
        /// Returns the exact characters a token spans, without unquoting.
        /// </summary>
        string GetTokenText(FormulaToken2 token)
        {
            return new string(text, token.Start, token.Length);
        }

        /// <summary>
        /// Skips tokens from "{" to the first "}" without tracking nested braces, throws when Eof
        /// comes first, and returns an ArrayLiteral.
        /// </summary>
        Expr ParseArray()
        { //遍历花扩展符
            var token = NextToken();
            var values = new List<object>();
            for (; token.Kind != TemplateLexemeKind.RightBrace; token = NextToken())
            {
                if (token.Kind == TemplateLexemeKind.Eof)
                {
                    ThrowInvalid();
                }

                if (token.Kind == TemplateLexemeKind.Number)
                {
                    values.Add(double.Parse(GetTokenText(token)));
                }
            }

            Advance();
            return new ArrayLiteral();
        }

        /// <summary>
        /// True for a Number token whose text starts with '.', which lets ParseName treat such a
        /// token as the dot plus the next segment of a dotted path.
        /// </summary>
        bool IsDecimalFraction(FormulaToken2 token)
        {
            return token.Kind == TemplateLexemeKind.Number && token.Start < text.Length && text[token.Start] == '.';
        }

        /// <summary>
        /// Reads a dotted sequence of names, references and numbers. Quoted parts are unwrapped,
        /// and a number directly followed by a name is joined into one part. What follows then
        /// decides the result: "(" gives a function call with the dotted name, "!" a
        /// sheet-qualified reference, ":" then a name and "!" a two-sheet reference, and anything
        /// else a field path as ArrayExpr.
        /// </summary>
        Expr ParseName()
        {
            var parts = new List<string>();

            var token = CurrentToken();
            while (true)
            {
                if (token.Kind == TemplateLexemeKind.Name || token.Kind == TemplateLexemeKind.Reference)
                {
                    // A part starting with a quote drops the first and last characters; unlike
                    // GetName, doubled quotes inside are not collapsed.
                    if (text[token.Start] == '\'')
                    {
                        parts.Add(new string(text, token.Start + 1, token.End - token.Start - 2));
                    }
                    else
                    {
                        parts.Add(new string(text, token.Start, token.End - token.Start));
                    }
                }
                else if (token.Kind == TemplateLexemeKind.Number)
                {
                    // A number directly followed by a name or reference is stored as one part
                    // spanning both tokens, and the second token is consumed.
                    var next = PeekToken(1);
                    if (next.Kind == TemplateLexemeKind.Name || next.Kind == TemplateLexemeKind.Reference)
                    {
                        parts.Add(new string(text, token.Start, next.End - token.Start));
                        NextToken();
                    }
                    else if (next.Kind == TemplateLexemeKind.Dot || next.Kind == TemplateLexemeKind.Eof || IsDecimalFraction(next))
                    {
                        parts.Add(new string(text, token.Start, token.End - token.Start));
                    }
                }

                token = NextToken();
                if (token.Kind == TemplateLexemeKind.Dot)
                {
                    // After a dot, the next token must be a name, reference or number; "a.+"
                    // throws.
                    token = NextToken();
                    if (token.Kind != TemplateLexemeKind.Name && token.Kind != TemplateLexemeKind.Reference && token.Kind != TemplateLexemeKind.Number)
                    {
                        throw new InvalidTemplateException(new string(text));
                    }
                }
                else if (IsDecimalFraction(token))
                {
                    // A dot-number such as ".1" is replaced by a token one character later and one
                    // character shorter, so the leading dot acts as the separator and "1" becomes
                    // the next part.
                    token = new FormulaToken2(TemplateLexemeKind.Number, 0, token.Start + 1, token.Length - 1);
                }
                else
                {
                    break;
                }
            }

            // A "(" after the path makes it a function name; a multi-part path is joined, so
            // "a.b(" calls the function named "a.b".
            if (token.Kind == TemplateLexemeKind.LeftParenthesis)
            {
                return ParseFunction(JoinNameParts(parts));
            }
            else if (token.Kind == TemplateLexemeKind.Exclamation)
            {
                // A sheet prefix must be a single part; "a.b!A1" throws.
                if (parts.Count > 1)
                {
                    throw new InvalidTemplateException(new string(text));
                }

                return ParseExternalReference(parts[0], null);
            }
            else if (token.Kind == TemplateLexemeKind.Range)
            {
                if (parts.Count > 1)
                {
                    throw new InvalidTemplateException(new string(text));
                }

                // For "Sheet1:Sheet3!A1", the second sheet name must be a single name token
                // followed by "!"; anything else throws.
                token = NextToken();
                if (token.Kind == TemplateLexemeKind.Name)
                {
                    if (text[token.Start] == '\'')
                    {
                        parts.Add(new string(text, token.Start + 1, token.End - token.Start - 2));
                    }
                    else
                    {
                        parts.Add(new string(text, token.Start, token.End - token.Start));
                    }
                }
                else
                {
                    throw new InvalidTemplateException(new string(text));
                }

                token = NextToken();
                if (token.Kind != TemplateLexemeKind.Exclamation)
                {
                    throw new InvalidTemplateException(new string(text));
                }

                return ParseExternalReference(parts[0], parts[1]);
            }

            return new ArrayExpr(parts);
        }

        /// <summary>
        /// Joins parts with '.', so ["a","b","c"] gives "a.b.c". A single part is returned as it
        /// is, and an empty list gives an empty string.
        /// </summary>
        public static string JoinNameParts(IReadOnlyList<string> parts)
        {
            if (parts.Count == 1)
            {
                return parts[0];
            }

            var builder = new StringBuilder();
            foreach (var part in parts)
            {
                if (builder.Length > 0)
                {
                    builder.Append('.');
                }

                builder.Append(part);
            }

            return builder.ToString();
        }

        /// <summary>
        /// Builds the cell node through ParseCellRangeNode at the current cursor and stamps the
        /// sheet names onto its reference; lastSheetName is null for a single sheet.
        /// </summary>
        Expr ParseExternalReference(string sheetName, string lastSheetName)
        {
            var node = ParseCellRangeNode();
            node.Reference.SheetName = sheetName;
            node.Reference.LastSheetName = lastSheetName;
            return node;
        }

        /// <summary>
        /// Builds a named OperatorExpression whose children are the call arguments, with null for
        /// each empty slot, and consumes the closing ")".
        /// </summary>
        Expr ParseFunction(string name)
        {
            var token = CurrentToken();
            Expr function = new OperatorExpression(name);
            token = NextToken();
            while (token.Kind != TemplateLexemeKind.RightParenthesis)
            {
                // An empty slot before a comma becomes a null child, so "F(,1)" has children
                // [null, 1].
                if (token.Kind == TemplateLexemeKind.Comma)
                {
                    function.Children.Add(null);
                    token = NextToken();
                }
                else
                {
                    var argument = ParseExpression(false);
                    function.Children.Add(argument);
                    token = CurrentToken();
                    if (token.Kind == TemplateLexemeKind.RightParenthesis)
                    {
                        break;
                    }
                    else if (token.Kind != TemplateLexemeKind.Comma)
                    {
                        throw new InvalidTemplateException(new string(text));
                    }

                    token = NextToken();
                }
            }

            // A trailing comma adds a final null child, so "F(1,)" has two children.
            if (PeekToken(-1).Kind == TemplateLexemeKind.Comma)
            {
                function.Children.Add(null);
            }

            Advance();

            var next = CurrentToken();
            if (next.Kind == TemplateLexemeKind.LeftParenthesis)
            {
                ParseArgumentList();
            }

            return function;
        }

        /// <summary>
        /// Decides how the current token starts an operand: "(" gives a group or call, "{" an
        /// array, a name or a number directly followed by a name or reference gives a name path or
        /// call, and a reference followed by a dot or a dot-number is read as a path. Everything
        /// else goes to ParseOperand.
        /// </summary>
        Expr ParsePrimary()
        {
            var token = CurrentToken();
            if (token.Kind == TemplateLexemeKind.LeftParenthesis)
            {
                return ParseParenthesized();
            }
            else if (token.Kind == TemplateLexemeKind.LeftBrace)
            {
                return ParseArray();
            }
            else if (token.Kind == TemplateLexemeKind.Name || token.Kind == TemplateLexemeKind.Number && (PeekToken(1).Kind == TemplateLexemeKind.Name || PeekToken(1).Kind == TemplateLexemeKind.Reference))
            {
                return ParseName();
            }
            else if (token.Kind == TemplateLexemeKind.Reference)
            {
                var next = PeekToken(1);
                // A reference such as "A1" followed by "." is read as a field path rather than a
                // cell reference.
                if (next.Kind == TemplateLexemeKind.Dot || IsDecimalFraction(next))
                {
                    return ParseName();
                }
            }

            return ParseOperand(token);
        }

        /// <summary>
        /// Turns the current token into an operand: references become cell nodes, table items and
        /// brackets become table specifiers, and everything else is read as a literal.
        /// </summary>
        Operand ParseOperand(FormulaToken2 token)
        {
            if (token.IsReference)
            {
                return ParseCellRangeNode();
            }

            if (token.Kind == TemplateLexemeKind.TableItem)
            {
                // A table item directly followed by a reference or name is parsed as that
                // following operand, which must come out as a cell reference or a name path; any
                // other result throws.
                var next = PeekToken(1);
                if (next.IsReference || next.IsName)
                {
                    GetTableItemName(token);
                    next = NextToken();
                    var operand = ParseOperand(next);
                    if (operand is CellRefExpr cellReference)
                    {
                        return cellReference;
                    }
                    else if (operand is ArrayExpr names)
                    {
                        return names;
                    }

                    throw new InvalidTemplateException(new string(text));
                }

                return ParseTableSpecifier(token);
            }
            else if (token.Kind == TemplateLexemeKind.LeftBracket)
            {
                return ParseTableSpecifier(token);
            }

            return ParseLiteral(token);
        }

        /// <summary>
        /// Returns a token's name text. A quoted name loses its outer quotes and each doubled quote
        /// collapses to one, so "'it''s'" gives "it's". excludeLast drops one more character from
        /// the end.
        /// </summary>
        string GetName(FormulaToken2 token, bool excludeLast)
        {
            string name = null;
            var trim = excludeLast ? 1 : 0;
            if (text[token.Start] == '\'')
            {
                var chars = new List<char>();
                for (var index = token.Start + 1; index < token.Start + token.Length - 1 - trim; index++)
                {
                    chars.Add(text[index]);
                    // On a doubled quote, one quote has already been added, and the index skips
                    // the second.
                    if (text[index] == '\'' && text[index + 1] == '\'')
                    {
                        index++;
                    }
                }

                name = new string(chars.ToArray());
            }
            else
            {
                name = new string(text, token.Start, token.Length - trim);
            }

            return name;
        }

        /// <summary>
        /// Strips surrounding brackets when the token starts with '[' and removes the escape quote
        /// before '#', '[', ']' and a second quote, so "[a'[b']]" gives "a[b]".
        /// </summary>
        string GetTableItemName(FormulaToken2 token)
        {
            string name = null;
            if (text[token.Start] == '[')
            {
                name = new string(text, token.Start + 1, token.Length - 2);
            }
            else
            {
                name = new string(text, token.Start, token.Length);
            }

            if (name != null)
            {
                name = name.Replace("'#", "#");
                name = name.Replace("''", "'");
                name = name.Replace("'[", "[");
                name = name.Replace("']", "]");
            }

            return name;
        }

        /// <summary>
        /// Builds a TableSpecifier. A "[ ... ]" token sequence gives "[]" as an empty specifier, a
        /// Code 16 item optionally followed by one Code 32 item, or a comma-separated run of items
        /// merged by AddTableItem. A single TableItem token becomes one selection or a column name.
        /// </summary>
        TableSpecifier ParseTableSpecifier(FormulaToken2 token)
        {
            var specifier = new TableSpecifier(0, null, TableItemSelection.None, null);
            if (token.Kind == TemplateLexemeKind.LeftBracket)
            {
                var item = NextToken();
                if (item.Kind == TemplateLexemeKind.RightBracket)
                {
                    Advance();
                    return specifier;
                }
                else if (item.Kind != TemplateLexemeKind.TableItem)
                {
                    throw new InvalidTemplateException(new string(text));
                }

                // A leading Code 16 item sets ThisRow and allows at most one following item, which
                // must be Code 32, before "]".
                if (item.Code == 16)
                {
                    specifier.Selection = TableItemSelection.ThisRow;
                    item = NextToken();
                    if (item.Kind == TemplateLexemeKind.RightBracket)
                    {
                        Advance();
                        return specifier;
                    }
                    else if (item.Kind != TemplateLexemeKind.TableItem || item.Code != 32)
                    {
                        throw new InvalidTemplateException(new string(text));
                    }

                    AddTableItem(specifier, item);
                    item = CurrentToken();
                    if (item.Kind != TemplateLexemeKind.RightBracket)
                    {
                        throw new InvalidTemplateException(new string(text));
                    }

                    Advance();
                    return specifier;
                }
                else
                {
                    while (true)
                    {
                        AddTableItem(specifier, item);
                        item = CurrentToken();
                        if (item.Kind == TemplateLexemeKind.RightBracket)
                        {
                            // At may not remain in the finished selection, and ThisRow cannot be
                            // combined with any bit of All.
                            if ((specifier.Selection & TableItemSelection.At) == TableItemSelection.At)
                            {
                                throw new InvalidTemplateException(new string(text));
                            }

                            if ((specifier.Selection & TableItemSelection.ThisRow) == TableItemSelection.ThisRow && (specifier.Selection & TableItemSelection.All) != 0)
                            {
                                throw new InvalidTemplateException(new string(text));
                            }

                            Advance();
                            return specifier;
                        }
                        else if (item.Kind != TemplateLexemeKind.Comma)
                        {
                            throw new InvalidTemplateException(new string(text));
                        }

                        item = NextToken();
                    }
                }
            }
            else if (token.Kind == TemplateLexemeKind.TableItem)
            {
                // The token Code is read as the selection. A Column selection is replaced by its
                // name with selection None, and an empty name is stored as null.
                var selection = (TableItemSelection)token.Code;
                string columnName = null;
                if (selection == TableItemSelection.Column)
                {
                    columnName = GetTableItemName(token);
                    if (string.IsNullOrEmpty(columnName))
                    {
                        columnName = null;
                    }

                    selection = TableItemSelection.None;
                }

                specifier = new TableSpecifier(0, null, selection, columnName);
                Advance();

                return specifier;
            }

            // Only reached when the token is neither "[" nor a TableItem.
            throw new InvalidTemplateException(new string(text));
        }

        /// <summary>
        /// Merges one bracketed item into the specifier and consumes it. At is rejected, a
        /// selection bit already present is rejected, and at most one column, optionally a
        /// "first:last" column pair, is allowed.
        /// </summary>
        void AddTableItem(TableSpecifier specifier, FormulaToken2 token)
        {
            var selection = (TableItemSelection)token.Code;
            if (selection == TableItemSelection.At)
            {
                throw new InvalidTemplateException(new string(text));
            }

            if ((specifier.Selection & selection) != 0)
            {
                throw new InvalidTemplateException(new string(text));
            }

            // Non-column items OR their bits into Selection. If that completes All from separate
            // pieces, the specifier throws, so All is accepted only as its own item.
            if (selection != TableItemSelection.Column)
            {
                specifier.Selection |= selection;
                if ((TableItemSelection.All == specifier.Selection) && (TableItemSelection.All != selection))
                {
                    throw new InvalidTemplateException(new string(text));
                }

                Advance();
                return;
            }

            if (specifier.ColumnName != null)
            {
                throw new InvalidTemplateException(new string(text));
            }

            var columnName = GetTableItemName(token);
            string lastColumnName = null;

            // After the column item, a ":" must be followed by a Code 32 item naming the last
            // column of the span.
            var next = NextToken();
            if (next.Kind == TemplateLexemeKind.Range)
            {
                next = NextToken();
                if (next.Kind != TemplateLexemeKind.TableItem || next.Code != 32)
                {
                    throw new InvalidTemplateException(new string(text));
                }

                lastColumnName = GetTableItemName(next);
                Advance();
            }

            specifier.ColumnName = columnName;
            specifier.LastColumnName = lastColumnName;
        }

        /// <summary>
        /// Converts a Number, Text, Logical or Error token into a literal node and consumes it; any
        /// other kind, including Eof, throws.
        /// </summary>
        Operand ParseLiteral(FormulaToken2 token)
        {
            if (token.Kind == TemplateLexemeKind.Number)
            {
                Advance();
                // Numbers use options.Culture, matching ParseConstantArray and ParseDefaultValue
                // but not the invariant parsing in ParseImageWidth and ParseImageHeight.
                return new NumberLiteral(double.Parse(new string(text, token.Start, token.Length), options.Culture));
            }
            else if (token.Kind == TemplateLexemeKind.Text)
            {
                Advance();
                var value = new string(text, token.Start + 1, token.Length - 2);
                // Outer quotes are removed and doubled quotes collapsed, so "\"a\"\"b\"" gives
                // a"b.
                return new TextLiteral(value.Replace("\"\"", "\""));
            }
            else if (token.Kind == TemplateLexemeKind.Logical)
            {
                Advance();
                return new BoolLiteral(token.Code != 0);
            }
            else if (token.Kind == TemplateLexemeKind.Error)
            {
                Advance();
                // Error Code 4 becomes a cell reference flagged as Error at row 0, column 0
                // instead of an ErrorLiteral.
                if (token.Code == 4)
                {
                    return new CellRefExpr(new CellRangeInfo() { Flags = TemplateReferenceFlags.Error }, 0, 0);
                }

                return new ErrorLiteral((CalcError)token.Code);
            }

            throw new InvalidTemplateException(new string(text));
        }

        /// <summary>
        /// Same reading as ParseCellReference but with TemplateReferenceFlags. The offsets are
        /// applied to separate row and column values passed to CellRefExpr, leaving the range's own
        /// coordinates unshifted. Only the first corner is offset; the last row and column are not.
        /// </summary>
        CellRefExpr ParseCellRangeNode()
        {
            var token = CurrentToken();
            var range = new CellRangeInfo() { Flags = (TemplateReferenceFlags)token.Code };
            if (range.IsRange)
            {
                if ((range.Flags & TemplateReferenceFlags.Row) == TemplateReferenceFlags.Row)
                {
                    range.Row = token.First;
                    range.LastRow = token.Second;
                }
                else
                {
                    range.Column = token.First;
                    range.LastColumn = token.Second;
                }

                Advance();
            }
            else
            {
                range.Row = token.First;
                range.Column = token.Second;
                // NextToken consumes the reference. Without a following ":" the cursor stays on
                // the next token.
                var next = NextToken();
                if (next.Kind == TemplateLexemeKind.Range)
                {
                    next = PeekToken(1);
                    var nextFlags = (TemplateReferenceFlags)next.Code;
                    // A second single-cell reference after ":" merges into a range, carrying its
                    // relative flags onto the Last* flags, and Advance(2) skips ":" and that
                    // reference.
                    if (next.IsReference && (nextFlags & TemplateReferenceFlags.Range) != TemplateReferenceFlags.Range)
                    {
                        range.Flags |= TemplateReferenceFlags.Range;
                        if ((nextFlags & TemplateReferenceFlags.RowIsRelative) == TemplateReferenceFlags.RowIsRelative)
                        {
                            range.Flags |= TemplateReferenceFlags.LastRowIsRelative;
                        }

                        if ((nextFlags & TemplateReferenceFlags.ColumnIsRelative) == TemplateReferenceFlags.ColumnIsRelative)
                        {
                            range.Flags |= TemplateReferenceFlags.LastColumnIsRelative;
                        }

                        range.LastRow = next.First;
                        range.LastColumn = next.Second;
                        Advance(2);
                    }
                }
            }

            var row = 0;
            var column = 0;

            // Row and column stay 0 unless their flag is set. A relative row 3 with RowOffset 4
            // gives 7, while an absolute row keeps 3.
            if ((range.Flags & TemplateReferenceFlags.Row) == TemplateReferenceFlags.Row)
            {
                row = range.Row;
                if (range.IsRowRelative)
                {
                    row += options.RowOffset;
                }
            }

            if ((range.Flags & TemplateReferenceFlags.Column) == TemplateReferenceFlags.Column)
            {
                column = range.Column;
                if (range.IsColumnRelative)
                {
                    column += options.ColumnOffset;
                }
            }

            return new CellRefExpr(range, row, column);
        }

        /// <summary>
        /// Moves the cursor forward one token and returns it, or eofToken once the cursor reaches
        /// endIndex. Position keeps growing past the window, so later calls also return Eof.
        /// </summary>
        FormulaToken2 NextToken()
        {
            position++;
            if (position >= endIndex)
            {
                return eofToken;
            }

            return tokens[position];
        }

        /// <summary>
        /// Moves the cursor without reading a token, for steps past tokens already examined;
        /// Advance(2) skips two.
        /// </summary>
        void Advance(short count = 1)
        {
            position += count;
        }

        /// <summary>
        /// Returns the token under the cursor, or eofToken when the cursor is at or past endIndex.
        /// </summary>
        FormulaToken2 CurrentToken()
        {
            if (position >= endIndex)
            {
                return eofToken;
            }

            return tokens[position];
        }

        /// <summary>
        /// Returns the token at a relative offset without moving the cursor. Offsets outside
        /// [startIndex, endIndex) give eofToken, so PeekToken(-1) at the start of a command value
        /// cannot see tokens from before it.
        /// </summary>
        FormulaToken2 PeekToken(int offset)
        {
            var index = position + offset;
            if (index < startIndex || index >= endIndex)
            {
                return eofToken;
            }

            return tokens[index];
        }
    }
}
